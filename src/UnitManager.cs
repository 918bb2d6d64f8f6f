/*
 * Keeps a registry of unit objects as one full list and as lists per team, reached through a
 * lazily created singleton. registerUnit and unregisterUnit read the team from AUnit at call time,
 * so a unit must be removed under the same team it was added with. Team lists are created on first
 * request and returned by reference, so callers see later changes.
 */
using UnityEngine;
using System.Collections.Generic;


public class UnitManager : MonoBehaviour {

    private static UnitManager _instance;
    Dictionary<TeamEnum, List<GameObject>> dic = new Dictionary<TeamEnum, List<GameObject>>();
    List<GameObject> _unitsList = new List<GameObject>();

    void Start () {
    }

    void Awake() {
        // A second manager destroys its own GameObject and keeps the first one as the instance.
        if (_instance != null) {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    public static UnitManager instance {
        get {
            if (_instance == null) {
                // AddComponent runs Awake right away, which sets _instance before it is returned.
                new GameObject("UnitManager").AddComponent<UnitManager>();
            }
            return _instance;
        }
    }

    public List<GameObject> getUnitsByTeam(TeamEnum team){
        if (!dic.ContainsKey(team)) {
            dic[team] = new List<GameObject>();
        }
        return dic[team];
    }

    public List<GameObject> getEnemeyUnits(TeamEnum myTeam){
        // Any team other than FRIEND, including ENEMEY, gets the FRIEND list as its enemies.
        var target = TeamEnum.FRIEND;
        if (myTeam == TeamEnum.FRIEND) {
            target = TeamEnum.ENEMEY;
        }
        return getUnitsByTeam(target);
    }

    public List<GameObject> getAllUnits(){
        return _unitsList;
    }

    public GameObject registerUnit(GameObject obj) {
        var com = obj.GetComponent<AUnit>();
        if (!dic.ContainsKey(com.team)) {
            dic[com.team] = new List<GameObject>();
        }
        // A duplicate is not added again; a warning is logged instead.
        if (dic[com.team].IndexOf(obj) == -1) {
            dic[com.team].Add(obj);
        } else {
            Debug.LogWarning(obj + " has been in unitManager");
        }

        if (_unitsList.IndexOf(obj) == -1) {
            _unitsList.Add(obj);
        }
        return obj;
    }

    public GameObject unregisterUnit(GameObject obj){
        var com = obj.GetComponent<AUnit>();
        if (!dic.ContainsKey(com.team)) {
            dic[com.team] = new List<GameObject>();
        }
        if (dic[com.team].IndexOf(obj) != -1) {
            dic[com.team].Remove(obj);
        } else {
            Debug.LogWarning(obj + " is not in unitManager");
        }
        _unitsList.Remove(obj);
        return obj;
    }

    void OnDestroy() {
        dic = null;
        _unitsList.Clear();
    }
}
