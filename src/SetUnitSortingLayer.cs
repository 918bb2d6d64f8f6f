/*
 * At start, puts each active sprite renderer in a unit's hierarchy onto the in-air or ground unit
 * sorting layer, chosen by isInAir. Objects without an AUnit are left unchanged.
 */
using UnityEngine;

public class SetUnitSortingLayer : MonoBehaviour
{
	public SetUnitSortingLayer ()
	{
	}
	void Start()
    {
        AUnit unit = GetComponent<AUnit>();
        if (unit != null)
        {
            SpriteRenderer[] renders = GetComponentsInChildren<SpriteRenderer>();
            int count = renders.Length;
            string layerName = unit.isInAir ? SortingLayerConstants.UNIT_IN_AIR : SortingLayerConstants.UNIT;
            for (int i = 0; i < count; i++)
            {
                renders[i].sortingLayerName = layerName;
            }
        }
    }
}
