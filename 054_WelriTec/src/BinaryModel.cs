/// <summary>
/// Holds a document's link groups together with item, record and string tables, reads them from a
/// binary stream and writes them back in the same order. Adding a source creates an item and a link
/// block whose tag and name strings are placed in the string table. Linking then finds that item
/// through the source-to-index table and ties a new record to it. Merging rebuilds each of another
/// model's link groups as text and appends it again, so its codes are remapped into this model's
/// string table. Count reflects link blocks only.
/// </summary>
internal class BinaryModel
{
    internal static bool IsRebuilding;
    private readonly ItemIndex items = new ItemIndex();
    private readonly RecordIndex records = new RecordIndex();

    private readonly System.Collections.Hashtable entryIndices = new System.Collections.Hashtable();

    private readonly LinkTable links = new LinkTable();
    private readonly EntryList3 strings = new EntryList3();

    internal BinaryModel()
    {
    }

    internal BinaryModel(FileInfoBlock info, System.IO.BinaryReader reader)
    {
        // When this link section field is zero, all four tables stay empty; otherwise they are
        // read in the same order Save writes them: links, strings, items, records.
        if (info.StyleTable.xkg.afei != 0)
        {
            links.fom(reader, info.StyleTable.xkg);
            strings.Read(reader, info.StyleTable.xkf);
            items.dmu(reader, info.StyleTable.xkh);
            records.dmu(reader, info.StyleTable.xki);
            if (IsRebuilding)
            {
                OnRebuild();
            }
        }
    }

    internal void AddEntry(int position, BookmarkSource source)
    {
        ItemRecord record = new ItemRecord();
        int index = items.dmi(position, record);
        // Hashtable.Add throws on a duplicate key, so each source can be added only once;
        // LinkEntry depends on this mapping to find the item again.
        entryIndices.Add(source, index);
        AppendBlock(source.pkk(), source.pki(), source.pkl(), source.pkj(), source.__nd4735e3a265e16eee03f5971());
    }

    internal void LinkEntry(int position, BookmarkSource source)
    {
        // The source must already have gone through AddEntry: a missing key returns null, and
        // unboxing null to int throws.
        int index = (int)entryIndices[source];
        RecordHeader2 header = new RecordHeader2();
        header.__n5feceb66ffc86f38d952786c(index);
        int recordIndex = records.dmi(position, header);
        ItemRecord record = (ItemRecord)items.dme(index);
        // The new record holds the item's index and the item now holds the record's index, so each
        // side refers to the other.
        record.__n5feceb66ffc86f38d952786c(recordIndex);
    }

    internal void Save(FileInfoBlock info, System.IO.BinaryWriter writer)
    {
        // Nothing is written when there are no link blocks, which leaves the section fields in
        // info as they were.
        if (Count() != 0)
        {
            info.StyleTable.xkg = links.fom(writer);
            info.StyleTable.xkf = strings.Write(writer);
            // For items and records, the start offset is taken from the stream before writing, and
            // the write call supplies the second field.
            info.StyleTable.xkh.afeh = (int)writer.BaseStream.Position;
            info.StyleTable.xkh.afei = items.dmt(writer);
            info.StyleTable.xki.afeh = (int)writer.BaseStream.Position;
            info.StyleTable.xki.afei = records.dmt(writer);
        }
    }

    internal void MergeFrom(BinaryModel other, int offset)
    {
        if (other.Count() == 0)
        {
            return;
        }

        items.dmv(other.items, offset);
        records.dmv(other.records, offset);
        // Each group is rebuilt as text from the other model's string table, then appended here,
        // so the tag and name strings are placed in this model's table instead of being copied as
        // foreign codes.
        for (int i = 0; i < other.Count(); i++)
        {
            ValueMapper group = other.GetLinkGroup(i);
            AppendBlock(group.Tag(), group.Name(), group.Kind(), group.Description(), group.Options());
        }
    }

    internal void Prune(int position)
    {
        if (links.fom() == 0)
        {
            return;
        }

        items.dmk(position);
        records.dmk(position);
        items.__n5feceb66ffc86f38d952786c(records);
        records.__n5feceb66ffc86f38d952786c(items);
    }

    internal ValueMapper GetLinkGroup(int index)
    {
        // An index at or past Count returns null; negative indices are not checked here.
        if (index >= links.fom())
        {
            return null;
        }

        ItemBlock block = links.fom(index);
        NamedRecord named = strings.qzm(block.FirstCode());
        ValueMapper group = new ValueMapper(block.Kind(), named.mjd()[block.SecondCode()], block.Text(), named.mjb());
        foreach (LinkTarget target in block.Items())
        {
            named = strings.qzm(target.dna());
            group.Options().kcf(new LinkInfo(named.mje()[target.dmz()], named.mjb(), target.dnb()));
        }

        return group;
    }

    private void AppendBlock(string tag, string name, ArgumentSpec kind, string description, LinkSource source)
    {
        // The tag becomes a string-table code and the name an index within that entry;
        // GetLinkGroup turns this same pair back into text.
        int code = strings.FindOrAdd(tag);
        NamedRecord named = strings.qzm(code);
        int nameIndex = named.mjc(name);
        ItemBlock block = new ItemBlock(ValueMapper.ToValueCategory(kind), code, nameIndex, description);
        foreach (LinkInfo info in source)
        {
            code = strings.FindOrAdd(info.zdh());
            named = strings.qzm(code);
            nameIndex = named.mjb(info.zdg());
            block.Items().Add(new LinkTarget(code, nameIndex, info.zdj()));
        }

        links.Add(block);
    }

    private void OnRebuild()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Count()
    {
        return links.fom();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ItemIndex Items()
    {
        return items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RecordIndex Records()
    {
        return records;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal EntryList3 Strings()
    {
        return strings;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LinkTable Links()
    {
        return links;
    }

    static BinaryModel()
    {
    }
}
