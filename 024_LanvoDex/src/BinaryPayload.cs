/// <summary>
/// Wraps a byte array; the setter stores the given array reference without copying it.
/// </summary>
internal class BinaryPayload
{
    private byte[] data;

    public byte[] Data
    {
        get
        {
            return this.data;
        }
        set
        {
            this.data = value;
        }
    }
}
