// Stand-in for NGUI's BetterList<T>: a growable array with a public size.
using System;

public class BetterList<T>
{
    public T[] buffer;
    public int size = 0;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(size * 2, 32));
        buffer[size++] = item;
    }

    public void Clear()
    {
        if (buffer != null) Array.Clear(buffer, 0, size);
        size = 0;
    }
}
