/*
 * A zero-size layout element that carries a PDF annotation and a table of path tags, with no text
 * or children. SetLocation can move it, but SetBounds discards its argument, so the bounds keep
 * the zero size they start with. Enumeration runs over the tag table, while HasContent,
 * ResetLayout and GetCurrent throw.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LayoutElement2 : ElementBase3, IEnumerable, IEnumerator
{
    /// <summary>
    /// Starts as RectangleF.Empty, and only SetLocation changes it, moving its position alone.
    /// </summary>
    private RectangleF bounds;
    private PdfAnnotation annotation;
    /// <summary>
    /// Maps each GraphicsPath3 to an int. Hashtable.Add throws when the path is already present.
    /// </summary>
    private Hashtable tags;

    internal LayoutElement2()
    {
        tags = new Hashtable();
        annotation = new PdfAnnotation();
        bounds = RectangleF.Empty;
    }

    #region methods

    internal override PointF GetLocation()
    {
        return bounds.Location;
    }

    internal override void SetLocation(PointF location)
    {
        bounds.Location = location;
    }

    internal override RectangleF GetBounds()
    {
        return bounds;
    }

    internal override string GetText()
    {
        return "";
    }

    internal override RectangleF GetDefaultBounds()
    {
        return RectangleF.Empty;
    }

    internal override void SetBounds(RectangleF value)
    {
    }

    internal override float GetMargin()
    {
        return 0f;
    }

    internal override PointF GetCenter()
    {
        RectangleF area = GetBounds();
        // Because the size stays zero, the center is the same point as the location.
        return new PointF(area.Width / 2f + GetBounds().X, GetBounds().Height / 2f + GetBounds().Y);
    }

    internal override float GetIndent()
    {
        return 0f;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override string GetFontName()
    {
        return "";
    }

    internal override float GetScale()
    {
        return 1f;
    }

    /// <summary>
    /// Yields one DictionaryEntry of path and value for each tag.
    /// </summary>
    public override IEnumerator GetEnumerator2()
    {
        return GetTags().GetEnumerator();
    }

    public override bool HasContent()
    {
        throw new InvalidOperationException("This element does not support enumeration.");
    }

    public override void ResetLayout()
    {
        throw new InvalidOperationException("This element does not support enumeration.");
    }

    internal override void Draw(RenderContext2 context)
    {
    }

    internal void AddTag(GraphicsPath3 path, int value)
    {
        GetTags().Add(path, value);
    }

    internal PdfAnnotation GetAnnotation()
    {
        return annotation;
    }

    internal void SetAnnotation(PdfAnnotation value)
    {
        // Replaces the annotation created in the constructor, and a null value is stored as given.
        annotation = value;
    }

    internal override bool IsBreakable()
    {
        return false;
    }

    public override object GetCurrent()
    {
        throw new InvalidOperationException("This element does not support enumeration.");
    }

    internal override float GetBaseline()
    {
        return 0f;
    }

    internal override bool IsSelected()
    {
        return false;
    }

    internal Hashtable GetTags()
    {
        return tags;
    }

    #endregion
}
