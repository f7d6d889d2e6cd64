/// <summary>
/// Acts as a layout item with no text, style or drawing of its own, holding a child list and a
/// hashtable that maps child keys to integer offsets. Its position lives in one rectangle field:
/// the location getter and setter and the bounds getter all use it, while SetBounds ignores its
/// argument. Enumeration goes to the offsets table, so a foreach over the item yields its
/// key/offset entries. The item's own MoveNext, Reset and Current members throw instead of
/// iterating.
/// </summary>
internal class CompositeItem : LayoutItem, System.Collections.IEnumerable, System.Collections.IEnumerator
{
    /// <summary>
    /// Only SetLocation writes this after the constructor, so its size stays zero and Bounds
    /// reports a zero-size rectangle at the current location.
    /// </summary>
    private System.Drawing.RectangleF bounds;
    private ChildList children;
    private System.Collections.Hashtable offsets;

    internal CompositeItem()
    {
        this.offsets = new System.Collections.Hashtable();
        this.children = new ChildList();
        this.bounds = System.Drawing.RectangleF.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF Location()
    {
        return this.bounds.Location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLocation(System.Drawing.PointF location)
    {
        this.bounds.Location = location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF Bounds()
    {
        return this.bounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string Caption()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF ClipBounds()
    {
        return System.Drawing.Rectangle.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetBounds(System.Drawing.RectangleF value)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float LineSpacing()
    {
        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF GetCenter()
    {
        System.Drawing.RectangleF rect = this.Bounds();
        // With the zero-size bounds this is just the location, so a location of (10, 20) gives a
        // center of (10, 20).
        return new System.Drawing.PointF(rect.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Padding()
    {
        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string Label()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Scale()
    {
        return 1f;
    }

    public override System.Collections.IEnumerator GetEnumerator()
    {
        // Returns the offsets table's enumerator, so callers receive DictionaryEntry values in
        // hashtable order rather than insertion order.
        return this.Offsets().GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public override bool MoveNext()
    {
        // The item itself is not a cursor: iteration must go through GetEnumerator, and calling
        // these IEnumerator members directly always throws.
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }

    void System.Collections.IEnumerator.Reset()
    {
        this.Reset();
    }

    internal override void Render(ILayoutSink sink)
    {
    }

    internal void AddOffset(ChildKey key, int offset)
    {
        // Hashtable.Add throws ArgumentException for a key that is already present, and also for a
        // null key, so each child key can be registered only once.
        this.Offsets().Add(key, offset);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChildList Children()
    {
        return this.children;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetChildren(ChildList value)
    {
        // Replaces the child list but leaves the offsets table untouched, so offsets recorded for
        // the previous list remain.
        this.children = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsHidden()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Current()
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Indent()
    {
        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsBreak()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Hashtable Offsets()
    {
        return this.offsets;
    }
}
