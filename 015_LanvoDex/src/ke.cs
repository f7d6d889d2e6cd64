using System;
using System.Collections;
using System.IO;

#if LANVODEX_015_UNNAMED_COPIES // ListRecord: named by no compiled file, on types held nowhere
internal class ListRecord : BinaryRecord
{
    private short _flags;
    private ArrayList _shortValues = new ArrayList();
    private ArrayList _items = new ArrayList();

    internal short Flags
    {
        get { return _flags; }
        set { _flags = value; }
    }

    internal ArrayList ShortValues
    {
        get { return _shortValues; }
        set { _shortValues = value; }
    }

    internal ArrayList Items
    {
        get { return _items; }
        set { _items = value; }
    }

    private int GetLength()
    {
        return 3 + this.ShortValues.Count * 2 + this.Items.Count * 20;
    }

    protected override void ReadContent(BinaryReader aReader)
    {
        this.ShortValues.Clear();
        this.Items.Clear();
        int i = StreamUtil.ReadInt32(aReader);
        long j = aReader.BaseStream.Position + i - 1;
        this.Flags = StreamUtil.ReadInt16(aReader);
        int aNum = 0;
        while (aNum <= this.Flags)
        {
            this.ShortValues.Add(aReader.ReadInt16());
            aNum++;
        }
        while (j > aReader.BaseStream.Position)
        {
            ListEntry entry = new ListEntry();
            entry.ReadFromStream(aReader);
            this.Items.Add(entry);
        }
    }

    protected override void WriteContent(BinaryWriter aWriter)
    {
        StreamUtil.Write(aWriter, this.GetLength() - 1);
        StreamUtil.Write(aWriter, this.Flags);
        foreach (short one in this.ShortValues)
        {
            aWriter.Write(one);
        }
        foreach (ListEntry entry in this.Items)
        {
            entry.WriteToStream(aWriter);
        }
    }
}
#endif

#if LANVODEX_015_HEADEREDRECORD_COPY
// Out: no user. The HeaderedRecord TaggedObjectList.Outlines reads/writes (the 0xF122 property table) is CompositeRecord
// (alias in RenamedTypes.PdfCore.cs); this one (another record) merged by name into protected.cs's copy (CS0260/CS0263).
internal class HeaderedRecord : BinaryRecord
{
    private int _recordId;
    private short _kind;
    private HeaderBlock _header = new HeaderBlock();
    private ShapeRecord _body = new ShapeRecord();

    internal int RecordId
    {
        get { return _recordId; }
        set { _recordId = value; }
    }

    internal short Kind
    {
        get { return _kind; }
        set { _kind = value; }
    }

    internal HeaderBlock Header
    {
        get
        {
            return this._header;
        }
        set
        {
            this._header = value;
        }
    }

    internal ShapeRecord Body
    {
        get { return _body; }
        set { _body = value; }
    }

    protected override void ReadContent(BinaryReader aReader)
    {
        this.RecordId = aReader.ReadInt32();
        this.Kind = aReader.ReadInt16();
        this.Header.ReadFromStream(aReader);
        aReader.ReadBytes(14);
        this.Body.ReadFromStream(aReader);
        aReader.ReadInt16();
    }

    protected override void WriteContent(BinaryWriter aWriter)
    {
        aWriter.Write(this.RecordId);
        aWriter.Write(this.Kind);
        this.Header.WriteToStream(aWriter);
        aWriter.Write(new byte[14]);
        this.Body.WriteToStream(aWriter);
        aWriter.Write((short)0);//Pad
    }
}
#endif

internal class PropertyRecord : BinaryRecord
{
    private int _rgfc;
    private byte _crun;
    private byte _unused;
    private byte _cbEmpty;
    public BlockItem[] EntryArray;

    public int Length
    {
        get
        {
            return _rgfc;
        }
        set
        {
            _rgfc = value;
        }
    }

    public byte ItemCount
    {
        get { return _crun; }
        set { _crun = value; }
    }

    public BlockItem[] Entries
    {
        get { return EntryArray; }
        set { EntryArray = value; }
    }

    protected override void ReadContent(BinaryReader aReader)
    {
        this._rgfc = aReader.ReadInt32();
        aReader.ReadBytes(8);

        this._crun = aReader.ReadByte();
        this._unused = aReader.ReadByte();
        this._cbEmpty = aReader.ReadByte();

        this.EntryArray = new BlockItem[this._crun];
    }

    protected override void WriteContent(BinaryWriter aWriter)
    {
        aWriter.Write(this._rgfc);
        aWriter.Write(0);//Set to 0
        aWriter.Write(0);//Set to 0
        aWriter.Write(this._crun);
        aWriter.Write(this._unused);
        aWriter.Write(this._cbEmpty);
        aWriter.Write((byte)0);//Set to 0
    }
}
