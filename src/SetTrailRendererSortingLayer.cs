using UnityEngine;

/// <summary>
/// This component does nothing when it runs.
/// </summary>
public class SetTrailRendererSortingLayer : MonoBehaviour 
{
	public SetTrailRendererSortingLayer ()
	{
	}
    void Start()
    {
    }

    void Update()
    {

    }
}
