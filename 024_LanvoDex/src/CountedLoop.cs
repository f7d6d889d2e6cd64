/// <summary>
/// Calls BufferUtil.anjc repeatedly, with LoopBounds.muq re-read before every iteration as the
/// bound.
/// </summary>
internal class CountedLoop : GlyphItem
{
    public CountedLoop(DecodeContext context)
        : base(context)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int i = 0; i < LoopBounds.muq(); i++)
        {
            BufferUtil.anjc();
        }
    }
}
