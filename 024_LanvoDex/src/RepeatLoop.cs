/*
 * Calls LoopBody.alzu once per iteration and re-reads LoopCounter.nkf as the loop bound before
 * each pass.
 */
using Spire.License;

internal class RepeatLoop : DecoderBase
{
    public RepeatLoop(DecodeContext context)
        : base(context)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int i = 0; i < LoopCounter.nkf(); i++)
        {
            LoopBody.alzu();
        }
    }
}
