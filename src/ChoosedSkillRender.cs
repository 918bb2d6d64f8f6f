/*
 * Slot renderer for one chosen skill. refreshView shows the icon and close button only when the
 * slot's SkillVO is in the manager's list, and it shakes the icon once if that skill was the last
 * one selected. onRemove clears the slot and flies a SkillRenderDelegate back to the skill's cell
 * in the all-skills list. The skill is removed from the manager only when that flight finishes.
 * shakeRender shakes the slot background and is what ChooseSkillView calls for empty slots.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// 已经选择的技能
public class ChoosedSkillRender : ARender
{
    private Image iconImage;
    private Button closeBtn;

    Tweener _shakeTween;
    public ChoosedSkillRender()
    {

    }

    void Awake()
    {
        iconImage = transform.Find("icon").GetComponent<Image>();
        closeBtn = transform.Find("closeBtn").GetComponent<Button>();
    }

    /// <summary>
    /// Matches by id against the manager's list; an empty (null) slot counts as not chosen.
    /// </summary>
    private bool isChoosed
    {
        get
        {
            var vo = data as SkillVO;
            if (vo == null)
            {
                return false;
            }
            return SkillManager.instance.skillList.Find(p => p.id == vo.id) != null;
        }
    }

    protected override void refreshView()
    {
        base.refreshView();

        var vo = data as SkillVO;
        if (isChoosed)
        {
            iconImage.sprite = vo.icon;
            iconImage.enabled = true;
            closeBtn.gameObject.SetActive(true);

            if (SkillManager.instance.lastSelectedSkillID == vo.id)
            {
                this.shake();
                // Cleared after the shake so later refreshes of this slot do not shake again.
                SkillManager.instance.lastSelectedSkillID = 0;
            }
        }
        else
        {
            this.onUnChoosedStates();
        }
    }

    //技能移除
    public void onRemove()
    {
        if (!isChoosed) return;
        var vo = data as SkillVO;
        if (vo == null) return;

        //上一个技能移除正在执行中
        if (SkillRenderDelegate.instance != null) return;
        onUnChoosedStates();
        // The target cell is child id minus one, so id 3 flies to child 2; this relies on ids
        // matching the all-skills list order from 1. The manager drops the skill only in the
        // callback, after the flight ends.
        SkillRenderDelegate.create(vo, transform.root, transform.position, getTargetRenderPos(vo.id - 1), () => {
            SkillManager.instance.removeSkill(vo.id);
        });

        SoundManager.playSoundNoLimit(SoundManager.instance.clickRender);
    }

    private Vector3 getTargetRenderPos(int dex)
    {
        return transform.root.Find("Panel/allSkills").GetChild(dex).position;
    }

    private void onUnChoosedStates()
    {
        iconImage.sprite = null;
        iconImage.enabled = false;
        closeBtn.gameObject.SetActive(false);
    }

    public void shake()
    {
        iconImage.transform.DOShakePosition(1, 3, 20);
        SoundManager.playSoundNoLimit(SoundManager.instance.clickRender2);
    }

    public void shakeRender()
    {
        // Kills any running shake without completing it and puts bg back at orgPos, so repeated
        // calls do not pile up offset.
        if (_shakeTween!=null)
        {
            _shakeTween.Kill(false);
        }
        transform.Find("bg").position = transform.Find("orgPos").position;
        _shakeTween = transform.Find("bg").DOShakePosition(1, 4, 25).OnComplete(() =>
        {
            // Cleared on completion so the next call has no tween to kill.
            _shakeTween = null;
        });
    }
}
