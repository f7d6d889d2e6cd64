// Written from its callers: the ITextLayout members the chart-to-image renderer (EntryIndexer.WriteCell WriteCell) sets on a
// title/label layout, and the ones the interface already names, forwarded explicitly to what its two implementers
// (TextBoxLayout on a ChartView, CellViewport on a PagePreview) hold under other names (as for IRecordReader).

internal partial interface ITextLayout
{
    BorderWriter GetBorderWriter();

    void SetColor(System.Drawing.Color value);

    void SetLeft(int value);

    void SetTop(int value);

    System.Drawing.Font GetFont();
}

internal partial class TextBoxLayout
{
    BorderWriter ITextLayout.GetBorderWriter()
    {
        return FormatSettings();
    }

    // The font colour: CellFont() sets it with the font.
    void ITextLayout.SetColor(System.Drawing.Color value)
    {
        FontColor(value);
    }

    System.Drawing.Color ITextLayout.GetColor()
    {
        return FontColor();
    }

    void ITextLayout.SetFont(System.Drawing.Font value)
    {
        ApplyFont(value);
    }

    void ITextLayout.SetLeft(int value)
    {
        BoundsLeft(value);
    }

    void ITextLayout.SetTop(int value)
    {
        BoundsTop(value);
    }

    System.Drawing.Font ITextLayout.GetFont()
    {
        return CellFont();
    }
}

internal partial class CellViewport
{
    BrushHost ITextLayout.GetBrushHost()
    {
        return Parent;
    }

    BorderWriter ITextLayout.GetBorderWriter()
    {
        return ChildScrolls;
    }

    // The font colour: Font()/Color() are the pair TextBoxLayout holds as CellFont()/FontColor().
    void ITextLayout.SetColor(System.Drawing.Color value)
    {
        Color(value);
    }

    System.Drawing.Color ITextLayout.GetColor()
    {
        return Color();
    }

    void ITextLayout.SetFont(System.Drawing.Font value)
    {
        SetFont(value);
    }

    void ITextLayout.SetLeft(int value)
    {
        Left = value;
    }

    // top is kept behind GetLineCount()/SetLineCount (as TextBoxLayout's GetLineCount()/BoundsTop).
    void ITextLayout.SetTop(int value)
    {
        SetLineCount(value);
    }

    System.Drawing.Font ITextLayout.GetFont()
    {
        return Font();
    }
}
