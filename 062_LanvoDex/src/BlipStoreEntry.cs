/*
 * Reads and writes one blip store entry record: a header, two type bytes, a 16-byte data block,
 * instance, size, id and flag fields, then an optional UTF-16 name and an optional wrapped child
 * record. Read fills the fields in stream order. Write hands off to WriteChain, which rebuilds
 * each header from the CreateHeader template so the header's length matches the current name. When
 * a child wraps another BlipStoreEntry, WriteChain writes that entry inline in the same loop
 * instead of recursing.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
internal class BlipStoreEntry : OfficeArtRecord
{
    private Msobliptype shapeType;
    private Msobliptype secondaryShapeType;
    private long shapeId;
    private WrappedRecord childRecord;
    private long flags;
    /// <summary>
    /// Empty by default, so WriteChain's length check sees no name and writes a zero name length.
    /// </summary>
    private string title = "";
    private byte[] data;
    /// <summary>
    /// Created up front because Read loads into it directly; WriteChain replaces it with a freshly
    /// built header on every write.
    /// </summary>
    private RecordHeader clientData = new RecordHeader();
    private long size;
    private int instance;
    private byte[] trailingData;

    internal Msobliptype ShapeType
    {
        get { return shapeType; }
        set { shapeType = value; }
    }

    internal Msobliptype SecondaryShapeType
    {
        get { return secondaryShapeType; }
        set { secondaryShapeType = value; }
    }

    internal long ShapeId
    {
        get { return shapeId; }
        set { shapeId = value; }
    }

    internal WrappedRecord ChildRecord
    {
        get { return childRecord; }
        set { childRecord = value; }
    }

    internal long Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    internal string Title
    {
        get { return title; }
        set { title = value; }
    }

    internal byte[] Data
    {
        get { return data; }
        set { data = value; }
    }

    internal RecordHeader ClientData
    {
        get { return clientData; }
        set { clientData = value; }
    }

    internal long Size
    {
        get { return size; }
        set { size = value; }
    }

    internal int Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    public byte[] TrailingData
    {
        get { return trailingData; }
        set { trailingData = value; }
    }

    /// <summary>
    /// Builds a new template on each call; WriteChain then overrides its short code and long id for
    /// the entry being written.
    /// </summary>
    public static MatchCriteria CreateHeader()
    {
        MatchCriteria criteria = new MatchCriteria();
        criteria.SetShortFlag(2);
        criteria.AddShortCode(0);
        criteria.AddShortCode(1);
        criteria.AddShortCode(2);
        criteria.AddShortCode(3);
        criteria.AddShortCode(4);
        criteria.AddShortCode(5);
        criteria.AddShortCode(6);
        criteria.AddShortCode(7);
        criteria.AddShortCode(17);
        criteria.AddShortCode(18);
        criteria.SetIntId(61447);
        return criteria;
    }

    protected override void Read(BinaryReader A_0)
    {
        this.ClientData.Load(A_0);
        this.SecondaryShapeType = (Msobliptype)StreamUtil.ReadByte(A_0);
        this.ShapeType = (Msobliptype)StreamUtil.ReadByte(A_0);
        this.Data = A_0.ReadBytes(16);
        this.Instance = StreamUtil.ReadUInt16(A_0);
        this.Size = StreamUtil.ReadUInt32(A_0);
        this.ShapeId = StreamUtil.ReadUInt32(A_0);
        this.Flags = StreamUtil.ReadUInt32(A_0);
        // The byte before the name length and the two bytes after it are read and discarded;
        // WriteChain writes zeros in their place.
        A_0.ReadByte();
        short num2 = StreamUtil.ReadByte(A_0);
        A_0.ReadBytes(2);
        // The name is read as num2 bytes of UTF-16 and trailing nulls are trimmed, so a name
        // written with its terminator reads back without it.
        this.Title = Encoding.Unicode.GetString(A_0.ReadBytes(num2)).TrimEnd('\0');
        // A child record is loaded only when the next bytes carry a wrapped record tag; otherwise
        // the entry ends here.
        if (!WrappedRecord.PeekTag(A_0))
        {
            return;
        }
        this.ChildRecord = new WrappedRecord();
        this.ChildRecord.Load(A_0);
    }

    private void WriteChain(BinaryWriter A_0)
    {
        BlipStoreEntry obj = this;
        while (obj != null)
        {
            short num = 0;
            byte[] array = null;
            if (obj.Title.Length > 0)
            {
                array = Encoding.Unicode.GetBytes(obj.Title + "\0");
                num = (short)array.Length;
            }
            MatchCriteria criteria = CreateHeader();
            criteria.SetShortCode((short)obj.SecondaryShapeType);
            // 36 is the fixed byte count from the two type bytes through the two reserved bytes
            // (1+1+16+2+4+4+4+1+1+2). For the name "AB", the terminated UTF-16 bytes are 6 long,
            // giving 42.
            criteria.SetLongId((long)(num + 36));
            obj.ClientData = criteria.BuildEntry();
            obj.ClientData.Save(A_0);
            StreamUtil.WriteByte(A_0, (short)(byte)obj.SecondaryShapeType);
            StreamUtil.WriteByte(A_0, (short)(byte)obj.ShapeType);
            A_0.Write(obj.Data);
            StreamUtil.WriteUInt16(A_0, obj.Instance);
            StreamUtil.WriteUInt32(A_0, obj.Size);
            StreamUtil.WriteUInt32(A_0, obj.ShapeId);
            StreamUtil.WriteUInt32(A_0, obj.Flags);
            A_0.Write((byte)0);
            StreamUtil.WriteByte(A_0, num);
            A_0.Write(new byte[2]);
            if (num > 0 && array != null)
            {
                A_0.Write(array);
            }
            if (obj.ChildRecord == null)
            {
                return;
            }
            // A child that is not a blip entry is saved through its own Save, and that ends the
            // chain.
            if (!(obj.ChildRecord.Inner is BlipStoreEntry))
            {
                obj.ChildRecord.Save(A_0);
                return;
            }
            // A nested entry is written by the next loop pass with its own rebuilt header, not
            // through the child wrapper's Save.
            obj = obj.ChildRecord.Inner as BlipStoreEntry;
        }
    }

    protected override void Write(BinaryWriter A_0)
    {
        this.WriteChain(A_0);
    }
}
