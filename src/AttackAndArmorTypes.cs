/*
 * Attack and armor kinds. Damage code passes one of each to UnitCounters.getDamageRatio.
 */
using UnityEngine;

public enum AttackType
{
	BULLET,
	SHELL,
	EXPLODE,
	COMMON,
	MIGHT,
}

public enum ArmorType
{
	NONE,
	LIGHT,
	MEDIUM,
	HEAVE,
	BUILDING,
}
