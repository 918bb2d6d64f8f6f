/*
 * Chases a specific target object. It sets the target as the weapon's firstTarget and records the
 * path node the target stood on. After each step, it falls back to alert if the weapon can no
 * longer attack the target. If the target has left that node and is not yet in range, it replaces
 * itself with a fresh MoveToTargetAI aimed at the target's new position.
 */
using DG.Tweening;
using UnityEngine;

class MoveToTargetAI : MoveToTargetPosAI {

    public GameObject target;

    Node _lastNode;

    override protected void Start() {
        var weapon = GetComponentInChildren<AWeapon>();
        if (weapon != null) {
            weapon.firstTarget = target;
        }
        if (target != null) {
            _lastNode = Pathfinder2D.Instance.GetNodeByPos(target.transform.position);
        }
        base.Start();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Undoes the firstTarget assignment made in Start.
        if (weapon != null) {
            weapon.firstTarget = null;
        }
    }

    override protected void onReachNextPos(Vector3 pos){
        if (weapon == null) { return; }
        base.onReachNextPos(pos);
        // The base may already have handed over to an attack AI.
        if (_destroyed) { return; }
        if (!weapon.canAttackTarget(target)) {
            removeListeners();
            moveObj.stopMove();
            gameObject.AddComponent<MoveableObjectAlertAI>();
            UnityEngine.Object.Destroy(this);
            return;
        } else if (weapon.targetInRange == null && target != null) {
            // 若目标已移动到其他节点，则重新向target.transform.position寻路
            var currNode = Pathfinder2D.Instance.GetNodeByPos(target.transform.position);
            // Starting a new component runs Start again, which records the target's current node
            // and paths to the new targetPos.
            if (_lastNode == null || currNode != _lastNode) {
                removeListeners();
                moveObj.stopMove();
                var ai = gameObject.AddComponent<MoveToTargetAI>();
                ai.target = target;
                ai.targetPos = target.transform.position;
                UnityEngine.Object.Destroy(this);
                return;
            }
        }
    }
}
