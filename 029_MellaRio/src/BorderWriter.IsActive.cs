// Written from its callers: whether a chart line is drawn at all (BorderWriter.IsActive), held by both implementers as
// their one public bool test of the line kind (kind is not None): LineFormat.HasKind() and ElementStyle.HasMode().
// The chart writer (EntryIndexer.WriteCell WriteBorder) and ViewRenderer also set the line colour and whether the theme colour is
// used: the plain colour setters (LineFormat.Color, ElementStyle.LineColor) and the flag that lets the theme or automatic
// colour in (LineFormat.Enabled, read by UpdateThemeColor/SetColor; ElementStyle's visible flag, read the same way by
// ApplyColor).
using System.Drawing;

internal partial interface BorderWriter
{
    void SetColor(Color value);

    void SetAutoColor(bool value);
}

internal partial class LineFormat
{
    bool BorderWriter.IsActive()
    {
        return HasKind();
    }

    void BorderWriter.SetColor(Color value)
    {
        Color = value;
    }

    void BorderWriter.SetAutoColor(bool value)
    {
        Enabled = value;
    }
}

internal partial class ElementStyle
{
    bool BorderWriter.IsActive()
    {
        return HasMode();
    }

    void BorderWriter.SetColor(Color value)
    {
        LineColor(value);
    }

    void BorderWriter.SetAutoColor(bool value)
    {
        SetVisible(value);
    }
}
