/*
 * Chooses its attack from the target's altitude, which is read once at the start of each volley. A
 * ground target gets two "CoperBullet" shells from firePoint1 and then firePoint2, 0.35 s apart.
 * An air target gets five "Bullet" rounds from firePoint0, 0.15 s apart. Each round creates a
 * pooled bullet, a muzzle effect, a sound and an animation call.
 */
using UnityEngine;
using System.Collections;

public class CoperWeapon : AWeapon {

	public Transform firePoint1;
	public Transform firePoint2;
	public Transform firePoint0;
	
	private Coroutine _cor;
	private string bulletName1 = "Bullet";
	private string bulletName2 = "CoperBullet";
    private string fireEffect1 = "BulletFire";
    private string fireEffect2 = "ShellFireEffect";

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
		// Dereferenced without a check, so fire needs a target in range when it is called.
		// createBullet checks again before each shot, because the target can vanish mid-volley.
		bool isInAir = targetInRange.GetComponent<AUnit>().isInAir;
		if (isInAir == false)
		{
			createBullet(0, isInAir);
			yield return new WaitForSeconds(0.35f);
			createBullet(1, isInAir);
			yield return new WaitForSeconds(0.35f);
		} else
		{
			for(int i=0;i<5;++i)
			{
				createBullet(0, isInAir);
				yield return new WaitForSeconds(0.15f);
			}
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

	private void createBullet(int dex, bool inAir)
	{
		if(targetInRange == null)
		{
			return;
		}
		
		if(!canFireWhenMoving && moveObj.isMoving)
		{
			return;
		}
		
		// Air rounds always use firePoint0. For ground shells, dex 0 maps to firePoint1 and dex 1
		// to firePoint2.
		Transform firePoint = firePoint0;
		if (inAir == false)
		{
			if (dex == 0)
			{
				firePoint = firePoint1;
				
			} else if(dex == 1)
			{
				firePoint = firePoint2;
			}
		}

        string bulletName = inAir ? bulletName1 : bulletName2;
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

        if (inAir)
        {
			new ShowFireEffectCommand().excute(fireEffect1,firePoint.position,bullet.transform.rotation);
            // The machine-gun sound is capped at 8 concurrent sounds. The shell sound below plays
            // every time.
            if (SoundManager.instance.playingSoundList.Count < 8)
            {
                SoundManager.playSound(SoundManager.instance.bulletFire);
            }
        }
		else
        {
			new ShowFireEffectCommand().excute(fireEffect2, firePoint.position, bullet.transform.rotation);

            SoundManager.playSound(SoundManager.instance.missileFire3);
        }
		
		if(aniControl != null)
		{
			aniControl.onFire(dex);
		}
	}
}
