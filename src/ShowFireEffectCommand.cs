/*
 * Takes the named pooled object, places and rotates it, then activates it.
 */
using UnityEngine;
public class ShowFireEffectCommand
{
    public void excute(string name, Vector3 pos, Quaternion q)
    {
        GameObject go = ObjectPool.instance.getObject(name);
        go.transform.position = pos;
        go.transform.rotation = q;
        go.SetActive(true);
    }
}
