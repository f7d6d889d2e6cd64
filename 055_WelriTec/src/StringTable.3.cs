/// <summary>
/// Keeps a string list in step with a sprḀ table of StringRecord entries, so that string i belongs
/// to record i. The constructor reads the table from where context.ᝃ.fad says it lies, and
/// LoadStrings fills the strings through the RecordFactory. Save writes each string back into its
/// record, then records the new offset and length in fad. AddItem and AppendFrom add a record and a
/// string together to keep both lists aligned.
/// </summary>
internal class StringTable
{
    private const int EntryKind = 5;
    private readonly System.Collections.Specialized.StringCollection strings = new System.Collections.Specialized.StringCollection();
    private readonly sprḀ table = new sprḀ();

    internal StringTable()
    {
    }

    internal StringTable(DocumentContext2 context, System.IO.BinaryReader reader)
    {
        // A zero length in fad means no table is stored, so the table stays empty.
        if (context.ᝃ.fad.ᜁ == 0)
        {
            return;
        }
        table.ᜀ(reader, context.ᝃ.fad);
    }

    internal void LoadStrings(RecordFactory factory, string name)
    {
        for (int i = 0; i < table.ᜆ(); i++)
        {
            StringRecord record = (StringRecord)table.ᜊ(i);
            // Each record's value goes through the factory and is combined with name by spr⃫.ᜀ, so
            // the strings are added in record order.
            strings.Add(spr⃫.ᜀ(name, factory.ᜀ(record.ᜀ())));
        }
    }

    internal void Save(DocumentContext2 context, RecordFactory factory, System.IO.BinaryWriter writer)
    {
        // With no strings, nothing is written and fad keeps its earlier values.
        if (strings.Count == 0)
        {
            return;
        }
        for (int i = 0; i < table.ᜆ(); i++)
        {
            StringRecord record = (StringRecord)table.ᜊ(i);
            record.ᜀ(factory.ᜀ(EntryKind, strings[i]));
        }
        // fad gets the start position before writing and the byte count after it. For example,
        // writing from 100 to 160 stores offset 100 and length 60.
        context.ᝃ.fad.gqv = (int)writer.BaseStream.Position;
        table.ᜁ(writer);
        context.ᝃ.fad.ᜁ = (int)(writer.BaseStream.Position - context.ᝃ.fad.gqv);
    }

    internal void AddItem(int index, SubDocumentParagraph paragraph)
    {
        table.ᜀ(index, new StringRecord());
        strings.Add(paragraph.Text);
    }

    internal void AppendFrom(StringTable other, int offset)
    {
        if (other.Count == 0)
        {
            return;
        }
        for (int i = 0; i < other.Count; i++)
        {
            int position = other.Table.ᜇ(i);
            // Positions taken from the other table are shifted by offset. For example, entries at
            // 0 and 12 appended with offset 50 land at 50 and 62.
            table.ᜀ(position + offset, new StringRecord());
            strings.Add(other.GetString(i));
        }
    }

    internal void RemoveEntry(int index)
    {
        if (strings.Count == 0)
        {
            return;
        }
        table.ᜄ(index);
    }

    internal string GetString(int index)
    {
        // An index at or past Count returns null instead of throwing, but a negative index still
        // reaches the collection, which throws.
        if (index < Count)
        {
            return strings[index];
        }
        return null;
    }

    internal sprḀ Table
    {
        get
        {
            return table;
        }
    }

    internal int Count
    {
        get
        {
            return strings.Count;
        }
    }
}
