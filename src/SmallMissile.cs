/*
 * A curving missile with a random bend. On arrival it damages ground enemy units within aoeRange,
 * each by a random ±20%. It then stops its tail flare, hides its sprite, shows a hit effect, a
 * crater and a sound, and destroys itself after 5 s.
 */
using UnityEngine;
using DG.Tweening;

public class SmallMissile : BulletWithCurve {

	ParticleSystem flare;

	protected override void Awake(){
		base.Awake ();
		ease = Ease.Linear;
		isCurve = true;
		curveRatio = Random.Range (0.1f, 0.35f);
		// A child named MissileTail with a ParticleSystem is required. Without it, Awake throws.
		flare = transform.Find ("MissileTail").GetComponent<ParticleSystem> ();
	}

	protected override void process(){
		base.process ();
	}
		
	protected override void onMoveComplete(){

		// Candidates come only from the enemy team list, and air units are left out.
		var targets = UnitManager.instance.getUnitsByTeam (TeamEnum.ENEMEY).FindAll (p => {
			float dis = Vector3.Distance (p.transform.position, transform.position);
			if (dis <= aoeRange) {
				AUnit aUnit = p.GetComponent<AUnit> ();
				if (aUnit == null) {
					Debug.LogWarning ("NO AUNIT");
					return false;
				} else if (aUnit != null && !aUnit.isInAir && aUnit.team != TeamEnum.FRIEND) {
					return true;
				}

			}

			return false;
		});

		targets.ForEach (p => {
			AUnit aUnit = p.GetComponent<AUnit> ();
			float damage = UnitCounters.getDamageRatio (attackType, aUnit.armorType) * realDamage * damageRatio;
			// Example: type ratio 1 × realDamage 30 × damageRatio 1 gives 24 to 36 per unit.
			aUnit.life -= damage * Random.Range(0.8f, 1.2f);
		});

		flare.Stop ();
		GetComponent<SpriteRenderer> ().enabled = false;
		// The 5 s delay keeps the object and its stopping flare particles alive before removal.
		Destroy (gameObject, 5);

        new ShowHitEffectCommand().excute(hitEffect.name, transform.position, false);
		Crater.create (transform.position, 1);
        SoundManager.playSound(hitSound, 0, 1, 1);
	}
}
