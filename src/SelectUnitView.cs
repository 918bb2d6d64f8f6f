/*
 * Popup listing every unit config with canBuild set. It subscribes to the session's money and lose
 * events in Start, destroys itself on a loss, and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class SelectUnitView : MonoBehaviour
{
    public Node selectedNode;
    private SimpleVList unitList;

    public static SelectUnitView create()
    {
        GameObject rs = Resources.Load<GameObject>("ui/SelectUnitView");
        GameObject gb=GameObject.Instantiate<GameObject>(rs);
        return gb.GetComponent<SelectUnitView>();
    }

    void Start()
    {
        this.unitList = this.transform.Find("Panel/unitList").GetComponent<SimpleVList>();
        this.initUnits();

        GameSession.instance.onMomeyChange += onMoneyChange;
        this.onMoneyChange();

        GameSession.instance.onLose += onLose;
    }

    private void initUnits()
    {
        this.unitList.dataProvider = DataProviderUtil.getDataProvier(UnitConfProxy.instance.getUnitList().
            FindAll(p => p.canBuild));
    }

    private void onMoneyChange()
    {

    }

    void OnDestroy()
    {
        // The handlers are removed only while the session instance still exists.
        if(GameSession.instance!=null)
        {
            GameSession.instance.onMomeyChange-= onMoneyChange;
            GameSession.instance.onLose -= onLose;
        }
    }

    private void onLose()
    {
        Destroy(this.gameObject);
    }
}
