/*
 * Survives the scene switch so its coroutine can load BattleScene asynchronously, wait one frame
 * and then destroy itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingBattleView : MonoBehaviour
{
    IEnumerator Start()
    {
        DontDestroyOnLoad(this.gameObject);

        // Reset so the scaled WaitForSeconds can elapse.
        Time.timeScale = 1;
        yield return new WaitForSeconds(0.1f);
        yield return SceneManager.LoadSceneAsync("BattleScene");

        yield return null;
        Destroy(this.gameObject);
    }

}
