/// <summary>
/// Calls ScriptRunner.adur once per pass; LoopLimits.jlc() is evaluated again before each pass to
/// set the count.
/// </summary>
internal class CountingLoopOperation : DecoderBase
{
    public CountingLoopOperation(DecodingContext context) : base(context)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int index = 0; index < LoopLimits.jlc(); index++)
        {
            ScriptRunner.adur();
        }
    }
}
