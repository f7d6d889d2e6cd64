/*
 * Holds one record pairing a directory type with a storage medium and a stream reference, set once
 * in the constructor and read back through getter methods.
 */
using System.IO;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;

internal class DataEntry
{
    private StorageMedium medium;
    private StreamRef stream;
    private Spire.CompoundFile.Doc.Native.DATADIR dirType;

    public StorageMedium Pointers()
    {
        return this.medium;
    }

    public StreamRef Stream()
    {
        return this.stream;
    }

    public Spire.CompoundFile.Doc.Native.DATADIR DirType()
    {
        return dirType;
    }

    /// <summary>
    /// The parameter order differs from the field order: the directory type comes first, then the
    /// medium, then the stream.
    /// </summary>
    public DataEntry(Spire.CompoundFile.Doc.Native.DATADIR blockId, StorageMedium dataCookie, StreamRef physicalData)
    {
        this.medium = dataCookie;
        this.stream = physicalData;
        this.dirType = blockId;
    }
}
