using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unit and skill icons by id, set up in the inspector of each scene that shows icons.
/// </summary>
public class IconManager : MonoBehaviour
{
	public static IconManager instance;
	public List<IconData> unitIcons = new List<IconData>();
	public List<IconData> skillIcons = new List<IconData>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
