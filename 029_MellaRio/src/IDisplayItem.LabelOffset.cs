// Written from its caller (EntryIndexer.WriteRichTextRuns WriteCellStyle): the setter of the display item's label offset (percent,
// default 100), which the interface leaves out. The out twin CellRecordWriter.7.cs:246 passes the chart text settings'
// Scale() to the item's SetScale in the same place; TextStyle declares it as ScalePercent (sets width), ItemTextFormat
// keeps the same width field behind its write-only ZoomPercent.
internal partial interface IDisplayItem
{
    void ScalePercent(int value);
}

internal partial class ItemTextFormat
{
    void IDisplayItem.ScalePercent(int value)
    {
        width = value;
    }
}
