/*
 * Applies a skill chosen by its numeric id. Most ids add a buff component to every unit in
 * affectedUnits and play a sound, and succeed only when that list is non-empty. Ids 4 and 7 act on
 * the position or node and always succeed. A false return tells the caller that nothing was
 * applied.
 */
using UnityEngine;
using System.Collections.Generic;

class DeploySkillCommand
{
	public bool excute(SkillVO data,Node node,List<GameObject> affectedUnits,Vector3 pos)
	{
		switch(data.id)
		{
		case 1:
			// With no units in range this case breaks out and returns false.
			if(affectedUnits.Count > 0)
			{
				affectedUnits.ForEach(p=>{
					p.AddComponent<AddLifeBuff>();
				});
				SoundManager.playSoundNoLimit(SoundManager.instance.repair);
				return true;
			}
			break;
		case 2:
			if(affectedUnits.Count > 0)
			{
				affectedUnits.ForEach(p=>{
					p.AddComponent<SwitchTeamBuff>();
				});
				SoundManager.playSoundNoLimit(SoundManager.instance.changeTeam);
				return true;
			}
			break;
		case 3:
			if(affectedUnits.Count > 0)
			{
				affectedUnits.ForEach(p=>{
					p.AddComponent<SlowdownBuff>();
				});
				SoundManager.playSoundNoLimit(SoundManager.instance.slowDown);
				return true;
			}
			break;
		case 4:
			// Missile rain ignores affectedUnits and aims at pos with the skill range, so it
			// succeeds even over empty ground.
			MissileRainLauncher.instance.startLaunch(pos,data.range);
			return true;

		case 5:
			if(affectedUnits.Count > 0)
			{
				affectedUnits.ForEach(p=>{
					p.AddComponent<SheildBuff>();
				});
				SoundManager.playSoundNoLimit(SoundManager.instance.sheild);
				return true;
			}
			break;
		case 6:
			if(affectedUnits.Count>0)
			{
				// Only units with an AWeapon somewhere in their children are buffed. Example: two
				// units in range with one armed gives one buff, the sound and a true result; no
				// armed units gives false.
				bool unitHaveWeapon = false;
				affectedUnits.ForEach(p=>{
					if(p.GetComponentInChildren<AWeapon>()!=null){
						p.AddComponent<AddDamageRatioBuff>();
						unitHaveWeapon = true;
					}
				});
				if(unitHaveWeapon){
					SoundManager.playSoundNoLimit(SoundManager.instance.addDamage);
					return true;
				}
				
			}
			break;
		case 7:
			// Acts on the node alone, with no unit check.
			new SendUnitsForSkillCommand().excute(node);
			SoundManager.playSoundNoLimit(SoundManager.instance.sendUnits);
			return true;
		case 8:
			if(affectedUnits.Count>0)
			{
				affectedUnits.ForEach(p=>{
					p.AddComponent<AddMoneyBuff>();
				});
				SoundManager.playSoundNoLimit(SoundManager.instance.addMoney);
				return true;
			}
			break;
		}
		// Unknown ids also land here.
		return false;
	}


}
