/// <summary>
/// Two-byte record (code 4197) that carries the given flag in byte 0 and leaves byte 1 zero.
/// </summary>
internal class FlagRecord : RecordBase
{
    internal FlagRecord(byte flag)
    {
        SetRecordCode(4197);
        SetLength(2);
        Data = new byte[2];
        Data[0] = flag;
    }
}
