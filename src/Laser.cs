/*
 * A beam that hits its target and chains to nearby units. process draws the main line to endPos,
 * picks every unit on the ENEMEY team on the same layer (air or ground) as the target within 2
 * units of endPos, and draws sub-beams to as many of them as there are child renderers. Update
 * sweeps an angle from 45 toward 180 degrees, using its sine as the alpha. At 90 degrees it
 * applies the main hit and the area damage once, and at 180 it recycles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Laser : ABullet
{
	private LineRenderer _lineRender;
    public LineRenderer[] renders;
	/// <summary>
	/// Together with ownerStar, this widens the beam. Example: orgSize 0.2 with 2 combined lasers
	/// gives 0.2 + 0.04 = 0.24, plus 0.075 at star 3 or above, for 0.315.
	/// </summary>
	public int combinedLaserNum;
    public float extraDamage;
	public float orgSize = 0.2f;
	private bool _fired;
    private float aoeDis = 2f;
    private float aoeDamageRatio = 0.5f;
    private List<GameObject> affectedUnit = new List<GameObject>();
    /// <summary>
    /// A snapshot of each affected unit's insDex, taken in process, so doAOE can skip units whose
    /// pooled object was reused by then.
    /// </summary>
    private List<int> affectedUnitInsDex = new List<int>() ;
    private List<LineRenderer> enableSubRenders = new List<LineRenderer>();
    private float degree = 65;
    private float spd = 200;
    private Color _color = Color.white;
    private string hitEffectName = "LaserHit";

    public override float realDamage
    {
        get
        {
            return damage + extraDamage;
        }
    }

	protected override void Awake ()
	{
		base.Awake();
		_lineRender = GetComponent<LineRenderer>();
        _lineRender.sortingLayerName = "bullet";
        for(int i=0;i<renders.Length;++i)
        {
            renders[i].sortingLayerName = "bullet";
        }
	}

	private float lineSize
	{
		get{
            return orgSize + orgSize * combinedLaserNum * 0.1f + (ownerStar >= 3 ? 0.075f : 0f);
		}
	}
	
	void OnEnable()
	{
		// Clears the per-shot values on every reuse from the pool. The angle starts at 45, so the
		// initial alpha is about 0.71.
		combinedLaserNum = 0;

        extraDamage = 0;
		_fired = false;
        _color.a = 1;
        degree = 45;

	}

	protected override void process ()
	{
		base.process();

        affectedUnitInsDex.Clear();
        affectedUnit = UnitManager.instance.getUnitsByTeam(TeamEnum.ENEMEY).FindAll(p => {
            AUnit unit = p.GetComponent<AUnit>();
            if (unit.isInAir != targetUnit.isInAir)
            {
                return false;
            }

            if (p == target)
            {
                return false;
            }
            float dis = Vector3.Distance(endPos, p.transform.position);
            if (dis <= aoeDis)
            {
                return true;
            }
            return false;
            
        });
        affectedUnit.ForEach(p =>
        {
            affectedUnitInsDex.Add(p.GetComponent<AUnit>().insDex);
        });

        enableSubRenders.Clear();

        // Only as many units as there are renderers get a sub-beam and a hit effect. doAOE still
        // damages every unit in the list.
        int len = Mathf.Min(renders.Length, affectedUnit.Count);
        for (int i=0; i<renders.Length;++i)
        {
            if (i < len)
            {
                renders[i].enabled = true;
                renders[i].SetPosition(0, endPos);
                Vector3 realPos = affectedUnit[i].transform.position;
                renders[i].SetPosition(1, realPos);
                renders[i].SetWidth(lineSize * 0.8f, lineSize * 0.8f);

                new ShowHitEffectCommand().excute(hitEffectName, realPos, false);


                enableSubRenders.Add(renders[i]);
            } else
            {
                renders[i].enabled = false;
            }
        }
        

		_lineRender.SetPosition(0,startPos);
		_lineRender.SetPosition(1,endPos);

		_lineRender.SetWidth(lineSize,lineSize);

        showHitEffect();
	}

	void Update()
	{
        float dt = Time.deltaTime;
        // At 200 degrees per second, the hit lands about 0.225 s after enabling and the beam is
        // gone at about 0.675 s.
        degree += dt * spd;
        if (_fired == false && degree >= 90)
        {
            onHitUnit();
            doAOE();
			_fired = true;
        }

        if (degree >= 180)
        {
            degree = 180f;
			ObjectPool.instance.recycleObject(gameObject);
			return;
        }

        float alpha = Mathf.Sin(degree * Mathf.PI / 180);
        _color.a = alpha;
        _lineRender.SetColors(_color,_color);
        for (int i=0, len=enableSubRenders.Count; i<len; ++i)
        {
            enableSubRenders[i].SetColors(_color, _color);
        }
	}

    void doAOE()
    {
        for (int i = 0; i < affectedUnit.Count; ++i)
        {
            GameObject obj = affectedUnit[i];
            // Skips units that were deactivated, or whose insDex changed, after process took its
            // snapshot.
            if (!obj.activeSelf)
            {
                continue;
            }
            AUnit aUnit = obj.GetComponent<AUnit>();
            if (aUnit.insDex != affectedUnitInsDex[i])
            {
                continue;
            }
            // Area damage = counter ratio for the unit's armor × realDamage × 0.5 × damageRatio.
            aUnit.life -= UnitCounters.getDamageRatio(attackType, aUnit.armorType) * realDamage * aoeDamageRatio * damageRatio;
        }
    }

    protected new void showHitEffect()
    {
        new ShowHitEffectCommand().excute(hitEffectName, targetPos, false);
    }
}
