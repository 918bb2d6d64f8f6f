/*
 * A GunWeapon variant with two barrels that alternate by round index. It skips rounds when there
 * is no target, and it uses a second machine-gun sound.
 */
using UnityEngine;

public class BulletTankWeapon : GunWeapon {

	public Transform firePoint1;
	public Transform firePoint2;
	
	private string trigger1 = "fire1";
	private string trigger2 = "fire2";
	
	protected override void createBullet (int dex)
	{
		if(targetInRange == null)
		{
			return;
		}
		
		if(!canFireWhenMoving && moveObj.isMoving)
		{
			return;
		}
		
		// Rounds 0, 2 and 4 of a burst leave from firePoint1 with trigger "fire1". Rounds 1 and 3
		// leave from firePoint2 with "fire2".
		bool useFirstBarrel = dex % 2 == 0;
		Transform firePoint = useFirstBarrel ? firePoint1 : firePoint2;
		
		if(useFirstBarrel)
		{
			_ani.SetTrigger(trigger1);
		}else
		{
			_ani.SetTrigger(trigger2);
		}
		
		GameObject bullet = ObjectPool.instance.getObject(bulletName);
		bullet.transform.position = firePoint.position;
		ABullet bulletScript = bullet.GetComponent<ABullet>();
		bulletScript.init(self.gameObject,targetInRange);

		if (onCreateBulltHandler != null)
		{
			onCreateBulltHandler(bulletScript);
		}
		
		
		bullet.SetActive(true);
		new ShowFireEffectCommand().excute(fireEffectName,firePoint.position,bullet.transform.rotation);
		
		if(aniControl != null)
		{
			aniControl.onFire(dex);
		}
	}

    protected override void playSound()
    {
        // Like the base class, the sound is skipped while 5 or more sounds are playing.
        if (SoundManager.instance.playingSoundList.Count < 5)
        {
            SoundManager.playSound(SoundManager.instance.machineGunFire2);
        }
    }
}
