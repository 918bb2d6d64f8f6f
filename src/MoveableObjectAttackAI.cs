/*
 * Attack state for a movable unit. It stops at the next node, turns movement off, and returns to
 * alert when the base attack AI reports the target gone. Turning speed comes from the weapon's
 * rotate360Time, or from the mover's when the weapon's value is not above zero.
 */
using UnityEngine;

class MoveableObjectAttackAI : AttackAI {

    MoveAbleObject moveObj;

    override protected void Start() {
        base.Start();
        moveObj = GetComponent<MoveAbleObject>();
        moveObj.stopMoveWhenReachNextPos();
        moveObj.moveable = false;
    }

    override protected void onTargetGoneAndWeaponBack(){
        gameObject.AddComponent<MoveableObjectAlertAI>();
        UnityEngine.Object.Destroy(this);
    }

    override protected float rotate360Time {
        get {
            if (weapon == null || weapon.rotate360Time <= 0) {
                return moveObj.rotate360Time;
            }
            return weapon.rotate360Time;
        }
    }
}
