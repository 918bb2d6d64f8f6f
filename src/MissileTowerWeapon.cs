/*
 * A two-barrel missile launcher. Each fire runs a coroutine that sets the first trigger and
 * launches a missile from firePoint1. It then waits 0.5 s, sets the second trigger and launches
 * from firePoint2. Finally it waits half of fireInterval before setting the end trigger. A missile
 * is skipped if the target is gone, or if the unit is moving and cannot fire while moving.
 */
using UnityEngine;
using System.Collections;

public class MissileTowerWeapon : AWeapon {

	public Transform firePoint1;
	public Transform firePoint2;

	Animator _ani;
	Coroutine _cor;
	string trigger1 = "fire1";
	string trigger2 = "fire2";
	string trigger3 = "endFire";
	string bulletName = "Missile";
	string bulletName2 = "MissileFor3Star";

	protected override void Start(){
		base.Start ();
		_ani = GetComponentInChildren<Animator> ();
	}

    protected override void fire() {
		if (_cor != null) {
			StopCoroutine(_cor);
		}
		_cor = StartCoroutine (subFire ());
    }

    IEnumerator subFire(){
		_ani.SetTrigger (trigger1);
		createBullet (0);
        yield return new WaitForSeconds(0.5f);

		_ani.SetTrigger (trigger2);
		createBullet (1);
        yield return new WaitForSeconds(fireInterval / 2);

		_ani.SetTrigger (trigger3);

    }

	void OnDisable(){
		if (_cor != null) {
			StopCoroutine (_cor);
			// The handle is cleared with the coroutine, so the next fire has nothing stale to
			// stop.
			_cor = null;
		}
	}

	void createBullet(int dex){
        if (targetInRange == null)
        {
            return;
        }

        if (!canFireWhenMoving && moveObj.isMoving) {
            return;
        }

		Transform firePoint = dex == 0 ? firePoint1 : firePoint2;

		string bName = bulletName;
		// Only the second missile of a top-level tower can be the stronger variant, with a 50%
		// chance. That is about one missile in four overall.
		if (dex == 1 && unitExp.isTopLevel && Random.Range(0f,1f) < 0.5f) {
			bName = bulletName2;
		}
		var b = ObjectPool.instance.getObject (bName);
		b.transform.position = firePoint.position;
		var ab = b.GetComponent<ABullet> ();
		// The barrel index goes to the bullet and to aniControl.onFire.
		ab.dex = dex;
		ab.init (self.gameObject, targetInRange);

		if (onCreateBulltHandler != null) {
			onCreateBulltHandler (ab);
		}

		b.SetActive (true);
		if (aniControl != null) {
			aniControl.onFire (dex);
		}

        SoundManager.playSound(SoundManager.instance.missileFire, 0, 1, 1);
    }

}
