/// <summary>
/// Adds nothing to DataRecord; all four constructor arguments go to the base exactly as given.
/// </summary>
internal class ArrayFormulaRecord : DataRecord
{
    #region public

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayFormulaRecord"/> class.
    /// </summary>
    public ArrayFormulaRecord(ExportSessionBase header, ushort firstCode, ushort entryCount, byte[] glyphIndexArray)
        : base(header, firstCode, entryCount, glyphIndexArray)
    {
    }
    #endregion    
}
