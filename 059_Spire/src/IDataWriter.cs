/// <summary>
/// Length, flush, and writing single bytes or byte ranges.
/// </summary>
internal interface IDataWriter
{
    long GetLength();
    void Flush();
    void WriteByte(int value);
    void Write(byte[] buffer);
    void Write(byte[] buffer, int offset, int count);
}
