internal partial class RangeSegment : RangeActionBase
{
    /// <summary>
    /// Kind and value are stored as given, without validation, and are passed unchanged to the item
    /// CreateItems builds.
    /// </summary>
    public RangeSegment(ActionContext context, int index, int kind, int value)
        : base(context, index)
    {
        segmentKind = kind;
        segmentValue = value;
    }

    public override bool IsTerminal
    {
        get
        {
            // True only for the exact pair kind 3 with value 0. Any other combination is
            // non-terminal.
            return segmentKind == 3 && segmentValue == 0;
        }
    }

    /// <summary>
    /// Always returns a one-element array built from the stored kind, value, context and position.
    /// </summary>
    protected override ActionItem[] CreateItems()
    {
        return new ActionItem[] { new RangeActionItem(segmentKind, segmentValue, Context, Position) };
    }
}
