/*
 * Keeps a unit's selected state and mirrors it in a selection indicator, the life bar and, for
 * friendly buildings, a UnitControlView. MouseManager sets selected to true on a unit click, and
 * Update clears it on the next left press.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitSelect : MonoBehaviour {
  public Image selectIndicatorImage;
  public GameObject selectIndicator;
  private bool _selected = false;
	// Use this for initialization
	void Start () {
    // The indicator is the "selected" child of the view held by the unit's GlobalCanvasDelegate.
    selectIndicator = transform.GetComponentInChildren<GlobalCanvasDelegate>().view.transform.Find("selected").gameObject;

    // This runs the setter, so the indicator starts hidden and the life bar's awaysShowLife is
    // cleared.
    selected = false;
    selectIndicatorImage = selectIndicator.GetComponent<Image>();
	}

  public bool selected {
    get {
      return _selected;
    }set {
      _selected = value;

      // Only friendly units show the indicator; for other teams it is always hidden.
      if(GetComponent<AUnit>().team == TeamEnum.FRIEND) {
        if(selectIndicator != null) {
          selectIndicator.SetActive(_selected);
        }
      }else { 
        if(selectIndicator != null) {
          selectIndicator.SetActive(false);
        }
      }
      LifeBar lb = GetComponent<LifeBar>();
      if(lb != null) {
        lb.awaysShowLife = value;
      }

      // Selecting a friendly building opens its control panel.
      if(value == true && GetComponent<ImmovableObject>().isMoveObject == false && GetComponent<AUnit>().team == TeamEnum.FRIEND) {
        UnitControlView.create(GetComponentInChildren<AUnit>());

      }
    }
  }
  void Update() {
    // Any left press deselects, so a later click's release has to select again.
    if(Input.GetMouseButtonDown(0) && selected == true) {
      selected = false;
    }
  }
  private Vector3 mouse2WorldPos {
    get {
      Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      p.z = 0;
      return p;
    }
  }

  /// <summary>
  /// Disabling runs the setter too, hiding the indicator and clearing the life bar flag.
  /// </summary>
  void OnDisable() {
    selected = false;
  }

}
