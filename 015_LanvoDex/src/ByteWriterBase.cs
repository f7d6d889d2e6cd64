/// <summary>
/// Holds a byte array, a write position and a count of free slots, which a subclass must set
/// through SetBuffer before writing; WriteByte stores one byte and calls Grow as soon as the free
/// count reaches zero.
/// </summary>
internal abstract class ByteWriterBase
{
    private byte[] buffer;
    private int position;
    private int remaining;
    public abstract void Initialize();
    public abstract bool Grow();
    public abstract void Rewind();
    public virtual bool WriteByte(int value)
    {
        buffer[position] = (byte)value;
        position++;
        remaining--;
        if (remaining != 0)
        {
            return true;
        }
        return Grow();
    }

    protected void SetBuffer(byte[] data, int offset) { buffer = data; remaining = data.Length - offset; position = offset; }

    protected int Remaining
    {
        get { return remaining; }
    }
}
