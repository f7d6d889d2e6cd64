/// <summary>
/// Serializes values big-endian into a byte array whose size is fixed at construction. Each Write
/// converts the value to bytes, reverses them and passes them to WriteInternal, which copies them
/// at Position and advances it. Buffer and Position then give the written data and its length.
/// </summary>
internal class BigEndianWriter
{
    internal const int Int32Size = 4;

    internal const int Int16Size = 2;

    internal const int Int64Size = 8;

    private readonly System.Text.Encoding encoding;

    private byte[] buffer;

    private int position;

    public byte[] Buffer
    {
        get
        {
            return this.buffer;
        }
    }

    public int Position
    {
        get
        {
            return this.position;
        }
    }

    public BigEndianWriter(int size)
    {
        // Code page 28591 writes one byte per character, so a string of n characters takes n
        // bytes.
        this.encoding = System.Text.Encoding.GetEncoding(28591);
        this.buffer = new byte[size];
    }

    public void Write(short value)
    {
        // BitConverter gives bytes in host order; reversing puts the most significant byte first
        // on a little-endian host, so 0x0102 is written as 01 02.
        byte[] bytes = System.BitConverter.GetBytes(value);
        System.Array.Reverse(bytes);
        this.WriteInternal(bytes);
    }

    public void Write(ushort value)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);
        System.Array.Reverse(bytes);
        this.WriteInternal(bytes);
    }

    public void Write(int value)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);
        System.Array.Reverse(bytes);
        this.WriteInternal(bytes);
    }

    public void Write(uint value)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);
        System.Array.Reverse(bytes);
        this.WriteInternal(bytes);
    }

    public void Write(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        byte[] bytes = this.encoding.GetBytes(value);
        this.WriteInternal(bytes);
    }

    public void WriteBytes(byte[] data)
    {
        this.WriteInternal(data);
    }

    private void WriteInternal(byte[] data)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        // The buffer never grows: if data runs past its end, Array.Copy throws ArgumentException
        // and position stays unchanged.
        System.Array.Copy(data, 0, this.buffer, this.position, data.Length);
        this.position += data.Length;
    }
}
