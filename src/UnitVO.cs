/*
 * Unit config data; name, description and icon are looked up by id on every read, from LM texts
 * and IconManager's unit icon list.
 */
using UnityEngine;

public class UnitVO {
  public int id;
  public int cost;
  public float cd;
  public string prefabName;
  public int exp;
  public bool canBuild;
  public int[] upExp;
  public float range;
  public int award;//奖励金钱数额
  public int team;

  public string name {
    get {
      return LM.getText("unitName" + id);
    }
  }

  public string desc {
    get {
      return LM.getText("unitDesc" + id);
    }
  }

  public Sprite icon {
    get {
      // Icons are matched by id against IconManager's unitIcons entries.
      return IconManager.instance.unitIcons.Find(p => p.id == id).icon;
    }
  }
  
}
