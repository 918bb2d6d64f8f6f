/*
 * When the player clicks a moving enemy while no aim-target chooser exists, it marks the enemy and
 * asks the stationary friendly units to respond to it. A pop-up appears if none accepts.
 */
using UnityEngine;
public class ManuChooseTargetManager : MonoBehaviour
{
	private void Start ()
	{
		MouseManager.instance.onClickUnitHandler += onClickUnit;
	}

	private void onClickUnit (GameObject unit)
	{
		if (ChooseAimTargetManager.instance != null)
		{
			return;
		}
		if (unit.GetComponent<ImmovableObject>().isMoveObject && unit.GetComponent<AUnit>().team == TeamEnum.ENEMEY)
		{
			bool sucess = false;
			new ShowIndicateEenemeyCommand ().excute (unit);
			UnitManager.instance.getUnitsByTeam (TeamEnum.FRIEND).ForEach (p =>
			{
				// Every stationary unit is asked, even after one has accepted; sucess only records
				// whether any did.
				if (p.GetComponent<ImmovableObject>().isMoveObject == false && new RespondUserActionCommand ().excute (p, unit, null))
				{
					sucess = true;
				}
			});
			if (sucess == false)
			{
                GamePop.create(LM.getText("noTowerCanAttack"));
			}
		}
	}

	void OnDestroy()
	{
		if (MouseManager.instance != null)
		{
			MouseManager.instance.onClickUnitHandler -= onClickUnit;
		}
	}
}
