/*
 * Each frame, places this object 0.9 units below the followed transform and copies the rotation of
 * the AUnit it belongs to.
 */
using UnityEngine;

public class AirObjectShadow : MonoBehaviour {

	public Transform ownerPosTrans;	
	private Transform ownerRotateTrans;
	private Transform myTrans;

	// Use this for initialization
	void Start () {
		ownerRotateTrans = GetComponentInParent<AUnit> ().transform;
		// When no transform is assigned, the shadow follows the unit itself.
		if (null == ownerPosTrans) {
			ownerPosTrans = ownerRotateTrans;
		}
		myTrans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = ownerPosTrans.position;
		float offsetY = -0.9f;
		float offsetX = 0;

		pos.x += offsetX;
		pos.y += offsetY;
		myTrans.position = pos;
		myTrans.rotation = ownerRotateTrans.rotation;
	}
}
