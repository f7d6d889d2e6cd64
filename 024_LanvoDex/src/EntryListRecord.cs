/*
 * Overrides the base class's value and entry hooks so that values are stored as 32-bit unsigned
 * integers and entries as NestedRecord objects. Each entry read occupies a fixed 12-byte slot.
 */
using System.Collections;
using System.IO;

internal class EntryListRecord : SerializableBase
{
    public EntryListRecord(long A_0)
        :base(A_0)
    {
        SetEntrySize(12);
    }

    public ArrayList Entries { get { return entries; } }

    public ArrayList PendingEntries { get { return pendingEntries; } }

    //protected
    protected override object ReadValue(BinaryReader A_0)
    {
        return ByteConverter.ReadUInt32(A_0);
    }

    protected override object ReadEntry(BinaryReader A_0)
    {
        long L_0 = A_0.BaseStream.Position;

        NestedRecord L_1 = new NestedRecord();
        L_1.Read(A_0);

        // Skips to the slot end, so a NestedRecord reading 5 bytes still advances 12.
        A_0.BaseStream.Position = L_0 + GetEntrySize();

        return L_1;
    }

    protected override void WriteValue(BinaryWriter A_0, object A_1)
    {
        // Unboxing requires A_1 to be a boxed long; other boxed types throw.
        ByteConverter.WriteUInt32(A_0, (long)A_1);
    }

    protected override void WriteEntry(BinaryWriter A_0, object A_1)
    {
        long L_0 = A_0.BaseStream.Position;

        NestedRecord L_1 = (NestedRecord)A_1;            
        L_1.Write(A_0);

        long L_2 = A_0.BaseStream.Position - L_0;
        // Zero-pads so each entry takes at least 8 bytes, e.g. 3 written adds 5.
        if (L_2 < 8)
            A_0.Write(new byte[8 - L_2]);
    }
}
