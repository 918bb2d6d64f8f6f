/*
 * Shows a pooled hit effect at a point with a random spin, on the air or ground effect sorting
 * layer; the pooled object must carry a SpriteRenderer.
 */
using UnityEngine;

public class ShowHitEffectCommand
{
	public ShowHitEffectCommand ()
	{
	}
	public void excute(string name, Vector3 pos, bool isAir = false)
	{
		GameObject go = ObjectPool.instance.getObject(name);
		go.transform.position = pos;
		go.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));

		go.GetComponent<SpriteRenderer>().sortingLayerName = isAir ? SortingLayerConstants.EFFECT_IN_AIR : SortingLayerConstants.EFFECT;

		go.SetActive(true);
	}
  
}
