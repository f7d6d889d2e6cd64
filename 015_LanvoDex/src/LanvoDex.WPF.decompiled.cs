// The Word property-modifier list (Sprm2 items) belongs to the Word model (CSS/Word group, LanvoDex.Layout.props); nothing compiled
// means it (015 OTF.cs's expressions mean ItemCollection5).
#if LANVODEX_CSS_WORD_GROUP
internal class ItemList3 : SerializableBase
{
    private System.Collections.ArrayList items;

    public System.Collections.ArrayList Items
    {
        get { return items; }
        set { items = value; }
    }

    protected override void SerializeBody(System.IO.BinaryReader reader)
    {
        int size = BinaryHelper.ReadUInt16Value(reader);
        long end = reader.BaseStream.Position + size;
        while (reader.BaseStream.Position < end)
        {
            Sprm2 sprm = new Sprm2();
            sprm.Read(reader);
            Items.Add((object)sprm);
        }
    }

    protected override void SerializeBody(System.IO.BinaryWriter writer)
    {
        int size = 0;
        foreach (Sprm2 sprm in Items)
        {
            size += sprm.GetSize();
        }
        BinaryHelper.WriteInt16FromInt(writer, size);
        foreach (Sprm2 sprm in Items)
        {
            sprm.Write(writer);
        }
    }

    public override bool Equals11(object obj)
    {
        ItemList3 other = obj as ItemList3;
        if (other == null)
        {
            return false;
        }
        if (Items.Count != other.Items.Count)
        {
            return false;
        }
        for (int i = 0; i < Items.Count; i++)
        {
            if (!Items[i].Equals(other.Items[i]))
            {
                return false;
            }
        }
        return true;
    }

    public ItemList3()
    {
        items = new System.Collections.ArrayList();
    }
}
#endif

internal class ObjectTable : ListRecord2
{
    public ObjectTable(long size) : base(size)
    {
        SetVersion(26L);
    }

    public ObjectTable()
    {
        SetVersion(26L);
    }

    internal System.Collections.ArrayList PrimaryList
    {
        get { return entries; }
    }

    internal System.Collections.ArrayList SecondaryList
    {
        get { return items; }
    }

    protected override object ReadEntry(System.IO.BinaryReader reader)
    {
        return BinaryHelper.ReadUInt32AsLong(reader);
    }

    protected override object ReadItem(System.IO.BinaryReader reader)
    {
        long start = reader.BaseStream.Position;
        PacketHeader header = new PacketHeader();
        header.Read(reader);
        reader.BaseStream.Position = start + GetVersion();
        return header;
    }

    protected override void WriteEntry(System.IO.BinaryWriter writer, object value)
    {
        BinaryHelper.WriteInt32FromLong(writer, (long)value);
    }

    protected override void WriteItem(System.IO.BinaryWriter writer, object value)
    {
        long start = writer.BaseStream.Position;
        PacketHeader header = (PacketHeader)value;
        header.Write(writer);
        long written = writer.BaseStream.Position - start;
        if (written < GetVersion())
        {
            writer.Write(new byte[GetVersion() - written]);
        }
    }

    internal PacketHeader FindEntry(long id)
    {
        int index = -1;
        for (int i = 0; i < entries.Count; i++)
        {
            if ((long)entries[i] == id)
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            return null;
        }
        return SecondaryList[index] as PacketHeader;
    }
}

internal class IntPair3 : SerializableBase
{
    private int first;
    private int second;

    internal IntPair3()
    {
    }

    internal IntPair3(int first, int second)
    {
        this.first = first;
        this.second = second;
    }

    internal int First
    {
        get { return first; }
        set { first = value; }
    }

    internal int Second
    {
        get { return second; }
        set { second = value; }
    }

    protected override void SerializeBody(System.IO.BinaryReader reader)
    {
        First = reader.ReadInt32();
        Second = reader.ReadInt32();
    }

    protected override void SerializeBody(System.IO.BinaryWriter writer)
    {
        writer.Write(First);
        writer.Write(Second);
    }
}

internal class DocumentRecord : SerializableBase
{
    private DrawingRecordHeader header;
    private System.Collections.ArrayList entries;

