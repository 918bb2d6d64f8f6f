/*
 * Sends the object toward the point clicked with the left mouse button, ignoring clicks outside
 * the pathfinder's map bounds. The click ray meets the z = 0 plane, and the hit point goes to
 * MoveAbleObject.findPath and to AirObject.moveTo, whichever of them the object has.
 */
using UnityEngine;

public class ClickToMove : MonoBehaviour
{
    private Vector3 endPos = Vector3.zero;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray _ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // This is the plane through the origin facing +z. A ray parallel to it misses, and the
            // click is ignored.
            Plane _plane = new Plane(Vector3.forward, Vector3.zero);
            
            float dist;
            bool isHit = _plane.Raycast(_ray, out dist);
            if (isHit)
            {
                // 点击目标的3维坐标,如果目标有高度参数，请用Raycast
                endPos = _ray.GetPoint(dist);
                // Points exactly on the map edge are accepted; only points strictly outside are
                // dropped.
                if (endPos.x < Pathfinder2D.Instance.MapStartPosition.x) {
                    return;
                }
                if (endPos.x > Pathfinder2D.Instance.MapEndPosition.x) {
                    return;
                }
                if (endPos.y < Pathfinder2D.Instance.MapStartPosition.y) {
                    return;
                }
                if (endPos.y > Pathfinder2D.Instance.MapEndPosition.y) {
                    return;
                }
                if (GetComponent<MoveAbleObject>() != null) {
                    GetComponent<MoveAbleObject>().findPath(endPos);
                }
                if (GetComponent<AirObject>() != null) {
                    GetComponent<AirObject>().moveTo(endPos);
                }
                return;
            }
        }
    }
}
