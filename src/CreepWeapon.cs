/*
 * A creep attack: one frame after fire, it plays the fire animation, and 0.45 s later spawns a
 * single CreepBullet at firePoint and plays the creep sound.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CreepWeapon : AWeapon {
	
	private Coroutine _cor;
	private string bulletName = "CreepBullet";

	protected override void fire ()
	{
		if(_cor != null)
		{
			StopCoroutine(_cor);
		}
		
		_cor = StartCoroutine(subFire());
	}

	IEnumerator subFire()
	{
		yield return null;
		if(aniControl != null)
		{
			aniControl.onFire(0);
		}
		yield return new WaitForSeconds(0.45f);
		createBullet();
	}

	void OnDisable()
	{
		if(_cor != null)
		{
			StopCoroutine(_cor);
			_cor = null;
		}
	}

	private void createBullet()
	{
		if(targetInRange == null)
		{
			return;
		}
		
		GameObject bullet = ObjectPool.instance.getObject(bulletName);
		bullet.transform.position = firePoint.position;
		ABullet bulletScript = bullet.GetComponent<ABullet>();
		// firePointTrans is set and the bullet activated before init, so the bullet's OnEnable
		// runs before init does.
		bulletScript.firePointTrans = firePoint;
		bullet.SetActive(true);
		
		bulletScript.init(self.gameObject,targetInRange);
		
		if (onCreateBulltHandler != null)
		{
			onCreateBulltHandler(bulletScript);
		}

        SoundManager.playSound(SoundManager.instance.crawFire);
	}
}
