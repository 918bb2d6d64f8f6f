/*
 * Counts seconds of active play in passedTime, adding one per second only while the session has
 * started, is not lost and the app is not paused.
 */
using UnityEngine;
using System.Collections;

public class TimeTicker : MonoBehaviour
{
    public static TimeTicker instance;
    public float passedTime;

    bool _paused = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(tick());
    }

    void OnApplicationPause(bool paused)
    {
        _paused = paused;
    }

    IEnumerator tick()
    {
        while (true)
        {
            if (Time.timeScale != 0 && GameSession.instance.isStart && !GameSession.instance.isLose && !_paused)
            {
                passedTime += 1;
            }
            // The wait runs in scaled time, so ticks follow game speed.
            yield return new WaitForSeconds(1);
        }
    }
}
