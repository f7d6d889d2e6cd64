/*
 * Holds a graphic's bounds, a GraphicsCommand and a table mapping LineShape keys to integer
 * indexes, with the text-oriented overrides returning empty, zero or fixed values. Enumerating it
 * yields the table's entries. Its own MoveNext, Reset and Current throw InvalidOperationException,
 * so iteration has to go through GetEnumerator.
 */
using System;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// Graphic element with its bounds, page drawing info and line shape indexes.
/// </summary>
internal class GraphicsElement : ElementEnumerator, IEnumerable, IEnumerator
{
    private RectangleF bounds;
    private GraphicsCommand pageInfo;
    private Hashtable keyIndexMap;

    internal GraphicsElement()
    {
        keyIndexMap = new Hashtable();
        pageInfo = new GraphicsCommand();
        bounds = RectangleF.Empty;
    }

    /// <summary>
    /// Returns the top-left corner of the bounds.
    /// </summary>
    internal override PointF IsEnabled()
    {
        return bounds.Location;
    }

    /// <summary>
    /// Moves the rectangle without resizing it, so a new instance reports zero-size bounds at the
    /// given point.
    /// </summary>
    internal override void SetPosition(PointF location)
    {
        bounds.Location = location;
    }

    internal override RectangleF Bounds()
    {
        return bounds;
    }

    internal override string Label()
    {
        return "";
    }

    internal override float Width()
    {
        return 0f;
    }

    /// <summary>
    /// Centre of the bounds: a rectangle at (10, 20) sized 40 by 30 gives (30, 35).
    /// </summary>
    internal override PointF Anchor()
    {
        RectangleF rect = Bounds();
        return new PointF(rect.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }

    internal override float Scale()
    {
        return 0f;
    }

    internal override FontStyle Style()
    {
        return FontStyle.Undefined;
    }

    internal override string Caption()
    {
        return "";
    }

    internal override float Opacity()
    {
        return 1f;
    }

    /// <summary>
    /// Items are DictionaryEntry pairs of LineShape and index, in no set order.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        return KeyIndex().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException("");
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException("");
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    internal override void Render(SizedShape context)
    {
    }

    /// <summary>
    /// Hashtable.Add throws on a null shape or on one already present, so each shape maps to a
    /// single index.
    /// </summary>
    internal void AddEntry(LineShape shape, int index)
    {
        KeyIndex().Add(shape, index);
    }

    internal GraphicsCommand PageInfo()
    {
        return pageInfo;
    }

    internal void SetPageInfo(GraphicsCommand info)
    {
        pageInfo = info;
    }

    internal override bool IsSelected()
    {
        return false;
    }

    public override object Current
    {
        get { throw new InvalidOperationException(""); }
    }

    internal override float Weight()
    {
        return 0f;
    }

    internal override bool IsVisible()
    {
        return false;
    }

    internal Hashtable KeyIndex()
    {
        return keyIndexMap;
    }
}
