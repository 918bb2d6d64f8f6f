/*
 * For 10 seconds, each bullet arriving at the unit spawns a pooled bullet with the same name at
 * the unit's position. The new bullet aims at the original bullet's target for the same owner.
 */
using UnityEngine;

public class BounceBulletBuff:ABuff
{
    protected override void Start()
    {
        duration = 10f;
        base.Start();
        GetComponent<AUnit>().onBulletArriveHandler += onBulletArrive;
    }

    void onBulletArrive(ABullet bullet)
    {
        // Copies are flagged as bounce bullets, so they never spawn further copies.
        if (bullet.isBounceBullet) {
            return;
        }
        GameObject bulletIns = ObjectPool.instance.getObject(bullet.name);
        bulletIns.transform.position = transform.position;
        ABullet bulletInstance = bulletIns.GetComponent<ABullet>();
        bulletInstance.init(bullet.target, bullet.owner);
        bulletInstance.isBounceBullet = true;
        bulletIns.SetActive(true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (GetComponent<AUnit>() != null) {
            GetComponent<AUnit>().onBulletArriveHandler -= onBulletArrive;
        }
    }
}
