/*
 * Credits the sale price of a unit and removes it. The price is cost × (1 + 0.8 × level), then ×
 * 0.8 × (0.3 + 0.7 × life fraction), truncated. For example, cost 100 at level 1 gives 180; at
 * half life that is 180 × 0.52 = 93.6, so 93 is credited.
 */
using UnityEngine;

public class SellUnitCommand {
  public void excute(GameObject unit) {
    UnitVO vo = UnitConfProxy.instance.getUnitVOByPrefabName(unit.name);

    AUnit aUnit = unit.GetComponent<AUnit>();

    float price = vo.cost * 1f;
    UnitExp ue = unit.GetComponent<UnitExp>();
    if(ue != null) {
      price = price + price * ue.level * 0.8f;
    }
    //血量影响售价
    float xue = (aUnit.life / aUnit.realTotalLife) * 0.7f + 0.3f;
    xue = xue * 0.8f;
    price *= xue;
    GameSession.instance.money += (int)price;

    // Below 15% life, the second argument to RemoveUnitCommand is true.
    if((aUnit.life / aUnit.realTotalLife) < 0.15f) {
      new RemoveUnitCommand().excute(unit, true);
    }else {
      new RemoveUnitCommand().excute(unit, false);
    }
  }
}
