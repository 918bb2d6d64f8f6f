/*
 * Team ids start at 1, so a default zero value matches neither team.
 */
using UnityEngine;

public enum TeamEnum{
	FRIEND = 1,
	ENEMEY = 2,
}
