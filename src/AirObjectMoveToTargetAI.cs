/*
 * Flies a unit toward a specific GameObject rather than a fixed position. Before the base Start
 * runs, it hands the target to the child weapon as firstTarget and records the node under the
 * target. Each check first lets the base hand over to an attack AI. It then falls back to alert if
 * the weapon cannot attack the target, and re-issues moveTo while nothing is in range and the
 * target stands on a node other than the recorded one.
 */
using UnityEngine;

class AirObjectMoveToTargetAI : AirObjectMoveToTargetPosAI
{
    public GameObject target;
    protected override void Start()
    {
        AWeapon weapon = GetComponentInChildren<AWeapon>();
        if (weapon != null)
        {
            weapon.firstTarget = target;
        }

        if (target != null)
        {
            _lastNode = Pathfinder2D.Instance.GetNodeByPos(target.transform.position);
        }

        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Clears the firstTarget set in Start so the weapon does not keep favouring this target
        // after the behaviour ends.
        if (weapon != null)
        {
            weapon.firstTarget = null;
        }
    }

    Node _lastNode;
    /// <summary>
    /// Everything after the base call runs every frame, because the base's 0.1 second throttle and
    /// its stopWhenMeetEnemey test only return from the base method.
    /// </summary>
    protected override void checkTarget()
    {
        base.checkTarget();
        // The base may already have handed over to an attack AI.
        if (_destroyed)
        {
            return;
        }

        if (!weapon.canAttackTarget(target))
        {
            gameObject.AddComponent<AirObjectAlertAI>();

            Destroy(this);
        }

        if (weapon.targetInRange == null && target != null)
        {
            Node node = Pathfinder2D.Instance.GetNodeByPos(target.transform.position);

            // The node recorded in Start is the comparison point, so moveTo is issued only when
            // the target stands on a node other than that one.
            if (_lastNode == null || node != _lastNode)
                airObject.moveTo(target.transform.position);
        }
    }
}
