/// <summary>
/// Behaves as a plain DataRecord; session, code, count and payload are handed to the base
/// untouched.
/// </summary>
internal class DataTableRecord : DataRecord
{
    #region public

    /// <summary>
    /// Initializes a new instance of the <see cref="DataTableRecord"/> class.
    /// </summary>
    public DataTableRecord(ExportSessionBase header, ushort firstCode, ushort entryCount, byte[] glyphIndexArray)
        : base(header, firstCode, entryCount, glyphIndexArray)
    {
    }
    #endregion    
}
