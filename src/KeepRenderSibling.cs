/*
 * Holds only the keepInFirst flag, which defaults to true; no behavior is defined here.
 */
using UnityEngine;

// 保持遮挡层级渲染
public class KeepRenderSibling : MonoBehaviour
{
    public bool keepInFirst = true;

    public KeepRenderSibling()
    {

    }
}
