/*
 * Runs a one-shot mode for choosing what a unit should fire at. It draws the weapon's range and a
 * marker at the unit, then subscribes to MouseManager's click and drag events. A chosen ground
 * point or unit is handed to RespondUserActionCommand. The mode ends by destroying its own
 * GameObject, and OnDestroy then unsubscribes and removes both indicators. That happens on any
 * click, a map drag, a lost game, the unit vanishing or changing insDex, or the frame after the
 * left button is released.
 */
using DG.Tweening;
using UnityEngine;

class ChooseAimTargetManager : MonoBehaviour {
  private GameObject rangeIndicator;
  private GameObject towerIndicator;
  public GameObject self;
  public static ChooseAimTargetManager instance;

  private bool _isMouseUp = false;
  private int insDex;

  /// <summary>
  /// AddComponent runs Awake at once, but Start runs later, so self is assigned before Start reads
  /// it.
  /// </summary>
  public static ChooseAimTargetManager create(GameObject self) {
    GameObject go = new GameObject("ChooseAimTargetManager");
    ChooseAimTargetManager ins = go.AddComponent<ChooseAimTargetManager>();
    ins.self = self;

    return ins;
  }
  void Awake() {
    instance = this;
  }
  void Start() {
    showRange();

    MouseManager.instance.onClickGroundHandler += onClickGround;
    MouseManager.instance.onClickUnitHandler += onClickUnit;
    MouseManager.instance.onDragMapHandler += onDragMap;
    // A snapshot of the unit's insDex; Update ends the mode when the unit's value no longer
    // matches it.
    insDex = self.GetComponent<AUnit>().insDex;

    GameHint.create(LM.getText("chooseTargetToFire"));
  }
  private void showRange() {
    GameObject rangePrefab = Resources.Load<GameObject>("prefabs/TowerRange");
    rangeIndicator = GameObject.Instantiate(rangePrefab);
    rangeIndicator.transform.position = self.transform.position;
    // realRange is doubled to a diameter and divided by the sprite's width. For example, range 3
    // gives 6 units, and a 2-unit-wide sprite then needs scale 3. The tween grows the circle to
    // that scale from 0.01.
    float realRange = self.GetComponentInChildren<AWeapon>().realRange * 2;
    float rangeScale = (realRange / rangeIndicator.GetComponent<SpriteRenderer>().bounds.size.x);
    
    rangeIndicator.transform.localScale = Vector3.one * 0.01f;
    rangeIndicator.transform.DOScale(Vector3.one * rangeScale, 0.6f).SetEase(Ease.OutSine);

    //靶子
    GameObject towerIndicatorPrefab = Resources.Load<GameObject>("prefabs/TowerIndicatorForRange");
    towerIndicator = GameObject.Instantiate(towerIndicatorPrefab);
    towerIndicator.transform.position = self.transform.position;
    // Sizes the marker to 1.5 tiles: with tile size 1 and a 0.5-wide sprite, the scale is 3.
    float towerIndicatorScale = Pathfinder2D.Instance.Tilesize * 1.5f / towerIndicator.GetComponent<SpriteRenderer>().bounds.size.x;
    towerIndicator.transform.localScale = Vector3.one * towerIndicatorScale;
  }
  private void onDragMap () {
    Destroy(gameObject);
  }
  private void onClickGround(Vector3 pos) {
    // A ground click passes a null target, so RespondUserActionCommand treats it as a move to that
    // node where the unit can move. The "canceld" popup is shown either way.
    new RespondUserActionCommand().excute(self, null, Pathfinder2D.Instance.GetNodeByPos(pos));
    GamePop.create(LM.getText("canceld"));
    Destroy(gameObject);
    SoundManager.playSoundNoLimit(SoundManager.instance.forbid);
  }
  private void onClickUnit(GameObject unit) {
    // Clicking a friendly unit only ends the mode, with no order.
    if (unit.GetComponent<AUnit>().team == TeamEnum.FRIEND) {
      Destroy(gameObject);
      return;
    }
    new ShowIndicateEenemeyCommand().excute(unit);
    new RespondUserActionCommand().excute(self, unit, Pathfinder2D.Instance.GetNodeByPos(unit.transform.position));
    if (unit.GetComponent<UnitSelect>() != null) { 
      unit.GetComponent<UnitSelect>().selected = false;
    }
    if(UnitControlView.instance != null) {
      Destroy(UnitControlView.instance.gameObject);
    }

    // The warnings come after the order has been issued. Because canAttackTarget is tested first,
    // "noInRange" is shown only for targets the weapon can attack.
    AWeapon weapon = self.GetComponentInChildren<AWeapon>();
    if (weapon.canAttackTarget(unit) == false) {
      GamePop.create(LM.getText("noAntiAir"));
    }else if (weapon.isTargetInRange(unit) == false) {
      GamePop.create(LM.getText("noInRange"));
    }
    Destroy(gameObject);


  }
  void OnDestroy() {
    if(MouseManager.instance != null) {
      MouseManager.instance.onClickGroundHandler -= onClickGround;
      MouseManager.instance.onClickUnitHandler -= onClickUnit;
      MouseManager.instance.onDragMapHandler -= onDragMap;
    }
    if(rangeIndicator != null) { 
      Destroy(rangeIndicator);
    }
    if(towerIndicator != null) {
      Destroy(towerIndicator);
    }
    instance = null;
  }

  void Update() {
    if(GameSession.instance.isLose) {
      Destroy(gameObject);
      return;
    }

    // A destroyed unit compares equal to null in Unity, so this also covers the unit being
    // removed.
    if(self == null || (self.activeSelf == false) || self.GetComponent<AUnit>().insDex != insDex) {
      Destroy(gameObject);
      return;
    }


    // Only the range circle follows the unit; the marker keeps its starting position.
    rangeIndicator.transform.position = self.transform.position;

    // The flag is tested before it is set, so a release ends the mode on the following frame
    // rather than in the same Update.
    if(_isMouseUp) {
      Destroy(gameObject);
    }
    if(Input.GetMouseButtonUp(0)) {
      _isMouseUp = true;
    }
  }
}
