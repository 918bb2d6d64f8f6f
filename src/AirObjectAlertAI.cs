/*
 * Alert AI for an air unit. On Start it halts the unit and tweens it onto a nearby grid node that
 * holds no air unit, and it retries on arrival if that node has been taken. When the inherited
 * search finds an enemy, it adds AirObjectMoveToTargetPosAI aimed at the enemy's position and
 * removes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class AirObjectAlertAI : AAlertAI
{
    protected override void onFindObject(GameObject minDisObj)
    {
        base.onFindObject(minDisObj);
        AirObjectMoveToTargetPosAI ai = gameObject.AddComponent<AirObjectMoveToTargetPosAI>();
        ai.targetPos = minDisObj.transform.position;

        Destroy(this);
    }

    Tween _moveTween = null;
    AirObject airObject;
    int loop;
    Pathfinder2D pathFinder;

    protected override void Start()
    {
        base.Start();
        pathFinder = Pathfinder2D.Instance;

        airObject = GetComponent<AirObject>();

        airObject.stopMoveNow();

        moveToAEnablePos();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_moveTween != null)
        {
            _moveTween.Kill();
        }

        _moveTween = null;
    }

    void moveToAEnablePos()
    {
        if (_moveTween != null)
        {
            _moveTween.Kill();
        }

        Node curNode = pathFinder.GetNodeByPos(transform.position);

        // Resets the recursion budget that getAEnableNode spends, so each search gets at most two
        // levels.
        loop = 0;

        Node targetnode = getAEnableNode(curNode);

        // If no free node is found, the unit stays where it is.
        if (targetnode == null)
        {
            return;
        }
        Vector3 tarPos = targetnode.pos;

        float dis = Vector3.Distance(tarPos, transform.position);
        // The unit moves at half its speed; e.g. 3 units at speed 6 take 1 s.
        float time = dis / airObject.speed * 2;

        // A near-zero time means the unit already stands on the node, so it claims the node at
        // once instead of tweening.
        if (time > 0.0001f)
        {
            airObject.clearOccupyedNodes();

            _moveTween = transform.DOMove(tarPos, time).OnComplete(onMoveEnd).SetDelay(0.15f).SetEase(Ease.OutSine);
        }
        else
        {
            airObject.updateOccupyNodes(targetnode);
        }
    }

    void onMoveEnd()
    {
        Node curNode = pathFinder.GetNodeByPos(transform.position);
        // Another air unit may have taken the node during the flight; in that case a new free node
        // is sought.
        if (!curNode.haveAirUnit)
        {
            airObject.updateOccupyNodes(curNode);
        }
        else
        {
            moveToAEnablePos();
        }
    }

    Node getAEnableNode(Node node)
    {
        loop++;

        // The third call returns null, so the search recurses into at most one random neighbour.
        if (loop >= 3)
        {
            return null;
        }

        // A node this unit already occupies counts as free for it, so the unit stays.
        if (airObject.occupiedNodes.IndexOf(node) != -1)
        {
            return node;
        }

        List<Node> surroundNode = getSurroundNodes(node);


        List<Node> enableNodes = surroundNode.FindAll(delegate (Node p) {
            return !p.haveAirUnit;
        });

        if (enableNodes.Count == 0)
        {
            return getAEnableNode(surroundNode[Random.Range(0, surroundNode.Count)]);
        }
        else
        {
            return enableNodes[Random.Range(0, enableNodes.Count)];
        }
    }

    List<Node> getSurroundNodes(Node node)
    {
        List<Node> nodes = new List<Node>();

        int y = node.y;
        int x = node.x;

        Node[,] map = pathFinder.Map;

        // Collects the 3x3 block centred on the node, the node itself included, clipped at the map
        // edges (a corner yields 4 nodes). The map is indexed [x, y].
        for (int i = y - 1; i < y + 2; i++)
        {
            for (int j = x - 1; j < x + 2; j++)
            {
                if (i > -1 && i < map.GetLength(1) && j > -1 && j < map.GetLength(0))
                {
                    nodes.Add(map[j, i]);
                }
            }
        }

        return nodes;
    }
}
