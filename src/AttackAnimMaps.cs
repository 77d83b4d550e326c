/*
 * Looks up an attack animation clip by name in an Inspector-editable list, scanning entries in
 * list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackAnimMaps : MonoBehaviour
{
	[System.Serializable]
	public class MapItem
	{
		public string name;
		public AnimationClip clip;
	}
	public List<MapItem> maps = new List<MapItem>();

	public AnimationClip GetAttackClipByName(string name)
	{
		for (int i=0; i<this.maps.Count; i++) 
		{
			MapItem item = this.maps[i];
			// The first matching entry wins when names repeat; null means no match.
			if(item.name.Equals(name))
			{
				return item.clip;
			}
		}
		return null;
	}
}
