/// <summary>
/// Calls LayoutHelper.Apply repeatedly, re-reading Metrics.GetCount before each pass to decide
/// whether to continue.
/// </summary>
internal class LoopOperation : LayoutBase
{
    public LoopOperation(ExecutionContext context) : base(context)
    {
    }

    public override void Execute()
    {
        for (int i = 0; i < Metrics.GetCount(); i++)
        {
            LayoutHelper.Apply();
        }
    }
}
