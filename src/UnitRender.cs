using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unit card: shows the unit's icon and cost. A tap starts ClickUnitManager, a drag (onStartDrag,
/// on the card's begin-drag event) DragUnitManager. Placing takes the cost without asking, so a
/// card the money can't pay for starts nothing and its icon stays grey until the money is there.
/// </summary>
public class UnitRender : ARender
{
	Image iconImage;
	Text costTxt;
	Image selectedImg;

	void Awake(){
		iconImage = transform.Find ("icon").GetComponent<Image> ();
		costTxt = transform.Find ("cost").GetComponent<Text> ();
		selectedImg = transform.Find ("selected").GetComponent<Image> ();
		onDisSelect ();
	}
	void Start(){
		GameSession.instance.onMomeyChange += refreshMoney;
	}
	void OnDestroy(){
		GameSession.instance.onMomeyChange -= refreshMoney;
	}
	protected override void refreshView()
	{
		base.refreshView ();
		UnitVO vo = data as UnitVO;
		iconImage.sprite = vo.icon;
		costTxt.text = vo.cost + string.Empty;
		refreshMoney ();
	}
	bool canPay{
		get{
			return GameSession.instance.money >= (data as UnitVO).cost;
		}
	}
	void refreshMoney(){
		iconImage.color = canPay ? Color.white : Color.gray;
	}
	bool canStart(){
		if (GameSession.instance.isLose) {
			return false;
		}
		if (!canPay) {
			SoundManager.playSoundNoLimit(SoundManager.instance.forbid);
			return false;
		}
		return true;
	}
	public void onStartDrag(){
		if (canStart ()) {
			DragUnitManager.create (data as UnitVO, gameObject);
		}
	}
	public override void onClickRender ()
	{
		// A tap is ignored while a drag placement is active, so two placements can't run at once.
		if (DragUnitManager.instance != null) {
			return;
		}
		if (canStart ()) {
			ClickUnitManager.create (data as UnitVO, gameObject);
		}
	}
	public override void onSelect ()
	{
		selectedImg.enabled = true;
		SoundManager.playSoundNoLimit(SoundManager.instance.clickRender);
	}
	public override void onDisSelect ()
	{
		selectedImg.enabled = false;
	}
}
