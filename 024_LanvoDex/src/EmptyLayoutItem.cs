internal partial class EmptyLayoutItem : LayoutItem, System.Collections.IEnumerable, System.Collections.IEnumerator
{
    internal override System.Drawing.PointF Location()
    {
        // Both getters return the shared default point (0,0), so Location and Anchor always agree.
        return emptyLocation;
    }

    /// <summary>
    /// The setter ignores the value, so Location never changes from (0,0).
    /// </summary>
    internal override void Location(System.Drawing.PointF value)
    {
    }

    internal override System.Drawing.RectangleF Bounds()
    {
        return emptyBounds;
    }

    /// <summary>
    /// The parent is ignored, so this item is never attached to a document.
    /// </summary>
    internal override void Parent(Document2 value)
    {
    }

    internal override string Text()
    {
        return "";
    }

    internal override System.Drawing.RectangleF Clip()
    {
        // Rectangle.Empty converts implicitly to an all-zero RectangleF.
        return System.Drawing.Rectangle.Empty;
    }

    internal override void Bounds(System.Drawing.RectangleF value)
    {
    }

    internal override float Padding()
    {
        return 0f;
    }

    internal override System.Drawing.PointF Anchor()
    {
        return emptyLocation;
    }

    internal override float Zoom()
    {
        // A zoom of 1 is a neutral scale, so this item leaves sizes unchanged.
        return 1f;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override float Rotation()
    {
        return 0f;
    }

    /// <summary>
    /// Enumerating always throws an InvalidOperationException whose message ends with this item's
    /// ToString().
    /// </summary>
    public override System.Collections.IEnumerator GetEnumerator()
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17) + ToString());
    }

    /// <summary>
    /// The explicit interface members forward to the overrides, so callers that go through
    /// IEnumerable or IEnumerator also get the exception.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 15) + ToString());
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2) + ToString());
    }

    void System.Collections.IEnumerator.Reset()
    {
        Reset();
    }

    internal override bool IsVisible()
    {
        return false;
    }

    /// <summary>
    /// Asking for a value throws in the same way as enumeration does.
    /// </summary>
    public override object Value()
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 0) + ToString());
    }

    internal override float Spacing()
    {
        return 0f;
    }

    internal override bool IsEmpty()
    {
        return false;
    }

    internal override string Label()
    {
        return "";
    }

    /// <summary>
    /// Runs once, before first use of the type, and sets the shared location and bounds fields to a
    /// zero point and a zero-size rectangle.
    /// </summary>
    static EmptyLayoutItem()
    {
        emptyLocation = default(System.Drawing.PointF);
        emptyBounds = default(System.Drawing.RectangleF);
    }
}
