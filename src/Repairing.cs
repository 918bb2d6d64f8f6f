/*
 * Heals the unit once a second and shows a pooled "RepaireHint" object at its position. When life
 * reaches realTotalLife, the component removes itself; disabling stops the loop and returns the
 * hint to the pool.
 */
using UnityEngine;
using System.Collections;

public class Repairing : MonoBehaviour {
  private Coroutine _cor;
  private float repairSpd = 1f;

  private AUnit unit;
  private int price;
  private UnitExp ue;
  private GameObject reparingHint;
	// Use this for initialization
	void Start () {
    unit = GetComponent<AUnit>();
    ue = GetComponent<UnitExp>();

    reparingHint = ObjectPool.instance.getObject("RepaireHint");
    reparingHint.SetActive(true);
    reparingHint.transform.position = transform.position;

    _cor = StartCoroutine(repair());
	}
  /// <summary>
  /// Healing per second is scaled by level: 1 gives 1, 2 gives 1.2 and 3 gives 1.5. Other levels,
  /// or no UnitExp, use the base of 1.
  /// </summary>
  private float realRepairSpd {
    get {
      if(ue == null) {
        return repairSpd;
      }
      switch(ue.level) {
        case 1:
          return repairSpd * 1.0f;
        case 2:
          return repairSpd * 1.2f;
        case 3:
          return repairSpd * 1.5f;
      }
      return repairSpd;
    }
  }
  private IEnumerator repair() {
    while(true) {
      if(unit.life >= unit.realTotalLife) {
        // This destroys only this component, which runs OnDisable and so recycles the hint.
        Destroy(this);
        yield break;
      }
      unit.life += realRepairSpd;
      yield return new WaitForSeconds(1f);
    }
  }
  void OnDisable () {
    if(_cor != null) {
      StopCoroutine(_cor);
    }
    if(reparingHint != null && ObjectPool.instance != null) {
      ObjectPool.instance.recycleObject(reparingHint, true);
      reparingHint = null;
    }
  }
}
