/// <summary>
/// Calls Diagnostics.Trace repeatedly, checking Limits.MaxIterations() again before each pass; a
/// limit of zero or less means no calls.
/// </summary>
internal class LoopInstruction : LoopInstructionBase
{
    public LoopInstruction(DecoderContext context)
        : base(context)
    {
    }

    public override void Execute()
    {
        for (int i = 0; i < Limits.MaxIterations(); i++)
        {
            Diagnostics.Trace();
        }
    }
}
