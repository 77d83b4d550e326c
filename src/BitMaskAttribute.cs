/*
 * Property attribute that records the enum type of a bit-flag field, as SubAvatarItem.flag uses
 * it.
 */
using UnityEngine;

public class BitMaskAttribute : PropertyAttribute
{
    public System.Type propType;
    public BitMaskAttribute(System.Type aType)
    {
        propType = aType;
    }
}
