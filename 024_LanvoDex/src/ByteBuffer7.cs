internal class ByteBuffer7
{
    private byte[] buf;
    private int count;

    /// <summary>
    /// Initializes a new instance of the <see cref="ByteBuffer7"/> class.
    /// </summary>
    /// <param name="size">The size.</param>
    public ByteBuffer7(int size)
    {
        this.buf = new byte[size];
    }

    /// <summary>
    /// Writes the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    public void WriteByte(byte value)
    {
        this.buf[this.count++] = value;
    }

    /// <summary>
    /// Gets the buf.
    /// </summary>
    /// <value>
    /// The buf.
    /// </value>
    public byte[] GetBuffer()
    {
        byte[] ret = this.buf;
        return ret;
    }

    /// <summary>
    /// Gets the count.
    /// </summary>
    /// <value>
    /// The count.
    /// </value>
    public int GetPosition()
    {
        int ret = this.count;
        return ret;
    }
}
