/*
 * Attack behaviour for a flying unit. On start it stops the current movement, picks a grid node
 * from which the weapon can reach its target, registers that node with the air object and tweens
 * the unit there. The node search looks at the 3x3 block around a node. It prefers a node with no
 * air unit that lies within 99% of weapon range, and otherwise steps toward the target and tries
 * again. When the base class reports the target gone and the weapon back, this component swaps
 * itself for an alert behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

class AirObjectAttackAI : AttackAI
{
    Pathfinder2D pathFinder;
    AirObject airObject;
    Tween _moveTween;
    protected override void Start()
    {
        base.Start();

        pathFinder = Pathfinder2D.Instance;

        airObject = GetComponent<AirObject>();

        airObject.stopMoveNow();

        moveToAttackPos();
    }

    protected override void onTargetGoneAndWeaponBack()
    {
        gameObject.AddComponent<AirObjectAlertAI>();

        Destroy(this);
    }

    void moveToAttackPos()
    {
        if (weapon.targetInRange == null)
            return;

        // The search starts from the node under the unit, and the loop counter is reset so each
        // move gets a fresh recursion budget.
        var myNode = pathFinder.GetNodeByPos(transform.position);

        loop = 0;

        var node = getAEnableNode(myNode);

        // A null node makes the unit give up attacking and fall back to the alert behaviour
        // straight away.
        if (node == null)
        {
            onTargetGoneAndWeaponBack();
            return;
        }

        Vector3 pos = node.pos;

        float dis = Vector3.Distance(pos, transform.position);

        // Duration grows with distance. For example, a distance of 2 at speed 1 gives 8 seconds.
        float time = dis / airObject.speed * 4f;
        // A zero distance would give a zero duration, so a small positive time is used instead.
        if (time <= 0f)
            time = 0.03f;

        airObject.updateOccupyNodes(node);

        _moveTween = transform.DOMove(pos, time).SetEase(Ease.InOutQuad);
    }

    int loop;
    /// <summary>
    /// At most two neighbourhood searches run. The first call sets loop to 1, the recursive call
    /// sets it to 2, and a third call returns its node unchecked.
    /// </summary>
    Node getAEnableNode(Node node)
    {
        loop++;
        if (loop >= 3)
            return node;


        Vector3 targetPos = weapon.targetInRange.transform.position;

        // Distances are compared squared. For example, a range of 5 gives 25 × 0.99 = 24.75, which
        // keeps the chosen spot slightly inside the true range.
        float sqrRange = weapon.realRange * weapon.realRange * 0.99f;

        // The current node is kept only if it is already among the air object's occupied nodes and
        // in range.
        var index = airObject.occupiedNodes.IndexOf(node);
        if (index != -1)
        {
            float nearestDis = weapon.getNearestSqrDis(weapon.targetInRange, node.pos);
            if (nearestDis <= sqrRange)
            {
                return node;
            }
        }

        var surrounds = getSurroundNodes(node);
        var surroundCanAttacks = surrounds.FindAll((p) =>
            {
                if (!p.haveAirUnit)
                {
                    float nearestDis = weapon.getNearestSqrDis(weapon.targetInRange, p.pos);
                    if (nearestDis <= sqrRange)
                        return true;
                }

                return false;
            });

        if (surroundCanAttacks.Count == 0)
        {
            // With no free node in range, the fallback ignores haveAirUnit and takes whichever
            // node, the centre one included, is nearest the target.
            surrounds.Sort((p1, p2) =>
                {
                    var dis1 = (p1.pos - targetPos).sqrMagnitude;
                    var dis2 = (p2.pos - targetPos).sqrMagnitude;
                    if (dis1 < dis2)
                        return -1;
                    if (dis1 > dis2)
                        return 1;

                    return 0;
                });

            return getAEnableNode(surrounds[0]);
        }
        else
        {
            return surroundCanAttacks[0];
        }
    }

    /// <summary>
    /// The result includes the centre node. Edge cells are clipped, so a corner node yields 4 nodes
    /// instead of 9.
    /// </summary>
    List<Node> getSurroundNodes(Node node)
    {
        List<Node> nodes = new List<Node>();

        int y = node.y;
        int x = node.x;

        // Map is indexed [x, y], so dimension 0 bounds x and dimension 1 bounds y.
        Node[, ] map = pathFinder.Map;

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

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_moveTween != null)
            _moveTween.Kill();
        _moveTween = null;
    }
}
