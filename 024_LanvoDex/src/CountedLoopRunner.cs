/// <summary>
/// Calls CounterSteps.alyw once per iteration, repeating while the index stays below
/// ConfigHelper.mrx().
/// </summary>
internal class CountedLoopRunner : CodecBase
{
    public CountedLoopRunner (DecodeContext context):base(context)
    {
    }
    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int i = 0; i < ConfigHelper.mrx(); i++)
        {
            CounterSteps.alyw();
        }
    }
}
