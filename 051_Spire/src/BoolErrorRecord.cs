/// <summary>
/// Carries no state or logic of its own; construction is delegated entirely to DataRecord.
/// </summary>
internal class BoolErrorRecord : DataRecord
{
    #region public

    /// <summary>
    /// Initializes a new instance of the <see cref="BoolErrorRecord"/> class.
    /// </summary>
    public BoolErrorRecord(ExportSessionBase header, ushort firstCode, ushort entryCount, byte[] glyphIndexArray)
        : base(header, firstCode, entryCount, glyphIndexArray)
    {
    }
    #endregion    
}
