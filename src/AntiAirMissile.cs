/*
 * Builds a missile path of Bezier samples bent to one side, the side alternating with the parity
 * of dex.
 */
using UnityEngine;

public class AntiAirMissile : BulletWithCurve
{
    protected override void makePath(Vector3 dir, float dis)
    {
        posArr.Clear();

        Vector3 pos = new Vector3();
        float side = 1;
        if (dex % 2 == 0)
        {
            side = -1;
        }
        float angle = Mathf.Atan2(dir.y, dir.x);
        // Turns the heading by 0.2 to 1 quarter turn, so the size of the bend is random while its
        // side stays fixed.
        angle -= (Mathf.PI / 2) * Random.Range(0.2f, 1f) * side;
        pos.x = dis * 0.5f * Mathf.Cos(angle) + dis / 4;
        pos.y = dis * 0.5f * Mathf.Sin(angle) + dis / 4;
        Bezier be = new Bezier(ownerPos, pos, Vector3.zero, targetPos);

        int totalCount = 12;
        for (int i = 0; i < totalCount; i++)
        {
            posArr.Add(be.GetPointAtTime(i * 1f / totalCount));
        }

        // Samples stop at t=11/12, and endPos closes the path.
        posArr.Add(endPos);
    }
}
