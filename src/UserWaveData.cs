/*
 * Plain data objects for one saved wave: the save label and times, friend units with position,
 * level, life and buffs, skill cooldowns, session data, elapsed ticker time and the wave number.
 */
using System.Collections.Generic;

public class UserWaveData
{
    public string id = string.Empty;
    public string label = "saved data";
    public string time = string.Empty;
    public double secondsTime;
    public List<UnitWithPos> units = new List<UnitWithPos>();
    public List<SkillWithCD> skills = new List<SkillWithCD>();

    public SessionData session;
    public float passedTime;
    public int wave;

    public UserWaveData(string id)
    {
        this.id = id;
    }

    public UserWaveData() { }
}

public class UnitWithPos
{
    public int unitID;
    public int unitLevel;
    public float unitLife;
    public float posX;
    public float posY;
    public bool haveAI;
    public List<BuffWithTime> buffs = new List<BuffWithTime>();
}

public class SkillWithCD
{
    public int id;
    public float time;
}

public class BuffWithTime
{
    /// <summary>
    /// Type name of the buff, matched by name when buffs are rebuilt.
    /// </summary>
    public string buffName;
    public float time;
}
