/*
 * Groups a DATADIR directory type, a sprṲ entry and a CompoundFileStream into a holder whose
 * fields are set once by the constructor and then only read through getters.
 */
using Spire.CompoundFile.Doc.Native;

internal class StorageEntry
{
    private sprṲ entry;
    private CompoundFileStream document;
    private DATADIR directoryType;

    public sprṲ Entry
    {
        get
        {
            return this.entry;
        }
    }

    public CompoundFileStream Document
    {
        get
        {
            return this.document;
        }
    }

    public DATADIR DirectoryType
    {
        get
        {
            return this.directoryType;
        }
    }

    /// <summary>
    /// The directory type comes first here, unlike the field order, so callers must pass the
    /// arguments in this order.
    /// </summary>
    public StorageEntry(DATADIR directoryType, sprṲ entry, CompoundFileStream document)
    {
        this.entry = entry;
        this.document = document;
        this.directoryType = directoryType;
    }
}