    public DrawingRecordHeader Header
    {
        get { return header; }
        set { header = value; }
    }

    public System.Collections.ArrayList Entries
    {
        get { return entries; }
        set { entries = value; }
    }

    public static ValueStore CreateDefault()
    {
        ValueStore store = new ValueStore();
        store.ReplaceExtraShort(0);
        store.ReplaceShort(4);
        store.ReplaceInt(61726);
        store.ReplaceLong(16L);
        return store;
    }

    protected override void SerializeBody(System.IO.BinaryReader reader)
    {
        if (!ValueStore.ReadAndMatch(CreateDefault(), reader))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("]f`a2g`yl29h1k>5<q", 0));
        }
        Header.Read(reader);
        for (int i = 0; i < 4; i++)
        {
            FlagsRecord2 entry = new FlagsRecord2();
            entry.Read(reader);
            Entries.Add(entry);
        }
    }

    protected override void SerializeBody(System.IO.BinaryWriter writer)
    {
        Header = CreateDefault().BuildValueRecord();
        Header.Write(writer);
        for (int i = 0; i < 4; i++)
        {
            ((FlagsRecord2)Entries[i]).Write(writer);
        }
    }

    public DocumentRecord()
    {
        header = new DrawingRecordHeader();
        entries = new System.Collections.ArrayList();
    }
}

internal class ActionDispatcher2 : CommandBase
{
    protected override void Configure(int type)
    {
        switch (type)
        {
            case 61458:
                SetRecord(new SegmentRecord());
                return;
            case 61460:
                SetRecord(new BinaryRecord2());
                return;
            case 61463:
                SetRecord(new StrictRecord());
                return;
        }
        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }

    public ActionDispatcher2()
    {
    }
}

internal class StreamHeader : ContainerRecord4
{
    public static ValueStore CreateTemplate()
    {
        ValueStore store = new ValueStore();
        store.ReplaceExtraShort(0);
        store.ReplaceInt(61720);
        return store;
    }

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        if (!ValueStore.ReadAndMatch(CreateTemplate(), reader))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("5'!+2,/\x1b&90+%:.\"", 5));
        }
    }

    protected override DrawingRecordHeader CreateHeader()
    {
        DrawingRecordHeader header = CreateTemplate().BuildValueRecord();
        header.Category = (short)Children.Count;
        return header;
    }

    protected override SerializableBase CreateChild()
    {
        return new SizeRecord();
    }

    public StreamHeader()
    {
    }
}

internal class ReferenceRecord : SerializableBase
{
    private DrawingRecordHeader header;
    private long offset;
    private long length;
    private short flags;

    internal DrawingRecordHeader Header
    {
        get { return header; }
        set { header = value; }
    }

    internal long Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    internal long Length
    {
        get { return length; }
        set { length = value; }
    }

    internal short Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    public static ValueStore CreateDefault()
    {
        ValueStore store = new ValueStore();
        store.ReplaceExtraShort(0);
        store.ReplaceInt(61448);
        store.ReplaceLong(8L);
        return store;
    }

    protected override void SerializeBody(System.IO.BinaryReader reader)
    {
        if (!ValueStore.ReadAndMatch(CreateDefault(), reader))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("\x240>\x1e(r\"3s%1q>*\".t", 19));
        }
        Header.Read(reader);
        Flags = Header.Category;
        Offset = BinaryHelper.ReadUInt32AsLong(reader);
        Length = BinaryHelper.ReadUInt32AsLong(reader);
    }

    protected override void SerializeBody(System.IO.BinaryWriter writer)
    {
        if (Flags == -1)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        Header = CreateDefault().BuildValueRecord();
        Header.Category = Flags;
        Header.Write(writer);
        BinaryHelper.WriteInt32FromLong(writer, Offset);
        BinaryHelper.WriteInt32FromLong(writer, Length);
    }

    public ReferenceRecord()
    {
        header = new DrawingRecordHeader();
        flags = -1;
    }
}

internal class MetaRecord : SerializableBase
{
    private DrawingRecordHeader name;
    private int firstValue;
    private int secondValue;
    private int thirdValue;
    private int fourthValue;

