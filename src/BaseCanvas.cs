/*
 * Gives the Canvas the UI camera as its world camera when a UICamera instance exists; otherwise
 * the Canvas keeps its current camera.
 */
using UnityEngine;

public class BaseCanvas : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (UICamera.instance != null)
        {
            GetComponent<Canvas>().worldCamera = UICamera.instance.camera;
        }
    }
}
