/// <summary>
/// A DataRecord subtype with no own logic; the constructor forwards every argument to the base.
/// </summary>
internal class SharedStringRecord : DataRecord
{
    #region public

    /// <summary>
    /// Initializes a new instance of the <see cref="SharedStringRecord"/> class.
    /// </summary>
    public SharedStringRecord(ExportSessionBase header, ushort firstCode, ushort entryCount, byte[] glyphIndexArray)
        : base(header, firstCode, entryCount, glyphIndexArray)
    {
    }
    #endregion    
}
