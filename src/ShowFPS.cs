/*
 * Draws the frame rate and the managed heap size in megabytes in the top-left corner. The rate is
 * averaged over windows of at least f_UpdateInterval real seconds.
 */
using UnityEngine;
public class ShowFPS : MonoBehaviour
{

    public float f_UpdateInterval = 0.5F;
    float f_LastInterval;
    int i_Frames = 0;
    float f_Fps;
    GUIStyle gs = new GUIStyle();

    private string fpsFormat = "f0";
    private string memoryFormat = "f1";

    // Use this for initialization
    void Start()
    {
        f_LastInterval = Time.realtimeSinceStartup;
        i_Frames = 0;
        gs.fontSize = 36;
    }

    void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 200, 200), f_Fps.ToString(fpsFormat), gs);
        GUI.Label(new Rect(10, 38, 200, 200), (System.GC.GetTotalMemory(false) / 1024f / 1024f).ToString(memoryFormat), gs);
    }

    void Update()
    {
        ++i_Frames;

        if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
        {
            // Example: 31 frames over 0.52 s gives about 59.6, shown as 60 with "f0".
            f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
            i_Frames = 0;
            f_LastInterval = Time.realtimeSinceStartup;
        }
    }
}
