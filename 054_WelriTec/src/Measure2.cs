[System.Flags]
internal enum Measure2 : int {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    // TextMeasurer.cs's line kinds, as its twin TextMeasurer.2 flags the same lines (Spire.Layouting.TextLineType) with
    // LanvoDex LineType's numbers: NewLine = NewLineBreak 1, LastLine = FirstParagraphLine 4 (TrimFragment keeps the
    // leading blanks of such a line), Wrapped = LastParagraphLine 8.
    NewLine = Bit0,
    LastLine = Bit2,
    Wrapped = Bit3,
}
