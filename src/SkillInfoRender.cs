/*
 * List row for a selectable skill. It shows the icon and info button until the skill is among the
 * chosen ones, then blanks them. A click starts a fly-to-slot animation toward the next free
 * chosen-skill slot, and the skill is added only in that animation's callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkillInfoRender : ARender
{
    Image iconImage;
    Button infoBtn;
    Text nameTxt;

    private void Awake()
    {
        this.iconImage = this.transform.Find("icon").GetComponent<Image>();
        this.infoBtn = this.transform.Find("infoBtn").GetComponent<Button>();
        this.nameTxt = this.transform.Find("nameTxt").GetComponent<Text>();
    }

    #region  EVENT
    public override void onClickRender()
    {
        // Guards in order: the skill is already chosen, three skills are already chosen, or
        // another fly animation is still live through its static instance.
        if (this.isChoosed)
            return;
        SkillVO vo = data as SkillVO;
        if (SkillManager.instance.skillList.Count >= 3)
            return;

        if (SkillRenderDelegate.instance != null)
            return;

        // The row blanks at once, before addSkill in the callback makes isChoosed true.
        this.onChoosedStates();
        // The target slot index equals the current count, so with one skill chosen the icon flies
        // to child 1 of choosedSkills.
        SkillRenderDelegate.create(vo, this.transform.root, this.transform.position, this.getTargetRenderPos(SkillManager.instance.skillList.Count), () =>
        {
            SkillManager.instance.addSkill(vo.id);
        });
        SoundManager.playSoundNoLimit(SoundManager.instance.clickRender);
    }

    private Vector3 getTargetRenderPos(int dex)
    {
        return this.transform.root.Find("Panel/choosedSkills").GetChild(dex).position;
    }
    #endregion

    #region  UI
    protected override void refreshView()
    {
        base.refreshView();
        SkillVO vo = data as SkillVO;
        if (this.isChoosed)
        {
            this.onChoosedStates();
        }
        else
        {
            this.iconImage.sprite = vo.icon;
            this.iconImage.enabled = true;
            this.infoBtn.gameObject.SetActive(true);

            // Shakes once for the skill remembered as last selected, then clears the id so later
            // refreshes don't shake again.
            if (SkillManager.instance.lastSelectedSkillID == vo.id)
            {
                this.shake();
                SkillManager.instance.lastSelectedSkillID = 0;
            }
        }

        this.nameTxt.text = vo.name;
    }

    private void onChoosedStates()
    {
        this.iconImage.enabled = false;
        this.iconImage.sprite = null;
        this.infoBtn.gameObject.SetActive(false);
    }

    bool isChoosed
    {
        get
        {
            SkillVO vo = data as SkillVO;
            // Membership is checked by id in the manager's list, so the chosen state follows the
            // manager rather than the row.
            return SkillManager.instance.skillList.Find((p) => p.id == vo.id) != null;
        }
    }

    public void onClickInfo()
    {
        SKillInfoView.create(this.data as SkillVO, this);
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);

    }

    public void shake()
    {
        this.iconImage.transform.DOShakePosition(1f, 3f, 20, 90f, false);
        SoundManager.playSoundNoLimit(SoundManager.instance.clickRender2);
    }

    #endregion
}
