/*
 * Ties a static object to the pathfinding grid. initPos places it and marks its cells unwalkable
 * (and sight-blocking when blockSight is set), and OnDisable makes them walkable again and clears
 * sight blocking when canBlockSight is true. Ordinary objects take one cell; big buildings take a
 * 2×2 block whose bottom-left cell is found by shifting the position half a tile down-left.
 * Subclasses override occupancy, sight and movement members, and use the angle helpers for
 * turning.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ImmovableObject : MonoBehaviour {
	protected AAniControl aniControl;
	public bool isBigBuilding;
	protected Pathfinder2D pathFinder;
	public float rotate360Time = 3;
    public bool needRotate = true;//移动的时候是否需要朝向移动的方向
    protected List<Node> _occupiedNodes = new List<Node> ();
    private bool blockSight = false;

    protected virtual bool canBlockSight {
        get {
            return blockSight;
        }
    }
    protected virtual void OnEnable () {
		pathFinder = Pathfinder2D.Instance;
	}

    public virtual void Start(){
		if (pathFinder == null) {
			pathFinder = Pathfinder2D.Instance;
		}
		if (isBigBuilding) {
			blockSight = false;
		}
        aniControl = GetComponent<AAniControl>();
    }

    public virtual bool isMoving { get { return false; } }
    public virtual bool isMoveObject { get { return false;}}
    protected virtual void OnDisable ()
	{
		_occupiedNodes.ForEach (p => {
			pathFinder.SetNodesWalkable (p, true);
		});
		if (canBlockSight) {
			_occupiedNodes.ForEach (p => {
				pathFinder.SetNodesBlockSight (p, false);
			});
		}
		_occupiedNodes.Clear ();
	}

	public virtual void initPos (Vector3 pos)
	{
		if (pathFinder == null) {
			pathFinder = Pathfinder2D.Instance;
		}
		transform.position = pos;
		initOccupiedNodes ();
	}
	protected virtual void initOccupiedNodes ()
	{
		Vector3 pos = transform.position;
		if (isBigBuilding) {
			// For a building centred on a 2×2 block, the half-tile shift lands in the bottom-left
			// cell.
			pos.x -= Pathfinder2D.Instance.Tilesize / 2;
			pos.y -= Pathfinder2D.Instance.Tilesize / 2;
		}
		Node node = pathFinder.GetNodeByPos (pos);
		List<Node> arr = getSurroundNodes(node);
		for (int i =0;i<arr.Count;i++) {
			Node t_node = arr [i];
			// In the editor, an unwalkable cell not already owned is skipped with a warning;
			// elsewhere the walkable check below skips it silently, so only walkable cells are
			// ever claimed.
			if (Application.isEditor && !t_node.walkable && _occupiedNodes.IndexOf(t_node)==-1) {
				Debug.LogWarning ("node is unwalkable when init big building "); 
				continue;
			}
			if (t_node.walkable) {
				if (_occupiedNodes.IndexOf (t_node) == -1) {
					_occupiedNodes.Add (t_node);
				}
				pathFinder.SetNodesWalkable (t_node, false);
				if (blockSight) {
					pathFinder.SetNodesBlockSight (t_node, blockSight);
				}
			}
		}
		
	}

	protected virtual List<Node> getSurroundNodes (Node node)
	{//获取以当前位置为左下角的格子
		if (!isBigBuilding) {
			List<Node> thisArr = new List<Node> ();
			thisArr.Add (node);
			return thisArr;
        }
        List<Node> arr = new List<Node>();
        int y = node.y;
        int x = node.x;
        Node[,] map = pathFinder.Map;
        arr.Add(node);
        // Neighbours past the map's right or top edge are dropped, so edge buildings can claim
        // fewer than four cells.
        if (x + 1 < map.GetLength(0)) {
            arr.Add(map[x + 1, y]);
        }
        if (y + 1 < map.GetLength(1)) {
            arr.Add(map[x, y + 1]);
        }
        if (x + 1 < map.GetLength(0) && y + 1 < map.GetLength(1)) {
            arr.Add(map[x + 1, y + 1]);
        }
        return arr;
	}

	public virtual List<Node> occupiedNodes {
		get { return _occupiedNodes; }
    }

    //获取旋转的角度
    protected Vector3 get2DDirection(Vector3 startPos, Vector3 endPos) {
        Vector3 dir = endPos - startPos;
        //方向
        float angle = Mathf.Atan2(dir.y, dir.x);
        // Converts radians to degrees and maps negatives into 0–360: a heading of (0, -1) gives
        // -90°, stored as 270.
        float angleZ = angle * 57.29578f;
        if (angleZ < 0) {
            angleZ += 360;
        }
        return new Vector3(0, 0, angleZ);
    }

    protected float getDeltaAngle(Vector3 startDir, Vector3 endDir) {
        float deltaAngle = endDir.z - startDir.z;
        if (deltaAngle < 0) {
            deltaAngle *= -1;
        }

        // Folds to the shorter way round: from 350° to 10° the raw 340 becomes 20.
        if (deltaAngle > 180) {
            deltaAngle = 360 - deltaAngle;
        }
        return deltaAngle;
    }
}
