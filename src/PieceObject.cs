/*
 * Simulates a debris piece flying, spinning and bouncing in fake 3D. The object's x/y is its
 * ground position, and a separate height, pulled down by gravity, moves the shadow 0.3 × height
 * lower. Each ground contact damps ground speed, spin and vertical speed. Once motion nearly
 * stops, onStopMove reparents the shadow and returns the object to the pool. OnEnable rerolls
 * rotation and scale for reuse, and Start randomizes the bounce and gravity factors.
 */
using UnityEngine;

public class PieceObject : MonoBehaviour
{

	public Vector3 spd = Vector3.zero;
	//水平旋转速度
	public float rotateSpd = 250;

	public float heightSpd;
	public float height;
	protected float gravity = -10;//重力加速度

	private float spdBounce = 0.6f;
	private float rotateBounce = 0.6f;
	private float heightBounce = 0.6f;

	public float gravityRatio = 1f;

	protected Transform shadowTrans;	//影子
	protected Transform myTrans;		//父节点
	protected Transform pieceTrans;		//图形部分
	protected bool stoped;

	//lable特效
	private ParticleSystem particle;
	private bool particleDisable;

	private void Awake()
	{
		myTrans = transform; 
		pieceTrans = transform.Find("piece");		

		if (shadowTrans == null)
		{
			shadowTrans = transform.Find("shadow");
			SpriteRenderer s = shadowTrans.GetComponent<SpriteRenderer>();
			s.sprite = pieceTrans.GetComponent<SpriteRenderer>().sprite;
			s.color = new Color(0, 0, 0, 0.3f);
		}

		particle = myTrans.Find("particle").GetComponent<ParticleSystem>();

		setParticleDisable();
	}

	protected virtual void setParticleDisable()
	{
		float ratio = Random.Range(0, 1f);
		// About one piece in five has its particle child turned off. Nothing here clears
		// particleDisable, so later size updates skip it.
		if (ratio >= 0.8f)
		{
			particle.gameObject.SetActive(false);
			particleDisable = true;
		}
	}



	protected virtual void Start()
	{
		rotateBounce = 0.6f * Random.Range(0.8f, 1.5f);
		heightBounce = 0.6f * Random.Range(0.7f, 1);
		spdBounce = 0.6f * Random.Range(0.8f, 1.2f);
		gravity = -10 * Random.Range(0.8f, 1.5f);

		initRotateAndScale();
	}

	protected virtual void OnEnable()
	{		
		stoped = false;
		
		if (myTrans != null)
		{
			initRotateAndScale();
		}
	}

	protected virtual void initRotateAndScale()
	{
		pieceTrans.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
		Vector3 v3 = new Vector3(Random.Range(0.2f, 1f), Random.Range(0.2f, 1f), 1f);
		pieceTrans.localScale = v3;
		shadowTrans.localScale = v3;

		if (!particleDisable)
		{
			// Particle size follows the piece scale: 0.5 by 0.9 gives (0.5 + 0.9) × 0.7 = 0.98.
			particle.startSize = (pieceTrans.transform.localScale.x + pieceTrans.transform.localScale.y) * 0.7f;
		}
	}

	protected virtual void Update()
	{
		if (stoped)
		{
			return;
		}

		float dt = Time.deltaTime;

		pieceTrans.Rotate(Vector3.forward, rotateSpd * Time.deltaTime);

		Vector3 pos = myTrans.position;

		pos += spd * dt;

		height += heightSpd * dt;
		// gravity is negative, so heightSpd drops each frame; gravityRatio scales this and is
		// reset to 1 on disable.
		heightSpd += gravity * dt * gravityRatio;

		if (height < 0)//触底
		{
			// A bounce reflects and damps vertical speed: −2 with heightBounce 0.5 becomes +1, and
			// results below 0.1 become 0 so the piece settles.
			spd *= spdBounce;
			rotateSpd *= rotateBounce;

			height = 0;
			heightSpd *= -1;
			heightSpd *= heightBounce;

			if (heightSpd < 0.1f)
			{
				heightSpd = 0;
			}
			onContactGround();
		}

		//速度趋于零
		float ratio = 1 - dt * 0.2f;
		// Each frame keeps 1 − 0.2·dt of the ground speed, losing about 0.33% per frame at 60 fps.
		spd *= ratio;

		//停止前的最后一次刷新的速度，刚好理论上小于0.1，但不为0，而且坐标还没拉回到地面，为了避免shadowTrans.parent=myTrans之后
		//shadowTrans没拉回到地面的位置，增加限定条件
		if (!stoped && spd.sqrMagnitude < 0.005f && heightSpd <= 0.11f)
		{
			onStopMove();
			return;
		}

		//模拟3D必须遵从的顺序，x，y轴表示地面，z轴表示高度
		myTrans.position = pos;

		//模拟3D投射，y相当于z轴高度
		float ry = -height * 0.3f;
		//模拟3D投射，x相当于x轴高度
		float rx = 0;  

		//模拟3D必须遵从的顺序，x，y轴表示地面，z轴表示高度
		pos.x += rx;
		pos.y += ry;

		shadowTrans.position = pos;
		shadowTrans.rotation = pieceTrans.rotation;
	}

	protected virtual void onContactGround()
	{

	}

	protected virtual void onStopMove()
	{
		stoped = true;

		if (shadowTrans != null && myTrans != null)
		{
			shadowTrans.parent = myTrans;
		}
		// Reparenting first lets the shadow go back to the pool with its piece.
		ObjectPool.instance.recycleObject(gameObject);
	}

	private void OnDisable()
	{
		gravityRatio = 1f;
	}
}
