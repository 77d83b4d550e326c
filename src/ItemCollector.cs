/*
 * Serializable item definition with name, description, icon, price, ItemType and two prefabs,
 * ItemPrefab and ItemPrefabDrop.
 */
using UnityEngine;

[System.Serializable]
public class ItemCollector
{
    public string Name = "Item Name";
    public string Description = "Description";
    public Texture2D Icon;
    public float TriggerDelay = 0.2f;
    public int Price;
    public ItemType ItemType;
    public GameObject ItemPrefab;
    public GameObject ItemPrefabDrop;

}
