using System;
using System.Collections;
using System.IO;
using WelriTec.Collections;

#if WELRITEC_SHAPEENTRYLIST2_SHAPEENTRYLIST_UNUSED // the Escher shape-property list (SortedIntegerList over PropertyReader2/StoredRecord, as the out ShapePropertyList.cs/.2 and 055 PropertyList2); its one built namer PropertySet.2 means the OLE property list of PropertyEntry (ShapeEntryList.cs, built); StringList below is built
internal class ShapeEntryList : WelriTec.Fields.Shape.SortedIntegerList
{
    internal void AddEntry(PropertyReader2 entry)
    {
        Add(entry.fsk(), entry);
    }

    internal void AddIntegerEntry(int id, int value)
    {
        this.AddEntry(new IntegerShapeEntry(id, value));
    }

    internal void AddStringEntry(int id, string value)
    {
        this.AddEntry(new PropertyValue2(id, value));
    }

    internal static PropertyReader2 CreateEntry(int id, StoredRecord record)
    {
        PropertyReader2 entry;
        int value;
        var isBinary = record is BinaryShapeEntry;
        if (isBinary)
        {
            value = (record as BinaryShapeEntry).hfo().Length;
        }
        else
        {
            value = (int)(record as FlagsRecord).ief();
        }
        if (!isBinary)
        {
            entry = new IntegerShapeEntry(id, value);
        }
        else
        {
            var group = id & -64;
            var isLineGroup = group == 448 || group == 1344 || group == 1408 || group == 1472 || group == 1536 || group == 1600;
            if (isLineGroup)
            {
                entry = CreateLineEntry(id, value, null);
            }
            else
            {
                entry = CreatePropertyEntry(id, value, null);
            }
            ((ShapeContent)entry).__n5feceb66ffc86f38d952786c(new BinaryReader(new MemoryStream((record as BinaryShapeEntry).hfo())));
        }
        return entry;
    }

    internal static StoredRecord CreateRecord(int id, PropertyReader2 entry)
    {
        StoredRecord record = null;
        int value;
        var isContent = entry is ShapeContent;
        if (isContent)
        {
            value = (entry as ShapeContent).fsm();
        }
        else
        {
            value = (entry as IntegerShapeEntry).__nd4735e3a265e16eee03f5971();
        }
        if (!isContent)
        {
            record = new FlagsRecord(id, false, (uint)value);
        }
        else
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var binaryWriter = new BinaryWriter(memoryStream))
                {
                    (entry as ShapeContent).__n5feceb66ffc86f38d952786c(binaryWriter);
                    record = new BinaryShapeEntry(id, false, value);
                    (record as BinaryShapeEntry).hfp(memoryStream.ToArray());
                }
            }
        }
        return record;
    }

    internal void ReadEntries(BinaryReader reader, int count, ShapeContext context)
    {
        var index = 0;
        while (index < count)
        {
            int header = reader.ReadUInt16();
            var id = header & 16383;
            var isComplex = (header & 32768) != 0;
            var value = reader.ReadInt32();
            PropertyReader2 item;
            if (!isComplex)
            {
                item = new IntegerShapeEntry(id, value);
            }
            else
            {
                var group = id & -64;
                var isLineGroup = group == 448 || group == 1344 || group == 1408 || group == 1472 || group == 1536 || group == 1600;
                if (isLineGroup)
                {
                    item = CreateLineEntry(id, value, context);
                }
                else
                {
                    item = CreatePropertyEntry(id, value, context);
                }
            }
            if (item != null)
            {
                AddEntry(item);
            }
            index++;
        }
        int contentIndex = 0;
        while (contentIndex < Count)
        {
            var item = (PropertyReader2)GetByIndex(contentIndex);
            if (item.__n6b86b273ff34fce19d6b804e())
            {
                ((ShapeContent)item).__n5feceb66ffc86f38d952786c(reader);
            }
            contentIndex++;
        }
    }

    private static PropertyReader2 CreateLineEntry(int id, int value, ShapeContext context)
    {
        var group = id & -64;
        var baseId = id - (group - 448);
        if (baseId == 454)
        {
            return new PropertyValue2(id, value);
        }
        if (baseId == 463)
        {
            return new ArrayProperty(id, value);
        }
        return new RawShapeEntry(id, value);
    }

    private static PropertyReader2 CreatePropertyEntry(int id, int value, ShapeContext context)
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
                return new PropertyValue2(id, value);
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
                return new ArrayProperty(id, value);
            case 780:
                return new ExtendedShapeEntry(id, value);
            case 898:
                return new GroupShapeEntry(id, value);
            case 1792:
                return new ShapeVariantEntry(id, value);
            default:
                return new RawShapeEntry(id, value);
        }
    }

    internal int WriteEntries(BinaryWriter writer)
    {
        var position = (int)writer.BaseStream.Position;
        var index = 0;
        while (index < Count)
        {
            var item = (PropertyReader2)GetByIndex(index);
            var header = item.fsk();
            if (HasBlipFlag(item.fsk()))
            {
                header |= 16384;
            }
            if (item.__n6b86b273ff34fce19d6b804e())
            {
                header |= 32768;
            }
            writer.Write((short)header);
            if (item.__n6b86b273ff34fce19d6b804e())
            {
                writer.Write(((ShapeContent)item).fsm());
            }
            else
            {
                writer.Write(item.__nd4735e3a265e16eee03f5971());
            }
            index++;
        }
        int contentIndex = 0;
        while (contentIndex < Count)
        {
            var item = (PropertyReader2)GetByIndex(contentIndex);
            if (item.__n6b86b273ff34fce19d6b804e())
            {
                ((ShapeContent)item).__n5feceb66ffc86f38d952786c(writer);
            }
            contentIndex++;
        }
        return (int)writer.BaseStream.Position - position;
    }

    private static bool HasBlipFlag(int id)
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
        }
        return false;
    }
}
#endif

internal class StringList : IEnumerable
{
    private readonly ArrayList items = new ArrayList();

    public int Count => items.Count;

    public string this[int index]
    {
        get { return (string)items[index]; }
        set { items[index] = value; }
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public void Add(string value)
    {
        var paramName = ColumnCollection.b("", 4);
        StringHelper.gnl(value, paramName);
        items.Add(value);
    }

    public int IndexOf(string value)
    {
        return items.IndexOf(value);
    }

    public void Remove(string value)
    {
        items.Remove(value);
    }

    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    public void Clear()
    {
        items.Clear();
    }

    public StringList Duplicate()
    {
        var copy = new StringList();
        var enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                var current = (string)enumerator.Current;
                copy.Add(current);
            }
        }
        finally
        {
            var disposable = enumerator as IDisposable;
            disposable?.Dispose();
        }
        return copy;
    }
}
