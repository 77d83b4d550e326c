using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
  /// <summary>
  /// Reads take no lock. The dictionary is never changed after it is stored; it is only replaced by
  /// a copy.
  /// </summary>
  internal class ThreadSafeStore<TKey, TValue>
  {
    private Dictionary<TKey, TValue> _store;
    private readonly object _lock = new object();
    private readonly Func<TKey, TValue> _creator;

    public ThreadSafeStore(Func<TKey, TValue> creator)
    {
      if (creator == null)
        throw new ArgumentNullException("creator");

      this._creator = creator;
    }

    public TValue Get(TKey key)
    {
      if (this._store == null)
        return this.AddValue(key);

      TValue obj;
      if (!this._store.TryGetValue(key, out obj))
        return this.AddValue(key);

      return obj;
    }

    private TValue AddValue(TKey key)
    {
      // The creator runs outside the lock, so it may run twice for one key. The first stored value
      // is returned.
      TValue local1 = this._creator(key);
      lock (this._lock)
      {
        if (this._store == null)
        {
          this._store = new Dictionary<TKey, TValue>();
          this._store[key] = local1;
        }
        else
        {
          TValue obj;
          if (this._store.TryGetValue(key, out obj))
            return obj;
          Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>((IDictionary<TKey, TValue>) this._store);
          dictionary[key] = local1;
          this._store = dictionary;
        }
        return local1;
      }
    }
  }
}
