// Written from its caller (EntryIndexer.WriteCell WriteCell, a title's layout): the last two bool setters of the
// text layout (the second rendering, CellRecordWriter.8 out, sets the same two at this place: the locked flag from the
// pinned/expanded flags, then the visible flag always true).
// SetPinned: the setter of IsClipped(), the flag that places a label or title in chart units rather than relative to its
//   default place (CellViewport.Visible in UpdateBounds, TextBoxLayout.UseChartUnits in Layout, see the other ITextLayout partial).
// SetPositioned: CellViewport's ForwardOffset (the direction a centred data label's offset is taken in, true by default).
//   TextBoxLayout holds no such flag: it takes that direction from the chart kind (Layout: Bar subtracts), so it keeps
//   nothing here.
internal partial interface ITextLayout
{
    void SetPinned(bool value);

    void SetPositioned(bool value);
}

internal partial class CellViewport
{
    void ITextLayout.SetPinned(bool value)
    {
        Visible = value;
    }

    void ITextLayout.SetPositioned(bool value)
    {
        ForwardOffset = value;
    }
}

internal partial class TextBoxLayout
{
    void ITextLayout.SetPinned(bool value)
    {
        UseChartUnits(value);
    }

    void ITextLayout.SetPositioned(bool value)
    {
        // The offset direction follows the chart kind in Layout; the text box keeps no flag for it.
    }
}
