/*
 * Reads and writes a table of keyed entries in two passes. The first pass handles a fixed six-byte
 * record per entry, made of a 16-bit header and a 32-bit value. The second pass handles extra data
 * for flagged entries, in list order. The header picks the entry type, and each entry is stored
 * keyed by its izg value. Reading consumes every record before any extra data, matching the layout
 * WriteEntries produces.
 */
using System.IO;
using WelriTec.Fields.Shape;

internal class SortedEntryList : SortedIntegerList
{    
    internal void AddEntry(ListEntry entry)
    {
        this.Add(entry.izg(), entry);
    }

	internal void AddIntPair(int id, int value)
	{
		this.AddEntry(new IntPairEntry(id, value));
	}

    internal void AddStringPair(int id, string value)
	{
		this.AddEntry(new ValueEntry(id, value));
	}

    internal void ReadEntries(BinaryReader reader, int count, ReadContext context)
    {
        for (int i = 0; i < count; i++)
        {
            int header = (int)reader.ReadUInt16();
            // The low 14 bits give the id and bit 15 marks an entry with extra data; bit 14 is
            // masked away.
            int id = header & 16383;
            bool complex = (header & 32768) != 0;
            int value = reader.ReadInt32();
            ListEntry entry;
            if (!complex)
            {
                entry = new IntPairEntry(id, value);
            }
            else
            {
                // Clearing the low six bits yields the id's group, so id 1350 gives group 1344 and
                // is routed to CreateGroupEntry.
                int group = id & -64;
                if (group == 448 || group == 1344 || group == 1408 || group == 1472 || group == 1536 || group == 1600)
                {
                    entry = CreateGroupEntry(id, value, context);
                }
                else
                {
                    entry = CreateComplexEntry(id, value, context);
                }
            }
            if (entry != null)
            {
                AddEntry(entry);
            }
        }
        // Extra data follows all fixed records, so it is read only after every record, in the
        // list's stored order.
        for (int j = 0; j < Count; j++)
        {
            ListEntry entry = (ListEntry)GetByIndex(j);
            if (entry.__nd4735e3a265e16eee03f5971())
            {
                ((SerializableEntry)entry).__n5feceb66ffc86f38d952786c(reader);
            }
        }
    }

    private static ListEntry CreateGroupEntry(int id, int value, ReadContext context)
	{
		int group = id & -64;
		// Shifts the id onto the 448 group so one set of keys serves all six groups: 1350 in group
		// 1344 gives 1350 - 896 = 454, a ValueEntry.
		int key = id - (group - 448);
		if (key == 454)
		{
			return new ValueEntry(id, value);
		}
		if (key == 463)
		{
			return new BlobEntry(id, value);
		}
		return new RawEntry(id, value);
	}

    private static ListEntry CreateComplexEntry(int id, int value, ReadContext context)
	{
		// Ids not listed fall back to RawEntry.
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
			return new ValueEntry(id, value);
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
			return new BlobEntry(id, value);
		case 780:
			return new ObjectEntry(id, value);
		case 898:
			return new CodeEntry(id, value);
		case 1792:
			return new TableEntry(id, value);
		default:
			return new RawEntry(id, value);
		}
	}
    
    internal int WriteEntries(BinaryWriter writer)
    {
        int position = (int)writer.BaseStream.Position;
        for (int i = 0; i < Count; i++)
        {
            ListEntry entry = (ListEntry)GetByIndex(i);
            int header = entry.izg();
            if (IsBlipProperty(entry.izg()))
            {
                header |= 16384;
            }
            if (entry.__nd4735e3a265e16eee03f5971())
            {
                header |= 32768;
            }
            // Casting to short keeps all 16 header bits even with bit 15 set: 454 | 16384 | 32768
            // = 49606 is written as -15930.
            writer.Write((short)header);
            if (entry.__nd4735e3a265e16eee03f5971())
            {
                writer.Write(((SerializableEntry)entry).izi());
            }
            else
            {
                writer.Write(entry.__n6b86b273ff34fce19d6b804e());
            }
        }
        // The second pass writes extra data in the same order the reader expects.
        for (int j = 0; j < Count; j++)
        {
            ListEntry entry = (ListEntry)GetByIndex(j);
            if (entry.__nd4735e3a265e16eee03f5971())
            {
                ((SerializableEntry)entry).__n5feceb66ffc86f38d952786c(writer);
            }
        }
        // Returns the number of bytes written by this call.
        return (int)writer.BaseStream.Position - position;
    }

    private static bool IsBlipProperty(int id)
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
