/*
 * Flies a unit to targetPos and decides what to do on arrival. After a short delay it forces a
 * target check. It then either switches straight to AirObjectAttackAI or registers onMoveDone with
 * the air object and starts the move. While travelling, Update checks about every 0.1 seconds and
 * switches to attack as soon as a target is in range, if stopWhenMeetEnemey is set. Subclasses
 * read _destroyed to stop once the base has handed over.
 */
using UnityEngine;
using System.Collections;

public class AirObjectMoveToTargetPosAI : AAI
{
	public bool stopWhenMeetEnemey = true;
    public Vector3 targetPos;
    public bool doNothingWhenMoveDone = false;
    protected AirObject airObject;
	private Coroutine _goonCor;
	protected bool _destroyed;
    protected override void Start()
    {
        base.Start();
        airObject = GetComponent<AirObject>();

		// Starting goon again replaces any pending run, so only one delayed start is ever waiting.
		if(_goonCor!=null){
			StopCoroutine(_goonCor);
		}
		_goonCor = StartCoroutine(goon());
    }

	private IEnumerator goon(){

		yield return new WaitForSeconds(0.1f);
        weapon.checkTargetNow();
        if (stopWhenMeetEnemey && weapon.targetInRange != null)
        {
            gameObject.AddComponent<AirObjectAttackAI>();
            Destroy(this);
        }
        else
        {
            airObject.onMoveDoneHandlers.Add(onMoveDone);

            airObject.moveTo(targetPos);
        }

		_goonCor = null;
	}

    /// <summary>
    /// When doNothingWhenMoveDone is set, the handler stays registered and the component stays
    /// alive. OnDestroy removes the handler later.
    /// </summary>
    protected virtual void onMoveDone()
    {
        if (doNothingWhenMoveDone)
            return;
        
        if (airObject != null)
            airObject.onMoveDoneHandlers.Remove(onMoveDone);

        // The target check is forced on arrival so the choice between attack and alert uses fresh
        // data.
        weapon.checkTargetNow();
        if (weapon.targetInRange)
        {
            gameObject.AddComponent<AirObjectAttackAI>();
        }
        else
        {
            gameObject.AddComponent<AirObjectAlertAI>();
        }

        Destroy(this);
    }

	protected float _time;
	void Update()
	{
		checkTarget();
	}

    protected virtual void checkTarget()
	{
		if (stopWhenMeetEnemey == false)
			return;

		// Throttle: with the last check at 2.00, a frame at 2.08 returns early and a frame at 2.11
		// runs the check and stores 2.11.
		if (Time.time - _time > 0.1f)
		{
			_time = Time.time;
		}
		else
		{
			return;
		}

		if (weapon == null)
			return;

		if (weapon.targetInRange != null)
		{
            // The handler is removed first so an arrival callback cannot also add a second
            // behaviour.
            if (airObject != null)
                airObject.onMoveDoneHandlers.Remove(onMoveDone);
            
            gameObject.AddComponent<AirObjectAttackAI>();
			Destroy(this);
			_destroyed = true;
		}
	}

    protected virtual void OnDestroy()
    {
        if (airObject != null)
            airObject.onMoveDoneHandlers.Remove(onMoveDone);
    }
}
