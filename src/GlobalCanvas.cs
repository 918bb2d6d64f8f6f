/*
 * Keeps a static reference to the most recently awakened global canvas and clears it when that
 * canvas is destroyed. GlobalCanvasDelegate moves its views under this canvas.
 */
using UnityEngine;

// 全局画布
public class GlobalCanvas : MonoBehaviour
{
    public static GlobalCanvas instance = null;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
