/// <summary>
/// Remembers one float array under one ulong key: Store overwrites the key and copies the values
/// into a buffer sized on its first call, and TryGetCached copies them out only when the key
/// matches and something was stored.
/// </summary>
internal class VectorCache
{
	private ulong cachedKey;

	private int dimension;

	private float[] cachedValues;

	internal VectorCache(int dimension)
	{
		this.dimension = dimension;
	}

	internal bool TryGetCached(ulong key, float[] result)
	{
		if (key != cachedKey)
		{
			return false;
		}
		if (cachedValues == null)
		{
			return false;
		}
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = cachedValues[i];
		}
		return true;
	}

	internal void Store(ulong key, float[] values)
	{
		if (cachedValues == null)
		{
			cachedValues = new float[values.Length];
		}
		cachedKey = key;
		for (int i = 0; i < values.Length; i++)
		{
			cachedValues[i] = values[i];
		}
	}
}
