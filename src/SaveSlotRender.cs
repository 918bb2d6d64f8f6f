using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Save slot: shows the slot's label and time, or that it is empty. Saving, a press writes the
/// current battle into the slot; loading, a press on a filled slot starts the battle from it.
/// </summary>
public class SaveSlotRender : ARender
{
	Text labelTxt;
	Text timeTxt;

	void Awake(){
		labelTxt = transform.Find ("labelTxt").GetComponent<Text> ();
		timeTxt = transform.Find ("timeTxt").GetComponent<Text> ();
	}
	/// <summary>
	/// A slot without session data is an empty placeholder.
	/// </summary>
	bool isEmpty{
		get{
			return (data as UserWaveData).session == null;
		}
	}
	protected override void refreshView()
	{
		base.refreshView ();
		UserWaveData vo = data as UserWaveData;
		labelTxt.text = isEmpty ? LM.getText ("empty") : vo.label;
		timeTxt.text = isEmpty ? string.Empty : vo.time;
	}
	public override void onClickRender ()
	{
		UserWaveData vo = data as UserWaveData;
		SaveLoadView view = GetComponentInParent<SaveLoadView> ();
		if (view.forSave) {
			// The slot shows the new save at once.
			data = UserWaveDataUtil.saveCurrentWave (view.wave, vo.id);
			SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
		} else if (isEmpty) {
			SoundManager.playSoundNoLimit(SoundManager.instance.forbid);
		} else {
			// InitBattle rebuilds the battle from this slot once the battle scene is loaded.
			Cookie.LOAD_DATA = vo.id;
			SceneManager.LoadScene ("LoadingScene");
			SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
		}
	}
}
