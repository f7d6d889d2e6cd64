/// <summary>
/// Resolves records and attributes by delegating to the brush that context.Owner.FindBrush returns.
/// CreateCopy yields a fresh instance, and change rows are ignored, including those arriving
/// through IChangeListener.
/// </summary>
internal class RecordDispatcher : BaseBrush, IChangeListener
{
    void IChangeListener.ApplyChange(CellRow row)
    {
        ((BaseBrush)this).ApplyChange(row);
    }

    public override BrushBase ResolveRecord(Context context)
    {
        BaseBrush brush = context.Owner.FindBrush(context);
        return brush.ResolveRecord(context);
    }

    public override BaseBrush CreateCopy()
    {
        return new RecordDispatcher();
    }

    public override ColorValue2 ResolveAttribute(Context context)
    {
        BaseBrush brush = context.Owner.FindBrush(context);
        return brush.ResolveAttribute(context);
    }

    public override void ApplyChange(CellRow row)
    {
    }
}
