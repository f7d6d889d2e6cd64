/// <summary>
/// Render block that stores a locality flag, an offsets array and a count.
/// </summary>
internal class IndexedFlagBlock : RenderBase
{
    public IndexedFlagBlock(DecodeContext spla, bool isLocal, int[] offsets, int count)
        : base(spla)
    {
        this.lnk = isLocal;
        this.lnm = offsets;
        this.lnl = count;
    }
}
