/*
 * For 8 seconds, killing the unit pays its configured award into the session money and briefly
 * shows a money popup. An icon follows the unit: it fades in, shrinks from 2.5 to 1 with an
 * overshoot, and then wobbles repeatedly. OnDestroy stops the wobble chain and unsubscribes from
 * the kill event. It then shrinks the icon away after a time-up, or removes it at once otherwise.
 */
using UnityEngine;
using DG.Tweening;

public class AddMoneyBuff:ABuff
{
    GameObject effect;
    Vector3 offset = new Vector3(0.4f, 0.4f, 0);
    /// <summary>
    /// Drives the looping wobble. It is separate from the base class's private timer tween.
    /// </summary>
    Tween _tween;
    /// <summary>
    /// Set in OnDestroy so a pending completion callback does not start another wobble.
    /// </summary>
    bool _destroyed;


    protected override void Start()
    {
        duration = 8;
        base.Start();
        GetComponent<AUnit>().onAfterKillHandler += onAfterKill;
        var prefab = Resources.Load<GameObject>("prefabs/AddMoneyEffect");
        effect = Instantiate<GameObject>(prefab);
        effect.GetComponent<MoveWithTarget>().target = gameObject;
        effect.GetComponent<MoveWithTarget>().offset = offset;
        effect.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        effect.GetComponent<SpriteRenderer>().DOFade(1, 1);
        effect.transform.localScale = Vector3.one * 2.5f;
        effect.transform.DOScale(1, 1).SetEase(Ease.OutBack);
        shakeEffect();
        effect.GetComponent<SpriteRenderer>().sortingLayerName = GetComponent<AUnit>().isInAir ? "effectInAir" : "effect";
    }

    void shakeEffect()
    {
        if (_tween != null) _tween.Kill();
        if(_destroyed){
            return;    
        }
        // Each punch runs for 1.5 seconds after a 1.5-second delay, and its completion calls this
        // method again, giving one wobble every 3 seconds.
        _tween = effect.transform.DOPunchRotation(new Vector3(0, 0, 45), 1.5f,10, 1).OnComplete(shakeEffect).SetDelay(1.5f);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _destroyed = true;
        if (GetComponent<AUnit>() != null) {
            GetComponent<AUnit>().onAfterKillHandler -= onAfterKill;
        }
        if (effect != null) {
            // The icon shrinks over 0.5 seconds and is destroyed at 0.6 seconds, just after the
            // shrink ends.
            if (isTimeUp) {
                effect.transform.DOScale(0.01f, 0.5f).SetEase(Ease.InBack);
                Destroy(effect, 0.6f);
            }
            else {
                Destroy(effect);
            }
        }
    }

    void onAfterKill()
    {
        // The config is looked up by the GameObject's name, so that name has to match a prefab
        // name known to UnitConfProxy.
        UnitVO unit = UnitConfProxy.instance.getUnitVOByPrefabName(gameObject.name);
        GameSession.instance.money += unit.award;
        var prefab = Resources.Load<GameObject>("prefabs/MoneyAddedEffect");
        GameObject moneyEffect = Instantiate<GameObject>(prefab);
        moneyEffect.transform.position = transform.position;
        Destroy(moneyEffect, 1.6f);
    }
}
