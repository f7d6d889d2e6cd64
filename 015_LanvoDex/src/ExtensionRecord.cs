/*
 * Reads and writes a record holding a nested RecordGroup, prefixed by a short count from which the
 * group's version is derived.
 */
using System.IO;

internal class ExtensionRecord : RecordBase2
{

    short first, second;
    internal RecordGroup extension = new RecordGroup();


    internal short First
    {
        get
        {
            return this.first;
        }
        set
        {
            this.first = value;
        }
    }
    internal short Second
    {
        get
        {
            return this.second;
        }
        set
        {
            this.second = value;
        }
    }

    protected override void ReadCore(BinaryReader reader)
    {
        this.First = BinaryHelper.ReadShort(reader);
        if (this.First == 0)
        {
            this.Second = BinaryHelper.ReadShort(reader);
        }
        // Version is odd when First is set and even otherwise: First 3 gives 5, while First 0 with
        // Second 4 gives 8.
        this.extension.Version = (this.First != 0) ? ((2 * this.First) - 1) : (2 * this.Second);
        this.extension.Load(reader);
    }
    protected override void WriteCore(BinaryWriter writer)
    {
        // Writing stores only First, computed from the group's data size, so DataSize 8 writes
        // First 5; Second is not written.
        this.First = (short)((this.extension.DataSize / 2) + 1);
        BinaryHelper.Write(writer, this.First);
        this.extension.Save(writer);
    }
}
