/*
 * Component holding an Item object reference and an Active flag.
 */
using UnityEngine;

public class ItemEmbedSlot : MonoBehaviour
{
    public GameObject Item;
    public bool Active;
}
