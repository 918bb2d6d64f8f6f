/*
 * Detail popup for one skill. create instantiates the prefab and stores the skill data and the
 * list row that opened it, and Start fills in the icon, name and description. Using the skill
 * delegates to that row's click handler and then closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SKillInfoView : MonoBehaviour
{
    public SkillVO vo;
    public SkillInfoRender render;
    public SKillInfoView()
    {
    }

    void Start()
    {
        this.refreshView();
    }

    private void refreshView()
    {
        this.transform.Find("Panel/top/icon").GetComponent<Image>().sprite = this.vo.icon;
        this.transform.Find("Panel/top/txts/nameTxt").GetComponent<Text>().text = vo.name;
        this.transform.Find("Panel/top/txts/descTxt").GetComponent<Text>().text = vo.desc;
        // Use is enabled only while fewer than three skills are chosen, the same limit the row
        // enforces.
        this.transform.Find("Panel/bottom/useBtn").GetComponent<Button>().interactable = SkillManager.instance.skillList.Count < 3;
    }

    #region EVENT
    public void onUse()
    {
        // The row applies its own guards, so the popup closes even when no skill is added.
        this.render.onClickRender();
        this.onClose();
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
    }

    public void onClose()
    {
        Destroy(this.gameObject);
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
    }
    #endregion

    #region UTIL
    public static SKillInfoView create(SkillVO vo, SkillInfoRender render)
    {
        GameObject rs = Resources.Load<GameObject>("ui/SKillInfoView");
        GameObject gb=GameObject.Instantiate<GameObject>(rs);
        gb.GetComponent<SKillInfoView>().vo = vo;
        gb.GetComponent<SKillInfoView>().render = render;
        return gb.GetComponent<SKillInfoView>();
    }
    #endregion
}
