/*
 * Caches values built by a creator function, keyed by TKey. Reads take no lock; writes copy the
 * whole dictionary under a lock and publish the copy, so a reader never sees a dictionary being
 * changed.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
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

      TValue value;
      if (!this._store.TryGetValue(key, out value))
        return this.AddValue(key);

      return value;
    }

    private TValue AddValue(TKey key)
    {
      // The creator runs outside the lock, so two threads may build a value for the same key.
      TValue value = this._creator(key);
      lock (this._lock)
      {
        if (this._store == null)
        {
          this._store = new Dictionary<TKey, TValue>();
          this._store[key] = value;
        }
        else
        {
          TValue checkValue;
          // If another thread stored the key first, its value wins and the one just built is
          // discarded.
          if (this._store.TryGetValue(key, out checkValue))
            return checkValue;
          Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(this._store);
          newStore[key] = value;
          this._store = newStore;
        }
        return value;
      }
    }
  }
}
