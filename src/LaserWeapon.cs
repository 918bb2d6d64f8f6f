/*
 * A laser weapon that charges for one second and then fires a laser bullet at its current target.
 * Nearby friendly laser units join in if they have no target and are not cooling down. While this
 * unit charges, their charge particles play. When it fires, up to five of them are put into
 * cooldown. Each one sends a support beam to this unit and adds damage to the main shot. Anti-air
 * and the stronger laser variant follow unitExp.isTopLevel, which is checked again on enable, on
 * start and on each level change.
 */
using UnityEngine;
using System.Collections;

public class LaserWeapon : AWeapon {

	public ParticleSystem particle;

	/// <summary>
	/// The pending charge coroutine. fire stops it before starting a new one, so only one charge is
	/// ever running.
	/// </summary>
	Coroutine _cor;
	string bulletName = "Laser";
	string bulletNameFor3Star = "LaserFor3Star";
	string supportLaserName = "SupportLaser";
	/// <summary>
	/// The largest distance between this unit and a friendly laser unit for that unit to join the
	/// shot.
	/// </summary>
	float combineDis = 3.8f;

	protected override void fire(){
		if (_cor != null) {
			StopCoroutine(_cor);
		}
		_cor = StartCoroutine (subFire());
	}

	protected override void OnEnable(){
		base.OnEnable ();
		updateAntiAir ();
	}

	protected override void Start(){
		base.Start ();
		// This is removed in OnDestroy, so a level change updates anti-air without polling.
		unitExp.onLevelChange += updateAntiAir;
		updateAntiAir ();
	}

	void updateAntiAir(){
		// OnEnable runs before Start, so unitExp may still be null on that call.
		if (unitExp != null) {
			antiAir = unitExp.isTopLevel;
		}
	}

	void OnDestroy(){
		if (unitExp != null) {
			unitExp.onLevelChange -= updateAntiAir;
		}
	}

	IEnumerator subFire(){


        if (unitExp.isTopLevel)
        {
            particle.startSize = 0.15f;
            particle.startColor = Color.red;
        }
        else
        {
            particle.startSize = 0.1f;
            particle.startColor = Color.white;
        }

        particle.Play ();

        SoundManager.playSound(SoundManager.instance.laserPrepare, 0, 0.6f, 20);

		preWarmSupportLasers ();

		// The target is checked again after the wait. If it has gone, no shot is made, though the
		// charge particle and sound have already played.
		yield return new WaitForSeconds (1);

		if (targetInRange == null) {
			yield break;
		}

		string bName = unitExp.isTopLevel ? bulletNameFor3Star : bulletName;
		var bO = ObjectPool.instance.getObject (bName);
		bO.transform.position = firePoint.position;
		var ab = bO.GetComponent<Laser> ();

        // Helpers are put into cooldown and their beams spawned here. The returned count and extra
        // damage are set on the laser after it is activated.
        LaserSupportData supportData = combinLaser(ab.damage);

		ab.init (self.gameObject, targetInRange);

		if (onCreateBulltHandler != null) {
			onCreateBulltHandler (ab);
		}

		bO.SetActive (true);
		ab.combinedLaserNum = supportData.num;
        ab.extraDamage = supportData.damage;

        SoundManager.playSound(SoundManager.instance.laserFire, 0, 1, 1);
    }

    /// <summary>
    /// Any friendly unit counts as a helper if it is not this unit, has an AAI and a LaserWeapon,
    /// has no target, is not cooling down and is within combineDis. Each helper adds orgDamage
    /// times its beam's damageRatio. For example, orgDamage 100 and two helpers with ratio 0.5 give
    /// damage 100 and num 2. The loop stops after five helpers.
    /// </summary>
    LaserSupportData combinLaser(float orgDamage){

        LaserSupportData retData = new LaserSupportData();

        var furendlyUnits = UnitManager.instance.getUnitsByTeam (TeamEnum.FRIEND);
        int num = furendlyUnits.Count;
        int n = 0;
        for (int i = 0; i < num; i++)
        {
            var ofriendlyUnit = furendlyUnits [i];
            if (ofriendlyUnit == self.gameObject) {
                continue;
            }
            if (ofriendlyUnit.GetComponent<AAI> () == null) {
                continue;
            }
            var ol = ofriendlyUnit.GetComponentInChildren<LaserWeapon> ();
            if (ol != null) {
                // laser not attacking
                if (ol.targetInRange != null) {
                    continue;
                }
                // laser not cooling down
                if (ol.isCD) {
                    continue;
                }
                float dis = Vector3.Distance (self.transform.position, ofriendlyUnit.transform.position);
                if (dis <= combineDis) {
                    ol.forceCD (-1.05f);

                    var bO = ObjectPool.instance.getObject (supportLaserName);
                    bO.transform.position = ol.firePoint.position;
                    var ab = bO.GetComponent<ABullet> ();
                    // The beam's shooter is the helper and its target is this unit, not the enemy.
                    ab.init (ofriendlyUnit, self.gameObject);
                    if (ol.onCreateBulltHandler != null) {
                        ol.onCreateBulltHandler (ab);
                    }

                    retData.damage += orgDamage * ab.damageRatio;

                    bO.SetActive (true);

                    n++;

                    if (n >= 5) {
                        break;
                    }
                }

            }
        }

        retData.num = n;
        return retData;
    }

	/// <summary>
	/// Uses the same helper filter as combinLaser but only plays the helpers' charge particles. The
	/// set can differ one second later, when combinLaser checks again.
	/// </summary>
	void preWarmSupportLasers(){
		var furendlyUnits = UnitManager.instance.getUnitsByTeam (TeamEnum.FRIEND);
		int num = furendlyUnits.Count;
		for (int i = 0; i < num; i++)
		{
			var ofriendlyUnit = furendlyUnits [i];
			if (ofriendlyUnit == self.gameObject) {
				continue;
			}
			if (ofriendlyUnit.GetComponent<AAI> () == null) {
				continue;
			}
			var ol = ofriendlyUnit.GetComponentInChildren<LaserWeapon> ();
			if (ol != null) {
				// laser not attacking
				if (ol.targetInRange != null) {
					continue;
				}
				// laser not cooling down
				if (ol.isCD) {
					continue;
				}
				float dis = Vector3.Distance (self.transform.position, ofriendlyUnit.transform.position);
				if (dis <= combineDis) {
					ol.particle.Play ();
				}
			}
		}
	}



}

/// <summary>
/// The result of combinLaser: the number of helper beams and the extra damage they add to the main
/// laser.
/// </summary>
public class LaserSupportData{
    public int num;
    public float damage;
}
