/*
 * After 30 seconds, the buff sends an air unit away instead of simply ending. The unit's AI is
 * replaced with a move-to-position AI aimed 2 units below the map's first row, and its weapon
 * stops finding targets. The unit is removed once it comes within 0.2 units of that point, or
 * after 15 seconds. Both a per-frame poll and the unit's move-done callback can end the exit. A
 * disabled buff destroys itself when it is enabled again.
 */
using UnityEngine;
using System.Collections;

public class AirObjectLeaveWhenTimeoutBuff : ABuff
{
    Vector3 orgPos;
    Vector3 _leavePos;
    bool _disable;
    protected override void Start()
    {
        duration = 30;
        base.Start();
        // Keeps the current x and z but takes y from map node [0,0].
        orgPos = new Vector3(transform.position.x, Pathfinder2D.Instance.Map[0, 0].pos.y, transform.position.z);
    }

    public override void onTimeUp()
    {
        // base.onTimeUp is not called, so the component stays alive while the unit leaves.
        isTimeUp = true;
        StartCoroutine(tick());
    }

    IEnumerator tick()
    {
        float startTime = Time.time;
        Destroy(gameObject.GetComponent<AAI>());
        AirObjectMoveToTargetPosAI ai = gameObject.AddComponent<AirObjectMoveToTargetPosAI>();
        _leavePos = orgPos + new Vector3(0, -2, 0);
        ai.targetPos = _leavePos;
        ai.stopWhenMeetEnemey = false;
        ai.doNothingWhenMoveDone = true;
        gameObject.GetComponent<AirObject>().onMoveDoneHandlers.Add(onMoveDone);
        AWeapon w = gameObject.GetComponentInChildren<AWeapon>();
        if (w != null) {
            w.stopFindTarget = true;
        }

        while (true) {
            // Polled every frame, with a 15-second cap so the unit is removed even if it never
            // reaches the point.
            if (checkIsEnd() || (Time.time - startTime) >= 15) {
                onEnd();
                break;
            }
            yield return null;      
        }
    }

    void onMoveDone()
    {
        if (checkIsEnd()) {
            onEnd();
        }
    }

    bool checkIsEnd()
    {
        if (Vector3.Distance(transform.position, _leavePos) <= 0.2f) {
            return true;
        }
        return false;
    }

    void onEnd()
    {
        // Destroy is deferred to the end of the frame, so RemoveUnitCommand still runs.
        Destroy(this);
        new RemoveUnitCommand().excute(gameObject, true);
    }

    protected override void OnDestroy()
    {
        // The move-done callback is unhooked before the base class cleanup.
        if (gameObject != null && gameObject.GetComponent<AirObject>() != null) {
            gameObject.GetComponent<AirObject>().onMoveDoneHandlers.Remove(onMoveDone);
        }
        base.OnDestroy();
    }

    void OnEnable()
    {
        // Once the component has been disabled, enabling it again ends the buff.
        if (_disable) {
            Destroy(this);
        }    
    }
  
    void OnDisable()
    {
        _disable = true;
    }
}
