/*
 * For 100 seconds, the death of the unit spawns a friendly "Player" unit on the first walkable
 * node among the unit's own node and its 3x3 neighbourhood. The buff then runs the base kill
 * teardown.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenerateDummyBuff:ABuff
{
    protected override void Start()
    {
        duration = 100;
        base.Start();
        GetComponent<AUnit>().onAfterKillHandler += onAfterKill;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (GetComponent<AUnit>() != null) {
            GetComponent<AUnit>().onAfterKillHandler -= onAfterKill;
        }
    }

    void onAfterKill()
    {
        Node unitNode = Pathfinder2D.Instance.GetNodeByPos(transform.position);
        List<Node> nodes = getSurroundNodes(unitNode);
        // The unit's own node is put first so it is preferred. It also appears again inside the
        // 3x3 list.
        nodes.Insert(0, unitNode);
        foreach (Node node in nodes) {
            // If no node is walkable, nothing is spawned, but the teardown still runs.
            if (node.walkable) {
                new AddUnitCommand().excute("Player", TeamEnum.FRIEND, node, true);
                break;
            }
        }
        base.onKill();
    }

    protected virtual List<Node> getSurroundNodes(Node node)
    {
        List<Node> nodes = new List<Node>();
        int startY = node.y;
        int startX = node.x;
        Node[,] map = Pathfinder2D.Instance.Map;
        for (int y = startY - 1; y < startY + 2; y ++) {
            for (int x = startX - 1; x <startX + 2; x ++) {
                // The map is indexed [x,y], with GetLength(0) as the width. Neighbours outside the
                // map are skipped.
                if (y > -1 && y < map.GetLength(1) && x>-1 && x<map.GetLength(0)) {
                    nodes.Add(map[x, y]);
                }
            }
        }
        return nodes;
    }
}
