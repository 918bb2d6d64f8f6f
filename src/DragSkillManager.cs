/*
 * Drives skill deployment by drag. A drag delegate follows the cursor and units in range are
 * tinted red every frame. On release, DeploySkillCommand runs at the cursor's node. Success
 * increments the session's skill counter and calls the callback. Failure flies the delegate back
 * to fromTarget and shows a pop-up. The manager destroys itself after any release, and OnDestroy
 * undoes the selection, tints and mouse lock. Subclasses hook in through the virtual methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Drag skill manager. 拖拽技能后生成的管理
/// </summary>
public class DragSkillManager:MonoBehaviour
{
	public SkillVO data;
	public GameObject fromTarget;
	public Action<SkillVO> callBack;
	public static DragSkillManager instance;

	/// <summary>
	/// Occurred in fromTarget.
	/// </summary>
	/// <returns>The manager.</returns>
	/// <param name="data">Data.</param>
	/// <param name="fromTarget">From target.</param>
	public static DragSkillManager create(SkillVO data,GameObject fromTarget,Action<SkillVO> onSucessCallBack)
	{
		if(instance != null)
		{
			GameObject.Destroy(instance.gameObject);
		}
		GameObject go = new GameObject("DragSkillManager");
		DragSkillManager sm = go.AddComponent<DragSkillManager>();
		sm.data = data;
		sm.fromTarget = fromTarget;
		sm.callBack = onSucessCallBack;
		return sm;
	}

	DragDelegate _dragDelgate;
	List<GameObject> _affectedUnits = new List<GameObject>();

	/// <summary>
	/// Ground plane at z = 0. Every cursor position is projected onto it.
	/// </summary>
	Plane plane = new Plane (Vector3.forward, Vector3.zero);

	/// <summary>
	/// Instantiated from the prefab on first read, so it exists only once refreshDragDelegate or a
	/// subclass has asked for it.
	/// </summary>
	DragDelegate dragDelgate
	{
		get
		{
			if(_dragDelgate == null)
			{
				GameObject prefab = Resources.Load<GameObject>("dragDelegates/DragDelegate");
				GameObject go = GameObject.Instantiate<GameObject>(prefab);
				_dragDelgate = go.GetComponent<DragDelegate>();
				_dragDelgate.skillData = data;
			}
			return _dragDelgate;
		}
	}

	void Awake()
	{
		instance = this;
		Debug.Log("add DragSkillManager");
	}

	Pathfinder2D pathFinder;


	System.Collections.IEnumerator Start () {
		yield return null;//1帧后才能拿到FromTarget的信息
		instance = this;
		//传入实例
		pathFinder = Pathfinder2D.Instance;
		// Other mouse handling is blocked while deploying; OnDestroy lifts the block.
		MouseManager.instance.disabled=true;
		if(fromTarget != null)
		{
			fromTarget.GetComponent<ARender>().onSelect();
		}
		showHint();
	}

	protected virtual void showHint() {
		GameHint.create (LM.getText ("deploySkillForDrag"));
	}

	protected virtual void Update()
	{
		if (Time.timeScale == 0f)
		{
			return;
		}

		refreshDragDelegate ();
		refreshTargetsInRange ();
		if(Input.GetMouseButtonDown(0))
		{
			onMouseDown();
		}
		if(Input.GetMouseButtonUp(0))
		{
			onRelease();
		}
	}

	protected virtual void onMouseDown(){}

	protected void refreshDragDelegate()
	{
		dragDelgate.transform.position = getRayCastPos();
	}
	
	protected void refreshTargetsInRange()
	{
		// Removes tint slot 3 from last frame's set before recomputing, so units that left range
		// lose their red.
		_affectedUnits.ForEach (p=>{
			p.GetComponent<ColorTint>().removeColor(3);
		});
		
		_affectedUnits = affectedUnits;

		_affectedUnits.ForEach(p=>{
			p.GetComponent<ColorTint>().addColor(Color.red,3);
		});
	}

	protected Vector3 getRayCastPos()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition );
		float distance = 0f;
		plane.Raycast (ray, out distance);
		Vector3 pos = ray.GetPoint (distance);
		return pos;
	}

	protected void onRelease()
	{
		if (UICamera.instance.isHitUI) {
			GameObject.Destroy(gameObject);
			return;
		}
		Vector3 pos = getRayCastPos ();
		// A release off the grid gives a null node, so the manager is destroyed with no command,
		// pop-up or flyback.
		Node node = pathFinder.GetNodeByPos (pos);
		if (node != null) {
			// The units are recomputed from the cursor at this moment, not taken from the tinted
			// list.
			if(new DeploySkillCommand().excute (data,node,affectedUnits,pos))
			{
				GameSession.instance.useSKills ++;//记录技能释放次数
				if(callBack != null)
				{
					callBack(data);
				}
			}
			else
			{
				cancelDragDelegate();
				GamePop.create(LM.getText("cantUseSkill"));
			}
		}
		GameObject.Destroy (gameObject);
	}

	protected virtual void cancelDragDelegate()
	{
		// Clearing _dragDelgate hands the delegate to FlyOverUI, so OnDestroy no longer destroys
		// it and it can animate back to the source.
		if(fromTarget != null && _dragDelgate != null){
			FlyOverUI fly = _dragDelgate.gameObject.AddComponent<FlyOverUI>();
			fly.targetPos = transPointFromUI(fromTarget.transform.position);
			fly.target = fromTarget;

			_dragDelgate.setSprite(data.icon);
			_dragDelgate.hideRanges();
			_dragDelgate = null;
			SoundManager.playSoundNoLimit(SoundManager.instance.forbid);
		}
	}

	/// <summary>
	/// Units are filtered in this order: towers (non-move objects) unless affectTower, then air
	/// units unless affectAir, then by team flags, then by distance at the cursor's z. Example:
	/// range 2 and Tilesize 1 give a limit of 2.5, so a unit 2.4 away is affected.
	/// </summary>
	List<GameObject> affectedUnits{
		get{
			float tileSize = Pathfinder2D.Instance.Tilesize / 2f;
			Vector3 pos = getRayCastPos ();
			return UnitManager.instance.getAllUnits ().FindAll (p => {
				if (!data.affectTower && !p.GetComponent<ImmovableObject>().isMoveObject)
				{
					return false;
				}
				AUnit unit = p.GetComponent <AUnit>();
				if (!data.affectAir && unit.isInAir)
				{
					return false;
				}
				if(unit.team == TeamEnum.FRIEND && !data.affectFriendTeam)
				{
					return false;
				}
				if(unit.team == TeamEnum.ENEMEY && !data.affectEnemeyTeam)
				{
					return false;
				}
				Vector3 unitPos = p.transform.position;
				unitPos.z = pos.z;
				float distance = Vector3.Distance (pos, unitPos);
				return distance <= data.range + tileSize;
			});
		}
	}

	/// <summary>
	/// fromTarget lives in UI camera space. Its screen point is re-projected through the main
	/// camera onto the ground plane.
	/// </summary>
	private Vector3 transPointFromUI(Vector3 pos)
	{
		Vector3 uiPos = UICamera.instance.camera.WorldToScreenPoint (pos);
		Ray ray = Camera.main.ScreenPointToRay(uiPos );
		float distance = 0f;
		plane.Raycast (ray, out distance);
		Vector3 newPos = ray.GetPoint (distance);
		return newPos;
	}

	protected void OnDestroy()
	{
		removeInstance ();
		if(fromTarget != null)
		{
			fromTarget.GetComponent<ARender>().onDisSelect();
		}
		if(_dragDelgate != null)
		{
			GameObject.Destroy(_dragDelgate.gameObject);
		}
		_affectedUnits.ForEach (p=>{
			p.GetComponent<ColorTint>().removeColor(3);
		});
		_affectedUnits.Clear ();
		// Dropping the callback keeps a destroyed manager from holding or invoking it.
		if (callBack != null) {
			callBack = null;
		}
		
		MouseManager.instance.disabled = false;
	}

	protected virtual void removeInstance()
	{
		instance = null;
		Debug.Log("remove DragSkillManager");
	}
}
