using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A skill icon flying from one UI slot to another. instance is set only while a flight runs; at
/// the end onArrive is called, instance cleared and the icon destroyed.
/// </summary>
public class SkillRenderDelegate : MonoBehaviour
{
	public static SkillRenderDelegate instance;

	private Action _onArrive;
	private Tweener _tween;

	public static SkillRenderDelegate create(SkillVO vo, Transform root, Vector3 from, Vector3 to, Action onArrive)
	{
		GameObject go = new GameObject("SkillRenderDelegate");
		go.transform.SetParent(root, false);
		go.transform.position = from;
		go.AddComponent<Image>().sprite = vo.icon;
		SkillRenderDelegate d = go.AddComponent<SkillRenderDelegate>();
		d._onArrive = onArrive;
		instance = d;
		d._tween = go.transform.DOMove(to, 0.3f).OnComplete(d.onArrive);
		return d;
	}

	private void onArrive()
	{
		SoundManager.playSoundNoLimit(SoundManager.instance.renderReach);
		if (_onArrive != null)
		{
			_onArrive();
		}
		instance = null;
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		// A view closed mid-flight ends the flight without the callback and clears the flag.
		_tween.Kill();
		if (instance == this)
		{
			instance = null;
		}
	}
}
