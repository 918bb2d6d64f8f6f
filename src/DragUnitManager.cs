/*
 * Drives unit placement by drag. One frame after creation it lays a pooled TileDelegate on every
 * map cell in rows 2 to 5 and recolours them every 0.15 s. A drag delegate follows the cursor. On
 * release over a walkable cell in those rows, AddUnitCommand spawns a friendly unit; buildings
 * also get BuildingStates and cost money. Otherwise the delegate flies back to fromTarget with a
 * cantBuild pop-up. Either way the manager destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DragUnitManager:MonoBehaviour
{
	public UnitVO data;
	public GameObject fromTarget;

	public static  DragUnitManager instance;

	/// <summary>
	/// Occurred in fromTarget.
	/// </summary>
	/// <returns>The manager.</returns>
	/// <param name="data">Data.</param>
	/// <param name="fromTarget">From target.</param>
	public static DragUnitManager create(UnitVO data,GameObject fromTarget)
	{
		if(instance != null)
		{
			GameObject.Destroy(instance.gameObject);
		}
		GameObject go = new GameObject("DragUnitManager");
		DragUnitManager sm = go.AddComponent<DragUnitManager>();
		sm.data = data;
		sm.fromTarget = fromTarget;
		return sm;
	}

	DragDelegate _dragDelgate;
	protected DragDelegate dragDelgate
	{
		get
		{
			if(_dragDelgate == null)
			{
				GameObject prefab = Resources.Load<GameObject>("dragDelegates/DragDelegate");
				GameObject go = GameObject.Instantiate<GameObject>(prefab);
				_dragDelgate = go.GetComponent<DragDelegate>();
				_dragDelgate.unitData = data;
			}
			return _dragDelgate;
		}
	}
	Plane plane = new Plane (Vector3.forward, Vector3.zero);

	void Awake()
	{
		instance = this;
		Debug.Log("add DragUnitManager");
	}
	Pathfinder2D pathFinder;
	List<Node> _tiles = new List<Node>();
	List<TileDelegate> _tileDelegates = new List<TileDelegate>();

	System.Collections.IEnumerator Start () {
		// Waits one frame before reading the pathfinder and fromTarget.
		yield return null;
		pathFinder = Pathfinder2D.Instance;
		createTiles ();
		StartCoroutine (refreshTiles ());
		MouseManager.instance.disabled=true;
		// fromTarget is required here and must carry an ARender.
		fromTarget.GetComponent<ARender>().onSelect();
		showHint();
	}

	protected virtual void showHint() {
		GameHint.create (LM.getText ("deployUnitForDrag"));
	}

	protected virtual void Update()
	{
		if (Time.timeScale == 0f)
		{
			return;
		}
		refreshDragDelegate ();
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

	protected Vector3 getRayCastPos()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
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
		Node node = pathFinder.GetNodeByPos (pos);
		// The node must exist, be walkable and lie in the allowed rows.
		if (checkNode(node)) {
			GameObject go = new AddUnitCommand().excute(data.prefabName,TeamEnum.FRIEND,node,true);
			// Only non-move objects (buildings) get BuildingStates and have data.cost deducted
			// here.
			if(!go.GetComponent<ImmovableObject>().isMoveObject)//是建筑时
			{
				go.AddComponent<BuildingStates>();
				GameSession.instance.money -= data.cost;
			}
			// On success the delegate is destroyed at once instead of flying back.
			if(_dragDelgate != null)
			{
				GameObject.Destroy(_dragDelgate.gameObject);
			}
		}
		else
		{
			cancelDragDelegate();
			GamePop.create(LM.getText("cantBuild"));
		}
		GameObject.Destroy (gameObject);
	}

	protected virtual void cancelDragDelegate()
	{
		// Clearing _dragDelgate leaves the delegate to FlyOverUI, so OnDestroy does not destroy
		// it.
		if(fromTarget != null && _dragDelgate != null){
			FlyOverUI fly = _dragDelgate.gameObject.AddComponent<FlyOverUI>();
			fly.targetPos = transPointFromUI(fromTarget.transform.position);
			fly.target = fromTarget;
			_dragDelgate.hideRanges();
			_dragDelgate = null;
			SoundManager.playSoundNoLimit(SoundManager.instance.forbid);
		}
	}

	private bool checkNode(Node node)
	{
		if(node == null){
			return false;
		}
		if(!node.walkable){
			return false;
		}
		if(!isNodeNearMCV(0,node.y))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// x is ignored. Only rows 2 to 5 pass: y = 1 and y = 6 give false, y = 2 and y = 5 give true.
	/// </summary>
	private bool isNodeNearMCV(int x,int y)
	{
		if(y >=6 || y <=1)
	    {
			return false;
		}

		return true;
	}


	private Vector3 transPointFromUI(Vector3 pos)
	{
		Vector3 uiPos = UICamera.instance.camera.WorldToScreenPoint (pos);
		Ray ray = Camera.main.ScreenPointToRay(uiPos );
		float distance = 0f;
		plane.Raycast (ray, out distance);
		Vector3 newPos = ray.GetPoint (distance);
		return newPos;
	}

	protected virtual void OnDestroy()
	{
		removeInstance ();
		if(fromTarget != null)
		{
			fromTarget.GetComponent<ARender>().onDisSelect();
		}
		// Tiles go back to the object pool instead of being destroyed, and null entries are
		// skipped.
		for (int i = 0; i < _tileDelegates.Count; i++) {
			if(_tileDelegates[i] != null)
			{
				ObjectPool.instance.recycleObject(_tileDelegates[i].gameObject,true);
			}
		}
		_tileDelegates.Clear ();
		
		MouseManager.instance.disabled = false;
		if(_dragDelgate != null)
		{
			GameObject.Destroy(_dragDelgate.gameObject);
		}
	}

	protected virtual void removeInstance()
	{
		// A newer session may already have taken the static.
		if (instance == this)
		{
			instance = null;
		}
		Debug.Log("remove DragUnitManager");
	}

	/// <summary>
	/// Walks rows in the outer loop and columns in the inner loop, adding nodes and markers in step
	/// so that index i pairs a node with its marker. Example: a 10×8 map keeps rows 2 to 5, giving
	/// 40 tiles.
	/// </summary>
	private void createTiles()
	{
		for (int j=0;j<pathFinder.Map.GetLength(1);j++) {
			
			if(!isNodeNearMCV(0,j))
			{
				continue;
			}
			for(int i=0;i<pathFinder.Map.GetLength(0);i++)
			{
				_tiles.Add(pathFinder.Map[i,j]);
				//生成TileDelegate
				GameObject go = ObjectPool.instance.getObject("TileDelegate");
				go.SetActive(true);
				//放在准确的位置上
				Vector3 pos = pathFinder.Map[i,j].pos;
				go.transform.position = pos;
				//加入TileDelegates集合
				_tileDelegates.Add(go.GetComponent<TileDelegate>());
			}
	
		}
	}

	private System.Collections.IEnumerator refreshTiles()
	{ 
		// The count is taken once, which relies on createTiles having run before this coroutine
		// starts, as Start does.
		int len = _tiles.Count;
		while (true) {
			Vector3 pos = getRayCastPos ();
			Node n = pathFinder.GetNodeByPos (pos);
			for (int i = 0; i < len; i++) {
				Node node = _tiles [i];
				// Every pass first resets each marker to its walkable colour, so the onColor
				// highlight follows the cursor and clears from the cell it left.
				_tileDelegates [i].enable = node.walkable;
				if (node == n && node.walkable) {
					_tileDelegates [i].isOn = true;
				}
			}
			// The loop never exits and stops only when this object is destroyed.
			yield return new WaitForSeconds(0.15f);
		}
	}

}
