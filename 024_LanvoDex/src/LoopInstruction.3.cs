/// <summary>
/// Calls Sequencer.adqp once per pass, re-reading ItemCounter.jia() as the bound before each pass.
/// </summary>
internal class LoopInstruction : ContextualInstruction
{
    public LoopInstruction(Context context) : base(context)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        for (int i = 0; i < ItemCounter.jia(); i++)
        {
            Sequencer.adqp();
        }
    }
}
