/*
 * Plays looping music and short sound effects from one persistent singleton object. Music uses the
 * AudioSource found on the object: a coroutine fades the current clip out and the newly loaded
 * clip in, and a new request stops any fade still running. Each effect takes an extra AudioSource
 * from an idle pool, sits in playingSoundList while it plays, then returns to the pool. Music and
 * effect volume scales are read from and written to PlayerPrefs. The static entry points do
 * nothing while no instance exists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own object.
    /// </summary>
    static SoundManager _instance = null;

    public string startMusicName;
    public string battleMusicName;

    public AudioClip btnClick;
    public AudioClip renderReach;
    public AudioClip clickRender;
    public AudioClip clickRender2;
    public AudioClip forbid;

    public AudioClip explode1;
    public AudioClip explode2;
    public AudioClip explode3;
    public AudioClip explode4;
    public AudioClip explode5;
    public AudioClip bulletFire;
    public AudioClip machineGunFire;
    public AudioClip machineGunFire2;
    public AudioClip shellFire;
    public AudioClip shellFire2;
    public AudioClip missileFire;
    public AudioClip missileFire2;
    public AudioClip missileFire3;
    public AudioClip smallMissile;
    public AudioClip rocketFire;
    public AudioClip rocketFire2;
    public AudioClip laserFire;

    public AudioClip boltFire;
    public AudioClip crawFire;
    public AudioClip zergFire;
    public AudioClip laserPrepare;
    public AudioClip jumpShellHit;
    public AudioClip rocketExplode;
    public AudioClip missileExplode;
    public AudioClip shokeMissileExplode;
    public AudioClip airObjectDown;

    public AudioClip build;
    public AudioClip levelUp;
    public AudioClip radar;
    public AudioClip towerSelect;
    public AudioClip sell;
    public AudioClip aim;
    public AudioClip selectEnemey;
    public AudioClip alert;
    public AudioClip skillReady;
    public AudioClip nextWave;
    public AudioClip addDamage;
    public AudioClip slowDown;
    public AudioClip sheild;
    public AudioClip sendUnits;
    public AudioClip repair;
    public AudioClip changeTeam;
    public AudioClip addMoney;
    public AudioClip bounceBullet;

    public AudioClip tank;
    public AudioClip heaveTank;
    public AudioClip zerg;
    public AudioClip creep;
    public AudioClip walker;
    public AudioClip bulletTank;
    public AudioClip enemeyCoper;

    private AudioClip[] explodeSounds;

    private AudioSource musicAudioSource;

    /// <summary>
    /// Clip chosen by the last playTheMusic call; crossFadeMusic switches to it, including when the
    /// app resumes.
    /// </summary>
    AudioClip _musicClip;

    /// <summary>
    /// Handle of the running fade, kept so the next request or a pause can stop it.
    /// </summary>
    Coroutine _cor;


    /// <summary>
    /// AudioSources added to this object and free for reuse; the pool only grows.
    /// </summary>
    List<AudioSource> idleSoundList = new List<AudioSource>();
    float _musicVolumeScale = 1f;
    float _soundVolumeScale = 1f;

    /// <summary>
    /// Effects currently playing; its count caps how many ordinary effects can start.
    /// </summary>
    public List<AudioSource> playingSoundList = new List<AudioSource>();
    void Awake()
    {
        // A duplicate leaves before DontDestroyOnLoad, so only the first object survives scene
        // loads.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        if(PlayerPrefs.HasKey("musicVol"))
        {
            _musicVolumeScale = PlayerPrefs.GetFloat("musicVol");
        }
        if(PlayerPrefs.HasKey("soundVol"))
        {
            _soundVolumeScale = PlayerPrefs.GetFloat("soundVol");
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        musicAudioSource = GetComponent<AudioSource>();
    }

    public static SoundManager instance
    {
        get
        {
            return _instance;
        }
    }

    public AudioClip randomExplode
    {
        get
        {
            if(explodeSounds == null)
            {
                explodeSounds = new AudioClip[]{explode1, explode2, explode3, explode4, explode5};
            }
            // Random.Range with ints excludes the upper bound, so one of the five clips is picked,
            // indexes 0 to 4.
            return explodeSounds[UnityEngine.Random.Range(0, explodeSounds.Length)];
        }
    }

    void Start()
    {
        // Skips the fade when the start music is already on the source.
        if (musicAudioSource.clip == null || musicAudioSource.clip.name != startMusicName)
        {
            playMusic(startMusicName);
        }
    }

    public float musicVolumeScale
    {
        get
        {
            return _musicVolumeScale;
        }
        set
        {
            _musicVolumeScale = value;
            PlayerPrefs.SetFloat("musicVol", value);

            // The value is only applied while a clip is loaded; with no clip the next fade-in
            // uses it.
            if (musicAudioSource != null && musicAudioSource.clip != null)
            {
                musicAudioSource.volume = _musicVolumeScale;
                // Zero pauses instead of stopping, so raising the volume resumes from the same
                // position.
                if (_musicVolumeScale == 0)
                {
                    musicAudioSource.Pause();
                }
                else if (!musicAudioSource.isPlaying)
                {
                    musicAudioSource.Play();
                }
            }
        }
    }

    public static void playMusic(string clipName)
    {
        if (instance != null)
        {
            instance.playTheMusic(clipName);
        }
    }

    protected void playTheMusic(string clipName)
    {
        // Loads from a sound folder under Resources; a missing clip leaves _musicClip null, so the
        // fade only silences the current music.
        _musicClip = Resources.Load<AudioClip>("sound/" + clipName);
        if (_cor != null)
        {
            StopCoroutine(_cor);
        }
        _cor = StartCoroutine(crossFadeMusic());
    }

    IEnumerator crossFadeMusic()
    {
        if (musicAudioSource == null)
        {
            yield break;
        }

        // Each fade runs steps 0 to 20, that is 21 waits of 0.03 s or about 0.63 s of scaled game
        // time, and ends exactly at its target volume.
        int fadeFrame = 20;

        if (musicAudioSource.clip != null)
        {
            //fade out
            int step = 0;
            float volume = musicAudioSource.volume;
            while (step <= fadeFrame)
            {
                musicAudioSource.volume = Mathf.Lerp(volume, 0, step * 1f / fadeFrame);
                yield return new WaitForSeconds(0.03f);
                step++;
            }

            // With the clip cleared, a fade started again later skips the fade-out.
            musicAudioSource.clip = null;
        }


        if (_musicClip != null)
        {
            musicAudioSource.clip = _musicClip;
            musicAudioSource.loop = true;

            //fade in
            musicAudioSource.Pause();

            // At zero volume the clip stays loaded but silent; the musicVolumeScale setter starts
            // it once the value rises.
            if (musicVolumeScale > 0)
            {
                musicAudioSource.Play();
            }

            int step = 0;
            while (step <= fadeFrame)
            {
                // The target is read on every step, so a volume change made during the fade is
                // followed.
                musicAudioSource.volume = Mathf.Lerp(0, musicVolumeScale, step * 1f / fadeFrame);
                yield return new WaitForSeconds(0.03f);
                step++;
            }

        }
    }

    public float soundVolumeScale
    {
        get
        {
            return _soundVolumeScale;
        }
        set
        {
            _soundVolumeScale = value;
            PlayerPrefs.SetFloat("soundVol", value);
        }
    }

    public static void playSound(AudioClip clip, float delay = 0, float volScale = 1f, float pitch = 1f)
    {
        if (instance != null)
        {
            instance.playTheSound(clip, delay, volScale, 1, false);
        }
    }

    public static void playSoundNoLimit(AudioClip clip)
    {
        if (instance != null)
        {
            instance.playTheSound(clip, 0, 1, 1, true);
        }
    }

    protected void playTheSound(AudioClip clip, float delay = 0, float volScale = 1f, float pitch = 1f, bool noLimit = false)
    {
        if (soundVolumeScale <= 0)
        {
            return;
        }

        if (clip == null)
        {
            return;
        }

        // Ordinary requests are dropped once 16 effects are playing; noLimit requests still start.
        if (playingSoundList.Count > 15 && !noLimit)
        {
            return;
        }

        StartCoroutine(playOneShotSound(clip, delay, volScale, pitch));
    }

    IEnumerator playOneShotSound(AudioClip clip, float delay = 0, float volScale = 1f, float pitch = 1f)
    {
        AudioSource source = getAudioSource();
        if (source == null)
        {
            yield break;
        }

        source.clip = clip;
        // Final volume is the global effect scale times the per-call scale, e.g. 0.5 × 0.8 = 0.4.
        source.volume = soundVolumeScale * volScale;
        source.loop = false;
        source.pitch = pitch;
        source.PlayDelayed(delay);

        playingSoundList.Add(source);

        yield return null;

        // Waits the clip length plus the delay before the source goes back to the pool;
        // WaitForSeconds counts scaled time.
        yield return new WaitForSeconds(clip.length + delay);

        recycleAudioSource(source);
    }

    void recycleAudioSource(AudioSource a)
    {
        // Disabling the source and clearing its clip stops any remaining output; the Contains
        // checks keep each source in at most one entry per list.
        a.enabled = false;
        a.clip = null;
        if (playingSoundList.Contains(a))
        {
            playingSoundList.Remove(a);
        }
        if (!idleSoundList.Contains(a))
        {
            idleSoundList.Add(a);
        }
    }

    AudioSource getAudioSource()
    {
        if (idleSoundList.Count == 0)
        {
            // An empty pool grows by adding a new AudioSource component to this object; sources
            // are taken from the end of the list.
            idleSoundList.Add(gameObject.AddComponent<AudioSource>());
        }
        int i = idleSoundList.Count;
        AudioSource a = idleSoundList[i - 1];
        idleSoundList.RemoveAt(i - 1);
        a.enabled = true;
        return a;
    }

    void OnLevelWasLoaded(int level)
    {
        if (musicAudioSource == null)
        {
            musicAudioSource = GetComponent<AudioSource>();
        }
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "StartScene")
        {
            // Entering StartScene restores the start music unless it is already loaded.
            if (musicAudioSource.clip == null || musicAudioSource.clip.name != startMusicName)
            {
                playMusic(startMusicName);
            }
        }
        else if (musicAudioSource.clip != null && musicAudioSource.clip.name == startMusicName)
        {

        }
    }

    //暂停与恢复
    void OnApplicationPause(bool paused)
    {
        // On pause the fade stops and the clip is dropped; on resume a fresh fade plays _musicClip
        // from silence, since no clip is left to fade out.
        if (paused)
        {
            if (_cor != null)
            {
                StopCoroutine(_cor);
            }
            if (musicAudioSource != null)
            {
                musicAudioSource.clip = null;
            }
        }
        else
        {
            _cor = StartCoroutine(crossFadeMusic());
        }
    }
}
