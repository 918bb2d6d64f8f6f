/*
 * Sets the Text to the localized string for key once, in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Label : MonoBehaviour
{
    public string key;

    public Label()
    {
    }

    void Awake()
    {
        GetComponent<Text>().text = LM.getText(key);
    }
}
