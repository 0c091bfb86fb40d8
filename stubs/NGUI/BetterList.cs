// Replacement for NGUI 2.x BetterList<T>: a growable list that exposes its buffer (used for widget geometry).
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) System.Array.Resize(ref buffer, buffer == null ? 32 : buffer.Length * 2);
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}
}
