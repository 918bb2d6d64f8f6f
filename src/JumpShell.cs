/*
 * A curved shell with a 20% chance per launch to bounce. When it can bounce and reaches a target,
 * it deals the hit and then retargets up to three times. Each new target is a ground enemy within
 * 1.8 units that has not been hit yet. Damage drops to 60% on every hop, and the shell recycles
 * once the hops run out or no target is found.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class JumpShell : BulletWithCurve
{
    private int jumpedTimes;
    private bool canJump;
    private List<int> jumpedUnits = new List<int>();
    private float jumpDis = 1.8f;

    private void OnEnable()
    {
        // Rolled anew on every enable, so each pooled reuse gets its own chance.
        canJump = UnityEngine.Random.Range(0f, 1f) <= 0.2f;
        jumpedTimes = 0;
        jumpedUnits.Clear();
    }

    protected override void process()
    {
        base.process();
        jumpedUnits.Add(targetUnit.insDex);
    }

    protected override void onMoveComplete()
    {
        if (canJump == false)
        {
            base.onMoveComplete();
            return;
        }
        base.onHitUnit();
        // jumpedTimes becomes 1, 2 and 3 for three hops. On the fourth arrival it ends the chain,
        // for at most four hits in all.
        if (++jumpedTimes <= 3)
        {
            GameObject target = findAEnableTarget();
            if (target != null)
            {
                jumpedUnits.Add(target.GetComponent<AUnit>().insDex);
                // The ratio is read before init and the reduced value written after it. Example: 1
                // → 0.6 → 0.36 → 0.216.
                float tempDamageRatio = damageRatio;
                init(owner, target);
                damageRatio = tempDamageRatio * 0.6f;
                SoundManager.playSound(SoundManager.instance.jumpShellHit);
            }
            else
            {
                onAllJumpDone();
            }
        }
        else
        {
            onAllJumpDone();
        }
    }

    void onAllJumpDone()
    {

        if (_delayRecCor != null)
        {
            StopCoroutine(_delayRecCor);
        }
        _delayRecCor = StartCoroutine(delayRecycle());
    }

    GameObject findAEnableTarget()
    {
        List<GameObject> targets = UnitManager.instance.getEnemeyUnits(owner.GetComponent<AUnit>().team);
        Vector3 myPos = transform.position;
        // Returns the first match in the enemy list's order, not the nearest unit. Air units and
        // units already hit are excluded.
        return targets.Find(p =>
        {
            if (this.target != p)
            {
                AUnit unit = p.GetComponent<AUnit>();
                if (!unit.isInAir && jumpedUnits.IndexOf(unit.insDex) == -1)
                {
                    float dis = Vector3.Distance(p.transform.position, myPos);
                    if (dis <= jumpDis)
                    {
                        return true;
                    }
                }
            }

            return false;
        });
    }
}
