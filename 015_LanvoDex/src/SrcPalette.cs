/// <summary>
/// Caches one float array keyed by a 64-bit id. Store copies values in and records the id, and
/// TryGetValues copies them out only when the id matches. The buffer is sized by the first Store
/// and reused afterwards, so later calls must pass arrays no longer than that first one.
/// </summary>
internal class SrcPalette
{
    private ulong idRef;
    private int length;
    private float[] data;
    internal SrcPalette(int length)
    {
        this.length = length;
    }
    internal bool TryGetValues(ulong id, float[] values)
    {
        if ((this.data != null) && (idRef == id))
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = this.data[i];
            }
            return true;
        }
        return false;
    }
    internal void Store(ulong id, float[] values)
    {
        if (this.data == null)
        {
            this.data = new float[values.Length];
        }
        this.idRef = id;
        for (int i = 0; i < values.Length; i++)
        {
            this.data[i] = values[i];
        }
    }
}
