/// <summary>
/// Calls BufferUtil.adnj repeatedly, as many times as ItemSource.jhg returns, re-reading that count
/// before every pass.
/// </summary>
internal class IterationRunner : DecoderBase
{
    public IterationRunner(EncoderSource source) : base(source)
    {
        
    }
    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int i = 0; i < ItemSource.jhg(); i++)
        {
            BufferUtil.adnj();
        }
    }
}
