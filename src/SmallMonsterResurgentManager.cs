/*
 * Keeps a static registry of respawn points and hands out their positions so that no point repeats
 * until every point has been used once. Points register and unregister themselves.
 * GetRandomResurgent draws a random point and, if that point is occupied, takes the first free one
 * in list order. It returns Vector3.zero when no point is registered.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmallMonsterResurgentManager : MonoBehaviour {

	private static System.Collections.Generic.List<SmallMonsterResurgent> m_lists = new System.Collections.Generic.List<SmallMonsterResurgent>();
	private static System.Collections.Generic.List<SmallMonsterResurgent> m_occupyLists = new System.Collections.Generic.List<SmallMonsterResurgent>();

	public static Vector3 GetRandomResurgent()
	{
		Vector3 _pos = Vector3.zero;
		if(m_lists.Count >0)
		{
			// Random.Range with int bounds excludes the upper bound, so the index stays in
			// 0..Count-1.
			SmallMonsterResurgent _resurgent  = m_lists[Random.Range(0,m_lists.Count)];
			if(m_occupyLists.Contains(_resurgent))
			{
				// If every point were occupied this loop would keep the drawn point, but the clear
				// below stops the occupied list from ever reaching the full count between calls.
				for(int i=0;i<m_lists.Count;i++)
				{
					SmallMonsterResurgent _nonOccupy = m_lists[i];
					if(!m_occupyLists.Contains(_nonOccupy))
					{
						_resurgent = _nonOccupy;
						break;
					}
				}
			}
			
			m_occupyLists.Add(_resurgent);
			// Once every point has been used, the occupied set resets so selection starts a new
			// round. Remove drops a removed point from the occupied set too.
			if(m_lists.Count == m_occupyLists.Count)
				m_occupyLists.Clear();
			
			_pos = _resurgent.m_position;
		}
		
		return _pos;
	}
	
	public static void AddResurgent(SmallMonsterResurgent _r)
	{
		if(!m_lists.Contains(_r))
			m_lists.Add(_r);
	}
	
	public static void Remove(SmallMonsterResurgent _r)
	{
		if(m_lists.Contains(_r))
			m_lists.Remove(_r);
		// The point is dropped from the occupied list even if it was not in m_lists, so the
		// occupied count never exceeds the list count.
		m_occupyLists.Remove(_r);
		if(m_lists.Count == m_occupyLists.Count)
			m_occupyLists.Clear();
	}
}
