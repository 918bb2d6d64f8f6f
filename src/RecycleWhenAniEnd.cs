/*
 * Returns this object's root to the pool, or destroys it; the root is cached in Start.
 */
using UnityEngine;

public class RecycleWhenAniEnd : MonoBehaviour
{
	private GameObject rootGameObj;

	public void Start ()
	{
		rootGameObj = transform.root.gameObject;
	}

	public void recycleRoot()
	{
		ObjectPool.instance.recycleObject(rootGameObj);
	}

	public void destroyRoot()
	{
		Destroy(rootGameObj);
	}
}
