using UnityEngine;

/// <summary>
/// Holds the item definitions that are edited in the inspector.
/// </summary>
public class ItemManager : MonoBehaviour
{
    public ItemCollector[] Items;

    void Start()
    {



    }
    void Awake()
    {

    }
}
