/*
 * Moves a unit along paths from an asynchronous pathfinder, one DOTween move per waypoint.
 * findPath trims the current path to the next waypoint, then a coroutine waits until the unit is
 * neither moving nor awaiting a path before it queues a request. onFindPath stores the result and
 * starts goNextPos; each finished move fires handlers and advances to the next waypoint. The unit
 * marks the node it is heading to as unwalkable and re-paths when a waypoint is blocked. Handler
 * lists are copied before they are invoked and are cleared on disable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class MoveAbleObject : ImmovableObject
{
	private Coroutine _cor = null;

	/// <summary>
	/// This is true from queuing a request until onFindPath runs, so checkNeedFindPath waits rather
	/// than queue a second request.
	/// </summary>
	private bool _isFindingPath = false;
	private int _pathIndex = 0;
	private List<Vector3> _path = new List<Vector3> ();

	/// <summary>
	/// Measured in world units per second; a move's duration is the distance divided by speed.
	/// </summary>
	public float speed = 1;


	/// <summary>
	/// When false, a returning path or a finished waypoint stops the unit.
	/// </summary>
	private bool _moveable = true;

	public bool moveable
	{
		get { return _moveable; }
		set { _moveable = value; }
	}

	public override bool isMoveObject{
		get{
			return true;
		}
	}

	private Tweener _moveTween = null;
	private Tweener _rotateTween = null;

	public List<Action<List<Vector3>>> onFindPathHandlers = new List<Action<List<Vector3>>> ();
	public List<Action<Vector3>> onReachNextPosHandlers = new List<Action<Vector3>> ();
	public List<Action> onMoveDoneHandlers = new List<Action>(); 
	public List<Action<Vector3>> onMeetUnwablePosHandlers = new List<Action<Vector3>>(); 
	public List<Action> onFindNoPathHandlers = new List<Action> (); 
	public List<Action> onStopMoveHandlers = new List<Action> ();

	protected override void OnDisable(){
		base.OnDisable ();

		onFindPathHandlers.Clear ();
		onReachNextPosHandlers.Clear ();
		onMoveDoneHandlers.Clear ();
		onMeetUnwablePosHandlers.Clear ();
		onFindNoPathHandlers.Clear ();
		onStopMoveHandlers.Clear ();

		// Restores the defaults so the object starts fresh when it is enabled again.
		moveable = true;
		_moveTimeRatio = 1f;
		removeMoveTween ();
		if (_cor != null) {
			StopCoroutine (_cor);
		}
	}

	protected override bool canBlockSight{
		get{
			return false;	
		}
	}

	public override bool isMoving{
		get{
			if (null != _moveTween) {
				// A killed tween is set to null, so after removeMoveTween this reads false.
				if (_moveTween.ElapsedPercentage () < 1f) {
					return true;
				}
			}
			return false;
		}
	}

	public void stopMove(){
		_path.Clear ();
		removeMoveTween ();

		if (aniControl != null) {
			aniControl.onStopMove ();
		}

		// The handlers are copied first so a handler can add or remove handlers without breaking
		// iteration.
		List<Action> handlers = new List<Action> ();
		onStopMoveHandlers.ForEach ((p) => {
			handlers.Add(p);
		});
		handlers.ForEach ((p) => {
			p ();
		});
	}

	private float _moveTimeRatio = 1f;
	public float moveTimeRatio
	{
		get{return _moveTimeRatio;}
		set{
			_moveTimeRatio = value;
			if (null != _moveTween) {
				// A ratio of 2 gives a timeScale of 0.5, so moves and turns take twice as long.
				_moveTween.timeScale = 1f / _moveTimeRatio;
			}
			if (null != _rotateTween) {
				_rotateTween.timeScale = 1f / _moveTimeRatio;
			}
		}
	}

	public void stopMoveWhenReachNextPos(){
		if (_path.Count > 0) {
			// This keeps waypoints up to the current one. A path of 5 at index 1 keeps 2, so the
			// unit finishes after its current move.
			_path.RemoveRange (_pathIndex + 1, _path.Count - _pathIndex - 1);
		}
	}

	/// <summary>
	/// This sentinel holds until the first findPath call.
	/// </summary>
	private Vector3 _endPos = new Vector3 (-1000f, -1000f, -1000f);
	public Vector3 endPos
	{
		get { return _endPos;}
	}

	public void findPath(int x, int z){
		findPath (pathFinder.Map [x, z]);
	}

	public void findPath(Node node){
		findPath (new Vector3 (node.xCoord, node.yCoord, node.zCoord));
	}
	public void findPath (Vector3 endPos)
	{
		_endPos = endPos;
		stopMoveWhenReachNextPos ();
		if (null != _cor) {
			StopCoroutine (_cor);
		}
		// Restarting the coroutine ensures only the latest target gets queued.
		_cor = StartCoroutine (checkNeedFindPath());
	}

	private IEnumerator checkNeedFindPath(){
		// Checks each frame until the current move ends and no request is outstanding.
		while (isMoving || _isFindingPath) {
			yield return new WaitForEndOfFrame ();
		}

		if (moveable) {
			_isFindingPath = true;
			pathFinder.InsertInQueue (transform.position, endPos, onFindPath);
		}
	}

	private void onFindPath(List<Vector3> path){
		_isFindingPath = false;
		//这个在移动的过程中搜索完成了 而此单位已经频死亡了
		if (!gameObject.activeSelf) {
			return;
		}

		//由于寻路是异步的 所以返回的时候 这个单位可能已经死亡了
		if (!moveable) {
			stopMoveWhenReachNextPos ();
			return;
		}

		if (null == path || path.Count == 0) {
			//something went wrong
			onFindNoPath();
			return;
		}

		// The target becomes the path's last waypoint, which may differ from the requested
		// position.
		_endPos = path [path.Count - 1];

		List<Action<List<Vector3>>> handlers = new List<Action<List<Vector3>>> ();
		onFindPathHandlers.ForEach ((p) => {
			handlers.Add (p);
		});
		handlers.ForEach ((p) => {
			p (path);
		});

		if (path.Count == 0) {
			return;
		}

		_path = path;
		_pathIndex = 0;

		if (aniControl != null) {
			aniControl.onStartMove ();
		}
		goNextPos ();
	}
	private void onFindNoPath(){
		stopMoveWhenReachNextPos ();
		List<Action> handlers = new List<Action> ();
		onFindNoPathHandlers.ForEach ((p) => {
			handlers.Add(p);
		});
		handlers.ForEach ((p) => {
			p ();
		});
	}

	private void goNextPos()
	{
		//check next pos obstacle
		if (!checkNextPosWalkable ()) {
			onMeetUnwableablePos (_pathIndex);
			return;
		}

		updateOccupyedNodes (_pathIndex);
		Vector3 nextPos = this.nextPos;

		float distance = Vector3.Distance (transform.position, nextPos);
		float moveTime = distance / speed;
		// A zero distance still gets a short tween, so OnComplete fires and the path advances.
		if (moveTime <= 0) {
			moveTime = 0.03f;
		}

		removeMoveTween ();
		_moveTween = transform.DOMove (nextPos, moveTime)
			.OnComplete (onMoveReachNextPos)
			.SetEase (Ease.Linear);
		_moveTween.timeScale = 1f / moveTimeRatio;

		if (needRotate) {
			Vector3 dir = get2DDirection (transform.position, nextPos);
			float deltaAngle = getDeltaAngle (transform.localRotation.eulerAngles, dir);
			// For example, rotate360Time 1 and a 90 degree turn take 0.25 seconds; the minimum is
			// 0.03 seconds.
			float rotateTime = rotate360Time * deltaAngle / 360;
			if (rotateTime < 0.03f) {
				rotateTime = 0.03f;
			}
			_rotateTween = transform.DOLocalRotate (dir, rotateTime, RotateMode.Fast);
			_rotateTween.timeScale = 1f / moveTimeRatio;
		}
	}

	private void onMoveReachNextPos()
	{
		//派发通知 已经到达下一点
		if (_pathIndex < _path.Count) {
			Vector3 pos = _path [_pathIndex];
			List<Action<Vector3>> handlers = new List<Action<Vector3>> ();
			onReachNextPosHandlers.ForEach ((p) => {
				handlers.Add (p);
			});
			handlers.ForEach ((p) => {
				p (pos);
			});
		}

		if (!moveable) {
			stopMove ();
			return;
		}

		// At the last index the path is done; otherwise the unit moves to the next waypoint.
		if (_pathIndex >= _path.Count - 1) {
			onMovePathDone();
		} else {
			++_pathIndex;
			goNextPos();
		}
	}

	private void onMeetUnwableablePos(int pathIndex){
		Vector3 pos = _path [pathIndex];
		List<Action<Vector3>> handlers = new List<Action<Vector3>> ();
		onMeetUnwablePosHandlers.ForEach ((p) => {
			handlers.Add (p);
		});
		handlers.ForEach ((p) => {
			p (pos);
		});

		// A running tween is allowed to finish before the unit stops. The unit then re-paths
		// toward the same target.
		if (!isMoving) {
			stopMove ();
		} else {
			stopMoveWhenReachNextPos ();
		}

		if (moveable) {
			findPath (_endPos);
		}
	}

	/// <summary>
	/// Nodes claimed earlier are released before the next one is claimed, so the unit holds at most
	/// one node.
	/// </summary>
	private void updateOccupyedNodes(int nextIndex){
		_occupiedNodes.ForEach ((p) => {
			pathFinder.SetNodesWalkable (p, true);
		});
		_occupiedNodes.Clear ();

		Vector3 pos = _path [nextIndex];
		Node node = pathFinder.GetNodeByPos (pos);
		// Only a walkable node is claimed, so a node taken by another unit is left alone.
		if (node != null && node.walkable) {
			pathFinder.SetNodesWalkable (node, false);
			if (_occupiedNodes.IndexOf (node) == -1) {
				_occupiedNodes.Add (node);
			}
		}
	}

	private bool checkNextPosWalkable(){
		Vector3 pos = _path [_pathIndex];
		Node node = pathFinder.GetNodeByPos (pos);
		// A node counts as blocked only when it is unwalkable and not held by this unit.
		if (!node.walkable && _occupiedNodes.IndexOf (node) == -1) {
			return false;
		}
		return true;
	}

	private void onMovePathDone(){
		List<Action> handlers = new List<Action> ();
		onMoveDoneHandlers.ForEach ((p) => {
			handlers.Add (p);
		});
		handlers.ForEach ((p) => {
			p ();
		});
		// The unit stops after the done handlers run, which clears the path and fires the stop
		// handlers.
		stopMove ();
	}

	private void removeMoveTween(){
		if (_moveTween != null) {
			_moveTween.Kill ();
			_moveTween = null;
		}

		if (_rotateTween != null) {
			_rotateTween.Kill ();
			_rotateTween = null;
		}
	}

	private Vector3 nextPos {
		get { 
			if (null == _path || _path.Count == 0) {
				return this.transform.position;
			}
			return _path [_pathIndex];}
	}

	/// <summary>
	/// A moving unit occupies only its own node.
	/// </summary>
	protected override List<Node> getSurroundNodes(Node node){
		List<Node> res = new List<Node> ();
		res.Add (node);
		return res;
	}

	void Update () {
		
	}
}
