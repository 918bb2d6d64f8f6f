/*
 * Falls back to this object's own Animator in Start when none is assigned.
 */
using UnityEngine;

public class ReplayAniWhenEnable : MonoBehaviour
{
	public Animator ani;

	private void Start()
	{
		if (ani == null)
		{
			ani = GetComponent<Animator>();
		}
	}

	private void OnEnable()
	{
		if (ani != null)
		{
		}
	}
}
