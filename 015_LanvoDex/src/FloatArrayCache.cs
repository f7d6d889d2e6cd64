/// <summary>
/// Keeps one float array under a single ulong key. Store copies values in, and TryGet copies them
/// into the caller's array only when the key matches.
/// </summary>
internal class FloatArrayCache
{
    private ulong key = 0;
    private int size;
    private float[] values = null;

    internal FloatArrayCache(int capacity)
    {
        size = capacity;
    }

    internal bool TryGet(ulong lookupKey, float[] target)
    {
        int i;

        if (lookupKey == key && values != null)
        {
            for (i = 0; i < target.Length; i++)
            {
                target[i] = values[i];
            }

            return true;
        }
        return false;
    }

    internal void Store(ulong storeKey, float[] source)
    {
        int i = 0;

        // The buffer is sized from the first stored array and reused by later stores.
        if (values == null)
        {
            values = new float[source.Length];
        }

        key = storeKey;

        for (; i < source.Length; i++)
        {
            values[i] = source[i];
        }
    }
}
