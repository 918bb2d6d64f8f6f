/*
 * Pre-battle screen where the player picks three skills. OnEnable clears the skill manager's list
 * and the session's chosen flag. Start binds both lists and rebuilds them on every skill change
 * event. The chosen list always has three slots, with null for empty ones. onRandom picks three
 * distinct random skills. onOk refuses, with a shake, a sound and a popup, until three are chosen;
 * it then sets isSkillChoosed, which BottomView waits for, and destroys the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 选择技能
public class ChooseSkillView : MonoBehaviour
{
    //所有技能列表
    private SimpleVList allSkillList;

    //被选择的列表
    private SimpleVList choosedSkillList;

    public ChooseSkillView()
    {
    }

    public static ChooseSkillView create()
    {
        GameObject asset = Resources.Load<GameObject>("ui/ChooseSkillView");
        GameObject obj = UnityEngine.Object.Instantiate(asset);

        return obj.GetComponent<ChooseSkillView>();
    }

    /// <summary>
    /// OnEnable runs before Start, so the first refresh is built from an empty selection.
    /// </summary>
    void OnEnable()
    {
        SkillManager.instance.lastSelectedSkillID = 0;
        GameSession.instance.isSkillChoosed = false;
        SkillManager.instance.skillList.Clear();
    }

    // Use this for initialization
    void Start()
    {
        allSkillList = transform.Find("Panel/allSkills").GetComponent<SimpleVList>();
        choosedSkillList = transform.Find("Panel/choosedSkills").GetComponent<SimpleVList>();

        SkillManager.instance.onSkillChangeHandler += onSKillChange;

        refreshSkills();
    }

    void OnDestroy()
    {
        SkillManager.instance.onSkillChangeHandler -= onSKillChange;
    }

    //技能列表改变回调
    private void onSKillChange()
    {
        refreshSkills();
    }

    //更新技能列表
    private void refreshSkills()
    {
        //设置所有技能列表的数据源
        allSkillList.dataProvider = DataProviderUtil.getDataProvier(SkillConfProxy.instance.getSkillList());

        //获取已经选中的技能，排序
        var choosedSkills = new List<SkillVO>() { null, null, null };

        for (int i = 0; i < choosedSkills.Count; i++)
        {
            if (i < SkillManager.instance.skillList.Count)
            {
                choosedSkills[i] = SkillManager.instance.skillList[i];
            }
        }

        //设置已经选中的技能列表数据源
        choosedSkillList.dataProvider = DataProviderUtil.getDataProvier(choosedSkills);
    }

    // 点击随机
    public void onRandom()
    {
        // Clears the current picks and copies the config list so each pick can be removed from the
        // copy, which keeps the three picks distinct.
        SkillManager.instance.skillList.Clear();

        List<SkillVO> temp = new List<SkillVO>();
        SkillConfProxy.instance.getSkillList().ForEach(p =>
        {
            temp.Add(p);
        });
        for (int i = 0; i < 3; ++i)
        {
            // Range with ints excludes its upper bound, so the index stays inside temp. This
            // requires at least three configured skills, since each pass removes one entry.
            SkillVO vo = temp[UnityEngine.Random.Range(0, temp.Count)];
            SkillManager.instance.addSkill(vo.id);
            temp.Remove(vo);

        }

        // With 0, no slot matches lastSelectedSkillID in ChoosedSkillRender.refreshView, so no
        // slot shakes after a random pick.
        SkillManager.instance.lastSelectedSkillID = 0;
        refreshSkills();

        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
    }

    // 点击确定
    public void onOk()
    {
        if (SkillManager.instance.skillList.Count < 3)
        {
            for (int i = 0; i < 3; i++)
            {
                // Only empty slots shake. For example, with one skill chosen, slots 1 and 2 shake.
                if (SkillManager.instance.skillList.Count <= i) transform.Find("Panel/choosedSkills").GetChild(i).GetComponent<ChoosedSkillRender>().shakeRender();
            }
            SoundManager.playSoundNoLimit(SoundManager.instance.forbid);
            GamePop.create(LM.getText("chooseSKillHint"));
            return;

        }
        GameSession.instance.isSkillChoosed = true;
        UnityEngine.Object.Destroy(this.gameObject);
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
        SoundManager.playMusic(string.Empty);
    }
}
