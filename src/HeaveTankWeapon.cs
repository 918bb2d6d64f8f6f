/*
 * A heavy tank that mixes shells and missiles. Against ground targets it usually fires two "Shell"
 * rounds from firePoint1 and firePoint2 and triggers the matching animations. Every fourth ground
 * volley, and every air volley, it instead fires two missiles from firePoint3 and firePoint4. The
 * missiles are "AntiAirMissile" for air targets and "HeaveTankMissile" otherwise. _fireNum counts
 * the ground volleys and is reset when the tank is disabled.
 */
using UnityEngine;
using System.Collections;

public class HeaveTankWeapon : AWeapon {

	public Transform firePoint1;
	public Transform firePoint2;
	public Transform firePoint3;
	public Transform firePoint4;

	private Animator _ani;
	private Coroutine _cor;

	private string trigger1 = "fire1";
	private string trigger2 = "fire2";

    private string fireEffectName = "ShellFireEffect";

    private string bulletName1 = "AntiAirMissile";
    private string bulletName2 = "Shell";
    private string bulletName3 = "HeaveTankMissile";

	protected override void Start ()
	{
		base.Start();
		_ani = transform.GetComponentInChildren<Animator>();
	}
	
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
		bool isInAir = targetInRange.GetComponent<AUnit>().isInAir;
        // _fireNum starts at 1 and is pre-incremented, giving 2, 3, 4, and so on. The third ground
        // volley after enabling (4 % 4 == 0) is a missile volley, then the seventh, and so on. Air
        // volleys short-circuit before the increment, so they are not counted.
        if (isInAir == false && (++_fireNum) % 4 != 0)
		{
			createBullet(0, isInAir);
			// The trigger is set even if createBullet returned early for a missing target or for
			// moving.
			_ani.SetTrigger(trigger1);
			
			yield return new WaitForSeconds(0.35f);
			createBullet(1, isInAir);
			_ani.SetTrigger(trigger2);
            
		} else
		{
			createBullet(2, isInAir);
			yield return new WaitForSeconds(0.30f);
            createBullet(3, isInAir);
		}
		
	}
	
	void OnDisable()
	{
		if(_cor != null)
		{
			StopCoroutine(_cor);
			_cor = null;
		}
        _fireNum = 1;
	}

    private int _fireNum = 1;
	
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


        // Shells use dex 0 and 1. dex 2 and 3 switch to a missile chosen by altitude.
        string bulletName = bulletName2;
        if (dex >= 2)
        {
            bulletName = inAir ? bulletName1 : bulletName3;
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

        // Missile and shell rounds each have their own sound.
        if (dex >= 2)
        {
            SoundManager.playSound(SoundManager.instance.rocketFire2);
        }
        else
        {
            SoundManager.playSound(SoundManager.instance.shellFire2);
        }
	}
}
