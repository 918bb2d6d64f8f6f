/*
 * Hint text built from the "ui/GameHint" prefab. create stores the text and Start copies it into
 * Panel/Text. Update destroys the hint on the next left mouse press or release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameHint : MonoBehaviour
{
    public string desc;
    public GameHint()
    {

    }

    public static GameHint create(string desc)
    {
        GameObject obj = Resources.Load<GameObject>("ui/GameHint");
        GameObject hint = UnityEngine.Object.Instantiate(obj);
        hint.GetComponent<GameHint>().desc = desc;
        return hint.GetComponent<GameHint>();
    }

    private void Update()
    {
        // Polled every frame; for a press that began before the hint existed, the release still
        // closes it.
        if (Input.GetMouseButtonUp(0))
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
        else if (Input.GetMouseButtonDown(0))
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    void Start()
    {
        transform.Find("Panel/Text").GetComponent<Text>().text = desc;
    }
}
