/*
 * A lightning-bolt bullet drawn with a LineRenderer. Once enabled, two coroutines run side by
 * side. takeEffect applies the hit once, a third of the way through the bolt's lifetime. refresh
 * redraws a new jagged path from the fire point to the target about every 0.03 s and fades the
 * line over the second half of its life. The bolt goes back to the ObjectPool when its owner is
 * lost or when it has fully faded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Bolt : ABullet
{
	private LineRenderer _lineRender;
    /// <summary>
    /// Upper bound on the length of each path step. refresh lowers it to a fifth of the distance to
    /// the target whenever that is smaller.
    /// </summary>
    private float subDis = 0.5f;
	/// <summary>
	/// Total lifetime in seconds. The hit lands at time/3 (about 0.27 s) and fading starts at
	/// time/2 (0.4 s left).
	/// </summary>
	private float time = 0.8f;
    private Color _color = Color.white;
	private float _startTime;
	private Coroutine _takeEffectCor;
	private Coroutine _refreshCor;
    private int fireDex;
    public GameObject hitEffect;
    public GameObject fireEffect;
	void OnEnable()
	{
		// Looked up on the first enable only, because pooled instances are enabled again and
		// again.
		if(_lineRender == null)
		{
			_lineRender = GetComponent<LineRenderer>();
			_lineRender.sortingLayerName = "bullet";
		}
		// Stops coroutines left over from an earlier use of this pooled object, so only one pair
		// runs at a time.
		if(_takeEffectCor != null)
		{
			StopCoroutine(_takeEffectCor);
		}
		if(_refreshCor != null)
		{
			StopCoroutine(_refreshCor);

		}
		_takeEffectCor = StartCoroutine(takeEffect());
		_refreshCor = StartCoroutine(refresh());
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		if(_takeEffectCor != null)
		{
			StopCoroutine(_takeEffectCor);
		}
		if(_refreshCor != null)
		{
			StopCoroutine(_refreshCor);
			
		}
		_takeEffectCor = _refreshCor= null;
	}

	IEnumerator takeEffect()
	{
		yield return new WaitForSeconds(time/3);
		onHitUnit(false);
	}

    Color lineColor
    {
        get
        {
            if(ownerStar >= 3)
            {
                return Color.red;
            }
            return Color.white;
        }
    }
	IEnumerator refresh()
	{
		yield return null;
        List<Vector3> posArr = new List<Vector3>();

		_startTime = Time.time;
        _color.a = 1f;
		while(true)
		{
            // If the owner is inactive, or its insDex differs from ownerInsDex, the owner object
            // now belongs to another unit, so the bolt recycles itself.
            if (owner == null || !owner.activeSelf || owner.GetComponent<AUnit>().insDex != ownerInsDex)
            {
                ObjectPool.instance.recycleObject(gameObject);
                yield break;
            }

            // The same insDex check applies to the target. Once the target is lost, endPos keeps
            // its last value and the bolt keeps striking that spot.
            if (target != null && target.activeSelf && target.GetComponent<AUnit>().insDex == targetInsDex)
            {
                endPos = target.transform.position;
            }
            else
            {
                target = null;
            }

            Vector3 startPos = firePointTrans.position;
            Vector3 deltaPos = endPos - startPos;
            deltaPos.z = 0;
            Vector3 dir = deltaPos.normalized;
            float radian = Mathf.Atan2(dir.y, dir.x);

            float dis = Vector3.Distance(transform.position, endPos);
            subDis = Mathf.Min(dis / 5, subDis);

            posArr.Clear();
            posArr.Add(startPos);
            Vector3 lastOrgPos = startPos;
            // 15 degrees in radians, the most the path may drift from the straight start-to-end
            // heading before its turns are forced back.
            float maxRadian = 15 * Mathf.PI / 180;
            for (int i = 0; i < 20; i++)
            {
                Vector3 toEndVec = lastOrgPos - endPos;
                Vector3 toStartVec = lastOrgPos - startPos;
                toEndVec.z = 0;
                toStartVec.z = 0;
                // The path stops when the point is close to the end, or when the dot product is
                // positive, meaning the point is no longer between start and end.
                if (toEndVec.sqrMagnitude <= subDis || Vector3.Dot(toEndVec, toStartVec) > 0)
                {
                    posArr.Add(endPos);
                    break;
                }

                // Example: with subDis 0.5, the step length is 0.15 to 0.75. It is then raised to
                // at least 0.35.
                float tempDis = subDis * UnityEngine.Random.Range(0.3f, 1.5f);
                if (tempDis < 0.35)
                {
                    tempDis = 0.35f;
                }

                Vector3 p = lastOrgPos;
                // Each step turns 3 to 15 degrees to one side of the base heading, with an even
                // chance of either side.
                float angle = UnityEngine.Random.Range(0f, 1f) > 0.5f ? UnityEngine.Random.Range(3f, 15f) : UnityEngine.Random.Range(-15f, -3f);

                float tempMaxRadian = maxRadian;
                // Once the point is nearer the end than about 0.7 of its distance from the start,
                // any drift at all flips the turn back toward the line.
                if (toEndVec.sqrMagnitude < toStartVec.sqrMagnitude * 0.5f)
                {
                    tempMaxRadian = 0;
                }
                float nowRadian = Mathf.Atan2(toStartVec.y, toStartVec.x);
                if (nowRadian - radian > tempMaxRadian)
                {
                    if(angle > 0)
                    {
                        angle *= -1;
                    }
                } else if (nowRadian - radian < -tempMaxRadian && angle < 0)
                {
                    angle *= -1;
                }
                float tempRadian = radian + angle * Mathf.PI / 180;

                float xOffset = Mathf.Cos(tempRadian) * tempDis;
                float yOffset = Mathf.Sin(tempRadian) * tempDis;

                p.x = lastOrgPos.x + xOffset;
                p.y = lastOrgPos.y + yOffset;
                posArr.Add(p);
                lastOrgPos = p;
            }
            // A bolt that used up its 20 segments still ends on the target.
            if (posArr[posArr.Count - 1] != endPos)
            {
                posArr.Add(endPos);
            }
            _lineRender.SetVertexCount(posArr.Count);
			_lineRender.SetPositions(posArr.ToArray());

			float leftTime = time - (Time.time - _startTime);

			float fadeTime = time/2;
			// Example: 0.6 s after start, leftTime is 0.2 and alpha is 0.2/0.4 = 0.5. At 0 or
			// below, the bolt is recycled.
			if(leftTime <= fadeTime)
			{
				float progress = leftTime / fadeTime;
                _color.a = progress;
                if (progress <= 0)
				{
					ObjectPool.instance.recycleObject(gameObject);
					yield break;
				}
			} 
			_lineRender.SetColors(_color,_color);
            yield return new WaitForSeconds(0.03f);
            // Effects play on every third redraw (fireDex 0, 3, 6, ...), which is roughly every
            // 0.09 s.
            if (fireDex++ % 3 == 0)
            {
                showHitEffect();
            }
		}
	}

    protected override void showHitEffect()
    {
        if (hitEffect != null)
        {
            // The hit effect appears at the bolt's end point, and the fire effect at the bolt's
            // own position. Both are flagged by whether the target is in the air.
            new ShowHitEffectCommand().excute(hitEffect.name, endPos, target != null ?  target.GetComponent<AUnit>().isInAir : false);
        }
        if (fireEffect != null)
        {
            new ShowHitEffectCommand().excute(fireEffect.name, transform.position, target != null ? target.GetComponent<AUnit>().isInAir : false);
        }
    }
}
