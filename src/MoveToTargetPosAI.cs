/*
 * Moves a unit toward targetPos and switches to attack or alert state on the way. Start waits
 * 0.1s, then either attacks at once if an enemy is already in range, or requests a path from
 * MoveAbleObject and subscribes to its events. Each handover removes the listeners and destroys
 * this component before adding the next AI, and _destroyed guards against late callbacks. Update
 * drops to alert after 30s without moving, and it turns the weapon and fires while moving when the
 * weapon allows it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;

public class MoveToTargetPosAI : AAI {

    public Vector3 targetPos;
    public bool stopWhenMeetEnemey = true;

    protected MoveAbleObject moveObj;
    protected Tween _tween;

    protected int tryTimes;

    private Vector3 _startPos = Vector3.zero;
    private float _startTime;
    /// <summary>
    /// With movement disabled, it gives up at once. Otherwise it waits 0.5s and paths to a node
    /// near the end, passing the try count as the search loop. The third failed search switches to
    /// alert.
    /// </summary>
    protected virtual void onFindNoPath() {
        if (!moveObj.moveable) {
            gameObject.AddComponent<MoveableObjectAlertAI>();
            UnityEngine.Object.Destroy(this);
            _destroyed = true;
        } else {
            if (aniControl != null) {
                aniControl.onStopMove();
            }
            // An empty tween works as a 0.5s timer. OnDestroy kills it so it cannot fire after
            // this component is gone.
            _tween = DOTween.To((x) => { } , 0, 0, 0.5f).OnComplete(() => {
            
                tryTimes += 1;
                if(tryTimes >= 3) {
                    gameObject.AddComponent<MoveableObjectAlertAI>();
                    UnityEngine.Object.Destroy(this);
                    _destroyed = true;
                } else {
                    moveObj.findPath(getANearPos(moveObj.endPos, tryTimes));
                }
            });
        }
    }

    /// <summary>
    /// Among the nodes returned around the end node, it picks the one with the smallest grid
    /// distance to the unit; on a tie, the first one found is kept.
    /// </summary>
    Vector3 getANearPos(Vector3 pos, int loop){
        var nodeEnd = Pathfinder2D.Instance.GetNodeByPos(pos);
        var nodeStart = Pathfinder2D.Instance.GetNodeByPos(transform.position);
        var allNodes = Pathfinder2D.Instance.EndNodeNeighbourCheck(nodeEnd.x, nodeEnd.y, loop);
        int len = 99999999;
        Node goodNode = null;
        foreach(var node in allNodes){
            int g = GetHeuristics(nodeStart, node);
            if (g < len) {
                len = g;
                goodNode = node;
            }
        }
        return goodNode.pos;
    }

    /// <summary>
    /// Manhattan distance times 10, since diagPunishment is 0. Example: nodes (2,3) and (5,1) give
    /// (3+2)*10 = 50.
    /// </summary>
    int GetHeuristics(Node a, Node b) {
        int diagPunishment = 0;
        return Mathf.Abs(a.x - b.x) * (10 + 10 * diagPunishment) + Mathf.Abs(a.y - b.y) * (10 + 10 * diagPunishment);
    }

    override protected void Start() {
        base.Start();
        moveObj = GetComponent<MoveAbleObject>();
        // Turns movement back on, since the alert and attack AIs turn it off.
        moveObj.moveable = true;
        _startTime = Time.time;
        _startPos = transform.position;
        // Stops a pending start coroutine so that only one goon runs.
        if (_goonCor != null) {
            StopCoroutine(_goonCor);
        }
        _goonCor = StartCoroutine(goon());
    }

    Coroutine _goonCor;

    IEnumerator goon() {
        yield return new WaitForSeconds(0.1f);
        if (stopWhenMeetEnemey && weapon != null) {
            weapon.checkTargetNow();
        }
        // This handover happens before any listener is added, so there is nothing to remove.
        if (stopWhenMeetEnemey && weapon != null && weapon.targetInRange != null) {
            moveObj.stopMoveWhenReachNextPos();
            gameObject.AddComponent<MoveableObjectAttackAI>();
            UnityEngine.Object.Destroy(this);
            _destroyed = true;
        } else {
            moveObj.findPath(targetPos);
            moveObj.onReachNextPosHandlers.Add(onReachNextPos);
            moveObj.onFindNoPathHandlers.Add(onFindNoPath);
            moveObj.onFindPathHandlers.Add(onFindPath);
        }
        _goonCor = null;
    }

    /// <summary>
    /// Swaps the one-shot find-path listener for the stop listener. If the AI is already destroyed,
    /// it only unsubscribes.
    /// </summary>
    void onFindPath(List<Vector3> path) {
        if (!_destroyed) {
            moveObj.onFindPathHandlers.Remove(onFindPath);
            moveObj.onStopMoveHandlers.Add(onStopMove);
        } else {
            removeListeners();
        }
    }

    virtual protected void onReachNextPos(Vector3 pos){
        // 到达一个点就检查敌人
        if (weapon == null) { return; }
        if (weapon.targetInRange != null) {
            if (stopWhenMeetEnemey) {
                onMeetTargetInRange(weapon.targetInRange);
            }
        } else {
        }
    }

    virtual protected void onMeetTargetInRange(GameObject target){
        removeListeners();
        moveObj.stopMove();
        gameObject.AddComponent<MoveableObjectAttackAI>();
        UnityEngine.Object.Destroy(this);
        _destroyed = true;
    }

    /// <summary>
    /// Any stop reported by the mover ends this AI: it attacks if a target is in range and
    /// otherwise goes to alert.
    /// </summary>
    void onStopMove() {
        if (weapon == null) {
            return;
        }
        if (weapon.targetInRange != null) {
            removeListeners();
            moveObj.stopMove();
            gameObject.AddComponent<MoveableObjectAttackAI>();
            UnityEngine.Object.Destroy(this);
            _destroyed = true;
        } else {
            removeListeners();
            moveObj.stopMove();
            gameObject.AddComponent<MoveableObjectAlertAI>();
            UnityEngine.Object.Destroy(this);
            _destroyed = true;
        }
    }

    protected bool _destroyed = false;
    /// <summary>
    /// Overrides must call base. This method unsubscribes and kills both tweens, whose callbacks
    /// would otherwise run on a destroyed component.
    /// </summary>
    virtual protected void OnDestroy() {
        _destroyed = true;
        removeListeners();
        if (_rotateTween != null) {
            _rotateTween.Kill();
            _rotateTween = null;
        }
        if (_tween != null) {
            _tween.Kill();
            _tween = null;
        }
    }

    protected void removeListeners(){
        if (moveObj != null) {
            moveObj.onReachNextPosHandlers.Remove(onReachNextPos);
            moveObj.onStopMoveHandlers.Remove(onStopMove);
            moveObj.onFindNoPathHandlers.Remove(onFindNoPath);
            moveObj.onFindPathHandlers.Remove(onFindPath);
        }
    }

    virtual protected void Update() {
        // 若长时间原地不动,则转入警戒状态
        var pos = transform.position;
        // The timer resets whenever x or y changes, so only 30s at exactly the same x and y
        // switches to alert; z is ignored.
        if (_startPos.x != pos.x || _startPos.y != pos.y) {
            _startPos = pos;
            _startTime = Time.time;
        }
        if ((Time.time - _startTime) > 30 && _startPos.x == pos.x && _startPos.y == pos.y) {
            removeListeners();
            moveObj.stopMove();
            gameObject.AddComponent<MoveableObjectAlertAI>();
            UnityEngine.Object.Destroy(this);
            _destroyed = true;
            return;
        }

        if (weapon == null) {
            return;
        }

        // With no target, or a weapon that cannot fire while moving, the weapon turns back to its
        // rest angle. A new return starts only when no tween is running.
        if (!weapon.canFireWhenMoving || weapon.targetInRange == null) {
            if (_rotateTween == null) {
                rotateWeaponBack();
            }
            return;
        }

        float deltaAngle = 0f;

        if (!weapon.canFireWithoutRotate) {
            Vector3 dir = get2DDirection(weapon.transform.position, weapon.targetInRange.transform.position);
            // deltaAngle stays 0 for weapons that fire without rotating, so they fire whenever
            // they are out of cooldown.
            deltaAngle = getDeltaAngle(weapon.transform.rotation.eulerAngles, dir);

            // A running tween, including the return tween, blocks a new aim until it completes,
            // and firing waits for it.
            if (deltaAngle >= 1f && _rotateTween == null){
                rotateToTarget();
            }
        }

        // The weapon fires only when it is within 1 degree of the target direction.
        if (deltaAngle < 1f && !weapon.isCD) {
            weapon.tryToFire();
        }
    }


    Tween _rotateTween;

    void rotateWeaponBack() {

        if (_rotateTween != null) {
            _rotateTween.Kill();
        }
        float delAngle = getDeltaAngle(weapon.transform.localRotation.eulerAngles, Vector3.zero);
        // The angle is read from the weapon's rotation. Turning back takes twice the aiming speed,
        // so 90 degrees with rotate360Time 2 takes 1s.
        float time = (weapon.rotate360Time * delAngle) / 360 * 2;

        _rotateTween = weapon.gameObject.transform.DOLocalRotate(Vector3.zero, time).OnComplete(() => {
            _rotateTween = null;
        });
    }


    void rotateToTarget() {
        if (_rotateTween != null) {
            _rotateTween.Kill();
        }
        var weaponObj = weapon.gameObject;
        Vector3 dir = get2DDirection(weaponObj.transform.position, weapon.targetInRange.transform.position);
        float delAngle = getDeltaAngle(weaponObj.transform.rotation.eulerAngles, dir);
        // Example: 90 degrees with rotate360Time 2 takes 0.5s, half the time of turning back.
        float time = (weapon.rotate360Time * delAngle)/360;

        _rotateTween = weaponObj.transform.DORotate(dir, time).OnComplete(() => {
            _rotateTween = null;
        });
    }

}
