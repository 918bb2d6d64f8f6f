/*
 * For 15 seconds, halves life loss in the same way as the energy shield. It also reflects every
 * fourth eligible bullet that reaches the unit. A bullet is eligible when it can be bounced, is
 * not already a bounce bullet, and still has an owner. The reflected bullet is a pooled copy fired
 * from the unit at the original target with the same owner. Its damage ratio is raised by 3, and
 * it comes with a short effect and a sound. OnDestroy unhooks both handlers and clears the shield
 * effect.
 */
using UnityEngine;

public class SheildBuff:ABuff
{
    GameObject effect;
    int hitNum;
    float reduceHurtRatio = 0.5f;
    float bounceBulletDamageRatioAddValue = 3.0f;
    string bounceEffectName = "BounceBulletEffect";

    protected override void Start()
    {
        AUnit unit = GetComponent<AUnit>();
        unit.onPreLifeChangeHandler += onPreLifeChangeHandler;

        unit.onBulletArriveHandler += onBulletArrive;
        duration = 15;
        base.Start();
        var prefab = Resources.Load<GameObject>("prefabs/ShieldEffect");
        effect = Instantiate<GameObject>(prefab);
        effect.GetComponent<MoveWithTarget>().target = gameObject;
        var particleSystemRenderer = (effect.GetComponent<ParticleSystem>().GetComponent<Renderer>() as ParticleSystemRenderer);
        particleSystemRenderer.sortingLayerName = unit.isInAir ? "effectInAir" : "effect";
        if (GetComponent<ImmovableObject>().isBigBuilding) {
            effect.transform.localScale *= 2;
        }
    }

    void onBulletArrive(ABullet bullet)
    {
        if (!bullet.canBeBounce) {
            return;    
        }
        if (bullet.isBounceBullet) {
            return;
        }
        if (bullet.owner == null) {
            return;    
        }
        // Only eligible bullets advance the counter, so the 4th, 8th, 12th and so on are
        // reflected.
        if ((++hitNum) % 4 != 0) {
            return;
        }
        GameObject bulletIns = ObjectPool.instance.getObject(bullet.name);
        bulletIns.SetActive(true);
        bulletIns.transform.position = transform.position;
        ABullet bulletInstance = bulletIns.GetComponent<ABullet>();
        // When the original bullet had a fire point, the copy uses this unit's transform as its
        // fire point.
        if (bullet.firePointTrans != null) {
            bulletInstance.firePointTrans = transform;
        }
        bulletInstance.init(bullet.target, bullet.owner);
        bulletInstance.isBounceBullet = true;
        // The increase is added, not multiplied. For example, a ratio of 1 after init becomes 4.
        bulletInstance.damageRatio = bounceBulletDamageRatioAddValue + bulletInstance.damageRatio;

        //add eff
        GameObject eff = ObjectPool.instance.getObject(bounceEffectName);
        eff.SetActive(true);
        eff.transform.position = transform.position;
        // The bounce effect goes back to the pool after 0.35 seconds.
        ObjectPool.instance.recycleObject(eff, 0.35f);

        SoundManager.playSound(SoundManager.instance.bounceBullet, 0f, 1f, 1f);
    }

    void onPreLifeChangeHandler(float oldLife, float newLife, out float realLife)
    {
        float deltaLife = newLife-oldLife;
        if (deltaLife <= 0) {
            deltaLife *= reduceHurtRatio;
        }
   
        realLife = oldLife + deltaLife;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (GetComponent<AUnit>() != null) {
            GetComponent<AUnit>().onPreLifeChangeHandler -= onPreLifeChangeHandler;
            GetComponent<AUnit>().onBulletArriveHandler -= onBulletArrive;
        }
        if (effect != null) {
            // After a time-up, emission stops and the object is kept 2 seconds so existing
            // particles can finish.
            if (isTimeUp) {
                effect.GetComponent<ParticleSystem>().Stop();
                Destroy(effect, 2);
            }
            else {
                Destroy(effect);
            }

        }   
    }
}
