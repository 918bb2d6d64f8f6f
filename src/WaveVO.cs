/*
 * Plain data for one wave: three integer lists plus id, interval and a shield flag, all starting
 * empty, zero or false.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveVO {
  public List<int> unitsID = new List<int>();
  public List<int> unitsNum = new List<int>();
  public List<int> unitsLevel = new List<int>();

  public int id = 0;

  public int interval = 0;
  public bool hasShield = false;
}
