/*
 * Holds a lazily created singleton that launches planes and keeps a running total, per character
 * name, of the candy planes have carried away. ReqestPlane checks the target's inventory, then
 * takes a plane from the object pool and initializes it. PlaneController reports each upload
 * through AddCandy. The read methods return 0 for names with no record, and GetAllCandy adds the
 * character's current Money to that total.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NorriLia;

// 管理游戏中的飞机管理器

public class PlaneMgr
{
    private PlaneMgr()
    { }
    private static PlaneMgr _inst;
    public static PlaneMgr Inst { get { if (_inst == null) _inst = new PlaneMgr(); return _inst;} }
    private Dictionary<string, CandyEntity> playerCandy = new Dictionary<string, CandyEntity>();
    public PlaneController ReqestPlane(GameObject target)
    {
        GameObject prefab = MainUI.Instance.PlanePrefab;
        // Returns null instead of a plane when there is no target, no prefab or no inventory, or
        // when ableCallPlane refuses, so callers must check the result.
        if (target == null || prefab == null || target.GetComponent<CharacterInventory>() == null || !target.GetComponent<CharacterInventory>().ableCallPlane())
        {
            return null;
        }
        GameObject plane = ObjectPool.Instance.GetGameObject(prefab, Vector3.zero, new Quaternion());
        if (plane == null)
        {
            return null;
        }
        plane.transform.localRotation = Quaternion.Euler(0, 120, 0);

        PlaneController controller = plane.GetComponent<PlaneController>();
        return controller.init(target);
    }

    public void AddCandy(GameObject target, int amount)
    {
        // Totals are keyed by CharacterCast.m_name, so two characters with the same name share one
        // total.
        String name = target.GetComponent<CharacterCast>().m_name;
        if (!playerCandy.ContainsKey(name))
        {
            playerCandy[name] = new CandyEntity();
        }
        playerCandy[name].AddCandy(amount);
    }

    public int GetCandyCount(GameObject target)
    {
        try
        {
            String name = target.GetComponent<CharacterCast>().m_name;
            if (!playerCandy.ContainsKey(name))
            {
                return 0;
            }
            return playerCandy[name].GetCandyCount();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return 0;
    }
     public int GetCandyCount(String name)
    {
        try
        {
            if (!playerCandy.ContainsKey(name))
            {
                return 0;
            }
            return playerCandy[name].GetCandyCount();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
           return 0;
        }
    }
    public int GetAllCandy(String name){
        CharacterCast cast = CharacterArray.GetCast(name);
        int carry = 0;
        // A name with no live character or inventory adds no carried Money, so the result is the
        // plane-carried total alone.
        if (cast == null || cast.character == null || cast.character.characterInventory == null)
        {
            carry = 0;
        }
        else
        {
            carry = cast.character.characterInventory.Money;
        }
        if (!playerCandy.ContainsKey(name))
        {
            return carry;
        }
        return playerCandy[name].GetCandyCount() + carry;
    }

    /// <summary>
    /// Holds one running total with no cap or floor, changed only through AddCandy.
    /// </summary>
    public class CandyEntity
    {
        public CandyEntity()
        { }
        private int amount;
	    public void AddCandy(int count)
        {
            this.amount += count;
        }

        public int GetCandyCount()
        {
            return this.amount;
        }
    }

}
