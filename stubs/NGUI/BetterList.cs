// NGUI replacement (stand-in for the NGUI library): BetterList<T>, NGUI's growable list that exposes its buffer.
using System;
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }

	public bool Contains(T item) { return buffer != null && Array.IndexOf(buffer, item, 0, size) >= 0; }

	public bool Remove(T item)
	{
		int i = buffer == null ? -1 : Array.IndexOf(buffer, item, 0, size);
		if (i < 0) return false;
		Array.Copy(buffer, i + 1, buffer, i, --size - i);
		buffer[size] = default(T);
		return true;
	}

	public void Sort(Comparison<T> comparer)
	{
		// Array.Sort may reorder items that compare equal, while NGUI's own BetterList sort swaps
		// neighbours and keeps them in order.
		if (size > 1) Array.Sort(buffer, 0, size, Comparer<T>.Create(comparer));
	}
}
