// Written from its callers: the display unit of a value axis label (IDocumentReader.SetPosition, TextFormat.Style,
// CellRenderer.RenderState, IDocumentReader among the written files), held by no folder. Formatter.ToStatusCode gives the numbered names from the
// display-unit codes of LegendPosition: the value is the power of ten the axis values are divided by, negated (hundreds -2,
// thousands -3, millions -6, billions -9, trillions -12; 0 none). TextFormat.Name tests nine other names, one per built-in
// unit, but its label texts are hidden strings that tell none apart, so nothing fixes which unit each stands for: they take
// fresh distinct values.
internal enum ErrorCode5
{
    Value0 = 0,
    ValueMinus2 = -2,
    ValueMinus3 = -3,
    ValueMinus6 = -6,
    ValueMinus9 = -9,
    ValueMinus12 = -12,
    Timeout = 1,
    Overflow = 2,
    Denied = 3,
    Busy = 4,
    NotFound = 5,
    InvalidArgument = 6,
    NotSupported = 7,
    Failed = 8,
    Success = 9,
}
