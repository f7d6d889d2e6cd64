internal enum GradientDirection : int
{
    /// <summary>
    /// This enum has two codes, 0 and 1.
    /// </summary>
    Direction0 = 0,
    Direction1 = 1,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Direction0,
    // the bubble size: the Scatter record's wBubbleSize 1 (area) and 2 (width) read as codes 0 and 1 (BiffSheetReader.5),
    // SpreadsheetRecordReader.ProcessTwoFlagRecord sets SizeByArea/SizeByWidth and SheetXmlWriter.WriteRecordContent tests Width
    SizeByArea = Direction0,
    SizeByWidth = Direction1,
    Width = Direction1,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    BottomLeft = 2,
    BottomRight = 3,
    TopLeft = 6,
    TopRight = 7,
    Vertical = 8
}
