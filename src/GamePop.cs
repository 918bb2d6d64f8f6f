/*
 * Popup text built from the "ui/GamePop" prefab. create stores the text and Start shows it in
 * Panel/Text. Nothing in this class removes the popup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//弹出文案
public class GamePop : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently started popup.
    /// </summary>
    private static GamePop instance;
    public string desc;

    public GamePop()
    {

    }

    public static GamePop create(string desc)
    {
        GameObject obj = Resources.Load<GameObject>("ui/GamePop");
        GameObject pop = UnityEngine.Object.Instantiate(obj);
        pop.GetComponent<GamePop>().desc = desc;
        return pop.GetComponent<GamePop>();
    }

    void Start()
    {
        instance = this;
        transform.Find("Panel/Text").GetComponent<Text>().text = desc;
    }
}
