/*
 * Activates a pooled indicator at the target and makes it follow that object, then plays the
 * selectEnemey sound through playSoundNoLimit.
 */
using UnityEngine;

public class ShowIndicateEenemeyCommand
{
	public ShowIndicateEenemeyCommand ()
	{
	}
	public void excute(GameObject target)
	{
		GameObject go = ObjectPool.instance.getObject("IndicateEnemey");
		go.transform.position = target.transform.position;
		go.GetComponent<MoveWithTarget>().target = target;

		go.SetActive(true);

		SoundManager.playSoundNoLimit(SoundManager.instance.selectEnemey);
	}
}
