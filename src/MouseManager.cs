/*
 * Turns left-button input into three events for subscribers (click unit, click ground, drag map)
 * and pans the main camera while dragging. Nothing happens before the session starts or after it
 * is lost. When the component is disabled or the pointer is over UI, the press state is reset. A
 * press records its world and screen positions and the nearest unit. Moving beyond a small
 * distance turns the press into a drag, and a release without a drag reports a click. Unit hits
 * come from UnitManager's list and Pathfinder2D's tile size.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouseManager : MonoBehaviour {
  private bool _isDown = false;
  private bool _isDrag = false;
  private Vector3 _downPos;

  private GameObject touchedUnit;
  public static MouseManager instance;
  public delegate void onClickUnitDelegate(GameObject target);
  public onClickUnitDelegate onClickUnitHandler;
  
  public delegate void onClickGroundDelegate(Vector3 pos);
  public onClickGroundDelegate onClickGroundHandler;

  public delegate void onDragMapDelegate();
  public onDragMapDelegate onDragMapHandler;

  private Vector3 _downMousePos;

	void Awake() {
	  instance = this;
	}
  private bool isHitBlock {
    get {
      return UICamera.instance.isHitUI;
    }
  }
	void Update () {
	  

    if(!GameSession.instance.isStart) {
      return;
    }
    if(GameSession.instance.isLose) {
      return;
    }
    if(disabled || isHitBlock) {
      _dragUnitCalled = false;
      _isDown = _isDrag = false;
      touchedUnit = null;
      return;
    }
    if(Input.GetMouseButtonDown(0)) {
      _downPos = mouse2WorldPos;
      _lastCamPos = Camera.main.transform.position;
      _downMousePos = Input.mousePosition;
      _isDown = true;

      touchedUnit = getTouchedUnit();
    }
    // The 0.06 threshold is in world units from the press point. Once set, the drag lasts until
    // release.
    if(_isDown && Vector3.Distance(mouse2WorldPos, _downPos) > 0.06f) {
      _isDrag = true;
    }
    if(_isDrag) {
      if(touchedUnit != null && !_dragUnitCalled) {
        onDragUnit(touchedUnit);
        _dragUnitCalled = true;
      }
      // This runs every drag frame, so onDragMapHandler subscribers are raised repeatedly, not
      // once.
      onDragMap();
    }
    if(Input.GetMouseButtonUp(0)) {
      if(!_isDrag) {
        // A unit click needs the release to find the same nearest unit as the press; otherwise the
        // release point is reported as a ground click.
        if(touchedUnit != null && touchedUnit == getTouchedUnit()) {
          onClickUnit(touchedUnit);
        }else {
          onClickGround(mouse2WorldPos);
        }
      }
      _dragUnitCalled = false;
      _isDown = _isDrag = false;
      touchedUnit = null;
    }
	}

  private void onClickUnit(GameObject unit) {
    if(unit.GetComponent<UnitSelect>() != null) {
      unit.GetComponent<UnitSelect>().selected = true;
    }
    if(onClickUnitHandler != null) {
      onClickUnitHandler(unit);
    }
  }
  private void onClickGround(Vector3 pos) {
    if(onClickGroundHandler != null) {
      onClickGroundHandler(pos);
    }
  }

  private void onDragUnit(GameObject unit) {
  }
  public GameObject getTouchedUnit() {
    return getNearestUnit(mouse2WorldPos);
  }
  /// <summary>
  /// The hit radius is 0.6 tiles, or 1 tile for a big building. With tile size 1, a unit 0.8 away
  /// is hit only if it is a big building. Friendly units whose ImmovableObject has isMoveObject set
  /// are skipped.
  /// </summary>
  public GameObject getNearestUnit(Vector3 pos) {
    List<GameObject> unitList = UnitManager.instance.getAllUnits();
    float tileSize = Pathfinder2D.Instance.Tilesize;
    List<GameObject> res = new List<GameObject>();
    unitList.ForEach((p) => {
      Vector3 pp = p.transform.position;
      pp.z = pos.z;
      float dis = Vector3.Distance(pp, pos);
      float maxDis = tileSize * 0.6f;
      var immovable = p.GetComponent<ImmovableObject>();
      AUnit unit = p.GetComponent<AUnit>();

      if(immovable != null) {
        maxDis = immovable.isBigBuilding ? tileSize * 1f : tileSize * 0.6f;
      }

      if (dis <= maxDis) {
        if(immovable.isMoveObject && unit.team== TeamEnum.FRIEND) {
          return; 
        }
        res.Add(p);
      }
    });
    // Sorts by distance on the z plane of pos, so the nearest hit comes first.
    res.Sort((p1, p2) => {
      Vector3 pV1 = p1.transform.position;
      pV1.z = pos.z;
      Vector3 pV2 = p2.transform.position;
      pV2.z = pos.z;
      float dis = Vector3.Distance(pV1, pos);
      float dis2 = Vector3.Distance(pV2, pos);
      return dis < dis2 ? -1 : 1;
    });

    if(res.Count > 0) {
      return res[0];
    }
    return null;
  }
  private void onDragMap() { 
    Camera cam = Camera.main;
    // The offset is measured from the press, in pixels divided by 100, and applied to the camera
    // position saved at the press. Moving 200 pixels right therefore puts the camera 2 units left
    // of where it started, with no build-up between frames.
    Vector3 offset = Input.mousePosition - _downMousePos;
    offset /= 100f;

    cam.transform.position = _lastCamPos - offset;
    if(onDragMapHandler != null) {
      onDragMapHandler();
    }
  }
  private Vector3 _lastCamPos;
  public bool disabled = false;
  private Vector3 mouse2WorldPos {
    get {
      Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      p.z = 0;
      return p;
    }
  }
  private bool _dragUnitCalled = false;
}
