// Stand-in for the 2D grid A* pathfinding asset: Pathfinder2D, the map of Nodes and a queued A* search (no physics: all tiles start walkable).
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pathfinder2D : MonoBehaviour
{
	public static Pathfinder2D Instance;

	public float Tilesize;
	public Vector2 MapStartPosition;
	public Vector2 MapEndPosition;
	public float z = 0f;
	public int maxSearchesPerFrame = 5;

	public Node[,] Map;

	private Queue<KeyValuePair<Vector3[], Action<List<Vector3>>>> _queue = new Queue<KeyValuePair<Vector3[], Action<List<Vector3>>>>();
	public bool isFindingPath { get; private set; }
	public int queueNum { get { return _queue.Count; } }

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Tile (i, j) covers [start + i*Tilesize, start + (i+1)*Tilesize) on each axis; its node sits at the tile centre.</summary>
	void Start()
	{
		int w = Mathf.FloorToInt((MapEndPosition.x - MapStartPosition.x) / Tilesize + 0.001f);
		int h = Mathf.FloorToInt((MapEndPosition.y - MapStartPosition.y) / Tilesize + 0.001f);
		Map = new Node[w, h];
		for (int i = 0; i < w; i++)
			for (int j = 0; j < h; j++)
				Map[i, j] = new Node(i, j, MapStartPosition.x + (i + 0.5f) * Tilesize, MapStartPosition.y + (j + 0.5f) * Tilesize, z);
	}

	/// <summary>The map's own node of the tile under pos (x, y only); null off the map.</summary>
	public Node GetNodeByPos(Vector3 pos)
	{
		int i = Mathf.FloorToInt((pos.x - MapStartPosition.x) / Tilesize);
		int j = Mathf.FloorToInt((pos.y - MapStartPosition.y) / Tilesize);
		return i < 0 || j < 0 || i >= Map.GetLength(0) || j >= Map.GetLength(1) ? null : Map[i, j];
	}

	public void SetNodesWalkable(Node node, bool value) { node.walkable = value; }
	public void SetNodesHaveAirUnit(Node node, bool value) { node.haveAirUnit = value; }
	public void SetNodesBlockSight(Node node, bool value) { node.blockSight = value; }

	/// <summary>Queues a search; the callback gets its answer in a later Update.</summary>
	public void InsertInQueue(Vector3 startPos, Vector3 endPos, Action<List<Vector3>> listMethod)
	{
		_queue.Enqueue(new KeyValuePair<Vector3[], Action<List<Vector3>>>(new Vector3[] { startPos, endPos }, listMethod));
	}

	void Update()
	{
		// Requests queued by the callbacks below wait for the next frame.
		isFindingPath = true;
		for (int n = Math.Min(maxSearchesPerFrame, _queue.Count); n > 0; n--)
		{
			var request = _queue.Dequeue();
			request.Value(findPath(request.Key[0], request.Key[1]));
		}
		isFindingPath = false;
	}

	/// <summary>The walkable nodes on the square ring at distance r around (x, y).</summary>
	public List<Node> EndNodeNeighbourCheck(int x, int y, int r)
	{
		List<Node> res = new List<Node>();
		for (int j = y - r; j <= y + r; j++)
			for (int i = x - r; i <= x + r; i++)
				if ((i == x - r || i == x + r || j == y - r || j == y + r) && i >= 0 && j >= 0
					&& i < Map.GetLength(0) && j < Map.GetLength(1) && Map[i, j].walkable)
					res.Add(Map[i, j]);
		return res;
	}

	Node clamped(Vector3 pos)
	{
		int i = Mathf.Clamp(Mathf.FloorToInt((pos.x - MapStartPosition.x) / Tilesize), 0, Map.GetLength(0) - 1);
		int j = Mathf.Clamp(Mathf.FloorToInt((pos.y - MapStartPosition.y) / Tilesize), 0, Map.GetLength(1) - 1);
		return Map[i, j];
	}

	static int manhattan(Node a, Node b) { return 10 * (Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y)); }

	/// <summary>
	/// A* over walkable nodes, 8 neighbours (a diagonal step only when both side tiles are walkable).
	/// The start tile is left regardless of its own flag (a unit holds its tile). A blocked end tile
	/// is replaced by the walkable node nearest to it on the nearest ring holding any, so the path may
	/// end short. The path is the node positions after the start, ending at the end node (just the end
	/// when start and end are one tile); empty when there is no path.
	/// </summary>
	List<Vector3> findPath(Vector3 startPos, Vector3 endPos)
	{
		List<Vector3> path = new List<Vector3>();
		Node start = clamped(startPos), end = clamped(endPos);
		if (!end.walkable && end != start)
		{
			Node target = end;
			end = null;
			for (int r = 1; end == null && r <= (int)(10 / Tilesize); r++)
				foreach (Node node in EndNodeNeighbourCheck(target.x, target.y, r))
					if (end == null || manhattan(target, node) * 1000 + manhattan(start, node) < manhattan(target, end) * 1000 + manhattan(start, end))
						end = node;
			if (end == null) return path;
		}
		int w = Map.GetLength(0), h = Map.GetLength(1);
		int[] g = new int[w * h];
		Node[] parent = new Node[w * h];
		bool[] closed = new bool[w * h];
		for (int k = 0; k < g.Length; k++) g[k] = int.MaxValue;
		PriorityQueue<Node, int> open = new PriorityQueue<Node, int>();
		g[start.x + start.y * w] = 0;
		open.Enqueue(start, 0);
		while (open.Count > 0)
		{
			Node cur = open.Dequeue();
			int c = cur.x + cur.y * w;
			if (closed[c]) continue;
			closed[c] = true;
			if (cur == end)
			{
				for (Node n = end; n != start; n = parent[n.x + n.y * w]) path.Add(n.pos);
				if (path.Count == 0) path.Add(end.pos);
				path.Reverse();
				return path;
			}
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
				{
					int i = cur.x + dx, j = cur.y + dy;
					if ((dx == 0 && dy == 0) || i < 0 || j < 0 || i >= w || j >= h || !Map[i, j].walkable) continue;
					if (dx != 0 && dy != 0 && (!Map[cur.x + dx, cur.y].walkable || !Map[cur.x, cur.y + dy].walkable)) continue;
					int k = i + j * w, cost = g[c] + (dx != 0 && dy != 0 ? 14 : 10);
					if (closed[k] || cost >= g[k]) continue;
					g[k] = cost;
					parent[k] = cur;
					int ax = Math.Abs(i - end.x), ay = Math.Abs(j - end.y);
					open.Enqueue(Map[i, j], cost + 10 * Math.Max(ax, ay) + 4 * Math.Min(ax, ay));
				}
		}
		return path;
	}
}
