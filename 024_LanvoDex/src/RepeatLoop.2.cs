/// <summary>
/// Calls Engine.akxb repeatedly, re-reading Limits.mln() before every pass, so a limit that changes
/// mid-loop alters the count.
/// </summary>
internal class RepeatLoop : DecoderBase
{
    public RepeatLoop(DecodeContext context) : base(context)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int count = 0;

        while (count < Limits.mln())
        {
            Engine.akxb();
            count++;
        }
    }
}
