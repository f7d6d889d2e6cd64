/// <summary>
/// Five signed 16-bit values held in one struct.
/// </summary>
internal struct ShortFields5
{
    public short Value1;
    public short Value2;
    public short Value3;
    public short Value4;
    public short Value5;
}
