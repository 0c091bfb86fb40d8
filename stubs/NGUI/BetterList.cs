// Replacement for NGUI 2.x BetterList<T>: a growable list that exposes its buffer (used for widget geometry).

public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) System.Array.Resize(ref buffer, buffer == null ? 32 : buffer.Length * 2);
		buffer[size++] = item;
	}
}
