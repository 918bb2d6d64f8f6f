/*
 * Makes an object drift around its starting local position. Each DOTween move goes to a random
 * point at a constant speed, and its completion starts the next move.
 */
using UnityEngine;
using DG.Tweening;

public class HoverMove : MonoBehaviour
{

	private Vector3 _orgPos;
	private float hoverDis = 0.2f;
	private float speed = 0.15f;//距离/时间

	private int dex;

	private void Start()
	{
		_orgPos = transform.localPosition;
		target = GetComponentInParent<AirObject>();
		startHover();
	}

	private AirObject target;

	private void startHover ()
	{
		Vector3 pos = getRandomPos();
		// Duration is distance over speed, scaled by the parent AirObject's moveTimeRatio; for
		// example, 0.03 units at ratio 1 takes 0.2 s.
		float time = Vector3.Distance (pos, transform.localPosition) / speed;
		time *= target.moveTimeRatio;
		transform.DOLocalMove(pos, time).SetEase(Ease.Linear).OnComplete(onHoverEnd);
	}

	private void onHoverEnd ()
	{
		startHover();
	}

	private Vector3 getRandomPos()
	{		
		float angle = Random.Range (0f, 360f);
		float r = Mathf.Deg2Rad * angle;

		float dis = 0;

		// dex is incremented before the test, so the first target lies near the centre (0–0.02
		// away), the second 0.12–0.2 out, and so on alternately.
		if ((dex += 1) % 2 == 0)
		{
			dis = Random.Range (0.6f, 1f) * hoverDis;
		}
		else
		{
			dis = Random.Range (0, 0.1f) * hoverDis;
		}

		float disX = dis * Mathf.Cos(r);
		float disY = dis * Mathf.Sin(r);
		
		return _orgPos + new Vector3(disX, disY, 0);
	}

}
