/*
 * Drives the main menu. It keeps the screen awake, enables Continue only when a save exists, and
 * sends each menu button to its view or scene with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class StartView : MonoBehaviour
{
	public Button newBtn;
	public Button continueBtn;
	// Use this for initialization
	void Start ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		refreshView ();
	}

	void refreshView(){
		// Continue is allowed as soon as any one of the four wave save keys holds a non-empty
		// string.
		if (!string.IsNullOrEmpty (Cookie.retrive ("WAVE_DATA1")) || !string.IsNullOrEmpty (Cookie.retrive ("WAVE_DATA2")) || !string.IsNullOrEmpty (Cookie.retrive ("WAVE_DATA3")) || !string.IsNullOrEmpty (Cookie.retrive ("WAVE_DATA0"))) 
		{
			continueBtn.interactable = true;
		} else {
			continueBtn.interactable = false;
		}

	}
	public void onTuto(){
		TutoView.create (null);
		SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
	}
	public void onNewGame(){
		SceneManager.LoadScene ("LoadingScene");
		SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
	}
	public void onLoad(){
		SaveLoadView.create (false);
		SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
	}

    public void onUnitsInfo()
    {
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
        UnitInfoView.create();
    }
	public void onToggleTestMode(){
		// Reads the child named Toggle on every call, so the test flag mirrors the toggle's state
		// at that moment.
		GameConfig.TEST_MODE = transform.Find ("Toggle").GetComponent<Toggle> ().isOn;
	}


	public void testChartBoost(){
		SoundManager.playSoundNoLimit (SoundManager.instance.btnClick);
		ADMobManager.instance.showFullAd ();
	}


}
