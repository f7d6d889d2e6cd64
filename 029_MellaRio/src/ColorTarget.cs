// Written from its callers: which colour of a cell format the table-style factories set through CellFormat7.apam(target, ...);
// the numbers are the targets CellFormat7.SetRangeValue switches on (0 font colour, 1 fill background, 2 fill foreground).
internal static class ColorTarget
{
    internal const int Font = 0;
    internal const int PatternBackground = 1;
    internal const int PatternForeground = 2;
}
