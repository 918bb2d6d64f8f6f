/*
 * A bullet that, when it kills a ground enemy whose unit config id is not 5, spawns a friendly
 * Zerg where it hit and tints that Zerg green.
 */
using UnityEngine;

public class MakeZergBullet : Bullet {

	float makeZergRatio = 1f;
	string Zerg = "Zerg";

	protected override void onKillEnemey(){
		base.onKillEnemey ();

		if (targetUnit.team == TeamEnum.ENEMEY && !targetUnit.isInAir
            && UnitConfProxy.instance.getUnitVOByPrefabName(targetUnit.gameObject.name).id != 5 ) {
			var zerg = new AddUnitCommand().excute (Zerg, TeamEnum.FRIEND, transform.position, true);
			zerg.GetComponent<ColorTint> ().addColor (Color.green, 1);
		}
	}
}
