// Stand-in for the 2D grid A* pathfinding asset: Node, one tile of Pathfinder2D's map.
using UnityEngine;

public class Node
{
	public int x, y;
	public float xCoord, yCoord, zCoord;
	public bool walkable = true;
	public bool haveAirUnit;
	public bool blockSight;

	public Node(int x, int y, float xCoord, float yCoord, float zCoord)
	{
		this.x = x; this.y = y;
		this.xCoord = xCoord; this.yCoord = yCoord; this.zCoord = zCoord;
	}

	public Vector3 pos { get { return new Vector3(xCoord, yCoord, zCoord); } }
}
