/// <summary>
/// SetFlag builds a fresh 12-byte buffer with two constant leading bytes and the low byte of value
/// at offset 4, and sets offset 8 only when value is 17.
/// </summary>
internal class ErrorCodeRecord : PacketBase
{
    internal ErrorCodeRecord()
    {
        this.SetRecordType(2132);
    }

    internal void SetFlag(int value)
    {
        this.SetLength(12);
        this.buffer = new byte[12];
        this.buffer[0] = 84;
        this.buffer[1] = 8;
        this.buffer[4] = (byte)value;
        if (value == 17)
        {
            this.buffer[8] = 9;
        }
    }
}
