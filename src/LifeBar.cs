/*
 * Drives a unit's floating health bar. It scales and colours a bar image from the unit's life
 * ratio, fades a CanvasGroup in when life changes, and then fades it out again. Start wires the
 * bar and subscribes to the unit's life-change event, OnEnable refreshes the bar, and OnDestroy
 * unsubscribes. Every fade goes through removeTween first, so at most one fade tween is tracked at
 * a time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LifeBar : MonoBehaviour
{
    private RectTransform barTrans;
    private Image barSprite;
    private GameObject bar;
    private AUnit unit;
    private CanvasGroup cg;
    private bool _started = false;
    private Tween _tween;
    private bool _awaysShowLife = false;


    private void Start()
    {
        GlobalCanvasDelegate d = this.GetComponentInChildren<GlobalCanvasDelegate>();
        this.bar = d.view.transform.Find("lifeBar/bar").gameObject;
        this.barTrans = this.bar.GetComponent<RectTransform>();
        this.barSprite = this.bar.GetComponent<Image>();
        this.cg = d.view.GetComponentInChildren<CanvasGroup>();
        // The bar stays hidden until the first real life change.
        this.cg.alpha = 0;

        this.unit = this.GetComponent<AUnit>();
        this.unit.onLifeChangeHandler += onLifeChange;
        // Passing the same value twice sizes and colours the bar without triggering the fade-in.
        this.onLifeChange(this.unit.life, this.unit.life);

        _started = true;
    }

    private void OnEnable()
    {
        // On the first enable Start has not run yet, so unit and the bar references are still
        // null.
        if (_started)
            this.onLifeChange(this.unit.life, this.unit.life);
    }

    private void onLifeChange(float oldLife, float newLife)
    {
        float pc = newLife / this.unit.realTotalLife;
        // The ratio is clamped so life above realTotalLife or below zero stays within the bar; for
        // example, 30 of 120 gives 0.25.
        pc = Mathf.Clamp01(pc);
        this.barTrans.localScale = new Vector3(pc, 1, 1);

        // Two-step gradient: a ratio of 0.25 gives t 0.5 between red and yellow, and 0.75 gives t
        // 0.5 between yellow and green.
        if (pc <= 0.5f)
        {
            this.barSprite.color = Color.Lerp(Color.red, Color.yellow, pc / 0.5f);
        }
        else
        {
            this.barSprite.color = Color.Lerp(Color.yellow, Color.green, (pc * 2 - 1));
        }

        if (oldLife != newLife)
            this.showLife();
    }

    /// <summary>
    /// 显示血条
    /// </summary>
    private void showLife()
    {
        this.removeTween();
        // Fades in over 0.5s, then chains hideLife, which waits 1.5s and fades out over 0.3s.
        this._tween = this.cg.DOFade(1, 0.5f).OnComplete(hideLife);
    }

    /// <summary>
    /// 隐藏血条 
    /// </summary>
    public void hideLife()
    {
        this.removeTween();
        // When always-show is on, the bar stays at full alpha.
        if (!this._awaysShowLife)
            this._tween = this.cg.DOFade(0, 0.3f).SetDelay(1.5f);
    }

    private void hideLifeNow()
    {
        this.removeTween();
        this._tween = this.cg.DOFade(0, 0.3f);
    }

    /// <summary>
    /// 立即显示 
    /// </summary>
    public void showLifeNow()
    {
        this.removeTween();
        this.cg.alpha = 1;
    }

    public bool awaysShowLife
    {
        get { return this._awaysShowLife; }
        set
        {
            this._awaysShowLife = value;
            if (value)
                this.showLife();
            else
                this.hideLifeNow();
        }
    }


    private void removeTween()
    {
        if (this._tween != null)
            this._tween.Kill();
        this._tween = null;
    }

    void OnDestroy()
    {
        if (this.unit != null)
        {
            this.unit.onLifeChangeHandler -= onLifeChange;
        }
    }
}
