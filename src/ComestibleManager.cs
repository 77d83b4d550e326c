/*
 * Keeps two registries for scene queries. CandyBox entries come and go through AddTree and
 * RemoveTree, and GameObjects through AddObject and RemoveObject. The object list is created only
 * in Awake, so AddObject must not run before this component's Awake. Range and nearest lookups
 * scan the lists in order, and every object query filters through GetObjects first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComestibleManager : SingletonBehaviour<ComestibleManager> {

    public int DefaultNumber = 50;


	public override void Awake()
	{
		base.Awake ();
		// DefaultNumber sets only the starting capacity; the list still grows past it.
		objects = new List<GameObject> (DefaultNumber);
	}


    List<CandyBox> trees = new List<CandyBox>();

    List<GameObject> objects;
	List<GameObject> retList = new List<GameObject>();

	public void AddTree(CandyBox tree)
	{
		trees.Add (tree);
	}

	public void RemoveTree(CandyBox tree)
	{
		trees.Remove (tree);
	}

	public void AddObject(GameObject obj)
	{
		objects.Add (obj);
	}

	public void RemoveObject(GameObject obj)
	{
		objects.Remove (obj);
	}



    /// <summary>
    /// 查找范围内的树
    /// </summary>
    public CandyBox GetRangeTree(Vector3 originPos, float dist)
    {
        // Returns the first tree in list order whose center is within dist, not the closest one,
        // or null when none is in range.
        CandyBox result = null;

        for (int i = 0; i <trees.Count; i++)
        {
            if (trees[i] == null ||  trees[i].center == null)
                continue;


                
            var treeDist = Vector3.Distance(trees[i].center.position, originPos);
            if (treeDist <= dist)
            {
                result = trees[i];
                break;
            }
               
        }

        return result;
    }

	public List<GameObject> GetObjects(System.Predicate<GameObject> check)
	{
		// A null predicate keeps only objects whose own active flag (activeSelf) is set.
		if (check == null) {
			check = delegate(GameObject obj){
				return obj.activeSelf;
			};
		}

		return objects.FindAll (check);
	}

	public GameObject GetNearestObject(System.Predicate<GameObject> check,Vector3 origin)
	{
		List<GameObject> checkList = GetObjects (check);

		// Starting at float.MaxValue lets the first candidate win; a tie keeps the earlier object,
		// and an empty result gives null.
		float shortDist = float.MaxValue;
		GameObject retObj = null;

		for (int i = 0; i < checkList.Count; i++) {
			float dist = Vector3.Distance(checkList[i].transform.position,origin);
			if(dist<shortDist){
				shortDist = dist;
				retObj = checkList[i];
			}
		}
		return retObj;
	}


	public List<GameObject> GetConditionObject(System.Predicate<GameObject> check,Vector3 origin)
	{
		List<GameObject> checkList = GetObjects (check);
		// retList is a shared field that is cleared on each call, so a list returned earlier is
		// emptied and refilled by the next call.
		retList.Clear ();

		for (int i = 0; i < checkList.Count; i++) {
			retList.Add(checkList[i]);
		}
		return retList;
	}
}
