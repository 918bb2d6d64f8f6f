/*
 * A serializable pairing of a numeric id with a sprite.
 */
using UnityEngine;

[System.Serializable]
public class IconData
{
	public int id;
	public Sprite icon;
}
