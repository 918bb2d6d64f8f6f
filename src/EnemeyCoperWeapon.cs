/*
 * Fires a two-round volley of "EnemeyCoperBullet" shells from firePoint1 and then firePoint2, 0.30
 * s apart. Each round comes with a shell muzzle effect, an animation call and a missile sound.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class EnemeyCoperWeapon : AWeapon {

	public Transform firePoint1;
	public Transform firePoint2;
	public Transform firePoint3;
    public Transform firePoint4;

	private Coroutine _cor;
	private string bulletName = "EnemeyCoperBullet";
    private string fireEffectName = "ShellFireEffect";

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
		createBullet(0);
		yield return new WaitForSeconds(0.30f);
        createBullet(1);
	}

	void OnDisable()
	{
		if(_cor != null)
		{
			StopCoroutine(_cor);
			_cor = null;
		}
	}

	private void createBullet(int dex)
	{
		if(targetInRange == null)
		{
			return;
		}
		
		// A round is dropped, not delayed, when the unit moves and canFireWhenMoving is off.
		if(!canFireWhenMoving && moveObj.isMoving)
		{
			return;
		}
		
		// dex 0 to 3 select the four fire points. Any other value falls back to firePoint1. This
		// class only uses 0 and 1.
		Transform firePoint = firePoint1;
		if (dex == 0)
		{
			firePoint = firePoint1;

		} else if(dex == 1)
		{
			firePoint = firePoint2;
		} else if(dex == 2)
		{
            firePoint = firePoint3;
		} else if(dex == 3)
		{
            firePoint = firePoint4;
		}
		
		GameObject bullet = ObjectPool.instance.getObject(bulletName);
		bullet.transform.position = firePoint.position;
		ABullet bulletScript = bullet.GetComponent<ABullet>();
        bulletScript.dex = dex;
		bulletScript.init(self.gameObject,targetInRange);
		
		if (onCreateBulltHandler != null)
		{
			onCreateBulltHandler(bulletScript);
		}
		
		bullet.SetActive(true);

        new ShowFireEffectCommand().excute(fireEffectName, firePoint.position, bullet.transform.rotation);
		
		if(aniControl != null)
		{
			aniControl.onFire(dex);
		}

        SoundManager.playSound(SoundManager.instance.missileFire2);
	}
}
