/*
 * Takes a unit out of play: it strips the unit's AI and buff components, updates the session
 * score, unregisters the unit and returns it to the object pool.
 */
using UnityEngine;

internal class RemoveUnitCommand
{
    public RemoveUnitCommand()
    {
    }

    public void excute(GameObject obj, bool destroyByOtherUnit = true)
    {
        // Removing these before pooling means a reused instance comes back without its old AI and
        // buffs.
        AAI[] aAIArr = obj.GetComponents<AAI>();
        for (int i = 0; i < aAIArr.Length; i++)
            MonoBehaviour.Destroy(aAIArr[i]);

        ABuff[] aBuffArr = obj.GetComponents<ABuff>();
        for (int i = 0; i < aBuffArr.Length; i++)
            MonoBehaviour.Destroy(aBuffArr[i]);

        var aUnit = obj.GetComponent<AUnit>();

        if (aUnit.team == TeamEnum.ENEMEY)
        {
            if (destroyByOtherUnit)
            {
                GameSession.instance.killEnemey++;
                // The unit config lookup by prefab name works because the pool names each instance
                // after its prefab.
                int award = UnitConfProxy.instance.getUnitVOByPrefabName(obj.name).award;
                GameSession.instance.money += award;
            }
        }
        else
        {
            if (!obj.GetComponent<ImmovableObject>().isMoveObject)
            {
                if (destroyByOtherUnit)
                    GameSession.instance.loseUnits++;
            }
        }

        UnitManager.instance.unregisterUnit(obj);
        ObjectPool.instance.recycleObject(obj);
    }
}
