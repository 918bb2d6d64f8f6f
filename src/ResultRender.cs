/*
 * Fills a list row's name and value labels from two strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultRender : ARender
{
    public void setData(string name, string value)
    {
        this.transform.Find("nameTxt").GetComponent<Text>().text = name;
        this.transform.Find("valueTxt").GetComponent<Text>().text = value;
    }
}
