using UnityEngine;


// define our pathfinder types
public enum PathfinderType
{
	/// <summary>
	/// GridBased is 0 and is the default value.
	/// </summary>
	GridBased,
	WaypointBased
}
