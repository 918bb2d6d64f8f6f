/*
 * Fires a bolt volley. It waits a frame, plays the fire animation, and 0.45 s later spawns two
 * pooled Bolt objects at firePoint1, provided a target is still in range. The sound plays once per
 * volley.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BoltWeapon : AWeapon
{
	public Transform firePoint1;
	private Coroutine _cor;
	private string bulletName = "Bolt";

	protected override void fire ()
	{
		// Calling fire again restarts the wind-up instead of stacking a second one.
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
		if(targetInRange)
		{
			createBullet();
		}
	}

	void OnDisable()
	{
		if(_cor != null)
		{
			StopCoroutine(_cor);
			_cor = null;
		}
	}
	
	protected void createBullet()
	{
		for(int i=0;i<2;++i)
		{
			GameObject obj = ObjectPool.instance.getObject(bulletName);
			obj.transform.position = firePoint1.position;
			ABullet bullet = obj.GetComponent<ABullet>();
			bullet.init(self.gameObject,targetInRange);

			if(onCreateBulltHandler != null)
			{
				onCreateBulltHandler(bullet);
			}
			// Assigned before SetActive, so the bolt's path follows the muzzle as it moves.
			bullet.firePointTrans = firePoint1;
			
			obj.SetActive(true);
		}

		SoundManager.playSound(SoundManager.instance.boltFire);
	}
}
