// Written from its callers (for ChartElementFormat.Unit and its readers/writers SpreadsheetRecordReader.ReadRecord,
// MellaRio.2, SheetXmlWriter.FormatValue/10.5, Formatter.ToFillKind, EnumTextConverter2.ColorToArgbHex, SpreadsheetHelpers, DocumentItem): the
// axis tick-label position (ECMA-376 ST_TickLblPos; MS-XLS TICK rlt, which the record reader and writer map by name: 0 none,
// 1 low, 2 high, 3 next to axis). Values in Alignment6's order (high, low, nextTo, none), since Formatter.ToFillKind maps
// ValueN onto Alignment6.ValueN, the renderers' tick-label position.
internal enum SaveMode
{
    High = 0,
    Low = 1,
    NextToAxis = 2,
    None = 3,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the positions
    Default = 4,
    Overwrite = 5,
    Append = 6,
    Merge = 7,
    ID_Background = 8,
    smallCross = 9,
    Bars = 10,
    Gray50 = 11
}
