/*
 * Data holder pairing a state tag, a GameObject predicate and attachment descriptions.
 */
using System;
using System.Collections.Generic;


using UnityEngine;

using System.Xml.Serialization;


public class StateDesc
{
    public string stateTag;
    public System.Predicate<GameObject> maintainCondition;
    public List<AttachMentDesc> attachMent;
    /// <summary>
    /// Fields stay null until callers assign them.
    /// </summary>
    public StateDesc()
    {
    }
}
