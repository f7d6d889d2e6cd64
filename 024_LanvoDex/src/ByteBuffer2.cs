/// <summary>
/// Appends bytes into a fixed array; Count marks the filled prefix of Data, and writing past
/// capacity throws.
/// </summary>
internal class ByteBuffer2 {
    private byte[] data;
    private int count;

    public ByteBuffer2(int capacity) {
        data = new byte[capacity];
    }

    public void Write(byte value) {
        data[count++] = value;
    }

    public byte[] Data {
        get { return data; }
    }

    public int Count {
        get { return count; }
    }
}
