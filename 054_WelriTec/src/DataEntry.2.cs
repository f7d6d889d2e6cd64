/*
 * Holds one format and medium pair stored in the data object, tagged with the direction it was
 * stored under. The constructor sets every field, and the accessor methods only read them back.
 */
using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

internal class DataEntry
{
    private StorageMedium medium;
    private FormatEtc format;
    private Spire.CompoundFile.Doc.Native.DATADIR direction;
    public StorageMedium Medium()
    {
        return this.medium;
    }

    public FormatEtc Format()
    {
        return this.format;
    }

    public Spire.CompoundFile.Doc.Native.DATADIR Direction()
    {
        return this.direction;
    }

    public DataEntry(Spire.CompoundFile.Doc.Native.DATADIR direction, StorageMedium medium, FormatEtc format)
    {
        this.medium = medium;
        this.format = format;
        this.direction = direction;
    }
}
