using System.Collections.Generic;

/// <summary>
/// The skills chosen for the battle, in the order they were picked.
/// </summary>
public class SkillManager
{
	public static SkillManager instance = new SkillManager();

	public delegate void SkillDelegate();
	/// <summary>
	/// Raised by addSkill and removeSkill; clearing skillList directly raises nothing.
	/// </summary>
	public SkillDelegate onSkillChangeHandler;

	public List<SkillVO> skillList = new List<SkillVO>();

	/// <summary>
	/// Id of the skill added or removed last, so its render can shake once; the render clears it.
	/// </summary>
	public int lastSelectedSkillID;

	public void addSkill(int id)
	{
		skillList.Add(SkillConfProxy.instance.getSkillList().Find(p => p.id == id));
		lastSelectedSkillID = id;
		if (onSkillChangeHandler != null)
		{
			onSkillChangeHandler();
		}
	}

	public void removeSkill(int id)
	{
		skillList.RemoveAll(p => p.id == id);
		lastSelectedSkillID = id;
		if (onSkillChangeHandler != null)
		{
			onSkillChangeHandler();
		}
	}
}
