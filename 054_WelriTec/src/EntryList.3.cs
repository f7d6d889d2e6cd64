/*
 * Builds, reads and writes a table of entries, each keyed by its own leh() value. ReadEntries
 * reads a six-byte header per entry (a 16-bit tag and a 32-bit value) and builds each entry
 * through CreateGroupedEntry or CreateSimpleEntry. It then reads the payloads of complex entries
 * in list order. WriteEntries writes the same two passes, so both sides must keep the same entry
 * order.
 */
using System.IO;
using WelriTec.Fields.Shape;

internal class EntryList : SortedIntegerList
{
    internal void AddEntry(IEntry entry)
    {
        Add(entry.leh(), entry);
    }

    internal void AddPair(int id, int value)
    {
        AddEntry(new IntPairEntry(id, value));
    }

    internal void AddNamed(int id, string text)
    {
        AddEntry(new TextRecord(id, text));
    }

    internal static IEntry CreateEntry(int id, CompressibleRecord record)
    {
        // A record that is not a ByteBlobEntry is treated as ItemFlags and stored as a plain
        // IntPairEntry holding gfi().
        ByteBlobEntry blob = (object)record as ByteBlobEntry;
        if (blob == null)
        {
            return new IntPairEntry(id, (int)((object)record as ItemFlags).gfi());
        }

        int length = blob.pfk().Length;
        // Clearing the low six bits picks the 64-id block, so id 1350 gives 1344, one of the
        // grouped blocks; the blob length takes the place of the header's 32-bit value.
        int kind = id & -64;
        IEntry entry;
        if (kind == 448 || kind == 1344 || kind == 1408 || kind == 1472 || kind == 1536 || kind == 1600)
        {
            entry = CreateGroupedEntry(id, length, null);
        }
        else
        {
            entry = CreateSimpleEntry(id, length, null);
        }

        ((BinaryFieldBase)entry).__n5feceb66ffc86f38d952786c(new BinaryReader(new MemoryStream(blob.pfk())));
        return entry;
    }

    internal void ReadEntries(BinaryReader reader, int count, IEntryContext context)
    {
        for (int i = 0; i < count; i++)
        {
            // Bits 0-13 hold the id (mask 16383) and bit 15 marks a complex entry; bit 14, which
            // WriteEntries sets for flagged ids, is dropped here.
            int header = reader.ReadUInt16();
            int id = header & 16383;
            bool isComplex = (header & 32768) != 0;
            // A simple entry keeps this as its value; a complex entry passes it to the factory in
            // the same slot that CreateEntry fills with a payload length.
            int value = reader.ReadInt32();

            IEntry entry;
            if (!isComplex)
            {
                entry = new IntPairEntry(id, value);
            }
            else
            {
                int kind = id & -64;
                if (kind == 448 || kind == 1344 || kind == 1408 || kind == 1472 || kind == 1536 || kind == 1600)
                {
                    entry = CreateGroupedEntry(id, value, context);
                }
                else
                {
                    entry = CreateSimpleEntry(id, value, context);
                }
            }

            if (entry != null)
            {
                AddEntry(entry);
            }
        }

        // Payloads follow the whole header table, so they are read only after every header. This
        // loop walks every entry in the list, including any added before this call.
        for (int i = 0; i < Count; i++)
        {
            IEntry entry = (IEntry)GetByIndex(i);
            if (entry.__nd4735e3a265e16eee03f5971())
            {
                ((BinaryFieldBase)entry).__n5feceb66ffc86f38d952786c(reader);
            }
        }
    }

    private static IEntry CreateGroupedEntry(int id, int value, IEntryContext context)
    {
        int kind = id & -64;
        // Shifts an id into the 448 block so one check covers every grouped block; id 1359 in
        // block 1344 becomes 1359 - 896 = 463, which gives a PairEntry.
        int normalized = id - (kind - 448);
        if (normalized == 454)
        {
            return new TextRecord(id, value);
        }

        if (normalized == 463)
        {
            return new PairEntry(id, value);
        }

        return new BinaryPayloadRecord(id, value);
    }

    private static IEntry CreateSimpleEntry(int id, int value, IEntryContext context)
    {
        switch (id)
        {
            case 192:
            case 197:
            case 261:
            case 272:
            case 391:
            case 896:
            case 897:
            case 909:
            case 910:
            case 919:
            case 922:
            case 1921:
            case 1922:
            case 1923:
            case 1924:
            case 1925:
            case 1926:
            case 1927:
            case 1928:
                return new TextRecord(id, value);
            case 325:
            case 326:
            case 337:
            case 338:
            case 341:
            case 342:
            case 343:
            case 407:
            case 899:
            case 1284:
            case 1288:
                return new PairEntry(id, value);
            case 780:
                return new RawBytesRecord(id, value);
            case 898:
                return new HyperlinkUriRecord(id, value);
            case 1792:
                return new ClipboardBlob(id, value);
            default:
                return new BinaryPayloadRecord(id, value);
        }
    }

    internal int WriteEntries(BinaryWriter writer)
    {
        int start = (int)writer.BaseStream.Position;

        for (int i = 0; i < Count; i++)
        {
            IEntry entry = (IEntry)GetByIndex(i);
            int header = entry.leh();
            if (IsFlaggedId(entry.leh()))
            {
                // Complex id 261 is also flagged, so its header is 261 | 16384 | 32768 = 49413,
                // written as 16 bits; ReadEntries masks it back to 261.
                header |= 16384;
            }

            if (entry.__nd4735e3a265e16eee03f5971())
            {
                header |= 32768;
            }

            writer.Write((short)header);

            int value;
            if (entry.__nd4735e3a265e16eee03f5971())
            {
                // Complex entries write lej() in the value slot, and ReadEntries hands it back to
                // the factory as its value argument.
                value = ((BinaryFieldBase)entry).lej();
            }
            else
            {
                value = entry.__n6b86b273ff34fce19d6b804e();
            }

            writer.Write(value);
        }

        for (int i = 0; i < Count; i++)
        {
            IEntry entry = (IEntry)GetByIndex(i);
            if (entry.__nd4735e3a265e16eee03f5971())
            {
                ((BinaryFieldBase)entry).__n5feceb66ffc86f38d952786c(writer);
            }
        }

        // Returns the bytes written by both passes, headers and payloads together.
        return (int)writer.BaseStream.Position - start;
    }

    private static bool IsFlaggedId(int id)
    {
        switch (id)
        {
            case 260:
            case 261:
            case 390:
            case 391:
            case 453:
            case 454:
                return true;
            default:
                return false;
        }
    }
}
