using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layered tint over the unit's sprites: each slot holds a colour, the highest filled slot is
/// shown (multiplied with each sprite's own colour), and with no slot left the original colours
/// come back. Adding to a slot replaces it; removing an empty slot does nothing.
/// </summary>
public class ColorTint : MonoBehaviour
{
	private SpriteRenderer[] _renders;
	private Color[] _orgColors;
	private SortedDictionary<int, Color> _slots = new SortedDictionary<int, Color>();

	void Awake()
	{
		_renders = GetComponentsInChildren<SpriteRenderer>(true);
		_orgColors = new Color[_renders.Length];
		for (int i = 0; i < _renders.Length; i++)
		{
			_orgColors[i] = _renders[i].color;
		}
	}

	/// <summary>
	/// A unit taken again from the pool starts untinted.
	/// </summary>
	void OnEnable()
	{
		if (_slots.Count > 0)
		{
			_slots.Clear();
			refresh();
		}
	}

	public void addColor(Color color, int slot)
	{
		_slots[slot] = color;
		refresh();
	}

	public void removeColor(int slot)
	{
		if (_slots.Remove(slot))
		{
			refresh();
		}
	}

	private void refresh()
	{
		// White (no slot left) gives back the original colours.
		Color top = Color.white;
		foreach (Color c in _slots.Values)
		{
			top = c;
		}
		for (int i = 0; i < _renders.Length; i++)
		{
			if (_renders[i] != null)
			{
				_renders[i].color = _orgColors[i] * top;
			}
		}
	}
}
