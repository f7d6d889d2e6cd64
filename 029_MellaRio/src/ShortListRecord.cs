/*
 * Holds a list of 16-bit entries and writes them as a type-23 record: a count of entry triples
 * followed by every entry. Lists too long for one record are split into a first part and follow-on
 * parts of type 60.
 */
using System.Collections;

internal class ShortListRecord : PacketBase
{
    /// <summary>
    /// Every item must be a boxed ushort, since WriteTo unboxes each one with a ushort cast.
    /// </summary>
    internal ArrayList Entries;

    internal ShortListRecord(RecordContext A_0)
    {
        Context = A_0;
        SetRecordType(23);
        SetLength(2);
        Entries = new ArrayList();
    }

    internal override void WriteTo(BinaryStreamWriter A_0)
    {
        SetLength((short)(2 + Entries.Count * 2));
        // With 4107 or more entries, the first part carries the triple count plus 4104 entries
        // (8210 bytes), followed by parts of up to 4110 entries (8220 bytes). For 5000 entries,
        // 4104 go first, then one final part of 896 entries with length 1792.
        if (Entries.Count >= 4107)
        {
            A_0.Write(GetRecordType());
            A_0.Write((short)8210);
            A_0.Write((ushort)(Entries.Count / 3));
            for (int j = 0; j < 4104; j++)
            {
                A_0.Write((ushort)Entries[j]);
            }
            int num = 4104;
            int num2 = Entries.Count - num;
            A_0.WriteInt16(60);
            // Only remainders strictly above 4110 get a full part here. A remainder of exactly
            // 4110 goes to the final part.
            while (num2 > 4110)
            {
                A_0.Write((short)8220);
                for (int j = 0; j < 4110; j++)
                {
                    A_0.Write((ushort)Entries[num + j]);
                }
                num += 4110;
                num2 = Entries.Count - num;
                A_0.WriteInt16(60);
            }
            A_0.Write((short)(num2 * 2));
            for (int j = 0; j < num2; j++)
            {
                A_0.Write((ushort)Entries[num + j]);
            }
        }
        else
        {
            A_0.Write(GetRecordType());
            A_0.Write(GetLength());
            A_0.Write((ushort)(Entries.Count / 3));
            for (int j = 0; j < Entries.Count; j++)
            {
                A_0.Write((ushort)Entries[j]);
            }
        }
    }
}
