/*
 * Ejects a pooled ShellCase after every round the base gun fires.
 */
using UnityEngine;

public class GunWeaponWithShellCase : GunWeapon {

	public Transform shellTrans1;
	public Transform shellTrans2;
	private string shellName = "ShellCase";
	protected override void createBullet (int dex)
	{
		base.createBullet(dex);
		// No round fired, no case ejected.
		if(!canFireWhenMoving && moveObj.isMoving)
		{
			return;
		}
		GameObject obj = ObjectPool.instance.getObject(shellName);

		obj.SetActive(true);
		ShellCase shell = obj.GetComponent<ShellCase>();
		float addAngle = 90;
		// Even rounds eject from shellTrans1 at turret z + 90 with rotateDir 1. Odd rounds eject
		// from shellTrans2 at z − 90 with rotateDir −1. Example: with z = 30, an even round goes
		// out at 120.
		if(dex % 2 == 0)
		{
			obj.transform.position = shellTrans1.position;
			shell.rotateDir = 1;
		} else
		{
			obj.transform.position = shellTrans2.position;
			addAngle = -90;
			shell.rotateDir = -1;
		}
		
		shell.go(transform.rotation.eulerAngles.z + addAngle);
	}
}
