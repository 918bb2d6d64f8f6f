/*
 * A helper beam drawn as a line from startPos to endPos. Its alpha is the sine of an angle that
 * rises 200 degrees per second from 45. At 180 the beam recycles itself, about 0.675 s after it is
 * enabled.
 */
using UnityEngine;

public class SupportLaser : ABullet {

	LineRenderer _lineRender;
	bool _fired = false;
	Color _color = Color.white;
	/// <summary>
	/// The initial 65 is replaced by 45 in OnEnable each time the beam is enabled.
	/// </summary>
	float degree = 65;
	float spd = 200;

	void OnEnable(){
		_fired = false;
		_color.a = 1;
		degree = 45;
	}

	void Start(){
		_lineRender = GetComponent<LineRenderer> ();
		_lineRender.sortingLayerName = "bullet";
	}

	void Update(){
		
		float delta = Time.deltaTime;
		degree += delta * spd;
		if (!_fired && degree >= 90) {
			_fired = true;
		}

		if (degree >= 180) {
			degree = 180;
			ObjectPool.instance.recycleObject (gameObject, true);
			return;
		}

		// Alpha peaks at 1 at 90 degrees and falls back toward 0 by 180.
		float alpha = Mathf.Sin (Mathf.Deg2Rad * degree);
		_color.a = alpha;

		_lineRender.SetColors (_color, _color);
		_lineRender.SetPosition (0, startPos);
		_lineRender.SetPosition (1, endPos);
	}


	
}
