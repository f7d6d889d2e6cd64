internal partial class EmptyLayoutElement : LayoutElement, System.Collections.IEnumerable, System.Collections.IEnumerator
{
    /// <summary>
    /// Always returns the zero point, because the element has no position of its own.
    /// </summary>
    internal override System.Drawing.PointF Location()
    {
        return EmptyLayoutElement.defaultLocation;
    }

    /// <summary>
    /// Ignores the value, so a later Location() call still returns the zero point.
    /// </summary>
    internal override void Location(System.Drawing.PointF A_0)
    {
    }

    /// <summary>
    /// Always returns the empty default rectangle, so the element takes up no space in layout.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds()
    {
        return EmptyLayoutElement.defaultBounds;
    }

    /// <summary>
    /// Draws nothing on the canvas.
    /// </summary>
    internal override void Accept(LayoutCanvas A_0)
    {
    }

    internal override string Text()
    {
        return "";
    }

    internal override float Padding()
    {
        return 0f;
    }

    internal override System.Drawing.PointF Origin()
    {
        return EmptyLayoutElement.defaultLocation;
    }

    /// <summary>
    /// Returns 1 rather than 0, unlike the other spacing-like values here.
    /// </summary>
    internal override float Spacing()
    {
        return 1f;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override float Margin()
    {
        return 0f;
    }

    /// <summary>
    /// Enumerating this element always fails, and the message includes ToString().
    /// </summary>
    public override System.Collections.IEnumerator GetEnumerator()
    {
        throw new System.InvalidOperationException("Boundary Requirements: "+ToString());
    }

    /// <summary>
    /// Forwards to the virtual override, so enumerating through the non-generic interface throws
    /// the same exception.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return ((LayoutElement)this).GetEnumerator();
    }

    /// <summary>
    /// Throws like GetEnumerator; MoveNext through the interface also lands here.
    /// </summary>
    public override bool MoveNext()
    {
        throw new System.InvalidOperationException("Boundary Requirements: "+ToString());
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        return ((LayoutElement)this).MoveNext();
    }

    /// <summary>
    /// Throws; Reset through the interface also lands here.
    /// </summary>
    public override void Reset()
    {
        throw new System.InvalidOperationException("Boundary Requirements: "+ToString());
    }

    void System.Collections.IEnumerator.Reset()
    {
        ((LayoutElement)this).Reset();
    }

    internal override bool IsContainer()
    {
        return false;
    }

    /// <summary>
    /// Reading the tag always throws.
    /// </summary>
    public override object Tag()
    {
        throw new System.InvalidOperationException("Boundary Requirements: "+ToString());
    }

    internal override float Ascent()
    {
        return 0f;
    }

    /// <summary>
    /// Always hidden, so visibility checks skip it.
    /// </summary>
    internal override bool IsVisible()
    {
        return false;
    }

    internal override string Caption()
    {
        return "";
    }

    /// <summary>
    /// Sets both shared defaults to the zero point and the empty rectangle, which every instance
    /// returns.
    /// </summary>
    static EmptyLayoutElement()
    {
        defaultLocation = default(System.Drawing.PointF);
        defaultBounds = default(System.Drawing.RectangleF);
    }
}
