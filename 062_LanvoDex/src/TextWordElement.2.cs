/*
 * Wraps one TextRun as a leaf layout element. Text, location and font queries go to the run, while
 * the bounds are read from the run once at construction and then held in a field that only Merge
 * and Clear change. Merge grows this element by another one's text and width and joins their
 * rectangles. The enumeration members all throw InvalidOperationException, and HasChildren reports
 * no children.
 */
using System;
using System.Collections;
using System.Drawing;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
#pragma warning disable 109, 1591

internal partial class TextWordElement : LayoutElementBase, IEnumerable, IEnumerator
{
    internal TextWordElement(TextRun run)
    {
        // The run is assigned first because both the bounds capture and InitializeFontStyle read
        // from it.
        textRun = run;
        bounds = textRun.GetBounds();
        InitializeFontStyle();
    }

    /// <inheritdoc />
    internal override void Process(LayoutContext context)
    {
    }

    private void InitializeFontStyle()
    {
        // Regular is assigned only when the style is exactly Regular; otherwise Bold and Italic
        // are ORed onto the field's existing value, so Bold|Italic adds both flags and Underline
        // alone adds none.
        if (textRun.GetFont().GetStyle() == System.Drawing.FontStyle.Regular)
            fontStyle = PageFontStyle.Regular;
        if ((textRun.GetFont().GetStyle() & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
            fontStyle |= PageFontStyle.Bold;
        if ((textRun.GetFont().GetStyle() & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
            fontStyle |= PageFontStyle.Italic;
    }

    internal override PointF GetLocation()
    {
        return textRun.GetLocation();
    }

    internal override void SetLocation(PointF location)
    {
        // Moves only the run; the stored bounds used by GetBounds, GetCenter and GetWidth stay
        // unchanged.
        textRun.SetLocation(location);
    }

    internal override string GetText()
    {
        return textRun.GetText();
    }

    internal void Merge(TextWordElement other)
    {
        // Example: bounds (0,0,20,10) merged with (25,0,15,10) become (0,0,40,10), and the run
        // receives the other element's text together with its width of 15.
        textRun.Append(other.GetText(), other.GetBounds().Width);
        bounds = RectangleF.Union(GetBounds(), other.GetBounds());
    }

    internal void Clear()
    {
        textRun.Clear();
        bounds = new RectangleF();
    }

    internal override float GetFontSize()
    {
        return textRun.GetFont().GetSize();
    }

    internal FontInfo GetFont()
    {
        return textRun.GetFont();
    }

    internal FontInfo GetFontInfo()
    {
        return textRun.GetFont();
    }

    internal override PageFontStyle GetFontStyle()
    {
        return fontStyle;
    }

    internal ArgbColor GetColor()
    {
        return textRun.GetColor();
    }

    internal override RectangleF GetBounds()
    {
        return bounds;
    }

    internal override PointF GetCenter()
    {
        RectangleF rectangleF = GetBounds();
        // Example: bounds at X 10, Y 20 with width 40 and height 10 give a center of (30, 25).
        return new PointF(rectangleF.Width / 2f + GetBounds().X, GetBounds().Height / 2f + GetBounds().Y);
    }

    internal override float GetScale()
    {
        return defaultScale;
    }

    internal override float GetSpacing()
    {
        return defaultSpacing;
    }

    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException(TextWordElement.unsupportedMessage + ToString());
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException(TextWordElement.unsupportedMessage + ToString());
    }

    /// <summary>
    /// The explicit interface members forward to the public overrides, so a foreach over this
    /// element also throws.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException(TextWordElement.unsupportedMessage + ToString());
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    internal override bool HasChildren()
    {
        return false;
    }

    public override object GetCurrent()
    {
        throw new InvalidOperationException(TextWordElement.unsupportedMessage + ToString());
    }

    internal override float GetWidth()
    {
        return GetBounds().Width;
    }

    internal override string GetFontName()
    {
        return textRun.GetFont().GetName();
    }

    internal override bool IsLeaf()
    {
        return true;
    }

    static TextWordElement()
    {
        // These defaults are shared by every instance and are returned unchanged by GetSpacing and
        // GetScale.
        TextWordElement.defaultSpacing = 0.3f;
        TextWordElement.defaultScale = 1f;
    }
}
