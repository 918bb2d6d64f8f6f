using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShakeControler : MonoBehaviour
{
	private Tween _tween;

	public ShakeControler()
	{

	}

	/// <summary>
	/// Shakes are skipped while the player holds a touch, and a running shake is ended first, with
	/// the camera put back, so only one runs.
	/// </summary>
	public static void create()
	{
		if (Input.GetMouseButton(0))
		{
			return;
		}

		if (Camera.main.gameObject.GetComponent<ShakeControler>() != null)
		{
			Camera.main.gameObject.GetComponent<ShakeControler>().forceEnd();
		}
		Camera.main.gameObject.AddComponent<ShakeControler>();
	}

	private void Start()
	{
		// The component removes itself when done, which also marks that no shake is running.
		_tween = transform.DOShakePosition(0.5f, strength: 0.2f, vibrato: 30).OnComplete(() => { Destroy(this); });
	}

	public void forceEnd()
	{
		_tween.Kill(true);
		Destroy(this);
	}

	private void Update()
	{
		// A new touch stops the shake so the camera does not move under the finger.
		if (Input.GetMouseButtonDown(0))
		{
			forceEnd();
		}
	}
}
