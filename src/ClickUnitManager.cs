/*
 * Places a unit by click or drag. Movement of 0.06 units or more after a press hands control to
 * the inherited drag placement. A release before that places at the cursor through the inherited
 * release path. One static instance is kept.
 */
using UnityEngine;

class ClickUnitManager:DragUnitManager
{
	public static  ClickUnitManager instance;

	/// <summary>
	/// Occurred in fromTarget.
	/// </summary>
	/// <returns>The manager.</returns>
	/// <param name="data">Data.</param>
	/// <param name="fromTarget">From target.</param>
	public static new ClickUnitManager create(UnitVO data,GameObject fromTarget)
	{
		if(instance != null)
		{
			GameObject.Destroy(instance.gameObject);
		}
		GameObject go = new GameObject("ClickUnitManager");
		ClickUnitManager sm = go.AddComponent<ClickUnitManager>();
		sm.data = data;
		sm.fromTarget = fromTarget;
		return sm;
	}

	void Awake()
	{
		instance = this;
		Debug.Log("add clickUnitManager");
	}

	bool _isDown = false;
	Vector3 _downPos;
	bool _isDraging = false;
	protected override void Update ()
	{
		if (Time.timeScale == 0f)
		{
			return;
		}
		if (Input.GetMouseButtonDown (0)) {
			// Pressing on the UI abandons placement.
			if (UICamera.instance.isHitUI) {
				GameObject.Destroy(gameObject);
				return;
			}
			_downPos = getRayCastPos ();
			_isDown = true;
		}
		if (_isDown && !_isDraging) {
			checkIsDraing ();
		}

		// While not dragging, only the release is checked here, so a quick click places the unit
		// where it was clicked.
		if (_isDraging) {
			base.Update();
		} else {
			if (Input.GetMouseButtonUp (0)) {
				onRelease ();
				_isDraging =false;
			}
		}
	}

	
	void checkIsDraing()
	{
		// Example: press at (0,0,0) and cursor at (0.03,0.05,0) gives a distance of about 0.058,
		// which is below 0.06, so the press still counts as a click.
		if (Vector3.Distance (_downPos, getRayCastPos ()) >= 0.06f && !_isDraging) {
			_isDraging = true;
			onStartDrag();
		}
	}

	void onStartDrag()
	{
		GameHint.create (LM.getText("deployUnitForDrag"));
	}


	protected override void cancelDragDelegate ()
	{
		// Creates the delegate at the cursor if no drag ever did, so the base can fly it back.
		refreshDragDelegate ();
		base.cancelDragDelegate ();
	}

	protected override void showHint ()
	{
		GameHint.create (LM.getText("deployUnitForClick"));
	}

	protected override void removeInstance ()
	{
		// Clears the static only when it still refers to this manager, because a newer one may
		// already have replaced it.
		if (instance == this)
		{
			instance = null;
		}
		Debug.Log("remove clickUnitManager");
	}

}
