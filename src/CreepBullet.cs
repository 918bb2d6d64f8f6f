/*
 * A creep projectile that resolves one frame after process runs. It shows a hit effect at the fire
 * point, unless it is a bounce bullet, and then applies its hit.
 */
using UnityEngine;
using System.Collections;

public class CreepBullet : ABullet {

	public GameObject hitEffect;
	private Coroutine _cor;

	protected override void process ()
	{
		base.process();
		// A new process call cancels any pending resolution, so a pooled instance never hits twice
		// from stale calls.
		if(_cor != null)
		{
			StopCoroutine(_cor);
		}
		
		_cor = StartCoroutine(waitForEndOfFrame());
	}
	
	IEnumerator waitForEndOfFrame()
	{
		yield return null;
        if (!isBounceBullet)
        {
			new ShowHitEffectCommand().excute(hitEffect.name,firePointTrans.position);
        }
		_cor = null;
		onHitUnit(true);
	}
}
