/*
 * A singleton component that gathers the FleePoint children under its object once at Start, then
 * answers which gathered point lies nearest a given object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 逃跑点管理
/// </summary>
public class FleePointMgr:SingletonBehaviour<FleePointMgr>  
{

    private List<GameObject> fleePoints = new List<GameObject>();

    void Start()
    {
        //获得所有的逃跑点
        var tmpFleePoints = GetComponentsInChildren<FleePoint>();
        for (int i = 0; i < tmpFleePoints.Length; ++i)
        {
            fleePoints.Add(tmpFleePoints[i].gameObject);
        }

    }

    /// <summary>  
    /// 找出距离当前最近的逃跑点  
    /// </summary>  
    public GameObject GetNearestFleePoint(GameObject go)
    {
        GameObject nearGo = null;
        // This starts above any real distance; with no flee points the loop never runs and null is
        // returned.
        float distance = int.MaxValue;
        for (int i = 0; i < fleePoints.Count; i++)
        {
            //求距离  
            float dis = Vector3.Distance(go.transform.position, fleePoints[i].transform.position);
            //比较距离大小，并记录之  
            if (distance > dis)
            {
                // The strict comparison keeps the earlier point when two distances tie.
                distance = dis;
                nearGo = fleePoints[i];
            }
        }

        return nearGo;

    }



}
