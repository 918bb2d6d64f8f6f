/*
 * Saves the running game under an id through Cookie and restores it in stages. saveCurrentWave
 * gathers session data, placed friend units with level, life and buffs, skill cooldowns, elapsed
 * time and the wave, then serializes the snapshot. Restoring is split into rebuildUnits,
 * initSkills, rebuildSkills and rebuildOtherInfo, and each logs a warning and returns when given
 * null. rebuildSkills pairs saved cooldowns with the skill render children by index, so those
 * renders need to exist in saved order first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

class UserWaveDataUtil
{
    public static UserWaveData saveCurrentWave(int wave, string id)
    {
        // A negative wave is stored as 0.
        if(wave < 0){
            wave = 0;
        }

        UserWaveData data = new UserWaveData(id);
        data.label = LM.getText("wave:", wave);
        data.time = System.DateTime.Now.ToShortTimeString() + " " + System.DateTime.Now.ToShortDateString();

        System.DateTime dt = new System.DateTime(1970, 1, 1);
        System.TimeSpan toNow = System.DateTime.Now.Subtract(dt);
        // Seconds since the epoch base set above, taken from local time rather than UTC.
        data.secondsTime = toNow.TotalSeconds;

        // The WAVE_DATA0 slot also gets the auto-save suffix in its label.
        if (id == "WAVE_DATA0")
        {
            data.label += " " + LM.getText("autoSave");
        }
        data.id = id;
        data.session = GameSession.instance.getData();

        UnitManager.instance.getUnitsByTeam(TeamEnum.FRIEND).ForEach(p => {
            AUnit u = p.GetComponent<AUnit>();
            ImmovableObject move = p.GetComponent<ImmovableObject>();
            UnitExp exp = p.GetComponent<UnitExp>();

            // Only units whose ImmovableObject reports isMoveObject false are saved; each friend
            // unit is expected to carry ImmovableObject and UnitExp.
            if(!move.isMoveObject)
            {
                UnitWithPos posAndID = new UnitWithPos();
                posAndID.unitID = UnitConfProxy.instance.getUnitVOByPrefabName(p.name).id;
                posAndID.unitLevel = exp.level;
                // Life at level ratio 1: the rebuilt unit applies its level when it starts, which
                // scales its life by the level's ratio.
                posAndID.unitLife = u.life / u.lifeRatio;
                posAndID.posX = move.transform.position.x;
                posAndID.posY = move.transform.position.y;
                // Records whether an AAI component is present, so the rebuilt unit gets the same
                // choice.
                posAndID.haveAI = move.GetComponent<AAI>() != null;
                data.units.Add(posAndID);

                ABuff[] buffs = p.GetComponentsInChildren<ABuff>();

                for (int i = 0; i < buffs.Length; i++)
                {
                    BuffWithTime bt = new BuffWithTime();
                    // For a type with no namespace this is the bare class name that rebuildBuffs
                    // switches on.
                    bt.buffName = buffs[i].GetType().ToString();
                    bt.time = buffs[i].elapsedTime;
                    posAndID.buffs.Add(bt);
                }
            }
        });

        // Cooldowns are stored in the child order of the skill list, the same order rebuildSkills
        // reads back.
        SkillRender[] skills = BottomView.instance.skillList.GetComponentsInChildren<SkillRender>();
        for (int i = 0; i < skills.Length; i++)
        {
            SkillWithCD sct = new SkillWithCD();
            sct.time = skills[i].time;
            SkillVO vo = skills[i].data as SkillVO;
            sct.id = vo.id;
            data.skills.Add(sct);
        }

        data.passedTime = TimeTicker.instance.passedTime;
        data.wave = wave;

        // The snapshot is serialized and stored under the same id it carries.
        string value = Cookie.SerializeObject(data, typeof(UserWaveData));
        Cookie.save(id, value);
        Debug.Log("**********************************   WAVE " + data.wave + " SAVED ***********************************");

        return data;
    }

    public static UserWaveData getSavedWaveData(string id)
    {
        string str = Cookie.retrive(id);
        // Null means nothing was saved under this id.
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        UserWaveData data = Cookie.DeserializeObject(str, typeof(UserWaveData)) as UserWaveData;
        return data;
    }

    public static void rebuildUnits(UserWaveData data)
    {
        if (data == null)
        {
            Debug.LogWarning("no data to rebuild");
            return;
        }

        // Session state is restored before units are added.
        GameSession.instance.rebuild(data.session);

        data.units.ForEach(p => {
            UnitVO vo = UnitConfProxy.instance.getUnitVOByID(p.unitID);
            GameObject go = new AddUnitCommand().excute(vo.prefabName, TeamEnum.FRIEND, new Vector3(p.posX, p.posY), p.haveAI);
            // The level waits for the unit's Start and then scales the life set here.
            go.GetComponent<UnitExp>().forceSetLevel(p.unitLevel, false);
            go.GetComponent<AUnit>().forceSetLife(p.unitLife);

            // Buffs become new components with their elapsed time restored.
            rebuildBuffs(go, p.buffs);
        });
    }

    static void rebuildBuffs(GameObject unit, List<BuffWithTime> buffs)
    {
        for (int i = 0; i < buffs.Count; i++)
        {
            // Any name not listed adds no component.
            switch (buffs[i].buffName)
            {
                case "AddLifeBuff":
                    unit.AddComponent<AddLifeBuff>().elapsedTime = buffs[i].time;
                    break;
                case "AddDamageRatioBuff":
                    unit.AddComponent<AddDamageRatioBuff>().elapsedTime = buffs[i].time;
                    break;
                case "AddMoneyBuff":
                    unit.AddComponent<AddMoneyBuff>().elapsedTime = buffs[i].time;
                    break;
                case "BounceBulletBuff":
                    unit.AddComponent<BounceBulletBuff>().elapsedTime = buffs[i].time;
                    break;
                case "SheildBuff":
                    unit.AddComponent<SheildBuff>().elapsedTime = buffs[i].time;
                    break;
                case "SlowdownBuff":
                    unit.AddComponent<SlowdownBuff>().elapsedTime = buffs[i].time;
                    break;
                case "SwitchTeamBuff":
                    unit.AddComponent<SwitchTeamBuff>().elapsedTime = buffs[i].time;
                    break;
                case "AirObjectLeaveWhenTimeoutBuff":
                    unit.AddComponent<AirObjectLeaveWhenTimeoutBuff>().elapsedTime = buffs[i].time;
                    break;
            }
        }
    }

    public static void initSkills(UserWaveData data)
    {
        if (data == null)
        {
            Debug.LogWarning("no data to rebuild");
            return;
        }
        // The skill list is emptied first, so the saved ids replace the current skills rather than
        // extend them.
        SkillManager.instance.skillList.Clear();
        data.skills.ForEach(p => {
            SkillManager.instance.addSkill(p.id);
        });
    }

    public static void rebuildSkills(UserWaveData data)
    {
        if (data == null)
        {
            Debug.LogWarning("no data to rebuild");
            return;
        }

        SkillRender[] skills = BottomView.instance.skillList.GetComponentsInChildren<SkillRender>();
        for (int i = 0; i < skills.Length; i++)
        {
            // The i-th render takes the i-th saved cooldown, so data.skills must hold at least as
            // many entries as there are renders.
            SkillWithCD sct = data.skills[i];
            skills[i].time = sct.time;
        }
    }

    public static void rebuildOtherInfo(UserWaveData data)
    {
        if (data == null)
        {
            Debug.LogWarning("no data to rebuild");
            return;
        }

        TimeTicker.instance.passedTime = data.passedTime;

        // The wave is restored only when a wave manager exists; passedTime is always set.
        if(EnemeyWaveManager.instance != null){
            EnemeyWaveManager.instance.currentWave = data.wave;
        }

        Debug.Log("**********************************   WAVE " + data.wave + " LOADED ***********************************");
    }
}
