/*
 * Keeps a list of idle instances per prefab, keyed by prefab name, and reuses them instead of
 * instantiating each time. Awake fills both dictionaries from the prefabs list. getObject pops an
 * idle instance or creates a new inactive one, and recycleObject pushes it back, optionally after
 * a delay. OnDestroy destroys the idle instances and nulls the dictionaries, which the null checks
 * in getObject and recycleObject then catch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

	public static ObjectPool instance;
	public List<GameObject> prefabs=new List<GameObject>();

	public Dictionary<string,List<GameObject>> _dic=new Dictionary<string,List<GameObject>>();

	public Dictionary<string,GameObject> _prefabDic=new Dictionary<string,GameObject>();

	/// <summary>
	/// Gets the object.
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="name">Name.</param>
	public GameObject getObject(string name)
	{
        if (_dic == null)
        {
            Debug.LogError("try to get object " + name + " after scene destroyed");
            return null;
        }
		// A name that was not in the prefabs list at Awake throws KeyNotFoundException here.
		List<GameObject> list=_dic[name];
		
		if(list.Count<=0)
		{
			GameObject prefab=getPrefabByName(name);
			GameObject obj=GameObject.Instantiate(prefab);
			obj.SetActive(false);
			// Naming the instance after its key is what lets recycleObject find the right list
			// later.
			obj.name=name;
			return obj;
			
		}
		else
		{
			int num=list.Count;

			// Takes from the end, so the most recently recycled instance is reused first.
			GameObject returnObj=list[num-1];
		
			list.RemoveAt(num-1);

			return returnObj;

		}
	}

	public void recycleObject(GameObject obj,bool deactive=true)
	{
        if (_dic == null)
        {
            Debug.LogWarning("try to recycle object " + this.name + " after scene destroyed");
            GameObject.Destroy(obj);
            return;
        }
        if (!_dic.ContainsKey(obj.name))
        {
            Debug.LogError(obj.name + " is not in objectpool");
        }
		List<GameObject> list=_dic[obj.name];
		
		if(deactive)
		{
			obj.SetActive(false);
		}

		list.Add(obj);
	}

    public void recycleObject(GameObject obj, float delay)
	{
		if(delay>0)
		{
			// The delayed recycle runs as a coroutine on this component, so it stops if the pool
			// is destroyed before the delay ends.
			StartCoroutine(recycle(obj,delay));
		}
		else
		{
			recycleObject(obj);
		}
	}

    IEnumerator recycle(GameObject obj, float delay)
	{
		yield return new WaitForSeconds(delay);
		recycleObject(obj);
	}

	private GameObject getPrefabByName(string name)
	{
		GameObject obj;
		_prefabDic.TryGetValue(name,out obj);
		return obj;
	}
	
	public void OnDestroy()
	{
		instance=null;
		destroy();
	}
	public void Awake()
	{
		instance=this;

		_prefabDic=new Dictionary<string, GameObject>();
		_dic=new Dictionary<string,List<GameObject>>();

		int num=prefabs.Count;
		for(int i=0;i<num;i++)
		{
			_prefabDic[prefabs[i].name]=prefabs[i];
			_dic[prefabs[i].name]=new List<GameObject>();
		}
	}

	void destroy()
	{
		// Destroys only idle instances. Ones handed out and not yet recycled are not tracked here.
		foreach(string key in _dic.Keys)
		{
			List<GameObject> list=_dic[key];
			int num=list.Count;
			for(int i=0;i<num;i++)
			{
				GameObject.Destroy(list[i]);
			}
			list=null;
		}

		_dic=null;
		_prefabDic=null;
	}
}
