/*
 * For 10 seconds, multiplies the damage ratio of every bullet the unit's child weapon creates and
 * sets the weapon's cdTimeRatio. It also draws an aim line and shows a particle effect that
 * follows the unit. Start sets up both visuals, runs base.Start, then hooks the weapon. onTimeUp
 * resets cdTimeRatio to 1 and unhooks the weapon. OnDestroy removes the aim line and clears the
 * effect, which fades over 2 seconds after a time-up and disappears at once otherwise. Update
 * redraws the line every frame.
 */
using UnityEngine;
using DG.Tweening;

public class AddDamageRatioBuff:ABuff
{
    public float damageRatio = 2f;
    public float cdRatio = 0.7f;

    AWeapon weapon;
    GameObject effect;

    float _startTime;

    protected override void Start()
    {
        _startTime = Time.time;
        // Fixed at 10 before base.Start creates the timer, so any value set in the inspector is
        // overwritten.
        duration = 10;
        weapon = GetComponentInChildren<AWeapon>();

        GameObject prefab = Resources.Load<GameObject>("prefabs/Aimer");
        _aimLineRender = Instantiate<GameObject>(prefab).GetComponent<LineRenderer>();
        _aimLineRender.sortingLayerName = GetComponent<AUnit>().isInAir ? "bulletInAir" : "bullet";

        prefab = Resources.Load<GameObject>("prefabs/AddDamageEffect");
        effect = Instantiate<GameObject>(prefab);
        effect.GetComponent<MoveWithTarget>().target = gameObject;

        var particleSystemRenderer = (effect.GetComponent<ParticleSystem>().GetComponent<Renderer>() as ParticleSystemRenderer);
        particleSystemRenderer.sortingLayerName = GetComponent<AUnit>().isInAir ? "effectInAir" : "effect";

        // Big buildings get an effect at double scale.
        if (GetComponent<ImmovableObject>().isBigBuilding) {
            effect.transform.localScale *= 2;
        }

        base.Start();
        if (weapon != null) {
            weapon.onCreateBulltHandler += onCreateBulltHandler;
            weapon.cdTimeRatio = cdRatio;
        }

        // Called once so the line starts in the correct state instead of waiting for the first
        // frame.
        Update();
    }

    void onCreateBulltHandler(ABullet bullet)
    {
        // Multiplies the existing ratio, so with the default of 2 a bullet at 1.5 ends up at 3.
        bullet.damageRatio *= damageRatio;
    }

    public override void onTimeUp()
    {
        base.onTimeUp();
        if (weapon != null) {
            weapon.cdTimeRatio = 1;
            weapon.onCreateBulltHandler -= onCreateBulltHandler;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_aimLineRender != null) {
            Destroy(_aimLineRender.gameObject);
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

    LineRenderer _aimLineRender;
    void Update()
    {
        // A line to the target is drawn only when a target is in range and the rotating object
        // already points within 1 degree of it, or the weapon can fire without rotating.
        if (weapon!=null && weapon.targetInRange != null && !needRotate() && weapon.firePoint != null) {
            _aimLineRender.SetPosition(0, weapon.firePoint.position);
            _aimLineRender.SetPosition(1, weapon.targetInRange.transform.position);
            _aimLineRender.enabled = true;
        }
        else if (weapon != null && rotateObj == weapon.gameObject && weapon.firePoint != null) {
            _aimLineRender.SetPosition(0, weapon.firePoint.position);
            _aimLineRender.SetPosition(1, weapon.firePoint.position+rotateObj.transform.right*1.5f);
            _aimLineRender.enabled = true;
        }
        else {
            _aimLineRender.enabled = false;
        }
        // The line stays hidden for the first 0.85 seconds after Start, whichever branch ran.
        if (Time.time - _startTime < 0.85f) {
            _aimLineRender.enabled = false;
        }
    }

    /// <summary>
    /// Called only after targetInRange has been checked for null. It compares the z rotation of
    /// rotateObj with the direction to the target.
    /// </summary>
    private bool needRotate()
    {

        if (!weapon.canFireWithoutRotate) {
            Vector3 newTopDown = get2DDirection(rotateObj.transform.position, weapon.targetInRange.transform.position);

            float delta = getDeltaAngle(rotateObj.transform.rotation.eulerAngles, newTopDown);
            if (delta >= 1f) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the absolute z difference and folds it into 0..180. For example, 350 and 10 give 340,
    /// which becomes 20.
    /// </summary>
    protected float getDeltaAngle(Vector3 startDir, Vector3 endDir)
    {
        float delta = endDir.z - startDir.z;
        if (delta < 0) {
            delta *= -1;      
        }
        if (delta > 180) {
            delta = 360 - delta;
        }
        return delta;
    }

    /// <summary>
    /// Returns the angle in 0..360, counter-clockwise from +x, as a z rotation. For example,
    /// direction (0,-1) gives -90, which becomes 270.
    /// </summary>
    protected Vector3 get2DDirection(Vector3 startPos, Vector3 endPos)
    {
        Vector3 dir = endPos - startPos;
        float radian = Mathf.Atan2(dir.y, dir.x);
        float angleDeg = radian * Mathf.Rad2Deg;

        if (angleDeg < 0) {
            angleDeg += 360;   
        }
        return new Vector3(0, 0, angleDeg);
    }

    /// <summary>
    /// This is the weapon's own object when rotate360Time is positive. Otherwise it is the unit.
    /// </summary>
    GameObject rotateObj { get { return weapon == null ? gameObject : (weapon.rotate360Time > 0 ? weapon.gameObject : gameObject); } }
}
