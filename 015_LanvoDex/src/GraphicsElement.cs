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

    internal override PointF Offset()
    {
        return bounds.Location;
    }

    internal override void SetLocation(PointF location)
    {
        bounds.Location = location;
    }

    internal override RectangleF Bounds()
    {
        return bounds;
    }

    internal override string Text()
    {
        return "";
    }

    internal override float AverageSpacing()
    {
        return 0f;
    }

    internal override PointF Origin()
    {
        RectangleF rect = Bounds();
        return new PointF(rect.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }

    internal override float Height()
    {
        return 0f;
    }

    internal override FontStyle DominantFontStyle()
    {
        return FontStyle.Undefined;
    }

    internal override string FullText()
    {
        return "";
    }

    internal override float Width()
    {
        return 1f;
    }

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

    internal override void DrawUnderline(RenderContext context)
    {
    }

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

    internal override bool IsLeaf()
    {
        return false;
    }

    public override object Current
    {
        get { throw new InvalidOperationException(""); }
    }

    internal override float MaxWidth()
    {
        return 0f;
    }

    internal override bool IsContainer()
    {
        return false;
    }

    internal Hashtable KeyIndex()
    {
        return keyIndexMap;
    }
}
