/// <summary>
/// Holds a 256-element byte array and two separate byte values, each read and replaced through a
/// get/set method pair. The setters assign only when the value differs, and set_Values stores the
/// given array reference itself rather than a copy.
/// </summary>
class ByteTable
{
    private byte[] values = new byte[256];

    private byte firstByte;

    private byte secondByte;

    internal byte[] get_Values()
    {
        return this.values;
    }

    internal void set_Values(byte[] value)
    {
        if (this.values != value)
        {
            this.values = value;
        }
    }

    internal byte get_FirstByte()
    {
        return this.firstByte;
    }

    internal void set_FirstByte(byte value)
    {
        if (this.firstByte != value)
        {
            this.firstByte = value;
        }
    }

    internal byte get_SecondByte()
    {
        return this.secondByte;
    }

    internal void set_SecondByte(byte value)
    {
        if (this.secondByte != value)
        {
            this.secondByte = value;
        }
    }
}
