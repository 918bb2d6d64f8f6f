/*
 * Modal confirm box built from the "ui/Alert" prefab. Show instantiates it and stores the
 * callbacks, text and cancel flag. Start, which runs after Show has returned, applies that text
 * and the cancel-button visibility. onOk and onCancel each run their callback, if one was given,
 * and then close, which destroys the box and plays the click sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Alert : MonoBehaviour
{
    public Action okAct = null;
    public Action cancelAct = null;

    public bool hasCancelBtn = true;
    public string desc = string.Empty;

    /// <summary>
    /// cancelAction may be null, in which case onCancel only closes the box.
    /// </summary>
    public static Alert Show(bool hasCancelBtn, string desc, Action okAction, Action cancelAction = null)
    {
        GameObject obj = Resources.Load<GameObject>("ui/Alert");
        GameObject alert = UnityEngine.Object.Instantiate(obj);

        Alert cp = alert.GetComponent<Alert>();
        cp.okAct = okAction;
        cp.cancelAct = cancelAction;
        cp.desc = desc;
        cp.hasCancelBtn = hasCancelBtn;

        return cp;
    }

    // Use this for initialization
    void Start()
    {
        // The fields are read here rather than in Show because Start runs on a later frame, after
        // Show has set them.
        transform.Find("Panel/btns/cancelBtn").gameObject.SetActive(hasCancelBtn);
        transform.Find("Panel/Panel/Text").GetComponent<Text>().text = desc;
    }

    // 确定
    public void onOk()
    {
        if (okAct != null)
        {
            okAct();
        }
        close();
    }

    // 取消
    public void onCancel()
    {
        if (cancelAct != null)
        {
            cancelAct();
        }
        close();
    }

    // 关闭
    public void close()
    {
        UnityEngine.Object.Destroy(gameObject);
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
    }

    void OnDestroy()
    {
        // Drops both delegates so the destroyed box no longer refers to its callers.
        okAct = cancelAct = null;
    }
}
