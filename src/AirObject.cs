/*
 * Moves a flying unit in a straight DOTween glide between grid positions instead of blocking the
 * grid. At most one node is claimed, flagged haveAirUnit rather than unwalkable, and it is
 * released on departure and reclaimed on arrival. When a move finishes, the unit snaps to its
 * heading, updates its node and runs onMoveDoneHandlers. moveTimeRatio slows or speeds both move
 * and rotation tweens together.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AirObject : ImmovableObject {
	private Tween _rotateTween;
	private Tween _moveTween;//移动动画
    public float speed = 2;

    public List<Action> onMoveDoneHandlers = new List<Action> ();
    public override bool isMoveObject {
        get {
			return true;
        }
    }

    protected override void OnDisable () {
		clearOccupyedNodes();
		onMoveDoneHandlers.Clear();
		removeMoveTween ();
		_moveTimeRatio = 1f;
	}

	private float _moveTimeRatio = 1f;
	protected override void OnEnable ()
	{
		base.OnEnable();
		_moveTimeRatio = 1f;
	}
	
	protected override void initOccupiedNodes ()
	{
		Node node = pathFinder.GetNodeByPos (transform.position);
		// A cell already held by another air unit is left alone, so this unit then occupies
		// nothing.
		if (!node.haveAirUnit) {
			if (_occupiedNodes.IndexOf (node) == -1) {
				_occupiedNodes.Add (node);
			}
			pathFinder.SetNodesHaveAirUnit (node, true);
		}
	}

    public void clearOccupyedNodes () {
		_occupiedNodes.ForEach (p => {
			pathFinder.SetNodesHaveAirUnit (p, false);
		});
		_occupiedNodes.Clear ();
	}
    protected override bool canBlockSight {
        get {
            return false;
		}
	}

	public float moveTimeRatio {
		get { 
			return _moveTimeRatio;
		}
		set {
			_moveTimeRatio = value;
			if (_moveTween != null) {
				// Time scale is the inverse of the ratio: ratio 2 plays the tweens at half speed,
				// doubling travel time.
				_moveTween.timeScale = 1f / _moveTimeRatio;
			}
            if (_rotateTween!=null) {
                _rotateTween.timeScale = 1f / _moveTimeRatio;
            }
        }
	}

	public void moveTo (int x, int z) { moveTo (pathFinder.Map [x, z]); }
	public void moveTo (Node node)
	{
		moveTo (new Vector3 (node.xCoord, node.yCoord, node.zCoord));
	}

	public void moveTo (Vector3 pos)
	{
		removeMoveTween ();
		// The unit holds no cell while flying.
		clearOccupyedNodes ();
		float dis = Vector3.Distance (pos, transform.position);
		// At speed 2 a 6-unit flight takes 3 s; a zero distance still gets 0.03 s so OnComplete,
		// and thus the arrival handlers, still fire.
		float time = dis / speed;
		if (time <= 0) {
			time = 0.03f;
		}
		_moveTween = transform.DOMove (pos, time).OnComplete (onReach).SetEase (Ease.Linear);
		_moveTween.timeScale = 1f / moveTimeRatio;
        if (needRotate) {
            Vector3 newDir = get2DDirection(transform.position, pos);
            float deltaAngle = getDeltaAngle(transform.localRotation.eulerAngles, newDir);
            // Turn time is proportional to the shortest angle: rotate360Time 3 and a 90° turn give
            // 0.75 s.
            float rotateTime = rotate360Time * deltaAngle / 360;
            _rotateTween = transform.DOLocalRotate(newDir, rotateTime);
            _rotateTween.timeScale = 1f / moveTimeRatio;
        }
    }
	public void stopMoveNow(){
		removeMoveTween ();
	}
	private void onReach ()
	{
		onMoveDone ();
	}

	public override bool isMoving {
		get {
			// removeMoveTween nulls the tween on arrival or stop, so this turns false at once.
			return _moveTween != null;
		}
	}

	private void onMoveDone ()
	{
		// A turn longer than the flight is finished, so the unit faces the way it flew.
		if (_rotateTween != null) {
			_rotateTween.Kill (true);
		}
		removeMoveTween ();
		Node node = pathFinder.GetNodeByPos (transform.position);
		updateOccupyNodes (node);
		// Copying first lets a handler add or remove handlers without breaking the loop.
		List<Action> handlers = new List<Action> ();
		onMoveDoneHandlers.ForEach (p => {
			handlers.Add (p);
		});
		handlers.ForEach(p=>{
            p.Invoke();
        });

	}

	public void updateOccupyNodes (Node node)
	{
		if (pathFinder == null) {
			return;
		}
		clearOccupyedNodes();
		// If another air unit already sits on the arrival cell, this unit ends up owning no cell.
		if (node != null && !node.haveAirUnit) {
			pathFinder.SetNodesHaveAirUnit (node, true);
			if (_occupiedNodes.IndexOf (node) == -1) {
				_occupiedNodes.Add (node);
			}
		}
	}

	
	private void removeMoveTween ()
	{
		if (_moveTween != null) {
			_moveTween.Kill (false);
			_moveTween = null;
        }
        if (_rotateTween != null) {
            _rotateTween.Kill(false);
            _rotateTween = null;
        }
    }
}
