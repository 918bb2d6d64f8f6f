/*
 * Slowing buff with duration 18 for units that can move. Start removes the buff from units that
 * cannot move and attaches a slow particle effect on the right sorting layer. It doubles the
 * move-time ratio and sets the weapon cooldown ratio to 8. onTimeUp divides the move ratio back
 * and sets the cooldown ratio to 1. OnDestroy lets the effect fade for 2 seconds after a timed
 * expiry and removes it at once otherwise.
 */
using System;
using UnityEngine;
// 减速
class SlowdownBuff : ABuff
{
    GameObject effect;

    /// <summary>
    /// Multiplies the move-time ratio, so a ratio of 1 becomes 2.
    /// </summary>
    float moveTimeRatio = 2;
    float cdRatio = 8;
    public SlowdownBuff() { }
    protected override void Start()
    {
        if (!this.GetComponent<ImmovableObject>().isMoveObject)
        {
            // Destroy removes only this component, and it takes effect later; the return stops the
            // setup so no effect or ratio change happens.
            UnityEngine.Object.Destroy(this);
            return;
        }
        GameObject prefab = Resources.Load<GameObject>("prefabs/SlowEffect");
        effect = UnityEngine.Object.Instantiate(prefab);
        effect.GetComponent<MoveWithTarget>().target = this.gameObject;
        ParticleSystemRenderer render = effect.GetComponent<ParticleSystem>().GetComponent<Renderer>() as ParticleSystemRenderer;
        render.sortingLayerName = this.GetComponent<AUnit>().isInAir ? "effectInAir" : "effect";

        if (this.GetComponent<ImmovableObject>().isBigBuilding)
        {
            effect.transform.localScale *= 2;
        }

        // The duration is set before base.Start runs.
        duration = 18;
        base.Start();

        if (this.GetComponent<MoveAbleObject>() != null)
        {
            // Multiplies instead of assigning, so it combines with other changes to the ratio. A
            // ground mover is checked before an air mover.
            this.GetComponent<MoveAbleObject>().moveTimeRatio *= moveTimeRatio;
        }
        else if (this.GetComponent<AirObject>() != null)
        {
            this.GetComponent<AirObject>().moveTimeRatio *= moveTimeRatio;
        }
        var weapon = this.GetComponentInChildren<AWeapon>();
        if (weapon != null)
        {
            // The cooldown ratio is assigned rather than multiplied, and onTimeUp sets it straight
            // back to 1.
            weapon.cdTimeRatio = cdRatio;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (effect != null)
        {
            // After a timed expiry the particles stop emitting and the effect is destroyed 2
            // seconds later; otherwise it is destroyed at once.
            if (isTimeUp)
            {
                effect.GetComponent<ParticleSystem>().Stop();
                UnityEngine.Object.Destroy(effect, 2);
            }
            else
            {
                UnityEngine.Object.Destroy(effect);
            }
        }
    }

    public override void onTimeUp()
    {
        base.onTimeUp();
        var moveObj = this.GetComponent<MoveAbleObject>();
        var airObj = this.GetComponent<AirObject>();
        // Divides only when the ratio is not 1, so 2 goes back to 1 and a ratio already at 1 is
        // left as it is.
        if (moveObj != null && moveObj.moveTimeRatio != 1)
        {
            this.GetComponent<MoveAbleObject>().moveTimeRatio /= moveTimeRatio;
        }
        else if (airObj != null && airObj.moveTimeRatio != 1)
        {
            this.GetComponent<AirObject>().moveTimeRatio /= moveTimeRatio;
        }
        var weapon = this.GetComponentInChildren<AWeapon>();
        if (weapon != null)
        {
            weapon.cdTimeRatio = 1;
        }
    }
}
