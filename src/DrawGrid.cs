/*
 * Copies the tile size and node map from Pathfinder2D once, after Start has yielded a single
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class DrawGrid : MonoBehaviour {
  public Node[,] Map;
  public float tileSize = 1f;
	// Use this for initialization
  IEnumerator Start() {
    yield return null;

    tileSize = Pathfinder2D.Instance.Tilesize;

    Map = Pathfinder2D.Instance.Map;

  }
}
