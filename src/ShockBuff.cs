/*
 * Stuns a unit for 2 seconds. After a 0.1-second delay it disables the child weapon, tints the
 * unit, multiplies its moveTimeRatio by 2, and shows a pooled effect. Awake records the owner's
 * insDex. If that value changes, Update marks the buff killed and destroys it without undoing
 * anything, and the delayed coroutine also applies nothing. A normal onTimeUp reverses the stun:
 * it re-enables the weapon with a random cooldown offset, removes the tint and divides the move
 * ratio back. Disabling the component stops the pending coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class ShockBuff : ABuff
{
    GameObject effect;
    string ShockEffect = "ShockEffect";

    Color shockColor = new Color(0.8f, 0.8f, 0.8f, 1);
    float moveTimeRatio = 2f;

    Coroutine _cor;

    int insDex;

    protected override void Awake()
    {
        base.Awake();
        // This snapshot is what the later checks compare against.
        insDex = owner.insDex;
    }

    void OnEnable()
    {
      
        // The insDex check runs as soon as the component is enabled, not only on the next frame.
        Update();
    }


    void OnDisable()
    {
        if (_cor != null) {
            StopCoroutine(_cor);
        }
        _cor = null;
    }

    void Update()
    {
        // A changed insDex ends the buff through Destroy directly, skipping onTimeUp, so nothing
        // is restored.
        if (owner.insDex != insDex) {
            _killed = true;
            Destroy(this);
        }
    }

    protected override void Start()
    {
        duration = 2;
        base.Start();
        if (_cor != null) {
            StopCoroutine(_cor);
        }
        _cor = StartCoroutine(takeEffect());
    }

    IEnumerator takeEffect()
    {
        // Cleared right away, so OnDisable only stops a coroutine before it has started running.
        _cor = null;
        // After the wait, nothing is applied if the owner is dead, the buff was killed, or insDex
        // changed.
        yield return new WaitForSeconds(0.1f);
        if (owner.dead) {
            yield break;        
        }
        if (_killed) {
            yield break;    
        }
        if (owner.insDex != insDex) {
            yield break;
        }
        effect = ObjectPool.instance.getObject(ShockEffect);
        effect.GetComponent<MoveWithTarget>().target = gameObject;
        effect.SetActive(true);
        var particleSystemRenderer = (effect.GetComponent<ParticleSystem>().GetComponent<Renderer>() as ParticleSystemRenderer);
        particleSystemRenderer.sortingLayerName = GetComponent<AUnit>().isInAir ? "effectInAir" : "effect";
        if (GetComponent<ImmovableObject>().isBigBuilding) {
            effect.transform.localScale *= 2;
        }
        gameObject.GetComponent<ColorTint>().addColor(shockColor, 0);
        AWeapon weapon = GetComponentInChildren<AWeapon>();
        if (weapon != null) {
            weapon.disabled = true;
        }
        if (GetComponent<MoveAbleObject>() != null) {
            // MoveAbleObject is preferred over AirObject. For example, a ratio of 1 becomes 2.
            GetComponent<MoveAbleObject>().moveTimeRatio *= moveTimeRatio;
        }
        else if (GetComponent<AirObject>() != null) {
            GetComponent<AirObject>().moveTimeRatio *= moveTimeRatio;
        }

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (effect != null &&  ObjectPool.instance != null) {
            // A normal time-up stops emission and recycles the effect after 1 second. Any other
            // end recycles it at once.
            if (isTimeUp && !_killed) {
                effect.GetComponent<ParticleSystem>().Stop();
                ObjectPool.instance.recycleObject(effect, 1);
            }
            else {
                ObjectPool.instance.recycleObject(effect, true);
            }

        }
    }

    public override void onTimeUp()
    {
        // Returning here skips base.onTimeUp, so this call neither restores the unit nor destroys
        // the component.
        if (_killed) {
            return;
        }
        if (owner != null && owner.insDex != insDex) {
            return;
        }
        AWeapon weapon = GetComponentInChildren<AWeapon>();
        if (weapon != null) {
            weapon.disabled = false;
            // Passes a value between -0.5 × fireInterval and 0. For example, a fireInterval of 2
            // gives a value between -1 and 0.
            weapon.forceCD(-weapon.fireInterval * Random.Range(0, 0.5f));
        }
        gameObject.GetComponent<ColorTint>().removeColor(0);
        MoveAbleObject moveObj = GetComponent<MoveAbleObject>();
        AirObject airObj = GetComponent<AirObject>();
        // Divides only when the ratio is not exactly 1. For example, 2 goes back to 1.
        if (moveObj != null && moveObj.moveTimeRatio != 1.0f) {
            GetComponent<MoveAbleObject>().moveTimeRatio /= moveTimeRatio;
        }
        else if (airObj != null && airObj.moveTimeRatio != 1.0f) {
            GetComponent<AirObject>().moveTimeRatio /= moveTimeRatio;
        }
        base.onTimeUp();
    }
}
