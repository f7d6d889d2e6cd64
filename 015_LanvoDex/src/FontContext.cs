/// <summary>
/// Holds a byte buffer, an enabled flag that is false by default and a depth that starts at 4, each
/// read and written through a same-named getter and setter.
/// </summary>
internal class FontContext
{
    private byte[] data;

    private bool enabled;

    public byte[] Data()
    {
        return data;
    }

    public void Data(byte[] value)
    {
        data = value;
    }

    private int depth = 4;

    public int Depth()
    {
        return depth;
    }

    public void Depth(int value)
    {
        depth = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void IsEnabled(bool value)
    {
        enabled = value;
    }
}
