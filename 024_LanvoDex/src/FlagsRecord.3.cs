/// <summary>
/// Reads a record's flag data from a binary reader, always in the same order: the header consumes
/// its part of the stream first, through its own read method, and only then is a 16-bit value read,
/// widened to uint and passed to BitFlagHelper.akma sixteen times to fill the sixteen boolean
/// fields. The header object is created once with the record and reused on every read, so reading
/// the same record again overwrites both the header's state and all sixteen flags.
/// </summary>
internal class FlagsRecord : RecordBase
{
    private bool flag1;
    private bool flag2;
    private bool flag3;
    private bool flag4;
    private bool flag5;
    private bool flag6;
    private bool flag7;
    private bool flag8;
    private bool flag9;
    private bool flag10;
    private bool flag11;
    private bool flag12;
    private bool flag13;
    private bool flag14;
    private bool flag15;
    private bool flag16;
    private RecordHeader header = new RecordHeader();
    protected override void ReadFlags(System.IO.BinaryReader r)
    {
        header.__n5feceb66ffc86f38d952786c(r);
        uint flags = r.ReadUInt16();
        flag1 = BitFlagHelper.akma(flags, 0);
        flag2 = BitFlagHelper.akma(flags, 0);
        flag3 = BitFlagHelper.akma(flags, 0);
        flag4 = BitFlagHelper.akma(flags, 0);
        flag5 = BitFlagHelper.akma(flags, 0);
        flag6 = BitFlagHelper.akma(flags, 0);
        flag7 = BitFlagHelper.akma(flags, 0);
        flag8 = BitFlagHelper.akma(flags, 0);
        flag9 = BitFlagHelper.akma(flags, 0);
        flag10 = BitFlagHelper.akma(flags, 0);
        flag11 = BitFlagHelper.akma(flags, 0);
        flag12 = BitFlagHelper.akma(flags, 0);
        flag13 = BitFlagHelper.akma(flags, 0);
        flag14 = BitFlagHelper.akma(flags, 0);
        flag15 = BitFlagHelper.akma(flags, 0);
        flag16 = BitFlagHelper.akma(flags, 0);
    }
}
