/*
 * Flies a bullet to its target along a straight tween or a sampled Bezier curve, then resolves the
 * hit. process shows the sprite, picks the sorting layer and starts the tween; onMoveComplete
 * applies splash damage, hands the hit to the base class and plays the hit sound. With
 * recycleDelay above zero, the bullet hides its sprite and stops its particles, then returns to
 * the pool after the delay. Splash damage reaches units on the target's air or ground layer within
 * aoeRange of the bullet, excluding the main target.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 曲线子弹：沿直线或曲线飞向目标，到达后命中
/// </summary>
public class BulletWithCurve : ABullet
{

    public GameObject hitEffect;
	public AudioClip hitSound;//子弹击中的时候音效
	
	public float recycleDelay = 0;

    private ParticleSystem particle;
    private SpriteRenderer sprite;
    private float curveDis = 0;

    protected Coroutine _delayRecCor;
    private Tween _moveTween;
    public float aoeRange = 0;
    public bool hurtFriend = false;//范围伤害是否伤害自己人
    public bool isCurve = true;
	public Ease ease = Ease.Linear;
    public float curveRatio = 1f;//弯曲的程度
	public List<Vector3> posArr = new List<Vector3> ();
	public float aoeDamageRatio = 0.5f;
    
    protected override void Awake () {
		base.Awake ();
		particle = GetComponentInChildren<ParticleSystem> ();
		sprite = GetComponentInChildren<SpriteRenderer> ();
	}

	protected override void process ()
	{
		if (sprite != null) {
			sprite.enabled = true;
		}
		setSortingLayer();
		if (!isCurve) {
            doLinerMove();
        } else {
            doCurveMove();
        }
    }

    protected virtual void setSortingLayer() {
        string sortName = "bullet";
        if (targetUnit!=null) {
            // Air targets put the bullet on a separate sorting layer; with no targetUnit the
            // renderer is left unchanged.
            if (targetUnit.isInAir) {
                sortName = "bulletInAir";
            } else {
                sortName = "bullet";
            }
            SpriteRenderer render = GetComponent<SpriteRenderer>();
            if (render != null) {
                render.sortingLayerName = sortName;
            }
        }
    }
	private void doLinerMove()
	{
		float dis = Vector3.Distance(ownerPos, targetPos);
		float moveTime = dis / speed;

		// Zero distance still yields a short tween so onMoveComplete runs.
		if (moveTime <= 0) {
			moveTime = 0.03f;
		}
		_moveTween = transform.DOMove (targetPos, moveTime).OnComplete (onMoveComplete).SetEase(ease);
    }

    protected void doCurveMove () {
        Vector3 dir = targetPos - ownerPos;
        float dis = dir.magnitude;
        makePath(dir, dis);
		curveDis = 0;
        for (int i = 0, length = posArr.Count; i < length; i++) {
            // Path length is summed from startPos through every sampled point, and travel time
            // follows it, so curved shots take longer than straight ones at equal speed.
            Vector3 lastPos = startPos;
            if (i>0) {
                lastPos = posArr[i - 1];
            }
            Vector3 curPos = posArr[i];
            curveDis += Vector3.Distance(lastPos, curPos);
        }

        float moveTime = curveDis / speed;
        if (moveTime <= 0) {
            moveTime = 0.03f;
        }
        _moveTween = transform.DOPath(posArr.ToArray(), moveTime, PathType.CatmullRom, PathMode.Sidescroller2D,10).SetEase(ease).SetLookAt(_moveTween!=null?_moveTween.ElapsedPercentage():0).OnComplete(onMoveComplete);
    }

    protected virtual void makePath(Vector3 dir, float dis) {
        posArr.Clear();
		Vector3 middle = new Vector3();
        float side = 1f;
		// Even and odd dex values bend to opposite sides.
		if (dex % 2 == 0) {
			side = -1f;
		}
		float angle = Mathf.Atan2(dir.y, dir.x);
		// The heading is turned by 90° times a random 0.2–1, side and curveRatio; for a target 10
		// units along +x with random 1, side 1 and ratio 1 the angle is -90° and the middle point
		// is (0, -5).
		angle -= Mathf.PI * 0.5f * UnityEngine.Random.Range(0.2f, 1) * side *curveRatio;

		middle.x = dis * 0.5f * Mathf.Cos(angle);
		middle.y = dis * 0.5f * Mathf.Sin(angle);
        

		Bezier curve = new Bezier(ownerPos, middle, Vector3.zero, targetPos);
		int length = 12;
		// Samples t = 0, 1/12 … 11/12, then appends endPos, giving 13 path points.
		for (int i = 0; i < length; i++) {
			posArr.Add(curve.GetPointAtTime(i * 1f / length));
		}
		posArr.Add(endPos);
	}

	protected virtual void onMoveComplete () {
		aoeDamge ();
		if (recycleDelay <= 0) {
			// The argument passed to onHitUnit differs with the delay; with a delay, delayRecycle
			// does the pooling.
			base.onHitUnit (true);
		} else {
			base.onHitUnit (false);
			if (_delayRecCor != null) {
				StopCoroutine (_delayRecCor);
			}
			_delayRecCor = StartCoroutine (delayRecycle ());
		}
		//子弹击中目标的时候音效
		if (hitSound != null && SoundManager.instance.playingSoundList.Count < 12) {
			SoundManager.playSound(hitSound, 0, 1, 1);
		}
	}
    protected IEnumerator delayRecycle () {
        if (particle!=null) {
            particle.Stop();
        }
        if (sprite != null) {
            sprite.enabled = false;
        }
		yield return new WaitForSeconds (recycleDelay);
		ObjectPool.instance.recycleObject (gameObject, true);
	}


	protected override void OnDisable() {
		base.OnDisable ();
		if (_moveTween != null) {
			_moveTween.Kill (false);
		}
		_moveTween = null;
	}

	protected override void showHitEffect() {
		if (hitEffect != null) {
			new ShowHitEffectCommand().excute(hitEffect.name, transform.position,target!=null && target.GetComponent<AUnit>().isInAir);
		}
    }

	protected virtual	void aoeDamge() {
		if (aoeRange <= 0 || aoeDamageRatio <=0) {
			return;
		}		
		List<GameObject> units = getAOEAffectedUnits();
		units.ForEach (p => {
			AUnit unit = p.GetComponent<AUnit> ();
			float damageRatio = UnitCounters.getDamageRatio (attackType, unit.armorType);
			// Example: counter ratio 1, realDamage 40, damageRatio 1 and aoeDamageRatio 0.5 take
			// 20 life, applied directly to life.
			float damage = damageRatio * realDamage * this.damageRatio;
			unit.life-=damage * aoeDamageRatio;
		});
	}

	protected List<GameObject> getAOEAffectedUnits() {
		if (aoeRange <= 0 || aoeDamageRatio <=0) {
			return new List<GameObject> ();  
		}
		bool isAir = false;
		// With no target, isAir stays false, so only ground units are splashed.
		if (target != null) {
			isAir = target.GetComponent<AUnit> ().isInAir;
		}
		List<GameObject> allUnits;
		// hurtFriend, or a bullet without an owner, draws from all units, including the shooter's
		// team.
		if (hurtFriend || owner== null) {
			allUnits = UnitManager.instance.getAllUnits ();
		} else {
			allUnits = UnitManager.instance.getEnemeyUnits (owner.GetComponent<AUnit>().team);
		}
		List<GameObject> units = allUnits.FindAll (p =>  {  
			if (target != p) {
				AUnit unit = p.GetComponent<AUnit>();
				if (unit.isInAir == isAir) {
					var dis = Vector3.Distance(p.transform.position, transform.position);
					if (dis <= aoeRange && !unit.dead) {
						return true;
					}
				}
			}
			return false;
		});
		return units;
	}
}
