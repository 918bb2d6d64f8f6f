/*
 * Alert behaviour. Every 0.3 seconds Update finds the nearest enemy unit the weapon can hit and
 * passes it to onFindObject, a hook that subclasses override. From Start on, the weapon keeps
 * turning to random headings through a chain of DOTween rotations that OnDestroy kills.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AAlertAI : AAI {

	// Update is called once per frame
	void Update () {
        checkTarget();
	}

    float _time;
    Tween _randomRotateTween = null;

    protected override void Start()
    {
        base.Start();
        _time = Time.time;

        rotateWeapon();
    }

    protected virtual void checkTarget()
    {
        // Throttles the search. Because Start sets _time, the first search runs about 0.3 s after
        // Start.
        if (Time.time - _time > 0.3f)
        {
            _time = Time.time;
        }
        else
        {
            return;
        }

        GameObject go = findTarget();
        if (go != null)
        {
            onFindObject(go);
        }
    }

    protected virtual GameObject findTarget()
    {
        // Candidates are filtered by what the weapon can hit: none without a weapon, air units
        // only if antiAir, ground units only if antiLand.
        List<GameObject> enemys = UnitManager.instance.getEnemeyUnits(self.team);

        List<GameObject> avaliableUnits = enemys.FindAll(delegate (GameObject p) {
            AUnit enemy = p.GetComponent<AUnit>();

            if (weapon == null)
            {
                return false;
            }

            if (enemy.isInAir && !weapon.antiAir)
            {
                return false;
            }

            if (!enemy.isInAir && !weapon.antiLand)
            {
                return false;
            }

            return true;
        });

        float minDis = float.MaxValue;
        GameObject minDisObj = null;

        int count = avaliableUnits.Count;
        for (int i = 0; i < count; i++)
        {
            // Squared distance keeps the same ordering without a square root. Null is returned
            // when no candidate passes.
            float disTemp = Vector3.SqrMagnitude(avaliableUnits[i].transform.position - self.transform.position);
            if (disTemp < minDis)
            {
                minDisObj = avaliableUnits[i];
                minDis = disTemp;
            }
        }

        return minDisObj;
    }

    protected virtual void onFindObject(GameObject minDisObj)
    {
    }

    private void rotateWeapon()
    {
        if (weapon == null || weapon.rotate360Time <= 0)
        {
            return;
        }

        float r = Random.Range(0f, 360f);

        if (_randomRotateTween != null)
        {
            _randomRotateTween.Kill();
        }

        GameObject go = weapon.gameObject;

        Vector3 eulerAngles = new Vector3(0, 0, r);
        float angle = getDeltaAngle(go.transform.rotation.eulerAngles, eulerAngles);

        // Duration scales with the turn, slowed by 1.5 and floored at 0.2 s; e.g. rotate360Time 2
        // and a 90 degree turn give 0.75 s.
        float time = weapon.rotate360Time * angle / 360 * 1.5f;

        time = time < 0.2f ? 0.2f : time;

        float idleTime = Random.Range(0.3f, 1f);

        // After a random 0.3-1 s pause the weapon turns, then OnComplete picks the next heading,
        // so the loop runs until killed.
        _randomRotateTween = go.transform.DORotate(eulerAngles, time).SetDelay(idleTime).OnComplete(delegate () {
            rotateWeapon();
        });
    }

    protected virtual void OnDestroy()
    {
        if (_randomRotateTween != null)
        {
            _randomRotateTween.Kill();
        }

        _randomRotateTween = null;
    }
}
