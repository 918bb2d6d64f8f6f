/*
 * Spawns a unit from the object pool by prefab name, sets its team, registers it with UnitManager
 * and places it at a world position. It then removes any AI component the object still carries,
 * optionally adds a new alert AI chosen by movement type, scales the unit to 1.2 and activates it.
 * The node and grid overloads convert to a position and call the Vector3 version.
 */
using UnityEngine;

class AddUnitCommand
{		
	public AddUnitCommand ()
	{
				
	}

	public GameObject excute (string name, TeamEnum team, Vector3 pos, bool initAI)
	{
		GameObject unit = ObjectPool.instance.getObject(name);
		unit.GetComponent<AUnit>().team = team;
		UnitManager.instance.registerUnit(unit);
		unit.GetComponent<ImmovableObject>().initPos(pos);

		// A pooled object may still carry an AI from earlier use, so it is removed before
		// initUnitAI adds one.
		if (unit.GetComponent<AAI>() != null) {
			Object.Destroy(unit.GetComponent<AAI>());
		}
		initUnitAI (unit, initAI);
		
		unit.transform.localScale = Vector3.one * 1.2f;
		unit.SetActive(true);
		return unit;
	}

	private void initUnitAI(GameObject obj, bool initAI){
		// With initAI false the unit is left without an AI component.
		if (initAI) {
			// Immovable units are checked first, then air units; every other unit gets the ground
			// AI.
			if (obj.GetComponent<ImmovableObject>().isMoveObject == false) {
				obj.AddComponent<ImmovableObjectAlertAI> ();
				if (GameConfig.TEST_MODE) {
					obj.GetComponent<AUnit> ().unbeatable = true;
				} else {
					obj.GetComponent<AUnit> ().unbeatable = false;
				}
			}else if(obj.GetComponent<AUnit>().isInAir){
				obj.AddComponent<AirObjectAlertAI>();
			}else{
				obj.AddComponent<MoveableObjectAlertAI>();
			}
		}
	}
	
	public GameObject excute(string name, TeamEnum team, Node node, bool initAI){
		return excute(name, team, 
		              new Vector3 (node.xCoord, node.yCoord, node.zCoord), initAI);
	}

	public GameObject excute(string name, TeamEnum team, int x, int z, bool initAI){
		// Reads the pathfinder node at grid column x, row z and spawns at that node's coordinates.
		Node node = Pathfinder2D.Instance.Map[x, z];
		return excute (name, team, node, initAI);
	}
}
