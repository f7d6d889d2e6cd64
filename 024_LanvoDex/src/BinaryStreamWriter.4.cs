/// <summary>
/// Wraps a Stream to write single bytes, byte arrays and integers high byte first, and to report
/// position and length or seek to an absolute offset. Dispose is reachable only through
/// IDisposable, for example from a using block. It closes the stream only when closeStream is true,
/// which the one-argument constructor sets.
/// </summary>
internal class BinaryStreamWriter : System.IDisposable {
    private System.IO.Stream stream;
    private bool closeStream;
    public BinaryStreamWriter(System.IO.Stream stream) : this(stream, true) {
    }
    public BinaryStreamWriter(System.IO.Stream stream, bool closeStream) {
        this.stream = stream;
        this.closeStream = closeStream;
    }
    public long GetPosition() {
        return stream.Position;
    }
    public long GetLength() {
        return stream.Length;
    }
    /// <summary>
    /// True once the position reaches the length: with length 10, position 10 gives 10 &gt; 9. An
    /// empty stream at position 0 gives 0 &gt; -1, so it reports the end at once.
    /// </summary>
    public bool IsAtEnd() {
        return GetPosition() > GetLength() - 1L;
    }
    public void SeekTo(long position) {
        stream.Seek(position, System.IO.SeekOrigin.Begin);
    }
    public void WriteByte(byte value) {
        stream.WriteByte(value);
    }
    public void WriteUInt16BigEndian(ushort value) {
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }
    public void WriteUInt16(ushort value) {
        stream.WriteByte((byte)(value >> 8));
        stream.WriteByte((byte)value);
    }
    public void WriteByte2(byte value) {
        stream.WriteByte(value);
    }
    /// <summary>
    /// Writes the low `count` bytes of value, high byte first; count 3 with 0x010203 shifts by 16,
    /// 8 and 0 to give 01 02 03. Meaningful for count 1 to 4; zero or negative writes nothing.
    /// </summary>
    public void WriteInt32(int count, int value) {
        int remaining = count;
        while (remaining-- > 0) {
            stream.WriteByte((byte)(value >> 8 * remaining));
        }
    }
    public void WriteBytes(byte[] data) {
        stream.Write(data, 0, data.Length);
    }
    void System.IDisposable.Dispose() {
        if (closeStream) {
            stream.Close();
        }
    }
}
