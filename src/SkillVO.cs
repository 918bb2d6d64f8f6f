/*
 * Skill config; name, description and icon are looked up by id on every read, from LM texts and
 * IconManager's skill icon list.
 */
using UnityEngine;

public class SkillVO {
  public int id;
  public bool affectEnemeyTeam;
  public bool affectFriendTeam;
  public float range;
  public bool affectTower;
  public bool affectAir;
  public float cd;

  public string name {
    get {
      // The key is "skillName" followed by the id, for example "skillName3".
      return LM.getText("skillName" + id);
    }
  }
  public string desc {
    get {
      return LM.getText("skillDesc" + id);
    }
  }
  public Sprite icon {
    get {
      return IconManager.instance.skillIcons.Find(p => p.id == id).icon;
    }
  }
}
