/*
 * End-of-battle panel built from the "ui/BattleResultView" prefab. Start fills five ResultRender
 * rows from the session: wave, time, kills, losses and skills used. It shows the win or lose
 * marker, keeps the panel transparent for one frame, then fades it in and slides it up. The
 * buttons either open the load view or return to the start scene, showing a full-screen ad when
 * the ad manager exists.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

// 战斗结果
public class BattleResultView : MonoBehaviour
{
    public BattleResultView()
    {

    }

    public static BattleResultView create()
    {
        GameObject asset = Resources.Load<GameObject>("ui/BattleResultView");
        GameObject obj = UnityEngine.Object.Instantiate(asset);

        return obj.GetComponent<BattleResultView>();
    }

    IEnumerator Start()
    {
        // Rows are filled by child order, so the prefab needs at least five ResultRender children
        // in this order.
        ResultRender[] arr = transform.GetComponentsInChildren<ResultRender>();
        // The wave shows "0" when there is no wave manager in the scene.
        arr[0].setData(LM.getText("wave"), EnemeyWaveManager.instance == null ? "0" : EnemeyWaveManager.instance.currentWave.ToString());
        // passedTime is truncated to whole seconds before it is formatted.
        arr[1].setData(LM.getText("time"), DateUtil.getTimeStr((int)TimeTicker.instance.passedTime));
        arr[2].setData(LM.getText("kill"), GameSession.instance.killEnemey.ToString());
        arr[3].setData(LM.getText("lose"), GameSession.instance.loseUnits.ToString());
        arr[4].setData(LM.getText("useSkills"), GameSession.instance.useSKills.ToString());

        transform.Find("Panel/result/win").gameObject.SetActive(GameSession.instance.isWin);
        transform.Find("Panel/result/lose").gameObject.SetActive(GameSession.instance.isLose);
        // The load button appears only after a loss.
        transform.Find("Panel/btns/loadBtn").gameObject.SetActive(GameSession.instance.isLose);

        transform.Find("Panel").GetComponent<CanvasGroup>().alpha = 0;
        // The panel stays at alpha 0 for one frame; show runs on the next frame.
        yield return null;
        show();
    }

    // 显示
    void show()
    {
        SoundManager.playSoundNoLimit(SoundManager.instance.clickRender);

        transform.Find("Panel").GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        var layoutY = transform.Find("Panel").localPosition.y;
        // Drops the panel 135 units and tweens it back to its original y with OutBack. For
        // example, a y of 0 starts at -135, overshoots slightly and settles at 0.
        transform.Find("Panel").localPosition += new Vector3(0, -135, 0);
        transform.Find("Panel").DOLocalMoveY(layoutY, 0.8f).SetEase(Ease.OutBack);
    }

    //重试
    public void onLoad()
    {
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
        SaveLoadView.create(false);
    }

    //退出
    public void onQuit()
    {
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
        SceneManager.LoadScene("StartScene");
        if (ADMobManager.instance != null)
        {
            ADMobManager.instance.showFullAd();
        }
    }

}
