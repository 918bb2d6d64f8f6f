/*
 * Shows the hit effect only while the target still exists and is active.
 */
using UnityEngine;

public class Bullet : BulletWithCurve
{
    protected override void showHitEffect()
    {
        if (target != null && target.activeSelf)
        {
            base.showHitEffect();
        }
    }
}
