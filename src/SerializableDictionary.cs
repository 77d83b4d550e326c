/*
 * Lets Unity serialize a dictionary by copying its pairs into two parallel lists before
 * serialization and rebuilding the dictionary from them afterward. Entries are paired by index; if
 * the lists differ in length, the extra entries of the longer one are dropped, and a duplicate key
 * makes Add throw.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    private List<TKey> _keys = new List<TKey>();

    [SerializeField]
    private List<TValue> _values = new List<TValue>();

    public SerializableDictionary()
    {
    }

    public void OnBeforeSerialize()
    {
        _keys.Clear();
        _values.Clear();

        _keys.Capacity = Count;
        _values.Capacity = Count;

        foreach (var pair in this)
        {
            _keys.Add(pair.Key);
            _values.Add(pair.Value);
        }
    }
    public void OnAfterDeserialize()
    {
        this.Clear();

        var count = Mathf.Min(_keys.Count, _values.Count);
        for (var i = 0; i < count; ++i)
        {
            this.Add(_keys[i], _values[i]);
        }
    }
}
