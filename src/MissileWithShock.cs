/*
 * A missile whose area hit spawns a shock explosion effect. It adds ShockBuff to the direct target
 * and to every other unit hit in the area that is still alive. Units that have lived 0.3 s or less
 * get no buff.
 */
using UnityEngine;

public class MissileWithShock : BulletWithCurve {

	string ShockMissileExplode = "ShockMissileExplode";

	protected override void aoeDamge(){

		var eO = ObjectPool.instance.getObject (ShockMissileExplode);
		eO.transform.position = transform.position;
		eO.SetActive (true);

		if (targetUnit != null && !targetUnit.dead && targetUnit.liveTime > 0.3f) {
			targetUnit.gameObject.AddComponent<ShockBuff> ();
		}

        // With no area range or no area ratio, only the direct target is shocked.
        if (aoeRange <= 0 || aoeDamageRatio <= 0)
        {
            return;
        }

        var aoeUnits = getAOEAffectedUnits();
		aoeUnits.ForEach (p => {
			AUnit aUnit = p.GetComponent<AUnit> ();
			// Area damage is type ratio × realDamage × damageRatio × aoeDamageRatio. For example,
			// 1.5 × 20 × 1 × 0.5 gives 15.
			float damage = UnitCounters.getDamageRatio (attackType, aUnit.armorType) * realDamage * damageRatio;
			aUnit.life -= damage * aoeDamageRatio;
			if (!aUnit.dead && aUnit != targetUnit && aUnit.liveTime > 0.3f) {
				p.AddComponent<ShockBuff> ();
			}
		});
	}
}
