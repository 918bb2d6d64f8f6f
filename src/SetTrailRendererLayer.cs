/*
 * Moves this object's TrailRenderer onto the effect sorting layer at start.
 */
using UnityEngine;

public class SetTrailRendererLayer : MonoBehaviour {

	public SetTrailRendererLayer ()
	{
	}

    void Start()
    {
        GetComponent<TrailRenderer>().sortingLayerName = SortingLayerConstants.EFFECT;
    }
}
