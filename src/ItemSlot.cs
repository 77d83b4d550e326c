/*
 * Serializable shop slot record with three orderings. CompareTo puts the newest timestamp first.
 * PriceSort orders by price, then Index. OwnSorter does the same but puts buyable slots first. The
 * copy constructor copies Index, Num, Active and timestamp, leaving CanBuy and price at their
 * defaults.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ItemSlot : IComparable<ItemSlot>
{
    public int Index;
    public int Num;
    public bool Active;
    public bool CanBuy;
    public int price;
    public float timestamp;

    public ItemSlot()
    {
        this.Index = 0;
        this.Num = 0;
        // Time.time at construction, so later slots carry larger timestamps.
        timestamp = Time.time;
    }

    public ItemSlot(ItemSlot slot)
    {
        this.Index = slot.Index;
        this.Num = slot.Num;
        this.Active = slot.Active;
        this.timestamp = slot.timestamp;
    }

    public int CompareTo(ItemSlot other)
    {
        // Returning -1 places this non-null slot before a null one.
        if (null == other) return -1;
        // A larger timestamp returns -1, so sorting puts the most recent slots first; 5.0 against
        // 3.0 gives -1.
        float sub = this.timestamp - other.timestamp;
        if (sub > 0)
            return -1;
        else if (sub < 0)
            return 1;
        else
            return 0;
    }
    /// <summary>
    /// Ascending price, with ties broken by ascending Index; (price 10, Index 3) precedes (10, 5),
    /// and both precede (20, 0).
    /// </summary>
    public static int PriceSort(ItemSlot x, ItemSlot y)
    {
        if (x.price < y.price)
        {
            return -1;
        }
        else if (x.price > y.price)
        {
            return 1;
        }
        else
        {
            if (x.Index < y.Index)
            {
                return -1;
            }
            else if (x.Index > y.Index)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
    /// <summary>
    /// Slots with CanBuy set come before those without; within each group the order matches
    /// PriceSort.
    /// </summary>
    public static int OwnSorter(ItemSlot x, ItemSlot y)
    {
        if (x.CanBuy && y.CanBuy)
        {
            if (x.price < y.price)
            {
                return -1;
            }
            else if (x.price > y.price)
            {
                return 1;
            }
            else
            {
                if (x.Index < y.Index)
                {
                    return -1;
                }
                else if (x.Index > y.Index)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        else
        {
            // Reached when at most one slot is buyable; that slot goes first, and if neither is
            // buyable the PriceSort rules apply.
            if (y.CanBuy)
            {
                return 1;
            }
            else if (x.CanBuy)
            {
                return -1;
            }
            else
            {
                if (x.price < y.price)
                {
                    return -1;
                }
                else if (x.price > y.price)
                {
                    return 1;
                }
                else
                {
                    if (x.Index < y.Index)
                    {
                        return -1;
                    }
                    else if (x.Index > y.Index)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }
    }
}
