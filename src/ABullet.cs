/*
 * Base projectile. init records the owner, the target, their insDex values and the owner's level,
 * aims the bullet, then calls process, which subclasses override. On a hit, onHitUnit applies
 * counterDamage, which scales realDamage by the attack-versus-armor ratio and by damageRatio. Each
 * bullet gets a small random aim offset in Awake, so bullets from one volley land at slightly
 * different points.
 */
using UnityEngine;

public class ABullet : MonoBehaviour
{
    public int dex;
    /**攻击者*/
    public GameObject owner;
    public GameObject target;
    public int targetInsDex;
    public int ownerInsDex;
    public float speed = 5;


    public float damage = 10;

    /**子弹攻击类型*/
    public AttackType attackType = AttackType.COMMON;

    // 是否会弹跳以攻击其他目标
    public bool canBeBounce = true;
    public bool isBounceBullet = false;

    // 相性伤害对 原基础伤害的倍数
    public float damageRatio = 1f;

    public Transform firePointTrans;

    protected Vector3 startPos;

    public int ownerStar;

    // 直线攻击的话，其目标的垂直高度
    public Vector3 endPos;

    protected AUnit targetUnit;

    private Vector3 fireTargetPosOffset;
    public float fireTargetPosOffsetDis = 0.15f;

    virtual protected void Awake() {
        // The offset is within ±fireTargetPosOffsetDis on x and y, which is 0.15 by default. Awake
        // runs once per object, so a pooled bullet keeps the same offset on every reuse.
        fireTargetPosOffset = new Vector3(Random.Range(-fireTargetPosOffsetDis, fireTargetPosOffsetDis), Random.Range(-fireTargetPosOffsetDis, fireTargetPosOffsetDis),0);
    }

    public void init(GameObject owner, GameObject target, Vector3 endPos) {
        // Reset here because a pooled bullet may still carry the ratio or bounce flag from its
        // last flight.
        damageRatio = 1f;
        isBounceBullet = false;
        this.owner = owner;
        this.target = target;
        this.endPos = endPos + fireTargetPosOffset;
        startPos = transform.position;
        
        // With a target, the endPos argument is ignored and the target's current position plus the
        // offset is used.
        if (target != null) {
            this.endPos = target.transform.position + fireTargetPosOffset;
            targetUnit = target.GetComponent<AUnit>();
            // Stored so onHitUnit can tell whether the object is still the same unit, since AUnit
            // assigns a new insDex each time it is enabled.
            targetInsDex = targetUnit.insDex;
        }

        if (owner != null) {
            var ownerUnit = owner.GetComponent<AUnit>();
            if (ownerUnit != null) {
                ownerInsDex = ownerUnit.insDex;
            }
            var ownerExp = owner.GetComponent<UnitExp>();
            if (ownerExp != null) {
                ownerStar = ownerExp.level;
            }
        }

        // initRotation reads ownerPos, so firePointTrans must be set before init for the bullet to
        // aim from the fire point.
        initRotation();
        process();
    }

    public void init(GameObject owner, Vector3 endPos) {
        init(owner, null, endPos);
    }

    public void init(GameObject owner, GameObject target) {
        init(owner, target, Vector3.zero);
    }


    protected Vector3 ownerPos {
        get {
            if (firePointTrans != null) {
                return firePointTrans.position;
            } else {
                return transform.position;
            }
        }
    }

    protected Vector3 targetPos {
        get {
            if (target != null) {
                return target.transform.position + fireTargetPosOffset;
            } else {
                return endPos;
            }
        }
    }

    virtual protected void initRotation() {
        Vector3 dir = targetPos - ownerPos;
        // This is the angle about z measured from the x axis; a target straight above gives 90
        // degrees.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0,0,angle);
    }


    virtual 
    protected void process() {}

    /// <summary>
    /// Damage lands only if the target is still active and is the same instance, judged by insDex.
    /// onKillEnemey, and the kill's exp for the owner (while it is still the unit that fired), run
    /// only when this hit turns a living unit dead.
    /// </summary>
    virtual protected void onHitUnit(bool recycle = true) {
        var skip = false;
        if (target != null && target.activeSelf && targetInsDex == target.GetComponent<AUnit>().insDex) {
            var unit = target.GetComponent<AUnit>();
            // Recording whether the unit was already dead before this hit keeps the kill callbacks
            // from running for a unit that was dead already.
            skip = unit.dead;
            unit.onBulletArrive(this);
            // Dropping life to 0 or below makes the AUnit setter run its death sequence before the
            // dead check below.
            unit.life -= counterDamage;
            if (!skip && unit.dead) {
                onKillEnemey();
                if (owner != null && owner.activeSelf && owner.GetComponent<AUnit>().insDex == ownerInsDex) {
                    owner.GetComponent<UnitExp>().onKillUnit(target);
                }
            }
        }
        // Recycling comes before showHitEffect, so an override of showHitEffect runs after the
        // object has gone back to the pool.
        if (recycle) {
            ObjectPool.instance.recycleObject(gameObject, true);
        }
        showHitEffect();
    }

    virtual protected void onKillEnemey() {
    }

    virtual protected void showHitEffect() {
    }

    virtual public float realDamage {
        get { 
            return damage; 
        }
    }
    //计算相性克制后的伤害
    protected float counterDamage {
        get {
            if (target == null) {
                return realDamage;
            }
            var unit = target.GetComponent<AUnit>();
            // Example: a ratio of 1.5 against the armor, realDamage 10 and damageRatio 1 give 15.
            return UnitCounters.getDamageRatio(attackType, unit.armorType) * realDamage * damageRatio;
        }
    }

    /// <summary>
    /// Clearing firePointTrans means a reused bullet aims from its own position unless a fire point
    /// is set again.
    /// </summary>
    virtual protected void OnDisable()  {
        damageRatio = 1f;
        firePointTrans = null;
    }
}
