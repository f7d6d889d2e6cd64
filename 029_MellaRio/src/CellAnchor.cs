// Define the structure type named CellAnchor
internal struct CellAnchor
{
    // Define fields for various object types
    public int Row;
    /// <summary>
    /// As a struct, this value is copied on assignment. Changing a copy leaves the original
    /// unchanged.
    /// </summary>
    public int Column;
    public Worksheet2 Sheet;
    public RangeBounds Range;
    // Index of the sheet the reference points at, and of the workbook (external book) it lies in.
    public int SheetIndex;
    public int BookIndex;
}
