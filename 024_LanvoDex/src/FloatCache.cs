/// <summary>
/// Remembers one float array under a ulong key. TryRestore copies it into target only if the key
/// matches the last Save and something has been saved. The stored array gets its size from the
/// first Save's source.
/// </summary>
internal class FloatCache
{
	private ulong key;

	private int capacity;

	private float[] values;

	internal FloatCache(int capacity)
	{
		this.capacity = capacity;
	}

	internal bool TryRestore(ulong key, float[] target)
	{
		if (key == this.key && values != null)
		{
			for (int i = 0; i < target.Length; i++)
			{
				target[i] = values[i];
			}
			return true;
		}
		return false;
	}

	internal void Save(ulong key, float[] source)
	{
		if (values == null)
		{
			values = new float[source.Length];
		}
		this.key = key;
		for (int i = 0; i < source.Length; i++)
		{
			values[i] = source[i];
		}
	}
}
