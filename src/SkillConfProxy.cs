using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using XmlParser;

/// <summary>
/// Skill table read from Resources "conf/skill" on first use. Ids run from 1 in list order.
/// </summary>
public class SkillConfProxy
{
	private static SkillConfProxy _instance;
	public static SkillConfProxy instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SkillConfProxy();
			}
			return _instance;
		}
	}

	private List<SkillVO> _list = new List<SkillVO>();

	/// <summary>
	/// One skill row per skill; the affect flags are 1 or 0, range is in world units and cd in
	/// seconds.
	/// </summary>
	private SkillConfProxy()
	{
		XMLNode root = new XMLParser().Parse(Resources.Load<TextAsset>("conf/skill").text);
		XMLNodeList list = root.GetNodeList("skill_Tab>0>skill");
		for (int i = 0; i < list.Count; i++)
		{
			XMLNode p = list[i] as XMLNode;
			SkillVO vo = new SkillVO();
			vo.id = int.Parse(p.GetValue("id>0>_text"));
			vo.affectEnemeyTeam = p.GetValue("affectEnemeyTeam>0>_text") == "1";
			vo.affectFriendTeam = p.GetValue("affectFriendTeam>0>_text") == "1";
			vo.affectTower = p.GetValue("affectTower>0>_text") == "1";
			vo.affectAir = p.GetValue("affectAir>0>_text") == "1";
			vo.range = float.Parse(p.GetValue("range>0>_text"), CultureInfo.InvariantCulture);
			vo.cd = float.Parse(p.GetValue("cd>0>_text"), CultureInfo.InvariantCulture);
			_list.Add(vo);
		}
	}

	/// <summary>
	/// The proxy's own list, in id order.
	/// </summary>
	public List<SkillVO> getSkillList()
	{
		return _list;
	}
}
