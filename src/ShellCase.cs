/*
 * An ejected shell casing. When go is called, it tweens a short random distance at the given angle
 * plus up to 35 degrees of random spread. It spins on each tween update, then fades out and
 * returns to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class ShellCase : MonoBehaviour {

	SpriteRenderer sprite;
	float dis;
	float rotateSpd;
	float time;
	float ranD;
	public float rotateDir = 1;

	void Awake(){
		sprite = GetComponent<SpriteRenderer> ();
		dis = Random.Range (0.35f, 0.22f);
		rotateSpd = Random.Range (1f, 2f);
		time = dis * 0.8f;
		ranD = Random.Range (-35f, 35f);
	}

	public void go(float rot){
		// Example: rot 90 with ranD 10 moves it at 100 degrees, mostly up and slightly left.
		float radians = (rot + ranD) * Mathf.Deg2Rad;
		var targetPos = transform.position;
		targetPos.x += Mathf.Cos (radians) * dis;
		targetPos.y += Mathf.Sin (radians) * dis;

		transform.DOMove (targetPos, 0.6f).OnUpdate (onUpdate).OnComplete (onDrop);
		// Alpha is reset because onDrop faded it to zero on its last use.
		sprite.color = Color.white;
	}

	void onUpdate(){
		transform.Rotate (Vector3.forward, rotateSpd * rotateDir);
	}

	void onDrop(){
		sprite.DOFade (0, 0.2f).OnComplete (OnComplete);
	}

	void OnComplete(){
		ObjectPool.instance.recycleObject (gameObject, true);
	}
}
