using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// switch the team of unit
/// </summary>
public class SwitchTeamCommand
{
    public SwitchTeamCommand()
    {
    }

    /// <summary>
    /// Swaps FRIEND and ENEMEY, and any other team becomes FRIEND. The unit leaves its old team list
    /// before unit.team changes, because the removal looks up the list by the old team.
    /// </summary>
    public void excute(AUnit unit)
    {
        if (unit == null) return;
        TeamEnum oldTeam = unit.team;
        TeamEnum newTeam = (oldTeam == TeamEnum.FRIEND ? TeamEnum.ENEMEY : TeamEnum.FRIEND);
        UnitManager.instance.getUnitsByTeam(oldTeam).Remove(unit.gameObject);
        UnitManager.instance.getUnitsByTeam(newTeam).Add(unit.gameObject);
        unit.team = newTeam;
    }

    public void excute(AUnit unit, TeamEnum team)
    {
        if (unit == null) return;
        TeamEnum oldTeam = unit.team;
        TeamEnum newTeam = team;
        // The same team does nothing, so the unit is never removed from a list and added back to
        // it.
        if (oldTeam == newTeam) return;
        UnitManager.instance.getUnitsByTeam(oldTeam).Remove(unit.gameObject);
        UnitManager.instance.getUnitsByTeam(newTeam).Add(unit.gameObject);
        unit.team = newTeam;
        if (unit.GetComponent<MoveAbleObject>() != null) {
            unit.GetComponent<MoveAbleObject>().stopMoveWhenReachNextPos();
        }
    }
}
