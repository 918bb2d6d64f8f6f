/*
 * Keeps one UI camera as a singleton and tells whether the mouse is over UI by raycasting through
 * the current EventSystem.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UICamera : MonoBehaviour
{
    public static UICamera instance;
    public Camera camera;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        camera = GetComponent<Camera>();
    }

    public bool isHitUI
    {
        get
        {
            // Without an EventSystem nothing can be hit, so the answer is false.
            if (EventSystem.current == null)
            {
                return false;
            }
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition;

            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, results);
            foreach (RaycastResult result in results)
            {
                GameObject obj = result.gameObject;
                // Only hits on the UI layer count; hits on any other layer are ignored.
                if(obj.layer == LayerMask.NameToLayer("UI"))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
