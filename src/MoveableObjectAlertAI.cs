/*
 * Alert state for a unit that can move. It halts at the next node and waits, and it searches for
 * no target while the unit is still moving. When the base alert AI finds an enemy, it attacks if
 * the weapon has a target in range. Otherwise it walks toward the enemy, but only while the
 * pathfinder is idle and its queue is empty.
 */
using UnityEngine;

public class MoveableObjectAlertAI : AAlertAI {

    MoveAbleObject moveObj;

    override protected void Start() {

        base.Start();
        moveObj = GetComponent<MoveAbleObject>();
        moveObj.stopMoveWhenReachNextPos();
        moveObj.moveable = false;
        if (!moveObj.isMoving && aniControl != null) {
            aniControl.onStopMove();
        }
    }

    
    override protected void onFindObject(GameObject minDisObj){
        base.onFindObject(minDisObj);
        if (weapon.targetInRange != null) {
            moveObj.stopMoveWhenReachNextPos();
            gameObject.AddComponent<MoveableObjectAttackAI>();
            UnityEngine.Object.Destroy(this);
        } else if(!Pathfinder2D.Instance.isFindingPath && Pathfinder2D.Instance.queueNum <= 0){
            var ai = gameObject.AddComponent<MoveToTargetPosAI>();
            ai.targetPos = minDisObj.transform.position;
            UnityEngine.Object.Destroy(this);
        } else {
        }
    }

    protected override GameObject findTarget(){
        if (moveObj.isMoving) {
            return null;
        }
        return base.findTarget();
    }
}
