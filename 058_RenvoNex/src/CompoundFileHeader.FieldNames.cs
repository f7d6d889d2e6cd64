// The names CompoundDocument and MsgFileWriter give the compound file header's fields
// (CompoundFile reads the same fields by their own names).
internal partial class CompoundFileHeader
{
    internal uint MiniFatStart
    {
        get { return firstMiniFatSector; }
        set { firstMiniFatSector = value; }
    }

    internal int MiniFatSectorCount
    {
        get { return miniFatSectorCount; }
        set { miniFatSectorCount = value; }
    }

    // Byte length of the mini FAT chain.
    internal int MiniFatSize
    {
        get { return MiniFatByteLength(); }
    }

    internal uint RootDirectoryStart
    {
        get { return firstDirectorySector; }
        set { firstDirectorySector = value; }
    }

    internal int FatSectorCount
    {
        get { return fatSectorCount; }
        set { fatSectorCount = value; }
    }

    internal uint DifatStart
    {
        get { return firstDifatSector; }
        set { firstDifatSector = value; }
    }

    internal int DifatSectorCount
    {
        get { return difatSectorCount; }
        set { difatSectorCount = value; }
    }

    // A stream at or above the mini stream cutoff goes into regular sectors.
    internal bool IsRegularSized(long length)
    {
        return IsLargeStream(length);
    }
}
