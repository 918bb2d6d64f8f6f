/*
 * Between-wave popup. create loads and instantiates the prefab, and Start tears down the drag and
 * click input managers, sets the wave label and slides the panel in. Once the slide ends, the game
 * is paused through timeScale and Update animates the progress bar on real time. When the bar
 * finishes, the buttons appear and either a one-time review prompt or a full-screen ad may be
 * shown. Closing destroys the view, which restores timeScale, and requests an interstitial ad.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NextWaveView : MonoBehaviour
{
    public static NextWaveView create(int wave)
    {
        GameObject rs = Resources.Load<GameObject>("ui/NextWaveView");
        GameObject gb = GameObject.Instantiate<GameObject>(rs);
        NextWaveView comp = gb.GetComponent<NextWaveView>();
        comp.wave = wave;
        return comp;
    }

    public void close()
    {
        Destroy(this.gameObject);

        if (ADMobManager.instance != null)
            ADMobManager.instance.RequestInterstitial();
    }

    #region ANIMATION

    GameObject bar;
    public GameObject btns;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it points only at the live popup.
    /// </summary>
    public static NextWaveView instance;
    public int wave;
    private float _startTime;
    private float _totalTime = -1;
    private bool _progressDone=false;
    void OnDestroy()
    {
        // Undoes the pause set in onShown, whichever path destroys the popup.
        Time.timeScale = 1;
        NextWaveView.instance = null;
    }

    void Awake()
    {
        NextWaveView.instance = this;
    }

    System.Collections.IEnumerator Start()
    {
        this.btns.SetActive(false);

        SoundManager.playSoundNoLimit(SoundManager.instance.nextWave);
        this.destroyManagers();
        this.bar = this.transform.Find("Panel/bg/progress/bar").gameObject;

        Text txt= this.transform.Find("Panel/bg/progress/Text").GetComponent<Text>();
        txt.text = LM.getText("wave:", EnemeyWaveManager.instance.currentWave + "/" + EnemeyWaveManager.TOTAL_WAVE);
        this.transform.Find("Panel").GetComponent<CanvasGroup>().alpha = 0;

        yield return new WaitForEndOfFrame();
        show();
    }

    private void show()
    {
        this.bar.transform.localScale = new Vector3(0, 1, 1);
        this.transform.Find("Panel").GetComponent<CanvasGroup>().DOFade(1, 0.5f);

        float toposY = this.transform.Find("Panel").transform.localPosition.y;
        // The panel starts 135 units below its resting y and springs back up with OutBack over
        // 0.8s.
        this.transform.Find("Panel").transform.localPosition += new Vector3(0, -135, 0);
        this.transform.Find("Panel").transform.DOLocalMoveY(toposY, 0.8f).SetEase(Ease.OutBack).
            OnComplete(onShown);
    }

    private void onShown()
    {
        Time.timeScale = 0;
        // A non-zero start time is the signal Update waits for; real time is used because scaled
        // time is frozen.
        this._startTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        if (this._startTime == 0)
            return;
        float to = EnemeyWaveManager.instance.currentWave * 1.0f / EnemeyWaveManager.TOTAL_WAVE;

        float delayTime = 0.3f;
        // Example: currentWave 5 of TOTAL_WAVE 20 gives to 0.25 and _totalTime 0.25. The bar stays
        // empty for 0.3s after onShown, fills to a quarter over the next 0.25s, and onProgressDone
        // fires once nowTime passes 0.85, about 1.15s after onShown.
        float nowTime = Time.realtimeSinceStartup - this._startTime - delayTime;
        if (this._totalTime < 0)
        {
            // Fill duration scales with the target ratio, with a 0.1s floor for early waves.
            this._totalTime = 1.0f * to;
            if (this._totalTime < 0.1f)
                this._totalTime = 0.1f;
        }
        float pc = nowTime / this._totalTime;
        pc = Mathf.Clamp01(pc);

        if (nowTime > delayTime + this._totalTime + 0.3f)
        {
            this.onProgressDone();
        }

        Vector3 from = new Vector3(0, 1, 1);
        Vector3 target = new Vector3(to, 1, 1);
        bar.transform.localScale = Vector3.Lerp(from, target, pc);
    }

    private void onProgressDone()
    {

        // Update keeps calling this every frame past the threshold, so the flag makes the body run
        // once.
        if (this._progressDone)
            return;
        this._progressDone = true;
        this.btns.SetActive(true);
        // The review prompt needs wave 20 or later, at least 10 waves without a loss and no stored
        // review flag. The flag is saved straight away, so the prompt appears once whatever the
        // answer.
        if (EnemeyWaveManager.instance.currentWave>=20
            && GameSession.instance.noLoseWaveNum>=10 && string.IsNullOrEmpty(Cookie.retrive(Cookie.REVIEW)))
        {
            Alert.Show(true, LM.getText("review"), () => {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
            },null);
            Cookie.save(Cookie.REVIEW, "true");
        }
        else if (EnemeyWaveManager.instance.currentWave >= 3 && EnemeyWaveManager.instance.currentWave % 2 == 0 && ADMobManager.instance!=null)
        {
            ADMobManager.instance.showFullAd();
        }
    }
    #endregion

    #region EVENT

    public void onSave()
    {
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
        SaveLoadView comp = SaveLoadView.create(true);
        // Hands the current wave to the save view.
        comp.wave = this.wave;
    }

    public void onNext()
    {
        SoundManager.playSoundNoLimit(SoundManager.instance.alert);
        this.close();
    }

    #endregion

    #region UTIL

    private void destroyManagers()
    {
        if(DragSkillManager.instance!=null)
            Destroy(DragSkillManager.instance.gameObject);
        if (DragUnitManager.instance != null)
            Destroy(DragUnitManager.instance.gameObject);
        if (ClickUnitManager.instance != null)
            Destroy(ClickUnitManager.instance.gameObject);
        if (ClickSkillManager.instance != null)
            Destroy(ClickSkillManager.instance.gameObject);
    }
    #endregion
}
