/*
 * Draws a temporary scrolling line from the self unit to a target unit or a fixed point, parented
 * to self. The target is tinted red while the line exists. The line is red when aiming at an
 * attackable unit and gray otherwise. It starts fading 0.65 s after Start and destroys itself when
 * the fade ends or when either unit is killed or deactivated.
 */
using UnityEngine;
using DG.Tweening;

class IndicateTarget:MonoBehaviour
{
	LineRenderer lineRender;
	public GameObject target;
	public GameObject self;
	public Vector3 targetPos;
	Material _lineRenderMat;
	const string _mainTex = "_MainTex";
	//是否已经取消了攻击
	public bool cantAttack;
	bool _needHide = false;//是否需要开始隐藏
	float _alpha = 1f;
	private float scrollSpeed = 5f;

	public static IndicateTarget create(GameObject self,GameObject target,Vector3 targetPos,bool cantAttack = false)
	{
		GameObject prefab = Resources.Load<GameObject>("dragDelegates/IndicateTarget");
		GameObject go = Instantiate<GameObject>(prefab);
		IndicateTarget ins = go.GetComponent<IndicateTarget>();
		ins.target = target;
		ins.self = self;
		ins.targetPos = targetPos;
		ins.cantAttack = cantAttack;
		return ins;
	}

	void Start()
	{
		// With no active self there is nothing to draw from, so the line removes itself.
		if(self == null || !self.activeSelf)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}
		else
		{
			this.transform.SetParent(self.transform);
			self.GetComponent<AUnit>().onKillHandler+=onKill;
			if(target != null)
			{
				target.GetComponent<AUnit>().onKillHandler+=onKill;
			}
			lineRender = GetComponent<LineRenderer>();
			lineRender.sortingLayerName ="effect";
			lineRender.sortingOrder  = 10000;
			// A zero-length DOTween tween serves only as a 0.65 s timer that starts the fade.
			DOTween.To (x=>{},0f,0f,0.65f).OnComplete(()=>{_needHide = true;});
		}
		if(target != null)
		{
			target.GetComponent<ColorTint>().addColor(Color.red,3);
		}
		Update ();
	}

	void onKill()
	{
		GameObject.Destroy (gameObject);
	}

	/// <summary>
	/// Unsubscribes from both kill events and removes tint slot 3, mirroring what Start added.
	/// </summary>
	void OnDestroy()
	{
		if(self != null)
			{
				self.GetComponent<AUnit>().onKillHandler-=onKill;
			}
		if(target != null)
			{
				target.GetComponent<ColorTint>().removeColor(3);
				target.GetComponent<AUnit>().onKillHandler-=onKill;
			}
	}
	
	public Material lineRenderMat
	{
		get
		{
			if(_lineRenderMat == null && lineRender != null)
			{
				_lineRenderMat = lineRender.material;
			}
			return _lineRenderMat;
		}
	}
	
	void Update() 
	{
		//物体检测
		if(self == null || !self.activeSelf)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}
		if(target != null && !target.activeSelf)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}
		// Mathf.Repeat keeps the offset in [0,1). Example: at time 0.3, -1.5 wraps to 0.5, so the
		// texture scrolls five repeats per second.
		Vector2 offset = new Vector2(Mathf.Repeat(-Time.time * scrollSpeed, 1), 0);
		if (lineRenderMat != null) {
			lineRenderMat.SetTextureOffset(_mainTex, offset );
			float scale = 10f;
			float distance = 0f;
			if(target != null)
			{
				distance = Vector3.Distance(self.transform.position,target.transform.position);
			}
			else
			{
				distance = Vector3.Distance(self.transform.position,targetPos);
			}
			// Tiling grows with length at 10 per unit, so a 2-unit line repeats the texture 20
			// times and the pattern density stays constant.
			lineRenderMat.mainTextureScale = new Vector2(distance*scale,1f);
		}
		lineRender.SetPosition (0, self.transform.position);
		if(target != null)
		{
			lineRender.SetPosition (1, target.transform.position);
		}
		else
		{
			lineRender.SetPosition (1, targetPos);
		}
		Color c = Color.gray;

		//对目标的颜色属性修改
		if(target != null && !cantAttack)
		{
			c = Color.red;
		}

		if(_needHide)
		{
			// The fade is frame-based: 0.03 per frame reaches zero after about 34 frames, whatever
			// the frame rate.
			_alpha -=0.03f;
			c.a = _alpha;
			if(_alpha<= 0)
			{
				GameObject.Destroy(gameObject);
			}
		}

		lineRender.SetColors (c, c);
	}


}
