/*
 * A machine gun that fires bursts. Each fire call plays one sound and then spawns five pooled
 * bullets, subFireInterval apart. Subclasses override createBullet and playSound to change the
 * barrels and the sound.
 */
using UnityEngine;
using System.Collections;

public class GunWeapon : AWeapon {

	/// <summary>
	/// Fetched in Start. createBullet uses it without a check, so Start must run before the first
	/// burst.
	/// </summary>
	protected Animator _ani;

	private Coroutine _cor;

    private Vector3 targetPos = Vector3.zero;

    private string trigger = "fire";
    /// <summary>
    /// At 0.085 s, the fifth round leaves 0.34 s after the first.
    /// </summary>
    public float subFireInterval = 0.085f;
    protected string bulletName = "Bullet";
    protected string bulletName2 = "BulletFor3Star";
    protected string fireEffectName = "BulletFire";

	protected override void Start ()
	{
		base.Start();
		_ani = GetComponentInChildren<Animator>();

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
        if(targetInRange != null)
        {
            // When the burst starts, it stores the target's position. Rounds fired after the
            // target is lost fly to this point. If there is no target at the start, the last
            // stored position is used, which is Vector3.zero before any has been stored.
            targetPos = targetInRange.transform.position;
        }

        playSound();

		for(int i=0;i<5;++i)
		{
			createBullet(i);
			yield return new WaitForSeconds(subFireInterval);
		}
	}

    protected virtual void playSound()
    {
        if (SoundManager.instance.playingSoundList.Count < 5)
        {
            SoundManager.playSound(SoundManager.instance.machineGunFire);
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

    protected virtual void createBullet(int dex)
	{
		if(!canFireWhenMoving && moveObj.isMoving)
		{
			return;
		}

		_ani.SetTrigger(trigger);

        // Top-level units fire the "BulletFor3Star" variant.
        string bName = unitExp.isTopLevel ? bulletName2 : bulletName;
		GameObject bullet = ObjectPool.instance.getObject(bName);
		bullet.transform.position = firePoint.position;
		ABullet bulletScript = bullet.GetComponent<ABullet>();
        if (targetInRange != null)
        {
		    bulletScript.init(self.gameObject,targetInRange);
        }
        else
        {
            bulletScript.init(self.gameObject, targetPos);
        }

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
}
