/// <summary>
/// Keeps the values stored for the last key.
/// </summary>
internal class FloatArrayCache
{
    /// <summary>
    /// Starts at 0, but TryGet still fails until Store has set values.
    /// </summary>
    private ulong key;
    private int capacity;
    private float[] values;

    internal FloatArrayCache(int capacity)
    {
        this.capacity = capacity;
    }

    internal bool TryGet(ulong key, float[] output)
    {
        if (key != this.key)
        {
            return false;
        }
        if (values == null)
        {
            return false;
        }

        // Copies output.Length values, so output must be no longer than the stored array.
        for (int i = 0; i < output.Length; i++)
        {
            output[i] = values[i];
        }
        return true;
    }

    internal void Store(ulong key, float[] input)
    {
        // The array is sized by the first Store only; later inputs overwrite it and must not be
        // longer.
        if (values == null)
        {
            values = new float[input.Length];
        }

        this.key = key;
        for (int i = 0; i < input.Length; i++)
        {
            values[i] = input[i];
        }
    }
}
