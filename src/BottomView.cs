/*
 * Bottom HUD that holds the buildable-unit list, the chosen-skill list, and the money and wave
 * texts. Start binds the lists and labels and subscribes to skill, money and wave change events.
 * It calls each handler once so the display starts current. It then polls every frame until the
 * session reports that skills are chosen. At that point show slides the panel into view and
 * subscribes hide to the loss event; hide slides the panel down and makes it transparent.
 * OnDestroy removes each subscription, first checking that the singleton still exists.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//底部渲染
public class BottomView : MonoBehaviour
{
    private SimpleVList unitList;
    public SimpleVList skillList;
    private Text _moneyTxt;
    private Text _waveTxt;

    /// <summary>
    /// Set in Awake to the most recent BottomView and never cleared here.
    /// </summary>
    public static BottomView instance;

    private void Awake()
    {
        instance = this;
    }
    
    void Start()
    {
        // The panel stays invisible until skills are chosen and show reveals it.
        transform.Find("Panel").GetComponent<CanvasGroup>().alpha = 0;
        unitList = transform.Find("Panel/unitList").GetComponent<SimpleVList>();
        skillList = transform.Find("Panel/skillList").GetComponent<SimpleVList>();

        _moneyTxt = transform.Find("Panel/infoPanel/moneyTxt").GetComponent<Text>();

        _waveTxt = transform.Find("Panel/infoPanel/waveTxt").GetComponent<Text>();

        initUnits();

        SkillManager.instance.onSkillChangeHandler += onSKillChange;
        // Called once right after subscribing so the list reflects the current skills without
        // waiting for an event.
        onSKillChange();

        GameSession.instance.onMomeyChange += onMoneyChange;
        onMoneyChange();

        // The wave manager can be absent, and the wave text then keeps its authored value.
        if (EnemeyWaveManager.instance != null)
        {
            EnemeyWaveManager.instance.onWaveChange += onWaveChange;
            onWaveChange();
        }

        StartCoroutine(checkSkillReady());
    }

    //初始化战士渲染
    private void initUnits()
    {
        // Only units with canBuild set are listed.
        unitList.dataProvider = DataProviderUtil.getDataProvier(UnitConfProxy.instance.getUnitList().FindAll(p => p.canBuild));
    }

    //初始技能渲染
    private void onSKillChange()
    {
        skillList.dataProvider = DataProviderUtil.getDataProvier(SkillManager.instance.skillList);
    }

    //改变金钱
    private void onMoneyChange()
    {
        // Concatenating with string.Empty turns the number into text.
        _moneyTxt.text = GameSession.instance.money + string.Empty;
    }

    //改变士兵文案
    private void onWaveChange()
    {
        // The total is the last wave, e.g. wave 12 shows "12/80".
        _waveTxt.text = EnemeyWaveManager.instance.currentWave + "/" + EnemeyWaveManager.TOTAL_WAVE;
    }

    void OnDestroy()
    {
        if (SkillManager.instance != null)
        {
            SkillManager.instance.onSkillChangeHandler -= onSKillChange;
        }
        if (GameSession.instance != null)
        {
            GameSession.instance.onMomeyChange -= onMoneyChange;
            // hide is subscribed only inside show; in C#, removing a handler that was never added
            // has no effect.
            GameSession.instance.onLose -= hide;
        }
        if (EnemeyWaveManager.instance != null)
        {
            EnemeyWaveManager.instance.onWaveChange -= onWaveChange;
        }
    }

    //点击暂停
    public void onPauseBtnClick()
    {
        // Pausing is ignored before the game starts and after a win or loss.
        if (!GameSession.instance.isStart || GameSession.instance.isLose || GameSession.instance.isWin) return;
        PauseView.create();
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
    }

    /// <summary>
    /// Checks once per frame, starting on the frame after Start, and ends after calling show once.
    /// </summary>
    IEnumerator checkSkillReady()
    {
        while (true)
        {
            yield return null;
            if (GameSession.instance.isSkillChoosed)
            {
                show();
                break;
            }
        }
    }

    // 显示
    void show()
    {
        transform.Find("Panel").GetComponent<CanvasGroup>().alpha = 0;
        var pos = transform.Find("Panel").transform.position;
        // Moves the panel one world unit down, then after a 1.5s delay tweens it back over 0.35s.
        // Alpha becomes 1 only when the tween starts, so the panel stays invisible during the
        // delay.
        transform.Find("Panel").transform.position = pos + new Vector3(0, -1, 0);
        transform.Find("Panel").transform.DOMove(pos, 0.35f).SetDelay(1.5f).OnStart(() =>
       {
           transform.Find("Panel").GetComponent<CanvasGroup>().alpha = 1;
       });
        GameSession.instance.onLose += hide;
    }

    // 关闭
    void hide()
    {
        // Unsubscribes first so that later loss events do not run hide again.
        GameSession.instance.onLose -= hide;
        // Slides 1.35 units down from the current position, farther than the 1 unit that show
        // used, and goes transparent when the move finishes.
        var pos = transform.Find("Panel").transform.position + new Vector3(0, -1.35f, 0);
        transform.Find("Panel").transform.DOMove(pos, 0.65f).OnComplete(() =>
        {
            transform.Find("Panel").GetComponent<CanvasGroup>().alpha = 0;
        });
    }
}
