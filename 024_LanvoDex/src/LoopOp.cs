/// <summary>
/// Calls Processor.aptw repeatedly, and ItemCounter.nvn() is re-read as the bound before every
/// iteration, so a count that changes during the loop changes the number of calls.
/// </summary>
internal class LoopOp : BaseCodec
{
    public LoopOp(ByteBuffer2 buffer)
        : base(buffer)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int i = 0; i < ItemCounter.nvn(); i++)
        {
            Processor.aptw();
        }
    }
}
