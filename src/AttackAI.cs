/*
 * Base behaviour for attacking. Start remembers the weapon's current target. Each frame, while
 * that same target stays in range, it turns the rotating object toward it with a tween and fires
 * once aligned. When the target leaves or is replaced, the component stops acting, waits frame by
 * frame for weapon.isBack, and then calls onTargetGoneAndWeaponBack, which subclasses override to
 * hand over to another behaviour. Tweens and the waiting coroutine are stopped on destroy.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

class AttackAI : AAI
{
    protected override void Start()
    {
        base.Start();

        _orgTarget = weapon.targetInRange;
    }

    GameObject _orgTarget;
    /// <summary>
    /// Set once and never cleared, so after the target is lost Update does nothing and only the
    /// waiting coroutine continues.
    /// </summary>
    protected bool isTargetGone = false;

    void onTargetGone()
    {
        if (isTargetGone == true)
            return;
        isTargetGone = true;

        if (_waitWeaponbackCor != null)
            StopCoroutine(_waitWeaponbackCor);
        _waitWeaponbackCor = StartCoroutine(waitForWeaponBack());
    }

    Coroutine _waitWeaponbackCor;
    protected virtual IEnumerator waitForWeaponBack()
    {
        while (true)
        {
            yield return null;

            if (weapon.isBack)
            {
                onTargetGoneAndWeaponBack();
                yield break;
            }
        }
    }

    protected virtual void onTargetGoneAndWeaponBack()
    {
    }

    void Update()
    {
        if (weapon == null)
            return;

        if (isTargetGone)
            return;

        // A different target counts as gone too, so a retargeted weapon ends this attack instead
        // of following the new target.
        if (weapon.targetInRange == null || weapon.targetInRange != _orgTarget)
        {
            onTargetGone();
            return;
        }
        
        float deltaAngle = 0f;
        // Weapons that fire without rotating leave deltaAngle at 0, so they may fire immediately
        // as long as no rotate tween is running.
        if (!weapon.canFireWithoutRotate)
        {
            var dir = get2DDirection(rotateObj.transform.position, weapon.targetInRange.transform.position);
            
            deltaAngle = getDeltaAngle(rotateObj.transform.rotation.eulerAngles, dir);
            
            if (deltaAngle >= 1f)
            {
                if (_rotateTween == null)
                    rotateToTarget();
            }
        }
        
        if (deltaAngle < 1f)
        {
            // Firing waits for any running rotate tween to finish, even when the angle is already
            // under 1 degree.
            if (_rotateTween == null)
            {
                if (weapon.isCD == false)
                {
                    if (canFire())
                        weapon.tryToFire();
                }
            }
        }
    }

    protected virtual bool canFire()
    {
        return true;
    }

    Tween _rotateTween;
    void rotateToTarget()
    {
        if (_rotateTween != null)
            _rotateTween.Kill();
        
        var go = rotateObj;
        var dir = get2DDirection(go.transform.position, weapon.targetInRange.transform.position);
        var deltaAngle = getDeltaAngle(go.transform.rotation.eulerAngles, dir);
        // Duration scales with the angle. For example, a 90 degree turn with rotate360Time 2 takes
        // 2 × 90 / 360 = 0.5 seconds.
        var time = (rotate360Time * deltaAngle / 360f);
        
        _rotateTween = go.transform.DORotate(dir, time).OnComplete(()=>
            {
                _rotateTween = null;
            });
    }

    /// <summary>
    /// A weapon with its own rotate time turns itself, otherwise the whole unit turns.
    /// </summary>
    GameObject rotateObj
    {
        get
        {
            if (weapon == null)
            {
                return gameObject;
            }

            if (weapon.rotate360Time <= 0f)
                return gameObject;
            return weapon.gameObject;
        }
    }

    protected virtual float rotate360Time
    {
        get
        {
            // This fallback needs an ImmovableObject component on the unit whenever the weapon has
            // no rotate time of its own.
            if (weapon == null || weapon.rotate360Time <= 0f)
            {
                return gameObject.GetComponent<ImmovableObject>().rotate360Time;
            }

            return weapon.rotate360Time;
        }
    }

    protected virtual void OnDestroy()
    {
        if (_rotateTween != null)
            _rotateTween.Kill();
        _rotateTween = null;

        if (_waitWeaponbackCor != null)
            StopCoroutine(_waitWeaponbackCor);
        _waitWeaponbackCor = null;
    }
}
