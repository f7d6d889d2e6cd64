/// <summary>
/// Its behaviour comes wholly from DataRecord; the constructor passes session, code, count and
/// payload through unchanged.
/// </summary>
internal class SharedFormulaRecord : DataRecord
{
    #region public

    /// <summary>
    /// Initializes a new instance of the <see cref="SharedFormulaRecord"/> class.
    /// </summary>
    public SharedFormulaRecord(ExportSessionBase header, ushort firstCode, ushort entryCount, byte[] glyphIndexArray)
        : base(header, firstCode, entryCount, glyphIndexArray)
    {
    }
    #endregion    
}
