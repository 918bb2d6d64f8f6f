/*
 * Pause menu. Start freezes the game through timeScale and sets the sound and music toggles from
 * the current volumes, and OnDestroy restores timeScale and forces a garbage collection. The
 * toggle handlers flip the stored volume between 0 and 1 rather than using their argument. Quit
 * and main menu reload a scene only after confirmation.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseView : MonoBehaviour
{
    public static PauseView create()
    {
        GameObject rs = Resources.Load<GameObject>("ui/PauseView");
        GameObject gb=GameObject.Instantiate<GameObject>(rs);
        return gb.GetComponent<PauseView>();
    }

    void Awake()
    {
          
    }

    private float _startTime;
    void Start()
    {
        Time.timeScale = 0;
        this._startTime = Time.realtimeSinceStartup;
        this.refreshView();
    }

    void OnDestroy()
    {
        Time.timeScale = 1;
        GC.Collect();
    }

    public void onToggleSound(bool on)
    {
        // Ignores calls in the first 0.05 real seconds, which covers the isOn assignments
        // refreshView makes during Start; real time is used because timeScale is 0.
        if (Time.realtimeSinceStartup - this._startTime < 0.05f)
            return;

        // The argument is overwritten: the new state is the opposite of the current volume, so 0
        // becomes 1 and any non-zero value becomes 0.
        on = !(SoundManager.instance.soundVolumeScale == 0);
        on = !on;
        SoundManager.instance.soundVolumeScale = on ? 1f : 0;
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
    }

    public void onToggleMusic(bool on)
    {
        if (Time.realtimeSinceStartup - this._startTime < 0.05f)
            return;
        on = !(SoundManager.instance.musicVolumeScale == 0);
        on = !on;
        SoundManager.instance.musicVolumeScale = on ? 1f : 0;

        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
    }

    private void refreshView()
    {
        this.transform.Find("Panel/setting/sound/Toggle").GetComponent<Toggle>().isOn = !(SoundManager.instance.soundVolumeScale == 0);
        this.transform.Find("Panel/setting/music/Toggle").GetComponent<Toggle>().isOn = !(SoundManager.instance.musicVolumeScale == 0);
    }

    public void onQuit()
    {
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
        // Reloads the active scene, restarting the battle.
        Alert.Show(true, LM.getText("quitAlert"), () => { SceneManager.LoadScene(SceneManager.GetActiveScene().name); }, 
            null);
    }

    public void onLoad()
    {
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
        SaveLoadView.create(false);
    }

    public void onResume()
    {
        // Destroying the view resumes the game through OnDestroy.
        Destroy(this.gameObject);
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
    }

    public void onMainMenu()
    {
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
        Alert.Show(true, LM.getText("quitAlert"), () => { SceneManager.LoadScene("StartScene"); }, 
            null);
    }
}
