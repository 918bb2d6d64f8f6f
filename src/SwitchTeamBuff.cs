/*
 * Makes a unit friendly for duration 15. Start switches the unit to FRIEND, adds a green tint and
 * attaches a particle effect on the right sorting layer. onTimeUp switches the unit back to ENEMEY
 * and calls removeColor with the same argument 1 that addColor was given. OnDestroy lets the
 * effect fade for 2 seconds after a timed expiry and removes it at once otherwise.
 */
using UnityEngine;
using System;
// 改变阵营
public class SwitchTeamBuff : ABuff
{
    GameObject effect;
    public SwitchTeamBuff()
    {

    }
    protected override void Start()
    {
        duration = 15;
        base.Start();
        // The switch runs after base.Start, once the duration has been set.
        new SwitchTeamCommand().excute(this.gameObject.GetComponent<AUnit>(), TeamEnum.FRIEND);
        this.gameObject.GetComponent<ColorTint>().addColor(Color.green, 1);

        GameObject prefab = Resources.Load<GameObject>("prefabs/SwitchTeamEffect");
        effect = UnityEngine.Object.Instantiate(prefab);
        effect.GetComponent<MoveWithTarget>().target = this.gameObject;
        ParticleSystemRenderer render = effect.GetComponent<ParticleSystem>().GetComponent<Renderer>() as ParticleSystemRenderer;
        render.sortingLayerName = this.GetComponent<AUnit>().isInAir ? "effectInAir" : "effect";
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (effect != null)
        {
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
        // The unit is switched back and untinted only when its GameObject is active; an inactive
        // unit keeps the friendly team.
        if (this.gameObject.activeSelf)
        {
            new SwitchTeamCommand().excute(this.gameObject.GetComponent<AUnit>(), TeamEnum.ENEMEY);
            this.gameObject.GetComponent<ColorTint>().removeColor(1);
        }

    }
}
