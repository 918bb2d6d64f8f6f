using UnityEngine;

/// <summary>
/// Tile marker that is tinted by walkability and for the tile under the cursor.
/// </summary>
public class TileDelegate:MonoBehaviour
{
	private SpriteRenderer _mat;
	public Color enableColor;
	public Color disableColor;
	public Color onColor;


	private void Awake()
	{
		_mat = GetComponentInChildren<SpriteRenderer>();
	}

	public bool enable{
		set{
			_mat.color = value?enableColor:disableColor;
		}
	}

	public bool isOn{
		set{
			
			// The value is ignored; any assignment applies the highlight colour.
			_mat.color = onColor;
		}
	}
}
