// Written from its callers: the IDisplayItem members the two chart text formats leave out, forwarded to what each
// holds under its own name. The interface, TextStyle and ItemTextFormat declare the same run of members (font, colour,
// caption, one bool, width, depth, enabled, auto-rotation); the bool in the fourth place is the number-format source link
// (ItemTextFormat.IsAutoText, TextStyle.IsActive/SetActive: AxisScaleSolver.MatchSequences clears it when it sets a fixed format text,
// EntryIndexer.WriteRichTextRuns sets it from the chart's SourceLinked and sets the format only when it is false). The interface lists
// only its getter (IsSelected); SetSourceLinked is its setter, under the loader's name.
using System.Drawing;

internal partial interface IDisplayItem
{
    void SetSourceLinked(bool value);
}

internal partial class TextStyle
{
    void IDisplayItem.Font(Font value)
    {
        SetTextFont(value);
    }

    bool IDisplayItem.IsSelected()
    {
        return IsActive();
    }

    void IDisplayItem.SetSourceLinked(bool value)
    {
        SetActive(value);
    }
}

internal partial class ItemTextFormat
{
    bool IDisplayItem.IsSelected()
    {
        return IsAutoText;
    }

    void IDisplayItem.SetSourceLinked(bool value)
    {
        IsAutoText = value;
    }
}
