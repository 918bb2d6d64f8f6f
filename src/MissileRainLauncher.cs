/*
 * Fires a ring of missiles at a point. It shows a range indicator sized to the skill range, then
 * every 0.3 s launches one missile aimed at a spot on a circle of half that range. The indicator
 * fades after the last missile. Awake exposes the scene's launcher through the static field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MissileRainLauncher : MonoBehaviour
{
	public static MissileRainLauncher instance;
	public GameObject missilePrefab;
	public int missileNum = 6;
	void Awake()
	{
		instance = this;
	}
	
	public void startLaunch(Vector3 endPos,float range)
	{
		StartCoroutine (launch (endPos,range));
	}

	IEnumerator launch(Vector3 endPos,float range)
	{
		GameObject rangePrefab = Resources.Load<GameObject>("prefabs/TargetRangeIndicator");
		GameObject rangeObj = GameObject.Instantiate<GameObject>(rangePrefab);
		rangeObj.transform.position = endPos;
		rangeObj.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
		rangeObj.GetComponent<SpriteRenderer>().DOFade(1, 1);
		// Scales the sprite so its width equals the range diameter. Example: range 3 with a
		// 1.5-wide sprite gives scale 4.
		rangeObj.transform.localScale = Vector3.one*(range*2/rangeObj.GetComponent<SpriteRenderer>().bounds.size.x);
		for (int i=0; i<missileNum; i++)
		{
			GameObject missile = GameObject.Instantiate<GameObject>(missilePrefab);
			missile.transform.position = this.transform.position;
			missile.SetActive(false);
			// Angles are spaced evenly with ±10° of jitter. With 6 missiles, missile 2 aims near
			// 120°.
			float degree = i * 360f / missileNum;
			degree += UnityEngine.Random.Range(-10f,10f);
			float aimRadius = range/2;
			float x = Mathf.Cos(degree * Mathf.Deg2Rad) * aimRadius;
			float y = Mathf.Sin(degree*Mathf.Deg2Rad) * aimRadius;
			Vector3 pos = endPos + new Vector3 (x,y,0);
			// The missile stays inactive for one frame before it is shown and initialised.
			yield return null;
			missile.SetActive(true);
			BulletWithCurve b = missile.GetComponent<BulletWithCurve>();
			b.dex = i;//这颗子弹的次序，决定它会飞到哪里去
			b.init(null,pos);
			// Splash radius is range/1.6; for range 4 that is 2.5.
			b.aoeRange = range/1.6f;
			SoundManager.playSound(SoundManager.instance.smallMissile,0,1,1);
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForSeconds (1);
		rangeObj.GetComponent<SpriteRenderer> ().DOFade (0, 1);
		GameObject.Destroy (rangeObj, 1);
	}
}
