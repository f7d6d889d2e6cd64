/// <summary>
/// Value struct of eight 64-bit fields, the first named Id.
/// </summary>
internal struct ChunkHeader
{
    public long Id;
    public long Value1;
    public long Value2;
    public long Value3;
    public long Value4;
    public long Value5;
    public long Value6;
    public long Value7;
}
