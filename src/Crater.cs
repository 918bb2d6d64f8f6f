using DG.Tweening;
using UnityEngine;

/// <summary>
/// Ground crater decal left by a blast: shown at full colour for a while, then faded out and
/// destroyed.
/// </summary>
public class Crater
{
	public static void create(Vector3 pos, float scale)
	{
		GameObject go = Object.Instantiate<GameObject>(Resources.Load<GameObject>("prefabs/Crater"));
		go.transform.position = pos;
		go.transform.localScale = go.transform.localScale * scale;
		go.GetComponent<SpriteRenderer>().DOFade(0, 2f).SetDelay(8f).OnComplete(() => {
			Object.Destroy(go);
		});
	}
}
