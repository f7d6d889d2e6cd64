/*
 * Adapts an ImageItem into a leaf Element2. Text, location, source bounds, font and colour are
 * read from the item, or written through to it. The bounds rectangle is a copy taken at
 * construction, and MergeWith widens it. Style flags are worked out once in the constructor, so
 * later style changes on the item are not seen here. Enumeration members throw, and leading and
 * scale are static values shared by every instance.
 */
using System;
using System.Drawing;
using System.Collections;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class Container : Element2, IEnumerable, IEnumerator
{
    private static float leading;
    private static float scale;
    private ImageItem source;
    private RectangleF bounds;
    private FontStyle styleFlags;

    internal Container(ImageItem item)
    {
        source = item;
        // Bounds are copied once here, so SetLocation and SetSourceBounds change only the item and
        // never update this copy.
        bounds = source.Bounds();
        InitStyleFlags();
    }
    internal override void ApplyLayout(IPageCanvas canvas)
    {
    }
    /// <summary>
    /// Bold and Italic are tested as separate bits, so a Bold|Italic style sets both flags. Other
    /// System.Drawing style bits, such as Underline, are not carried over.
    /// </summary>
    private void InitStyleFlags()
    {
        if (source.TextAttributes().Style() == System.Drawing.FontStyle.Regular)
        {
            styleFlags = FontStyle.Regular;
        }
        if ((source.TextAttributes().Style() & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            styleFlags |= FontStyle.Bold;
        }
        if ((source.TextAttributes().Style() & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            styleFlags |= FontStyle.Italic;
        }
    }
    internal override PointF Location()
    {
        return source.Location();
    }
    internal override void SetLocation(PointF location)
    {
        source.SetLocation(location);
    }
    internal override string Text()
    {
        return source.Text();
    }
    internal override RectangleF SourceBounds()
    {
        return source.SourceBounds();
    }
    internal override void SetSourceBounds(RectangleF sourceBounds)
    {
        source.SetSourceBounds(sourceBounds);
    }
    /// <summary>
    /// Appends the other element's text and width to this item, then grows the local bounds to
    /// cover both. For example, (0,0,10,5) merged with (10,0,4,5) gives (0,0,14,5).
    /// </summary>
    internal void MergeWith(Container other)
    {
        source.AppendText(other.Text(), other.Bounds().Width);
        bounds = RectangleF.Union(Bounds(), other.Bounds());
    }
    /// <summary>
    /// Empties the item's text and resets the local bounds to the zero rectangle, so Width() and
    /// Center() then report zero.
    /// </summary>
    internal void ClearBounds()
    {
        source.ClearText();
        bounds = default(RectangleF);
    }
    internal override float FontSize()
    {
        return source.TextAttributes().FontSize();
    }
    internal TextAttributes SourceElement()
    {
        return source.TextAttributes();
    }
    internal TextAttributes SourceAttributes()
    {
        return source.TextAttributes();
    }
    internal override FontStyle StyleFlags()
    {
        return styleFlags;
    }
    internal ArgbColor Container2()
    {
        return source.Color();
    }
    internal override RectangleF Bounds()
    {
        return bounds;
    }
    /// <summary>
    /// Returns the midpoint of the local bounds: a rectangle at (10,20) sized 30x40 gives (25,40).
    /// </summary>
    internal override PointF Center()
    {
        RectangleF rectangleF = Bounds();
        return new PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }
    internal override float Scale()
    {
        return scale;
    }
    internal override float Leading()
    {
        return leading;
    }
    /// <summary>
    /// As a leaf, this element throws from every enumeration member and from Payload, with
    /// ToString() as the message.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException("" + ToString());
    }
    public override bool MoveNext()
    {
        throw new InvalidOperationException("" + ToString());
    }
    /// <summary>
    /// These explicit interface methods forward to the virtual overrides, so they throw too.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
        return ((Element2)this).MoveNext();
    }
    public override void Reset()
    {
        throw new InvalidOperationException("" + ToString());
    }
    void IEnumerator.Reset()
    {
        ((Element2)this).Reset();
    }
    internal override bool IsCollapsed()
    {
        return false;
    }
    public override object Payload()
    {
        throw new InvalidOperationException("" + ToString());
    }
    internal override float Width()
    {
        return Bounds().Width;
    }
    internal override string FontFamily()
    {
        return source.TextAttributes().FontFamily();
    }
    internal override bool IsRenderable()
    {
        return true;
    }
    /// <summary>
    /// Every Container reports a leading of 0.3 and a scale of 1.
    /// </summary>
    static Container()
    {
        leading = 0.3f;
        scale = 1;
    }
}
