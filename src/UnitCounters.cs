/*
 * Looks up the damage multiplier for an attack type against an armor type as a fixed table of
 * returns, with 1 as the neutral value.
 */
using UnityEngine;

public class UnitCounters
{
    //克制关系策划表
    //				轻甲	    |	中甲	|	重甲	|	建筑
    //攻击列的格子表示对该属性的克制伤害 ratio
    //might（机械）			AttackType.MIGHT
    public static float getDamageRatio(AttackType a, ArmorType d)
    {
        // MIGHT is strongest against NONE and LIGHT, e.g. 3 against NONE, and weakest against
        // HEAVE at 0.2.
        if (a == AttackType.MIGHT)
        {
            if (d == ArmorType.NONE)
            {
                return 3;
            }
            else if (d == ArmorType.LIGHT)
            {
                return 1.5f;
            }
            else if (d == ArmorType.MEDIUM)
            {
                return 0.5f;
            }
            else if (d == ArmorType.HEAVE)
            {
                return 0.2f;
            }
            else if (d == ArmorType.BUILDING)
            {
                return 0.4f;
            }
            
        }

        //shell（炮弹）			AttackType.SHELL
        if (a == AttackType.SHELL)
        {
            // SHELL reverses that trend: 0.3 against NONE, 2 against HEAVE and 1 for the rest.
            if (d == ArmorType.NONE)
            {
                return 0.3f;
            }
            else if (d == ArmorType.LIGHT)
            {
                return 1;
            }
            else if (d == ArmorType.MEDIUM)
            {
                return 1;
            }
            else if (d == ArmorType.HEAVE)
            {
                return 2f;
            }
            else if (d == ArmorType.BUILDING)
            {
                return 1f;
            }
        }


        //爆炸（导弹火箭）		AttackType.EXPLODE
        if (a == AttackType.EXPLODE)
        {
            // EXPLODE is 1 or higher against every armor type, peaking at 2 against LIGHT.
            if (d == ArmorType.NONE)
            {
                return 1;
            }
            else if (d == ArmorType.LIGHT)
            {
                return 2;
            }
            else if (d == ArmorType.MEDIUM)
            {
                return 1.3f;
            }
            else if (d == ArmorType.HEAVE)
            {
                return 1;
            }
            else if (d == ArmorType.BUILDING)
            {
                return 1.5f;
            }
        }

        //COMMON(共用)
        if (a == AttackType.COMMON)
        {
            // COMMON against BUILDING returns the same 1 as the fallback below.
            if (d == ArmorType.BUILDING)
            {
                return 1;
            }
        }
		// Any pair not listed above, including COMMON against armor other than BUILDING, gets the
		// neutral 1.
		return 1;
    }
}
