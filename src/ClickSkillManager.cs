/*
 * Turns skill deployment into a click-or-drag interaction. After a press, moving the cursor at
 * least 0.06 units switches to the inherited drag behaviour. Releasing before that deploys the
 * skill at the cursor through the inherited release path. One static instance is kept, and
 * creating a new manager destroys the old one's GameObject.
 */
using UnityEngine;
using System;

class ClickSkillManager:DragSkillManager
{
	public static  ClickSkillManager instance;

	/// <summary>
	/// Occurred in fromTarget.
	/// </summary>
	/// <returns>The manager.</returns>
	/// <param name="data">Data.</param>
	/// <param name="fromTarget">From target.</param>
	public static new ClickSkillManager create(SkillVO data,GameObject fromTarget,Action<SkillVO> onSucessCallBack)
	{
		if(instance != null)
		{
			GameObject.Destroy(instance.gameObject);
		}
		GameObject go = new GameObject("DragSkillManager");
		ClickSkillManager sm = go.AddComponent<ClickSkillManager>();
		sm.data = data;
		sm.fromTarget = fromTarget;
		sm.callBack = onSucessCallBack;
		return sm;
	}

	void Awake()
	{
		instance = this;
		Debug.Log("add ClickSkillMangaer");
	}
	
	bool _isDown = false;
	Vector3 _downPos;
	bool _isDraging = false;
	
	/// <summary>
	/// A paused game (timeScale 0) ignores all input here.
	/// </summary>
	protected override void Update ()
	{
		if (Time.timeScale == 0f)
		{
			return;
		}
		if (Input.GetMouseButtonDown (0)) {
			// A press that lands on the UI cancels the deployment instead of recording a press
			// point.
			if (UICamera.instance.isHitUI) {
				GameObject.Destroy (gameObject);
				return;
			}
			_downPos = getRayCastPos ();
			_isDown = true;
		}

		if (_isDown && !_isDraging) {
			checkIsDraing ();
		}

		// Once dragging, the base Update moves the delegate, tints targets in range and handles
		// presses and releases. Before that, a release counts as a click and deploys at once.
		if (_isDraging) {
			base.Update ();
		} else {
			if (Input.GetMouseButtonUp (0)) {
				onRelease ();
				_isDraging = false;
			}
		}
	}

	void checkIsDraing()
	{
		// Example: press at (1,1,0) and cursor now at (1.05,1.04,0) gives a distance of about
		// 0.064, so dragging starts and the drag hint appears.
		if (Vector3.Distance (_downPos, getRayCastPos ()) >= 0.06f && !_isDraging) {
			_isDraging = true;
			onStartDrag ();
		}
	}

	void onStartDrag()
	{
		GameHint.create (LM.getText ("deploySkillForDrag"));
	}


	/// <summary>
	/// While dragging, a second press reaches here through the base Update and abandons the
	/// deployment.
	/// </summary>
	protected override void onMouseDown ()
	{
		GameObject.Destroy(gameObject);
	}


	protected override void cancelDragDelegate ()
	{
		// In a plain click the delegate was never created, so it is built here at the cursor,
		// giving the base an object to fly back to the source.
		refreshDragDelegate ();
		base.cancelDragDelegate ();
	}

	protected override void showHint ()
	{
		// Replaces the drag hint that the base Start would show.
		GameHint.create (LM.getText ("deploySkillForClick"));
	}


	protected override void removeInstance ()
	{
		instance = null;
		Debug.Log("remove ClickSkillMangaer");
	}
}
