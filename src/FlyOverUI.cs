using DG.Tweening;
using UnityEngine;

/// <summary>
/// Added to a dragged icon whose placement failed: flies it from where it was let go back to
/// targetPos, the point under its card (target), then destroys the icon.
/// </summary>
public class FlyOverUI : MonoBehaviour
{
	public Vector3 targetPos;
	public GameObject target;

	void Start()
	{
		transform.DOMove(targetPos, 0.3f).OnComplete(() => {
			Destroy(gameObject);
		});
	}
}
