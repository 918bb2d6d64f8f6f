/*
 * Component with a constructor and an empty Start; it adds no behavior to its GameObject.
 */
using UnityEngine;

public class DragableUI : MonoBehaviour
{
    public DragableUI()
    { }

    void Start()
    {
    }
}
