/*
 * Runs a weapon's targeting and fire timing. A coroutine started in OnEnable calls checkTargetNow
 * every 0.1 s, which keeps or replaces the cached target using canAttackTarget (team, alive, air
 * or ground) and isTargetInRange (distance to the nearest occupied node plus a grid line-of-sight
 * walk). tryToFire is the only entry that fires: it needs the cooldown to have passed, the weapon
 * enabled and a live cached target, then stamps _lastFireTime and calls the overridable fire.
 * Start must run first, since the checks read self and pathFinder.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 武器：定时寻找射程内可攻击的敌人，冷却结束后开火。
/// </summary>
public class AWeapon : MonoBehaviour {
	public GameObject firstTarget;//最高优先队目标
	public float extraRange;//自身的额外射程，单位启用时重置
	public bool disabled;
	public bool stopFindTarget;
	public bool isMelee;
	public float rotate360Time;
	public bool canFireWhenMoving = true;
	public float fireInterval = 1.5f;//两次开炮的最小间隔
	public float cdTimeRatio = 1f;//cd时间的系数，当为0的时候，冷却时间将非常的快；比如超级武器
	public float range = 5;//射程
	public Transform firePoint;
	public bool antiAir = true;//是否可以攻击空中单位
	public bool antiLand = true;//是否可以攻击陆地单位
	protected AUnit self;
	protected ImmovableObject moveObj;
	protected UnitExp unitExp;
	private bool sightBlocked = true;
	/// <summary>
	/// Holds the cached target; the public getter hides it once the object is deactivated, so
	/// callers see null without waiting for the next check.
	/// </summary>
	private GameObject _targetInRange;//在攻击范围内的敌人

	public float weaponBackTime = 1.0f;//武器需要消耗的武器回归时间

	public GameObject targetInRange {
		get {
			if (_targetInRange != null && _targetInRange.activeSelf) {
				return _targetInRange;
			}
			return null;
		}
		set {
			_targetInRange = value;
		}
	}
	
	public bool canFireWithoutRotate;//准备好就可以开火，比如地雷。
	public Transform ownTrans;//用于计算距离的trans，不设置就默认使用启用了本脚本的trans；
	protected AAniControl aniControl;
	public AttackType bulletAttackType = AttackType.COMMON;//子弹的攻击类型
	public onCreateBulltDelegate onCreateBulltHandler;//子弹创建成功后的回调
	public delegate void onCreateBulltDelegate(ABullet bullet);
	private Pathfinder2D pathFinder;
	private Coroutine _cor;

	private float _lastFireTime = -100;

	protected virtual void Start(){
		if (firePoint == null) {
			firePoint = transform.Find("firePoint");//spawn子弹的位置
        }
        aniControl = GetComponentInParent<AAniControl>();
		pathFinder = Pathfinder2D.Instance;
		self = GetComponentInParent<AUnit>();
		unitExp = self.GetComponent<UnitExp> ();
		moveObj = self.GetComponent<ImmovableObject>();
    }

    protected virtual void OnEnable()
	{
		// Backdates the last shot so the first shot comes 1.5 s after enabling whatever
		// fireInterval is: with interval 4, elapsed must reach 4 from a stamp 2.5 s in the past.
		_lastFireTime = Time.time - fireInterval + 1.5f;//单位刚生成攻击冷却时间
		cdTimeRatio = 1f;
		extraRange = 0;
		stopFindTarget = false;
		disabled = false;
		if(_cor != null){
			StopCoroutine (_cor);
		}
		// Restarts rather than stacks the scan loop when the object is re-enabled.
		_cor = StartCoroutine(detectTargetInRange());
	}
		

	private IEnumerator detectTargetInRange ()
	{
		while (true) {
			yield return new WaitForSeconds (0.1f);
			if (stopFindTarget) {
				continue;
			}
			checkTargetNow();
		}
	}

	public void checkTargetNow(){
		// A priority target overrides scanning: the weapon either aims at it or holds fire while
		// it is out of range, and only drops it once it can no longer be attacked, so the next
		// tick scans normally.
		if (firstTarget != null) {
			_targetInRange = null;
			if (canAttackTarget (firstTarget)){
				if (isTargetInRange (firstTarget)) {
					_targetInRange = firstTarget;
				}
			} else {
				firstTarget = null;
			}
			return;
		}
		if (_targetInRange != null) {
			if(!_targetInRange.activeSelf) {
				_targetInRange = null;
			}else if (!isTargetInRange (_targetInRange) ||!canAttackTarget(_targetInRange))
					_targetInRange = null;
		}

		if (_targetInRange == null) {
			List<GameObject> units = UnitManager.instance.getEnemeyUnits (self.team);
			// Takes the first match in list order, not the nearest enemy.
			_targetInRange = units.Find (p => {return canAttackTarget(p) && isTargetInRange (p);});//找到射程内的敌人
		}
	}

	public bool isTargetInRange (GameObject target)
	{
		AUnit t_aUnit = target.GetComponent<AUnit> ();
		if (t_aUnit.isInAir && !antiAir) {
			return false;
		}
		if (!t_aUnit.isInAir && !antiLand) {
			return false;
		}
		// Compared squared to avoid a square root: range 5 with extraRange 1 accepts a squared
		// distance up to 36.
		float nsqrDis = getNearestSqrDis (target, ownPos);
		if (nsqrDis > realRange * realRange) {
			return false;
		}
		// sightBlocked starts true, so the grid line-of-sight test runs.
		if (sightBlocked) {
			Node start = pathFinder.GetNodeByPos (ownPos);
			Node dest = pathFinder.GetNodeByPos (t_aUnit.transform.position);
			if (start == null || dest == null) {
				return false;
			}
			Vector2 startPos = new Vector2 (start.x, start.y);
			Vector2 endPos = new Vector2 (dest.x, dest.y);
			List<Vector2> touchedNodeList = InterceptLineGrids.determineTouchedTiles (startPos, endPos);
			foreach (Vector2 v in touchedNodeList) {
				Node t_node = pathFinder.Map [(int)v.x, (int)v.y];
				// The start and destination cells are skipped so a shooter on, or aiming at, a
				// sight-blocking cell can still see through its own endpoint.
				if (t_node.blockSight && t_node != dest && t_node != start) {
					return false;
				}
			}
		}
		return true;
	}

	Vector3 ownPos {
		get{ 
			return ownTrans != null ? ownTrans.position : transform.position;
		}
	}

	public float getNearestSqrDis (GameObject target, Vector3 ownPos)
	{
		List<Node> nodes = target.GetComponent<ImmovableObject> ().occupiedNodes;
		float sqrDis = 0;
		Vector3 start = ownPos;
		Vector3 destPos = target.transform.position;
		destPos.z = start.z;
		// Covers zero or one occupied node by measuring to the transform; larger footprints use
		// the closest node centre, with z flattened so height does not count.
		if (nodes.Count <= 1) {
			sqrDis = Vector3.SqrMagnitude (start - destPos);
		} else {
			float min = float.MaxValue;
			int length = nodes.Count;
			for (int i = 0; i < length; i++) {
				Node node = nodes [i];
				Vector3 nodePot = node.pos;
				nodePot.z = start.z;
				float t_sqr = Vector3.SqrMagnitude (start - nodePot);
				if (t_sqr < min) {
					min = t_sqr;
				}
			}
			sqrDis = min;
		}
		return sqrDis;
	}

	public float realRange {
		get { 
			return range + extraRange;
		}
	}

	public bool canAttackTarget (GameObject target)
	{
		if (target == null) {
			return false;
		}
		// Because this also runs during the scan, a set firstTarget makes every other unit
		// unattackable.
		if (firstTarget != null) {//全局优先级目标
			if (target != firstTarget) {
				return false;
			}
		}
		AUnit t_aUnit = target.GetComponent<AUnit> ();
		if (t_aUnit.dead) {
			return false;
		}
		if (!target.activeSelf) {
			return false;
		}
		if (t_aUnit.isInAir && !antiAir) {
			return false;
		}
		if (!t_aUnit.isInAir && !antiLand) {
			return false;
		}
		if (t_aUnit.team == self.team) {
			return false;
		}
		return true;
	}

	public bool isCD {
		get {
			// Cooldown is fireInterval scaled by cdTimeRatio: interval 1.5 with ratio 0.5 ends
			// after 0.75 s, and ratio 0 ends it at once.
			return !((Time.time - _lastFireTime) >= (fireInterval * cdTimeRatio));
		}
	}

	public virtual void tryToFire () {
		if (isCD) {
			return;
		}
		if (disabled) {
			return;
		}
		if (targetInRange == null || !targetInRange.activeSelf) {
			return;
		}
		_lastFireTime = Time.time;
		fire ();
    }
    /// <summary>
    /// 强制冷却
    /// </summary>
    /// <param name="offset">上次开火时间相对当前时间的偏移</param>
    public void forceCD(float offset =0f){
		// A positive offset stretches the wait: offset 2 with interval 1.5 blocks firing for 3.5
		// s.
		_lastFireTime = Time.time + offset;
	}

	protected virtual void fire(){
		if (aniControl != null) {
            aniControl.onFire(0);
		}
    }

    public bool isBack {
        get {
            // Becomes true weaponBackTime seconds after the last shot or forced cooldown.
            return Time.time - _lastFireTime >= weaponBackTime;
        }
    }
}
