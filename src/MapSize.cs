/*
 * Fits the main orthographic camera to the map width and keeps it inside the map. Awake computes
 * the size at which the view is exactly mapW wide. It starts zoomed in at that size divided by
 * 1.1. Once skills are chosen, a coroutine tweens out to the full size and re-anchors the camera's
 * y above the MCV on each step. LateUpdate clamps the camera every frame.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;


public class MapSize : MonoBehaviour
{
	public Transform mcvTrans;

	public float width = 7.2f;
	public float height = 16;
	private float offset = 1f;

	float mapH = 18f;
	float mapW = 7.2f;

	private void Awake()
	{
		mapW = width;
		mapH = height;

		resetSize();
	}

	private void Start()
	{
		// A negative offset lowers the bottom clamp in RestrainedPos, letting the view extend
		// below the map by that amount.
		offset = -Pathfinder2D.Instance.Tilesize * 1.65f;
		// Awake placed the camera with the default offset.
		onTweenUpdate ();
	}

	private void resetSize ()
	{
		//初始化相机视野
		float maxH = Camera.main.orthographicSize * 2;
		float maxW = maxH * Camera.main.aspect;

		// Example: orthographicSize 8 at aspect 0.5 gives maxW 8; with mapW 7.2 the half height
		// becomes 8 × 7.2 / 8 = 7.2, so the view is 7.2 wide.
		float adjustHalfHeight = Camera.main.orthographicSize * mapW / maxW;

		Camera.main.orthographicSize = adjustHalfHeight / 1.1f;

		StartCoroutine (checkIsSkillReady (adjustHalfHeight));
	}

	private IEnumerator checkIsSkillReady (float targetSize)
	{
		onTweenUpdate ();

		while (true)
		{
			yield return null;
			if (GameSession.instance.isSkillChoosed)
			{
				Camera.main.DOOrthoSize (targetSize, 1.5f).OnUpdate(() =>
				{
					onTweenUpdate ();
				});
				yield break;
			}
		}
	}

	private void onTweenUpdate ()
	{
		Vector3 camPos = Camera.main.transform.position;
		camPos.y = mcvTrans.position.y + Camera.main.orthographicSize + offset * 3;
		Camera.main.transform.position = camPos;
	}

	void LateUpdate ()
	{
		RestrainedPos (Camera.main, Camera.main.transform.position);
	}

	public void RestrainedPos (Camera cam, Vector3 camPos)
	{
		float viewH = cam.orthographicSize * 2;
		float viewW = viewH * cam.aspect;

		bool isChange = false;

		// The centre is kept within ±(mapW − viewW)/2; a 7.2-wide map with a 6-wide view allows x
		// from −0.6 to 0.6.
		if (camPos.x < -(mapW / 2 - viewW / 2))
		{
			camPos.x = -(mapW / 2 - viewW / 2);

			isChange = true;
		}
		else if (camPos.x > mapW / 2 - viewW / 2)
		{
			camPos.x = mapW / 2 - viewW / 2;

			isChange = true;
		}

		if (camPos.y < -(mapH / 2 - viewH / 2) + offset)
		{
			camPos.y = -(mapH / 2 - viewH / 2) + offset;
			isChange = true;
		}
		else if (camPos.y > mapH / 2 - viewH / 2)
		{
			camPos.y = mapH / 2 - viewH / 2;
			isChange = true;
		}

		if (isChange)
            cam.transform.position = camPos;
	}
}
