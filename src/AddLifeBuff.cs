/*
 * For 10 seconds, adds repairSpd life to the unit every second while its life is below totalLife,
 * and shows a particle effect that follows the unit. The healing coroutine runs on this component,
 * so it ends when the buff is destroyed.
 */
using UnityEngine;
using System.Collections;

class AddLifeBuff : ABuff
{
    GameObject effect;
    float repairSpd = 8;

    protected override void Start()
    {
        duration = 10;
        var prefab = Resources.Load<GameObject>("prefabs/AddLifeEffect");
        effect = Instantiate<GameObject>(prefab);
        effect.GetComponent<MoveWithTarget>().target = gameObject;
        var particleSystemRenderer = (effect.GetComponent<ParticleSystem>().GetComponent<Renderer>() as ParticleSystemRenderer);
        particleSystemRenderer.sortingLayerName = GetComponent<AUnit>().isInAir ? "effectInAir" : "effect";
        if (GetComponent<ImmovableObject>().isBigBuilding) {
            effect.transform.localScale *= 2;
        }
        // The first heal happens as soon as the coroutine starts, because the wait comes after the
        // addition.
        StartCoroutine(tick());
        base.Start();
    }

    IEnumerator tick()
    {
        while (true) {
            AUnit unit = GetComponent<AUnit>();
            while (true) {
                // The check only gates the addition, so life 95 of 100 becomes 103.
                if (unit.life < unit.totalLife) {
                    unit.life += repairSpd;
                }
                yield return new WaitForSeconds(1);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (effect != null) {
            // After a time-up, emission stops and the object is kept 3 seconds so existing
            // particles can finish.
            if (isTimeUp) {
                effect.GetComponent<ParticleSystem>().Stop();
                Destroy(effect, 3);
            }
            else {
                Destroy(effect);
            }
        }
    }
}