    internal DrawingRecordHeader Name
    {
        get { return name; }
    }

    internal int FirstValue
    {
        get { return firstValue; }
        set { firstValue = value; }
    }

    internal int SecondValue
    {
        get { return secondValue; }
        set { secondValue = value; }
    }

    internal int ThirdValue
    {
        get { return thirdValue; }
        set { thirdValue = value; }
    }

    internal int FourthValue
    {
        get { return fourthValue; }
        set { fourthValue = value; }
    }

    public static ValueStore CreateDefault()
    {
        ValueStore store = new ValueStore();
        store.ReplaceExtraShort(0);
        store.ReplaceShort(0);
        store.ReplaceInt(61455);
        store.ReplaceLong(16L);
        return store;
    }

    protected override void SerializeBody(System.IO.BinaryReader reader)
    {
        ValueStore.ReadAndMatch(CreateDefault(), reader);
        Name.Read(reader);
        FirstValue = reader.ReadInt32();
        FourthValue = reader.ReadInt32();
        SecondValue = reader.ReadInt32();
        ThirdValue = reader.ReadInt32();
    }

    protected override void SerializeBody(System.IO.BinaryWriter writer)
    {
        CreateHeader().Write(writer);
        writer.Write(FirstValue);
        writer.Write(FourthValue);
        writer.Write(SecondValue);
        writer.Write(ThirdValue);
    }

    protected virtual DrawingRecordHeader CreateHeader()
    {
        return CreateDefault().BuildValueRecord();
    }

    public MetaRecord()
    {
        name = new DrawingRecordHeader();
    }
}

internal class ValueReader2 : CommandBase
{
    internal static bool HasKnownTag(System.IO.BinaryReader reader)
    {
        DrawingRecordHeader header = new DrawingRecordHeader();
        header.Read(reader);
        bool known;
        switch (header.Length)
        {
            case 61447:
            case 61466:
            case 61467:
            case 61468:
            case 61469:
            case 61470:
            case 61471:
            case 61481:
            case 61482:
                known = true;
                break;
            default:
                known = false;
                break;
        }
        reader.BaseStream.Position -= 8L;
        return known;
    }

    public static ValueStore ReadTagged(System.IO.BinaryReader reader)
    {
        DrawingRecordHeader header = new DrawingRecordHeader();
        header.Read(reader);
        reader.BaseStream.Position -= 8L;
        switch (header.Length)
        {
            case 61447:
                return ShapeRecord.CreateDefaultOptions();
            case 61466:
                return BaseRecord.CreateTemplate();
            case 61467:
                return AlternateRecord.CreateAlternateTemplate();
            case 61468:
                return LegacyRecord.CreateLegacyTemplate();
            case 61469:
                return EncryptionEntry.CreateSignature();
            case 61470:
                return CmapHeader.CreateDefault();
            case 61471:
                return EncryptionEntryV2.CreateSignatureLegacy();
            case 61481:
                return SentinelRecord.CreateDefault();
            case 61482:
                return EncryptionEntry.CreateSignature();
        }
        ValueStore store = new ValueStore();
        store.ReplaceShort(-1);
        store.ReplaceLong(-1L);
        store.ReplaceInt(-1);
        store.ReplaceExtraShort(-1);
        return store;
    }

    protected override void Configure(int type)
    {
        switch (type)
        {
            case 61447:
                SetRecord(new ShapeRecord());
                return;
            case 61466:
                SetRecord(new BaseRecord());
                return;
            case 61467:
                SetRecord(new AlternateRecord());
                return;
            case 61468:
                SetRecord(new LegacyRecord());
                return;
            case 61469:
                SetRecord(new EncryptionEntry());
                return;
            case 61470:
                SetRecord(new CmapHeader());
                return;
            case 61471:
                SetRecord(new EncryptionEntryV2());
                return;
            case 61481:
                SetRecord(new SentinelRecord());
                return;
            case 61482:
                SetRecord(new EncryptionEntry());
                return;
        }
        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }

    public ValueReader2()
    {
    }
}
