/*
 * A one-shot suicide attack. fire waits a frame, plays the fire animation at timeScale speed and
 * waits 0.5 s. It then stops the unit and launches one bullet. After that the unit runs its
 * onKillHandler and is removed.
 */
using UnityEngine;
using System.Collections;

public class ZergWeapon : AWeapon {

	Coroutine _cor;
	Animator ani;
	string fireTrigger = "fire";
	string bulletName = "ZergBullet";

    
	protected override void Start(){
		base.Start ();
		ani = self.GetComponentInChildren<Animator> ();
	}

    protected override void fire() {
		if (_cor != null) {
			StopCoroutine(_cor);
		}
		_cor = StartCoroutine (subFire ());
    }

    IEnumerator subFire(){


        yield return null;

		ani.speed = 1 * Time.timeScale;
		ani.SetTrigger (fireTrigger);
        yield return new WaitForSeconds (0.5f);

		self.GetComponent<MoveAbleObject> ().stopMove ();

        createBullet ();
    }

	void createBullet(){

		if (targetInRange == null) {
			return;
		}
		var b = ObjectPool.instance.getObject (bulletName);
		b.transform.position = firePoint.position;
		var ab = b.GetComponent<ABullet> ();
		ab.init (self.gameObject, targetInRange);
		// Damage is doubled against targets whose armor is NONE.
		if (targetInRange != null && targetInRange.GetComponent<AUnit>().armorType == ArmorType.NONE) {
			ab.damageRatio *= 2;
		}
		if (onCreateBulltHandler != null) {
			onCreateBulltHandler (ab);
		}
		b.SetActive (true);
		if (aniControl != null) {
			aniControl.onFire (0);
		}

        // The handler runs and the unit is removed right after launch. If the target was gone, the
        // method returned earlier and the unit stays alive.
        if (self.GetComponent<AUnit>().onKillHandler != null) {
            self.GetComponent<AUnit>().onKillHandler();
        }

        new RemoveUnitCommand().excute(self.gameObject, false);

        SoundManager.playSound(SoundManager.instance.zergFire, 0, 1, 1);
    }
}
