using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vertical list of item renders: one direct child per dataProvider entry, in order, made from the
/// itemRender prefab. Every set puts fresh children in place of the old ones. Children holding a
/// KeepRenderSibling are not items and stay first (keepInFirst) or last among the siblings.
/// </summary>
public class SimpleVList : MonoBehaviour
{
	public GameObject itemRender;

	private List<object> _dataProvider;
	public List<object> dataProvider
	{
		get { return _dataProvider; }
		set
		{
			_dataProvider = value;
			// The old renders leave the list at once (Destroy would wait for the frame end), so
			// GetChild(i) and GetComponentsInChildren see only the current items.
			foreach (ARender old in getRenders())
			{
				old.gameObject.SetActive(false);
				old.transform.SetParent(null, false);
				Destroy(old.gameObject);
			}
			// Fresh renders on every set, so each one's Start runs with its own data.
			int len = value == null ? 0 : value.Count;
			for (int i = 0; i < len; i++)
			{
				GameObject go = Instantiate<GameObject>(itemRender);
				go.transform.SetParent(transform, false);
				// Activated before data is set, so the render's Awake has found its children.
				go.SetActive(true);
				ARender render = go.GetComponent<ARender>();
				render.renderOrder = i;
				render.data = value[i];
			}
			KeepRenderSibling[] keeps = GetComponentsInChildren<KeepRenderSibling>();
			for (int i = 0; i < keeps.Length; i++)
			{
				if (keeps[i].transform.parent != transform) continue;
				if (keeps[i].keepInFirst) keeps[i].transform.SetAsFirstSibling();
				else keeps[i].transform.SetAsLastSibling();
			}
		}
	}

	/// <summary>
	/// The clicked child gets onSelect, every other item onDisSelect.
	/// </summary>
	public void refreshSelectedRender(GameObject clicked)
	{
		getRenders().ForEach(p => {
			if (p.gameObject == clicked) p.onSelect();
			else p.onDisSelect();
		});
	}

	private List<ARender> getRenders()
	{
		List<ARender> renders = new List<ARender>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.GetComponent<KeepRenderSibling>() == null && child.GetComponent<ARender>() != null)
			{
				renders.Add(child.GetComponent<ARender>());
			}
		}
		return renders;
	}
}
