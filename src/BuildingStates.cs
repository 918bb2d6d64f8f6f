using UnityEngine;

/// <summary>
/// Marks a unit as a building the player placed and paid for (added by DragUnitManager); it holds no state.
/// </summary>
public class BuildingStates : MonoBehaviour
{
}
