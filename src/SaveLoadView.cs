/*
 * Lists save slots for saving or loading. Start builds one entry per slot key, replaces it with
 * stored data when the cookie is non-empty, orders the list and hands it to the SimpleVList. Save
 * mode shows three slots; load mode adds a fourth, WAVE_DATA0.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SaveLoadView : MonoBehaviour
{
    public static SaveLoadView create(bool forSave)
    {
        GameObject rs = Resources.Load<GameObject>("ui/SaveLoadView");
        GameObject gb = GameObject.Instantiate<GameObject>(rs);

        // Must be set before Start runs, since Start reads it to pick the slot count.
        gb.GetComponent<SaveLoadView>().forSave = forSave;
        return gb.GetComponent<SaveLoadView>();
    }

    public bool forSave = false;
    public int wave = 1;

    void Start()
    {
        List<UserWaveData> list = new List<UserWaveData>()
        {
         new UserWaveData("WAVE_DATA1"),
         new UserWaveData("WAVE_DATA2"),
         new UserWaveData("WAVE_DATA3")
         };

        if (!String.IsNullOrEmpty(Cookie.retrive("WAVE_DATA1")))
            list[0] = UserWaveDataUtil.getSavedWaveData("WAVE_DATA1");
        if (!String.IsNullOrEmpty(Cookie.retrive("WAVE_DATA2")))
            list[1] = UserWaveDataUtil.getSavedWaveData("WAVE_DATA2");
        if (!String.IsNullOrEmpty(Cookie.retrive("WAVE_DATA3")))
            list[2] = UserWaveDataUtil.getSavedWaveData("WAVE_DATA3");

        if (!forSave)
        {
            list.Add(new UserWaveData("WAVE_DATA0"));
            if (!String.IsNullOrEmpty(Cookie.retrive("WAVE_DATA0")))
                list[3] = UserWaveDataUtil.getSavedWaveData("WAVE_DATA0");
        }
        // Slots with a session score 10, and the one with the larger secondsTime gets one more, so
        // filled slots come first and newest first. Example: filled slots at 200 and 500 seconds
        // score 10 against 11, putting 500 first; two empty slots with equal times return 0.
        list.Sort(delegate (UserWaveData p1, UserWaveData p2) {

            int score1 = 0;
            int score2 = 0;

            score1 = p1.session == null ? score1 : 10;
            score2 = p2.session == null ? score2 : 10;

            if (p1.secondsTime > p2.secondsTime)
                score1++;
            else if (p1.secondsTime < p2.secondsTime)
                score2++;

            if (score1 > score2)
                return -1;
            else if (score1 < score2)
                return 1;
            return 0;
        });
        this.transform.Find("Panel/list").GetComponent<SimpleVList>().dataProvider = DataProviderUtil.getDataProvier(list); 
    }

    public void close()
    {
        SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
        Destroy(this.gameObject);
    }
}
