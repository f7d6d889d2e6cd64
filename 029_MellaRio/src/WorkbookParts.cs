/// <summary>
/// Groups six fields of distinct types and has no methods or logic.
/// </summary>
internal class WorkbookParts
{
    internal CellStyle8 Sheets;
    internal FormatRecord4 Formats;
    internal CellStyleSet Styles;
    internal DefinedNameRecord3 Charts;
    internal ChannelState State;
    internal ToggleState2 Toggle;
}
