/*
 * Sends a random unit prefab across the screen from top to bottom once per second, as a tweened
 * display with its own unit logic turned off. Start rescales the camera so the view is 7.2 units
 * wide and sets the spawn and exit rows just outside it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class UnitsSender : MonoBehaviour 
{
	public GameObject[] units;

	public float startPosY;
	public float endPosY;

	float camH;
	float camW;

	void Start () {
		camH = Camera.main.orthographicSize * 2;
		camW = camH * Camera.main.aspect;
		// Resizes the view so the visible width becomes 7.2 units, which then sets the spawn range.
		float orth = Camera.main.orthographicSize*7.2f/camW;
		// With orthographic size 5 and aspect 0.5625, camW is 5.625 and orth becomes 5 * 7.2 /
		// 5.625 = 6.4.
		Camera.main.orthographicSize = orth;
		camW = 7.2f;

		startPosY = orth + 0.5f;
		endPosY = -orth - 0.5f;

		StartCoroutine(send());
	}

	IEnumerator send()
	{
		while(true)
		{
			GameObject prefab = units[Random.Range(0, units.Length)];
			GameObject obj = GameObject.Instantiate(prefab);
			obj.name=prefab.name;
			obj.transform.position = new Vector3(Random.Range(-camW/2, camW/2), startPosY, 0);

			Vector3 endP = new Vector3(Random.Range(-camW/2, camW/2), endPosY, 0);
			float dis=Vector3.Distance(endP,obj.transform.position);
			float duration=10;
			obj.GetComponent<AUnit>().enabled = false;
			if(obj.GetComponent<AAI>()!=null)
			{
				GameObject.Destroy(obj.GetComponent<AAI>()); 
			}
			if(obj.GetComponent<MoveAbleObject>()!=null)
			{
				// Duration is distance over speed, so the tween keeps the unit's own speed. Each
				// prefab needs MoveAbleObject or AirObject.
				duration=dis/obj.GetComponent<MoveAbleObject>().speed;
			}
			else
			{
				duration=dis/obj.GetComponent<AirObject>().speed;
			}
			obj.transform.DOMove(endP, duration).SetEase(Ease.Linear);
			GameObject.Destroy (obj, duration);

            // Waits one frame so the new object's components have started before onStartMove. It
            // then faces the unit along its path, so a path straight down gives -90 degrees.
            yield return null;

            obj.GetComponent<AAniControl>().onStartMove();
            float radian = Mathf.Atan2(endP.y - obj.transform.position.y, endP.x - obj.transform.position.x);
            obj.transform.rotation = Quaternion.Euler(0, 0, radian * Mathf.Rad2Deg);

			yield return new WaitForSeconds(1);
		}
		
	}
}
