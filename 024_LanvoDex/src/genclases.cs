/// <summary>
/// Holds a pair of zeroed counters with offset and delta arrays the constructor leaves null, plus a
/// fixed-size byte buffer that starts zeroed and can be cloned, cleared, copied or packed.
/// </summary>
internal class CounterSet2
{
    public uint ReadCount;
    public uint WriteCount;
    public uint[] Offsets;
    public int[] Deltas;
    public CounterSet2() {
        ReadCount = 0;
        WriteCount = 0;
    }
}

internal class ByteBuffer3
{
    public byte[] Data;
    private int capacity;
    public ByteBuffer3(int size)
    {
        capacity = size;
        Data = new byte[capacity];
        Reset();
    }
    public ByteBuffer3 Clone()
    {
        ByteBuffer3 copy = new ByteBuffer3(capacity);
        for (int i = 0; i < capacity; copy.Data[i] = this.Data[i], i++) ;
        return copy;
    }
    public void Reset()
    {
        for (int i = 0; i < capacity; Data[i] = 0, i++) ;
    }
    public int GetCapacity()
    {
        return capacity;
    }
    public void CopyFrom(ByteBuffer3 source)
    {
        // Reads this buffer's capacity from source, so source must hold at least that many bytes.
        for (int i = 0; i < capacity; Data[i] = source.Data[i], i++) ;
    }
    public void SetPacked( uint index, int high, int low)
    {
        // Puts high one bit up and adds low, e.g. high 2, low 1 gives 5; the sum is cut to a byte.
        Data[index] = (byte)((high << 1) + low);
    }
}
