/*
 * On each left mouse press, spawns explosion pieces at the pointer's world position, with z set to
 * 0.
 */
using UnityEngine;

public class ClickToShowPiece : MonoBehaviour {

  void Update() {
    if(Input.GetMouseButtonDown(0)) {
      Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      mousePos.z = 0;
      new ShowExplodePiecesCommand().excute(mousePos, 0.1f, 5, 1, false);
    }
  }
}
