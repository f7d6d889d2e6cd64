/// <summary>
/// Holds a settable byte array, a size field that starts at 4 and an enabled flag that starts
/// false.
/// </summary>
internal class TableData
{
    private byte[] data;
    private int size = 4;
    private bool enabled;

    public byte[] Data
    {
        get { return data; }
        set { data = value; }
    }

    public int Size
    {
        get { return size; }
        set { size = value; }
    }

    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }
}
