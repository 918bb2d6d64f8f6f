/*
 * Opens a list of every unit config in a SimpleVList, ordered by team and then by id; close
 * destroys the view.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitInfoView : MonoBehaviour
{
    public static UnitInfoView create(){
        GameObject prefab = Resources.Load<GameObject>("ui/UnitInfoView");
        GameObject o = GameObject.Instantiate<GameObject>(prefab);
        return o.GetComponent<UnitInfoView>();
    }

	// Use this for initialization
	void Start ()
    {
        List<UnitVO> res = new List<UnitVO>();
        UnitConfProxy.instance.getUnitList().ForEach(p => {
            res.Add(p);
        });
        res.Sort((p1, p2) => {
            // The sort key is team × 100 + id, so team 1 id 5 gives 105 and sorts before team 2 id
            // 3 at 203. Sorting the separate res list leaves the proxy's list order untouched.
            int a = p1.team * 100;
            int b = p2.team * 100;
            a += p1.id;
            b += p2.id;
            if (a < b)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        });
        transform.Find("Panel/list").GetComponent<SimpleVList>().dataProvider = DataProviderUtil.getDataProvier(res);
    }

    public void close(){
        GameObject.Destroy(gameObject);
    }
}
