/// <summary>
/// Holds an enabled flag and row and column counts, which Read fills through TableDimensionsReader
/// from a reader.
/// </summary>
internal class TableDimensions
{
    public bool IsEnabled;

    public static TableDimensions Read(BinaryFontReader reader, byte recordType)
    {
        TableDimensions dimensions = new TableDimensions();
        TableDimensionsReader.Read(reader, recordType, dimensions);
        return dimensions;
    }
    public short Rows;

    public short Columns;
}
