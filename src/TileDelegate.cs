/*
 * Colours a tile marker's sprite: enable picks enableColor or disableColor, and isOn sets onColor
 * whatever value is assigned.
 */
using UnityEngine;

public class TileDelegate:MonoBehaviour
{
	private SpriteRenderer _spriteRenderer;
	public Color enableColor;
	public Color disableColor;
	public Color onColor;


	private void Awake()
	{
		_spriteRenderer = GetComponentInChildren<SpriteRenderer>();
	}

	public bool enable{
		set{
			_spriteRenderer.color = value?enableColor:disableColor;
		}
	}

	public bool isOn{
		set{
			
			_spriteRenderer.color = onColor;
		}
	}
}
