// Written from its caller (the chart-to-image writer EntryIndexer.WriteCell WriteTextRun): the setter of the fill's
// invert-if-negative flag, from the element fill's flag (ShapeColorFormat.IsDirty, AREAFORMAT flags bit 2 "invert if negative"
// as SpreadsheetRecordReader's WriteFormatRecords reads it). Both implementers hold that flag as the public bool the interface
// reads as IsEmpty (BrushFactory.InvertIfNegative, TileStyle.IsCustom: the inverted fill the bar renderers test); their
// setters mark it as set explicitly (invertIfNegativeIsAuto, IsDefault cleared).
internal partial interface BrushHost
{
    void SetDirty(bool value);
}

internal partial class BrushFactory
{
    void BrushHost.SetDirty(bool value)
    {
        InvertIfNegative = value;
    }
}

internal partial class TileStyle
{
    void BrushHost.SetDirty(bool value)
    {
        IsCustom = value;
    }
}
