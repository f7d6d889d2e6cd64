/// <summary>
/// Bundles a DATADIR record with the Header and Directory given at construction; the getters return
/// those same references, and nothing reassigns them afterwards.
/// </summary>
internal class DirectoryEntry
{
    private Header _header;
    private Directory _directory;
    private Spire.CompoundFile.Doc.Native.DATADIR _dataDir;

    #region  Methods
    public Header GetHeader()
    {
        return _header;
    }

    public Directory GetDirectory()
    {
        return _directory;
    }

    public Spire.CompoundFile.Doc.Native.DATADIR GetDataDir()
    {
        return _dataDir;
    }
    #endregion

    #region  Constructors
    /// <summary>
    /// Keeps the arguments as passed without null checks, so a getter returns null if null was
    /// supplied.
    /// </summary>
    public DirectoryEntry(Spire.CompoundFile.Doc.Native.DATADIR dataDir, Header header, Directory directory)
    {
        _header = header;
        _directory = directory;
        _dataDir = dataDir;
    }
    #endregion
}
