/*
 * Holds a directory entry together with two associated streams; the constructor sets all three,
 * and the getters only return them with no null checks.
 */
using Spire.CompoundFile.XLS.Native;

internal class DirectoryBinding
{
    private spr1485 primaryStream;
    private spr2449 secondaryStream;
    private DATADIR directoryEntry;

    public spr1485 GetPrimaryStream()
    {
        return primaryStream;
    }

    public spr2449 GetSecondaryStream()
    {
        return secondaryStream;
    }

    public DATADIR GetDirectoryEntry()
    {
        return directoryEntry;
    }

    public DirectoryBinding(DATADIR entry, spr1485 primary, spr2449 secondary)
    {
        primaryStream = primary;
        secondaryStream = secondary;
        directoryEntry = entry;
    }
}
