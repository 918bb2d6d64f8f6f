/*
 * Declares a weapon type with no members, so all its behavior comes from AWeapon.
 */
using UnityEngine;

public class SimpleWeapon : AWeapon {
}
