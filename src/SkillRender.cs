/*
 * Shows one skill slot with its icon, a radial cooldown mask and a selection frame, and starts a
 * drag or click deployment once the skill is ready. The time property and the tick coroutine both
 * feed refreshCD, which turns elapsed seconds into the mask's fill. The cd image being enabled
 * doubles as the on-cooldown flag that the input handlers check. The deploy callback given to
 * either manager restarts the cooldown only when the used skill's id matches this slot's.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class SkillRender : ARender
{
	Image cdImage;
	Image iconImage;
	Image selectedImg;
	float _time = 0f;
	Coroutine _cor = null;
	protected override void refreshView()
	{
		base.refreshView ();
		SkillVO vo = data as SkillVO;
		iconImage.sprite = vo.icon;
	}
	void Awake(){
		cdImage = transform.Find ("cd").GetComponent<Image> ();
		iconImage = transform.Find ("icon").GetComponent<Image> ();
		selectedImg = transform.Find ("selected").GetComponent<Image> ();
		onDisSelect ();
	}
	void Start(){
		// startCD zeroes _time and launches tick first, and the assignment below then moves the
		// counter. The first cooldown therefore starts half spent, or, in the editor, already
		// full, so the next counted step calls onReady.
		startCD ();
		SkillVO vo = data as SkillVO;
		time = vo.cd / 2f;
		if (Application.isEditor) {
			time = vo.cd;
		}
	}
	public float time{
		get{
			return _time;
		}
		set{
			_time = value;
			SkillVO vo = data as SkillVO;
			refreshCD (_time / vo.cd);
		}
	}
	public void onStartDrag(){
		if (GameSession.instance.isLose) {
			return;
		}
		if (cdImage.enabled) 
		{
			return;
		}
		SkillVO vo = data as SkillVO;
		DragSkillManager.create (vo,gameObject,onDeploy);
	}
	public override void onClickRender ()
	{
		if (GameSession.instance.isLose) {
			return;
		}
		if (cdImage.enabled) 
		{
			return;
		}
		if (DragSkillManager.instance != null) {
			return;
		}
		SkillVO vo = data as SkillVO;
		ClickSkillManager.create(vo,gameObject,onDeploy);
	}
	void onDeploy(SkillVO usedSkill){
		SkillVO vo = data as SkillVO;
		if (usedSkill.id == vo.id)
		{
			startCD ();
		}
	}
	void startCD(){
		cdImage.enabled = true;
		iconImage.color = Color.gray;
		_time = 0f;
		if (_cor != null) {
			StopCoroutine (_cor);
		}
		_cor = StartCoroutine (tick ());
	}
	IEnumerator tick(){
		SkillVO vo = data as SkillVO;
		// Adds 0.1 per step only while time isn't paused, the session has started and it isn't
		// lost. For example, cd 5 needs 50 counted steps before progress reaches 1 and the loop
		// ends.
		while (true) {
			if (Time.timeScale != 0 && GameSession .instance.isStart && !GameSession.instance.isLose) 
			{
				_time+=0.1f;
				float progress = _time / vo.cd;
				refreshCD (progress);
				if (progress >= 1f) {
					onReady ();
					yield break;
				}
			}
			yield return new WaitForSeconds (0.1f);
		}
	}
	void refreshCD(float progress){
		if (progress > 1f) {
			progress = 1f;
		}
		// The mask shrinks as progress grows, so progress 0.25 gives a fillAmount of 0.75.
		cdImage.fillAmount = 1 - progress;
	}
	void onReady(){
		cdImage.enabled = false;
		iconImage.color = Color.white;
		SoundManager.playSoundNoLimit(SoundManager.instance.skillReady);
		Sequence s = DOTween.Sequence();
		s.Append(iconImage.transform.DOScale(new Vector3(1.2f,1.2f,1f),0.3f));
		s.Append(iconImage.transform.DOScale(Vector3.one,0.3f));
	}
	public void shake(){
		iconImage.transform.DOShakePosition(0.5f, 2f, 20, 90f, false);
		SoundManager.playSoundNoLimit(SoundManager.instance.clickRender2);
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
