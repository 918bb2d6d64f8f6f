/*
 * Spawns five friendly "Coper" units on map row 0, centred on the middle column. Each one has its
 * AI replaced with a move-to-position AI aimed at the given node, and it gets
 * AirObjectLeaveWhenTimeoutBuff so it flies off after that buff's timeout.
 */
using UnityEngine;

/// <summary>
/// Send units to the specified position
/// </summary>
class SendUnitsForSkillCommand
{
    public SendUnitsForSkillCommand()
    {
    }

    public void excute(Node node)
    {
        int count = 5;
        for (int i = 0; i < count; i++) {
            // For example, a width of 11 gives midX 5, so the units spawn at columns 3 to 7.
            int midX = (int)(Pathfinder2D.Instance.Map.GetLength(0) / 2f);
            GameObject ins = new AddUnitCommand().excute("Coper", 
                TeamEnum.FRIEND,
                Pathfinder2D.Instance.Map[midX+i-2, 0],
                false
                );
            //remove AI
            Object.Destroy(ins.GetComponent<AAI>());
            //that will let the copter move
            var ai = ins.AddComponent<AirObjectMoveToTargetPosAI>();
            ai.targetPos = node.pos;
            ai.stopWhenMeetEnemey = false;
            // The leave buff later swaps the move AI for its own exit AI.
            ins.AddComponent<AirObjectLeaveWhenTimeoutBuff>();
        }
    }
}
