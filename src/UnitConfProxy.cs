using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using XmlParser;

/// <summary>
/// Unit table read from Resources "conf/unit" on first use. A unit is found by id or by prefab
/// name, which is also the name of its pooled object.
/// </summary>
public class UnitConfProxy
{
	private static UnitConfProxy _instance;
	public static UnitConfProxy instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UnitConfProxy();
			}
			return _instance;
		}
	}

	private List<UnitVO> _list = new List<UnitVO>();

	/// <summary>
	/// One unit row per unit; upExp holds the three level thresholds separated by commas, canBuild
	/// is 1 or 0.
	/// </summary>
	private UnitConfProxy()
	{
		XMLNode root = new XMLParser().Parse(Resources.Load<TextAsset>("conf/unit").text);
		XMLNodeList list = root.GetNodeList("unit_Tab>0>unit");
		for (int i = 0; i < list.Count; i++)
		{
			XMLNode p = list[i] as XMLNode;
			UnitVO vo = new UnitVO();
			vo.id = int.Parse(p.GetValue("id>0>_text"));
			vo.cost = int.Parse(p.GetValue("cost>0>_text"));
			vo.cd = float.Parse(p.GetValue("cd>0>_text"), CultureInfo.InvariantCulture);
			vo.prefabName = p.GetValue("prefabName>0>_text");
			vo.exp = int.Parse(p.GetValue("exp>0>_text"));
			vo.canBuild = p.GetValue("canBuild>0>_text") == "1";
			vo.upExp = System.Array.ConvertAll(p.GetValue("upExp>0>_text").Split(','), int.Parse);
			vo.range = float.Parse(p.GetValue("range>0>_text"), CultureInfo.InvariantCulture);
			vo.award = int.Parse(p.GetValue("award>0>_text"));
			vo.team = int.Parse(p.GetValue("team>0>_text"));
			_list.Add(vo);
		}
	}

	/// <summary>
	/// The proxy's own list, in table order.
	/// </summary>
	public List<UnitVO> getUnitList()
	{
		return _list;
	}

	public UnitVO getUnitVOByID(int id)
	{
		return _list.Find(p => p.id == id);
	}

	public UnitVO getUnitVOByPrefabName(string prefabName)
	{
		return _list.Find(p => p.prefabName == prefabName);
	}
}
