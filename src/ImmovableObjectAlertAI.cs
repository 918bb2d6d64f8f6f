/// <summary>
/// Alert state for a unit that cannot move. It picks an enemy that its weapon can attack and has in
/// range, gives that enemy to the weapon, and replaces itself with ImmovableObjectAttackAI.
/// Candidates with a higher damage ratio against their armor come first, then those with a higher
/// unit cost; units sharing a config id compare equal. Config is looked up by object name, and
/// findTarget returns null when no enemy qualifies.
/// </summary>
public class ImmovableObjectAlertAI : AAlertAI
{
    override protected void onFindObject(UnityEngine.GameObject minDisObj){
        weapon.targetInRange = minDisObj;
        gameObject.AddComponent<ImmovableObjectAttackAI>();
        UnityEngine.Object.Destroy(this);
    }

    override protected UnityEngine.GameObject findTarget(){
        var list = UnitManager.instance.getEnemeyUnits(self.team);
        var filter = list.FindAll((p) => {
            if (weapon.canAttackTarget(p) && weapon.isTargetInRange(p)) {
                return true;
            }
            return false;
        });
        if (filter.Count <= 0) return null;
        filter.Sort((p1,p2)=>{
            // 索敌：相性优先（克制 > 不克制） > 兵种价格大者优先
            UnitVO forst = UnitConfProxy.instance.getUnitVOByPrefabName(p1.name);
            UnitVO second = UnitConfProxy.instance.getUnitVOByPrefabName(p2.name);
            if (forst.id == second.id) {
                return 0;
            }
            // 相性克制对方的优先
            float d1 = UnitCounters.getDamageRatio(weapon.bulletAttackType, p1.GetComponent<AUnit>().armorType);
            float d2 = UnitCounters.getDamageRatio(weapon.bulletAttackType, p2.GetComponent<AUnit>().armorType);
            if (d1 > d2) {
                return -1;
            } else if (d1 < d2) {
                return 1;
            }
            float firstCost = forst.cost;
            float secondCost = second.cost;
            if (firstCost > secondCost) {
                return -1;
            } else if (firstCost < secondCost) {
                return 1;
            }
            return 0;
        });
        return filter[0];
    }
}
