/// <summary>
/// Calls DiagnosticsHelper.Trace repeatedly, re-reading RuntimeHelper.GetCount before every
/// iteration to decide whether to continue.
/// </summary>
internal class LoopIterator : FontHandle
{
    public LoopIterator(ActionContext context)
        : base(context)
    {
    }

    public override void Execute()
    {
        for (int i = 0; i < RuntimeHelper.GetCount(); i++)
        {
            DiagnosticsHelper.Trace();
        }
    }
}
