using UnityEngine;

/// <summary>
/// Keeps this object at target's position plus offset every frame; it stays where it is while the
/// target is missing or inactive.
/// </summary>
public class MoveWithTarget : MonoBehaviour
{
	public GameObject target;
	public Vector3 offset = Vector3.zero;

	void LateUpdate()
	{
		if (target != null && target.activeInHierarchy)
		{
			transform.position = target.transform.position + offset;
		}
	}
}
