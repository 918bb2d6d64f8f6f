/*
 * Base for unit AI components. Start caches the ImmovableObject, weapon, unit and animation
 * components that subclasses read, then starts a coroutine that leaves a single AAI on the object.
 * Two helpers turn positions into a z-axis heading in degrees and measure the smaller angle
 * between two headings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AAI : MonoBehaviour
{
    protected ImmovableObject immoveObj;
    protected AWeapon weapon;
    protected AUnit self;
    protected AAniControl aniControl;
    Coroutine _checkMoreAICor = null;

    protected virtual void Start()
    {
        immoveObj = GetComponent<ImmovableObject>();

        weapon = GetComponentInChildren<AWeapon>();

        self = GetComponent<AUnit>();
        aniControl = GetComponent<AAniControl>();

        // Stops a check still pending from an earlier Start call, so only one runs per component.
        if (_checkMoreAICor != null)
        {
            StopCoroutine(_checkMoreAICor);
        }

        _checkMoreAICor = StartCoroutine(checkHasMoreAI());
    }

    /// <summary>
    /// Waiting two frames lets every AAI on this object run Start first. The first one to reach the
    /// check disables and destroys the others, so their own checks pass over and only one AI remains.
    /// </summary>
    IEnumerator checkHasMoreAI()
    {
        yield return null;
        yield return null;

        // An inactive or disabled AI skips the check and removes nothing.
        if (gameObject.activeSelf && enabled)
        {
            AAI[] ais = GetComponents<AAI>();
            for (int i = 0; i < ais.Length; i++)
            {
                if (ais[i] != this)
                {
                    ais[i].enabled = false;
                    Destroy(ais[i]);
                }
            }
        }

        _checkMoreAICor = null;
    }

    protected Vector3 get2DDirection(Vector3 startPos, Vector3 endPos)
    {
        Vector3 delta = endPos - startPos;
        float radian = Mathf.Atan2(delta.y, delta.x);
        float angleDeg = radian * Mathf.Rad2Deg;
        // Atan2 returns -180..180, so negatives wrap into 0..360; e.g. delta (0,-1) gives -90,
        // stored as 270.
        if (angleDeg < 0)
        {
            angleDeg += 360;
        }

        return new Vector3(0, 0, angleDeg);
    }

    protected float getDeltaAngle(Vector3 startDir, Vector3 endDir)
    {
        float delta = endDir.z - startDir.z;
        if (delta < 0)
        {
            delta *= -1;
        }

        // Folds the absolute z difference onto the shorter arc, 0..180; e.g. headings 350 and 10
        // give 340, returned as 20.
        if (delta  > 180)
        {
            delta =  360 - delta;
        }

        return delta;
    }
}
