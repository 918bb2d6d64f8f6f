/*
 * Pops up a radial menu over a selected unit with sell, aim and upgrade buttons, each joined to
 * the unit by a fading green line. create keeps a single live instance in the static field, and
 * Start lays out and animates the buttons. Update follows the unit, refreshes the upgrade state
 * and sell price, and closes the menu when the unit changes, the game is lost, the map is dragged
 * or the mouse is released. hide plays the exit tweens before the object destroys itself. btns and
 * btnPos share the index order sell, aim, upgrade, which also sets each button's stagger delay.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class UnitControlView : MonoBehaviour
{
	/// <summary>
	/// Holds the unit's insDex from when the menu opened; Update closes the menu if it changes.
	/// </summary>
	private int orgUnitDex = 0;
	public AUnit unit = null;
	GameObject upgradeBtn;
	GameObject sellBtn;
	GameObject aimBtn;
	Button upgradeButton;
	GameObject center;
	Vector3 centerPos;
	List<GameObject> btns = new List<GameObject>();
	Vector3 upgradeBtnPos;
	Vector3 sellBtnPos;
	Vector3 aimBtnPos;
	List<Vector3> btnPos = new List<Vector3>();

	LineRenderer _upgradeLine;
	LineRenderer _sellLine;
	LineRenderer _aimLine;

	public static UnitControlView instance;
	/// <summary>
	/// Set by hide. It blocks repeat hides and makes Update skip following the unit, the close
	/// checks and the price updates while the exit tweens run.
	/// </summary>
	bool isHiding = false;
	public static UnitControlView create(AUnit target){
		// Only one menu exists at a time, so opening one for another unit destroys the current
		// menu first.
		if (instance != null) {
			Destroy (instance.gameObject);
		}

		instance = null;

		GameObject prefab = Resources.Load<GameObject> ("ui/UnitControlView");
		GameObject o = GameObject.Instantiate<GameObject>(prefab);
		UnitControlView v = o.GetComponent<UnitControlView> ();
		v.unit = target;
		instance = v;
		return v;
	}
	void Start(){
		if (unit == null||unit.GetComponent<ImmovableObject>().isBigBuilding) {
			Destroy (gameObject);
			return;
		}
		SoundManager.playSoundNoLimit(SoundManager.instance.towerSelect);
		transform.position = unit.transform.position;
		ImmovableObject im = unit.gameObject.GetComponentInChildren<ImmovableObject> ();
		orgUnitDex = unit.insDex;
		center = transform.Find ("center").gameObject;
		upgradeBtn = transform.Find ("upgradeBtn").gameObject;
		sellBtn = transform.Find ("sellBtn").gameObject;
		aimBtn = transform.Find ("aimBtn").gameObject;
		centerPos = center.transform.position;

		_upgradeLine = transform.Find ("line1").GetComponent<LineRenderer> ();
		_sellLine = transform.Find ("line2").GetComponent<LineRenderer> ();
		_aimLine = transform.Find ("line3").GetComponent<LineRenderer> ();
		_aimLine.sortingLayerName = "effectInAir";
		_sellLine.sortingLayerName = "effectInAir";
		_upgradeLine.sortingLayerName = "effectInAir";
		_aimLine.enabled = _sellLine.enabled = _upgradeLine.enabled = false;
		upgradeButton = upgradeBtn.GetComponent<Button> ();
		center.SetActive (false);
		upgradeBtn.SetActive (false);
		sellBtn.SetActive (false);
		aimBtn.SetActive (false);
		btns = new List<GameObject> (){ sellBtn, aimBtn, upgradeBtn };
		upgradeBtnPos = upgradeBtn.transform.localPosition;
		sellBtnPos = sellBtn.transform.localPosition;
		aimBtnPos = aimBtn.transform.localPosition;
		if (im.isBigBuilding) {
			upgradeBtnPos = transform.Find ("posDele/upgradeBtnP").localPosition;
			sellBtnPos = transform.Find ("posDele/sellBtnP").localPosition;
			aimBtnPos = transform.Find ("posDele/aimBtnP").localPosition;
		}
		// Buttons start 20 units below their targets, then slide up with an OutBack ease while
		// fading in. They are staggered by list index: sell at 0 s, aim at 0.1 s, upgrade at 0.2
		// s.
		Vector3 dis = Vector3.down * 20;
		upgradeBtn.transform.localPosition = upgradeBtnPos + dis;
		sellBtn.transform.localPosition = sellBtnPos + dis;
		aimBtn.transform.localPosition = aimBtnPos + dis;
		adjustRotation ();
		if (!im.isMoveObject) 
		{
			sellBtn.SetActive (true);
			aimBtn.SetActive (true);
			upgradeBtn.SetActive(true);
		}
		if (unit.GetComponentInChildren<AWeapon>() == null) 
		{
			aimBtn.SetActive (false);
		}
		if (im.isBigBuilding) 
		{
			sellBtn.SetActive (false);
			if (unit.GetComponentInChildren<AWeapon> () == null) 
			{
				aimBtn.SetActive (false);
				upgradeBtnPos = aimBtnPos;
				upgradeBtn.transform.position = aimBtn.transform.position;
			}else 
			{
				aimBtn.SetActive (true);
				aimBtnPos = sellBtnPos;
				aimBtn.transform.position = sellBtn.transform.position;
			}
		}
		btnPos = new List<Vector3> (){ sellBtnPos, aimBtnPos, upgradeBtnPos };
		btns.ForEach (p => {
			p.transform.DOLocalMove (btnPos[btns.IndexOf(p)], 0.3f).SetDelay (btns.IndexOf (p) * 0.1f).SetEase (Ease.OutBack);
		});
		btns.ForEach (p => {
			p.GetComponent<CanvasGroup>().alpha = 0f;
			p.GetComponent<CanvasGroup>().DOFade (1f, 0.3f).SetDelay (btns.IndexOf (p) * 0.1f);
		});
		MouseManager.instance.onDragMapHandler += onDragMap;
		refreshUpBtn ();
		_sellPriceTxt = sellBtn.transform.Find ("cost/Text").GetComponent<Text> ();
	}
	void refreshUpBtn(){
		UnitExp exp = unit.GetComponent<UnitExp> ();
		// Level 3 is the cap, so the cost label is hidden there. Below it, the label shows the
		// next level's cost as a negative amount.
		if (exp.level >= 3) {
			upgradeBtn.transform.Find ("cost").gameObject.SetActive (false);
		} else {
			upgradeBtn.transform.Find ("cost").gameObject.SetActive (true);
			upgradeBtn.transform.Find ("cost/Text").GetComponent<Text> ().text = "-" + exp.costForLevel (exp.level + 1);
		}
	}
	string addStr = "+";
	void updateSellBtn(){
		UnitExp exp = unit.GetComponent<UnitExp> ();
		// The refund is base cost × (1 + 0.8 × level) × (0.7 × life ratio + 0.3) × 0.8, truncated
		// to an int. For example, base 100 at level 1 with half life gives 180 × 0.65 × 0.8 =
		// 93.6, shown as "+93".
		float cost = UnitConfProxy.instance.getUnitVOByPrefabName (unit.gameObject.name).cost;
		cost = cost + (cost * exp.level * 0.8f);
		float sellFactor = (unit.life / unit.realTotalLife) * 0.7f + 0.3f;
		sellFactor = sellFactor * 0.8f;
		cost = cost * sellFactor;
		sellBtn.transform.Find ("cost/Text").GetComponent<Text> ().text = addStr + (int)cost;
	}
	//地图拖动 interface
	void onDragMap(){
		Destroy (gameObject);
	}
	void adjustRotation(){
		Vector3 p1 = Camera.main.WorldToViewportPoint (transform.Find("left").position);
		Vector3 p2 = Camera.main.WorldToViewportPoint (transform.Find ("right").position);
		// A viewport x below 0 means the left anchor is off screen, so the menu turns 270 degrees
		// and sell and upgrade swap places. Past 1 on the right, it turns the other way. Each
		// button's rotation is reset to identity so it stays upright.
		if (p1.x < 0) {
			GetComponent<RectTransform> ().rotation = Quaternion.Euler (0, 0, 270);
			btns.ForEach (p => {
				p.transform.rotation = Quaternion.identity;
			});
			Vector3 temp = sellBtnPos;
			Vector3 temp2 = sellBtn.transform.position;
			sellBtnPos = upgradeBtnPos;
			sellBtn.transform.position = upgradeBtn.transform.position;
			upgradeBtnPos = temp;
			upgradeBtn.transform.position = temp2;
		} 
		if(p2.x > 1){
			GetComponent<RectTransform> ().rotation = Quaternion.Euler (0, 0, -270);
			btns.ForEach (p => {
				p.transform.rotation = Quaternion.identity;
			});
		}
	}
	//锁定单位
	public void onAim(){
		hide (aimBtn);
		ChooseAimTargetManager.create (unit.gameObject);
		SoundManager.playSoundNoLimit(SoundManager.instance.aim);
	}
	public void onUpgrade(){
		UnitExp exp = unit.GetComponent<UnitExp> ();
		int cost = exp.costForLevel (exp.level + 1);
		// An upgrade needs a level under 3 and enough money, and it also heals 10% of
		// realTotalLife. The level-up sound plays even when the upgrade is refused.
		if (exp.level < 3 && GameSession.instance.money >= cost) 
		{
			hide (upgradeBtn);
			exp.forceSetLevel (exp.level + 1,true);
			unit.life += unit.realTotalLife * 0.1f;
			GameSession.instance.money -= cost;
		}
		SoundManager.playSoundNoLimit(SoundManager.instance.levelUp);
	}
	//售卖 delete
	public void onSell(){
		hide (sellBtn);
		SellUnitCommand cmd = new SellUnitCommand ();
		cmd.excute (unit.gameObject);
		GameObject prefab = Resources.Load<GameObject> ("prefabs/DestructEffect");
		GameObject o = GameObject.Instantiate (prefab);
		o.transform.position = transform.position;
		Destroy(o, 3f);
		SoundManager.playSoundNoLimit(SoundManager.instance.sell);
	}
	//消失
	void hide(GameObject clickedBtn){
		if (isHiding) {
			return;
		}
		isHiding = true;
		// The clicked button grows to twice its size while fading out, and the rest shrink and
		// fade with delays by list index. hide(null) treats every button as unclicked.
		btns.ForEach (p => {
			if (p == clickedBtn) {
				p.GetComponent<CanvasGroup> ().DOFade (0f, 0.35f).SetDelay (0f);
				p.transform.DOScale (Vector3.one * 2, 0.35f);
			}else {
				p.transform.DOScale (0.01f, 0.45f).SetDelay (btns.IndexOf (p) * 0.05f).SetEase (Ease.InBack);
				p.GetComponent<CanvasGroup> ().DOFade (0f, 0.35f).SetDelay (btns.IndexOf (p) * 0.1f + 0.1f);
			}
		});
		// Turning off the raycaster blocks further button clicks during the 0.6 s before the
		// object is destroyed.
		GetComponent<GraphicRaycaster>().enabled = false;
		Destroy (gameObject,0.6f);
	}
	void Update(){
		if (GameSession.instance.isLose) {
			Destroy (gameObject);
			return;
		}
		drawLines ();
		if (isHiding) {
			return;
		}
		if (unit == null || !unit.gameObject.activeSelf || unit.insDex != orgUnitDex) 
		{
			Destroy (gameObject);
			return;
		}
		if (unit != null) {
			transform.position = unit.transform.position;
		}
		// A release is recorded in one frame and acted on in the next. A button handler that ran
		// in between has already called hide, so Update returns above and that button's own exit
		// animation is kept.
		if (_isMouseUp) {
			hide (null);
			return;
		}
		//一起隐藏
		if (Input.GetMouseButtonUp (0)) {
			_isMouseUp = true;
		}
		//时时检测金钱够不够是否升级
		//检测费用是否成立
		if (upgradeBtn.activeSelf && unit != null) 
		{
			UnitExp exp = unit.GetComponent<UnitExp> ();
			if(exp.level >= 3 || GameSession.instance.money < exp.costForLevel(exp.level + 1)){
				upgradeButton.interactable = false;
			}else 
			{
				upgradeButton.interactable = true;
			}
		}
		updateSellBtn ();
	}
	//画线~~
	void drawLines(){
		btnPos = new List<Vector3> (){ sellBtnPos, aimBtnPos, upgradeBtnPos };
		if (unit == null || isHiding) {
			_upgradeLine.enabled = false;
			_aimLine.enabled = false;
			_sellLine.enabled = false;
			return;
		}
		Color c = Color.green;
		//加偏移量
		float lineOffset = unit.GetComponent<UnitSelect> ().selectIndicatorImage.GetComponent<RectTransform>().sizeDelta.x / 2f;
		if (upgradeBtn.activeSelf) 
		{
			_upgradeLine.enabled = true;
			_upgradeLine.SetPosition (0, getLineStartPos(centerPos,upgradeBtn.transform.position,lineOffset));
			_upgradeLine.SetPosition (1, upgradeBtn.transform.position);
			// Line alpha is 65% of the button's CanvasGroup alpha, so each line fades in and out
			// with its button.
			c.a = upgradeBtn.GetComponent<CanvasGroup> ().alpha * 0.65f;
			_upgradeLine.SetColors (c,c);
		}

		if (aimBtn.activeSelf) 
		{
			_aimLine.enabled = true;
			_aimLine.SetPosition (0, getLineStartPos(centerPos,aimBtn.transform.position,lineOffset));
			_aimLine.SetPosition (1, aimBtn.transform.position);
			c.a = aimBtn.GetComponent<CanvasGroup> ().alpha * 0.65f;
			_aimLine.SetColors (c, c);
		}

		if (sellBtn.activeSelf) 
		{
			_sellLine.enabled = true;
			_sellLine.SetPosition (0, getLineStartPos(centerPos,sellBtn.transform.position,lineOffset));
			_sellLine.SetPosition (1, sellBtn.transform.position);
			c.a = sellBtn.GetComponent<CanvasGroup> ().alpha * 0.65f;
			_sellLine.SetColors (c,c);
		}

	}
	/// <summary>
	/// Moves from p1 toward p2 by dis and keeps p1.z. For example, p1 (0,0), p2 (3,4) and dis 10
	/// give cos 0.6 and sin 0.8, so the result is (6,8).
	/// </summary>
	Vector3 getLineStartPos(Vector3 p1,Vector3 p2,float dis){
		Vector3 p = p2 - p1;
		float angle = Mathf.Atan2 (p.y, p.x);
		float xx = p1.x + Mathf.Cos (angle) * dis;
		float yy = p1.y + Mathf.Sin (angle) * dis;
		return new Vector3 (xx, yy, p1.z);
	}
	//sell显示价格
	Text _sellPriceTxt;
	//鼠标弹起 cancel
	bool _isMouseUp = false;
	void OnDestroy(){
		if (MouseManager.instance != null) {
			MouseManager.instance.onDragMapHandler -= onDragMap;
		}
		// A newer view may already have taken the static.
		if (instance == this) {
			instance = null;
		}
	}
}
