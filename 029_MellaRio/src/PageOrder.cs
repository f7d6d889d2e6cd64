internal enum PageOrder : int
{
    /// <summary>
    /// This enum has two codes, 0 and 1.
    /// </summary>
    Order0 = 0,
    Order1 = 1,
    // the callers' other names (a data bar's border kind: DataBarFormat, SheetXmlWriter9's x14 data bar writer): no number
    // of theirs reaches a file; fresh values after the placeholders
    Default = 2,
    Solid = 3
}
