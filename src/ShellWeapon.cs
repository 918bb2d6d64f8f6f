/*
 * A cannon weapon. Each fire sets the animation trigger and spawns one shell at firePoint, along
 * with a muzzle effect, an aniControl call and an optional sound. Top-level friendly units fire
 * the stronger shell.
 */
using UnityEngine;

public class ShellWeapon : AWeapon {

	public AudioClip fireSound;

	Animator _ani;
	string trigger = "fire";
	string fireEffectName = "ShellFireEffect";
    string bulletName = "Shell";
    string bulletName2 = "ShellFor3Star";

	protected override void Start(){
		base.Start ();
		_ani = transform.GetComponentInChildren<Animator> ();
	}

    protected override void fire() {
		_ani.SetTrigger (trigger);
        createBullet();
    }

	void createBullet(){

		// fire sets the trigger first, so the animation still plays when no shell is made.
		if (targetInRange == null) {
			return;
		}

		if (!canFireWhenMoving && moveObj.isMoving) {
			return;
		}

        string bName = unitExp.isTopLevel && self.team == TeamEnum.FRIEND ? bulletName2 : bulletName;
		var b = ObjectPool.instance.getObject (bName);
		b.transform.position = firePoint.position;
        var ab = b.GetComponent<ABullet> ();
        // Here the shell is activated before init and before onCreateBulltHandler runs.
        b.SetActive(true);
        ab.init (self.gameObject, targetInRange);

		if (onCreateBulltHandler != null) {
			onCreateBulltHandler (ab);
		}

		// The muzzle effect takes the shell's rotation as it stands after init.
		new ShowFireEffectCommand().excute (fireEffectName, firePoint.position, b.transform.rotation);

		if (aniControl != null) {
			aniControl.onFire (0);
		}

		if (fireSound != null) {
			SoundManager.playSound (fireSound, 0, 1, 1);
		}
	}
	
}
