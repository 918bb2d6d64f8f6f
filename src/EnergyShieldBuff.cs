/*
 * Halves every loss of life by hooking the unit's pre-change handler, which rewrites the life
 * value before it is applied. A particle effect follows the unit. OnDestroy unhooks the handler
 * and stops the effect with a 2-second fade after a time-up, or removes it at once otherwise.
 */
using UnityEngine;

public class EnergyShieldBuff : ABuff
{
    GameObject effect;
    float energy = 500;
    float reduceHurtRatio = 0.5f;

    protected override void Start()
    {
        AUnit unit = GetComponent<AUnit>();
        unit.onPreLifeChangeHandler += onPreLifeChangeHandler;
        // 500000 seconds, so in practice the buff lasts until it is replaced or the unit dies.
        duration = 500000;
        base.Start();
        var prefab = Resources.Load<GameObject>("prefabs/EnergyShieldEffect");
        effect = Instantiate<GameObject>(prefab);
        effect.GetComponent<MoveWithTarget>().target = gameObject;
        var particleSystemRenderer = (effect.GetComponent<ParticleSystem>().GetComponent<Renderer>() as ParticleSystemRenderer);
        particleSystemRenderer.sortingLayerName = unit.isInAir ? "effectInAir" : "effect";
        if (GetComponent<ImmovableObject>().isBigBuilding) {
            effect.transform.localScale *= 2;
        }
    }

    void onPreLifeChangeHandler(float oldLife, float newLife, out float realLife)
    {
        float deltaLife = newLife-oldLife;
        // For example, old life 100 and new life 60 give -40, which halves to -20, so the real
        // life is 80. Gains pass through unchanged.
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
        }
        if (effect != null) {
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
