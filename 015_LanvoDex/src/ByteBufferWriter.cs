/// <summary>
/// Output buffer, which writes directly into a byte array.
/// </summary>
internal abstract class ByteBufferWriter
{
    private byte[] m_Buff;
    private int m_Position;
    private int m_Remaining;

    public abstract void Initialize();
    public abstract bool HasRoom();
    public abstract void Finish();

    /// <summary>
    /// Stores the low 8 bits of value and advances; only the write that fills the last free byte
    /// calls HasRoom, whose answer is returned. With 2 bytes left, the first write returns true and
    /// the second returns HasRoom().
    /// </summary>
    public virtual bool TryWriteByte(int value)
    {
        m_Buff[m_Position] = (byte)value;
        m_Position++;
        m_Remaining--;
        if (m_Remaining != 0)
        {
            return true;
        }

        return this.HasRoom();
    }

    /// <summary>
    /// Room runs from offset to the array's end, so length 10 with offset 4 gives 6 writable bytes.
    /// </summary>
    protected void SetBuffer(byte[] buffer, int offset)
    {
        m_Buff = buffer;
        m_Remaining = buffer.Length - offset;
        m_Position = offset;
    }

    protected int Remaining
    {
        get { return m_Remaining; }
    }
}
