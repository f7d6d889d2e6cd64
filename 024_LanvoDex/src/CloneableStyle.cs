internal partial class CloneableStyle : ActionNode, IStyleValue
{
    /// <summary>
    /// The row that Convert delegates to; it may be null.
    /// </summary>
    public CellRow Successor
    {
        get
        {
            return successor;
        }
        set
        {
            successor = value;
        }
    }
    protected override ColorValue2 Convert(ParentContext context)
    {
        // When no successor is set, conversion yields ColorValue2.Empty instead of failing.
        var recv = Successor;
        if (recv != null)
        {
            return recv.Convert(context, null);
        }
        else
        {
            return ColorValue2.Empty;
        }
    }
    /// <summary>
    /// The copy gets its own clone of the successor, not the same instance, and then CopyTo copies
    /// the ActionNode base state.
    /// </summary>
    public override CellRow Clone()
    {
        CloneableStyle obj = new CloneableStyle();
        if (Successor != null)
        {
            obj.Successor = Successor.Clone();
        }
        base.CopyTo(obj);
        return obj;
    }
    /// <summary>
    /// The given row becomes the successor directly, without cloning.
    /// </summary>
    public override void Assign(CellRow value)
    {
        Successor = value;
    }
}
