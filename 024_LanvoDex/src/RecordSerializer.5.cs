/*
 * Reads and writes a container record made of a mandatory header and body, followed by up to
 * eleven optional sub-records in a fixed order. ReadFields first checks the stream against the
 * header template from CreateDefault. It then reads each optional entry only when its header check
 * passes. WriteFields emits the header, the body and every non-null entry in the same order. It
 * then seeks back and rewrites the header with a length covering the content, so the target stream
 * must support seeking.
 */
using System;
using System.IO;

internal class RecordSerializer : RecordBase // 形状容器记录
{
    /// <summary>
    /// Header and Body always take part in reading and writing. The other eleven fields stay null
    /// unless they are read or assigned, and null ones are skipped on write.
    /// </summary>
    private ObjectState header;
    private NameRecord nameEntry;
    private RecordBody body;
    private ArrayRecord arrayEntry;
    private NumberRecord numberEntry;
    private BoolRecord boolEntry;
    private TextRecord textEntry;
    private TrailerRecord trailer;
    private DictRecord dictEntry;
    private FirstRecord firstEntry;
    private RecordBlock lastEntry;
    private BoolRecord flagEntry;
    private TextRecord itemEntry;

    public ObjectState Header
    {
        get { return header; }
        set { header = value; }
    }

    public NameRecord NameEntry
    {
        get { return nameEntry; }
        set { nameEntry = value; }
    }

    public RecordBody Body
    {
        get { return body; }
        set { body = value; }
    }

    public ArrayRecord ArrayEntry
    {
        get { return arrayEntry; }
        set { arrayEntry = value; }
    }

    public NumberRecord NumberEntry
    {
        get { return numberEntry; }
        set { numberEntry = value; }
    }

    public BoolRecord BoolEntry
    {
        get { return boolEntry; }
        set { boolEntry = value; }
    }

    public TextRecord TextEntry
    {
        get { return textEntry; }
        set { textEntry = value; }
    }

    public TrailerRecord Trailer
    {
        get { return trailer; }
        set { trailer = value; }
    }

    public DictRecord DictEntry
    {
        get { return dictEntry; }
        set { dictEntry = value; }
    }

    public FirstRecord FirstEntry
    {
        get { return firstEntry; }
        set { firstEntry = value; }
    }

    public RecordBlock LastEntry
    {
        get { return lastEntry; }
        set { lastEntry = value; }
    }

    public BoolRecord FlagEntry
    {
        get { return flagEntry; }
        set { flagEntry = value; }
    }

    public TextRecord ItemEntry
    {
        get { return itemEntry; }
        set { itemEntry = value; }
    }

    // 返回一个新的记录头
    public static RecordHeader CreateDefault()
    {
        // Builds a fresh instance on each call, so the template used by ReadFields and WriteFields
        // is never shared between calls.
        RecordHeader a = new RecordHeader();
        a.tpz(15);
        a.tpx((short)0);
        a.tpx(61444);
        return a;
    }

    // 从二进制读取器中读取数据
    protected override void ReadFields(BinaryReader A_0)
    {
        // The stream must match the default header template first. Otherwise reading stops with an
        // exception before any field is filled.
        if (!RecordHeader.tpw(CreateDefault(), A_0))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        // Header and Body are filled in place, so they must be non-null here; the constructor
        // guarantees this unless a caller has set them to null.
        Header.__n5feceb66ffc86f38d952786c(A_0);

        if (RecordHeader.tpw(NameRecord.abgz(), A_0))
        {
            NameEntry = new NameRecord();
            NameEntry.__n5feceb66ffc86f38d952786c(A_0);
        }

        Body.__n5feceb66ffc86f38d952786c(A_0);

        // Unlike the other optional entries, ArrayEntry's presence is decided by two flags of the
        // just-read Body. Body must therefore be read before this check.
        if (Body.aeql() && !Body.aeqi())
        {
            ArrayEntry = new ArrayRecord();
            ArrayEntry.__n5feceb66ffc86f38d952786c(A_0);
        }

        if (RecordHeader.tpw(NumberRecord.aeqy(), A_0))
        {
            NumberEntry = new NumberRecord();
            NumberEntry.__n5feceb66ffc86f38d952786c(A_0);
        }

        if (RecordHeader.tpw(BoolRecord.pfg(), A_0))
        {
            BoolEntry = new BoolRecord();
            BoolEntry.__n5feceb66ffc86f38d952786c(A_0);
        }

        if (RecordHeader.tpw(TextRecord.hnv(), A_0))
        {
            TextEntry = new TextRecord();
            TextEntry.__n5feceb66ffc86f38d952786c(A_0);
        }

        if (RecordHeader.tpw(TrailerRecord.tqs(), A_0))
        {
            Trailer = new TrailerRecord();
            Trailer.__n5feceb66ffc86f38d952786c(A_0);
        }

        if (RecordHeader.tpw(DictRecord.abhk(), A_0))
        {
            DictEntry = new DictRecord();
            DictEntry.__n5feceb66ffc86f38d952786c(A_0);
        }

        if (RecordHeader.tpw(FirstRecord.acyc(), A_0))
        {
            FirstEntry = new FirstRecord();
            FirstEntry.__n5feceb66ffc86f38d952786c(A_0);
        }

        if (RecordHeader.tpw(RecordBlock.CreateHeader(), A_0))
        {
            LastEntry = new RecordBlock();
            LastEntry.__n5feceb66ffc86f38d952786c(A_0);
        }

        // The same BoolRecord and TextRecord templates were already tested above. A second match
        // at this point fills FlagEntry and ItemEntry, so the order of these checks decides which
        // property receives which record.
        if (RecordHeader.tpw(BoolRecord.pfg(), A_0))
        {
            FlagEntry = new BoolRecord();
            FlagEntry.__n5feceb66ffc86f38d952786c(A_0);
        }

        if (RecordHeader.tpw(TextRecord.hnv(), A_0))
        {
            ItemEntry = new TextRecord();
            ItemEntry.__n5feceb66ffc86f38d952786c(A_0);
        }
    }

    // 将数据写入二进制写入器中
    protected override void WriteFields(BinaryWriter A_0)
    {
        // Header is replaced on every write, so any Header assigned before writing is discarded.
        Header = CreateDefault().tpx();
        // Start offset of the record, kept so the header can be rewritten in place once the
        // content size is known.
        long a = A_0.BaseStream.Position;
        Header.__n0e6523810856a138a75dec70(A_0);

        if (NameEntry != null)
        {
            NameEntry.__n0e6523810856a138a75dec70(A_0);
        }

        Body.__n0e6523810856a138a75dec70(A_0);

        // Write order must mirror ReadFields exactly, or a later read will assign records to the
        // wrong properties.
        if (ArrayEntry != null)
        {
            ArrayEntry.__n0e6523810856a138a75dec70(A_0);
        }
        if (NumberEntry != null)
        {
            NumberEntry.__n0e6523810856a138a75dec70(A_0);
        }
        if (BoolEntry != null)
        {
            BoolEntry.__n0e6523810856a138a75dec70(A_0);
        }
        if (TextEntry != null)
        {
            TextEntry.__n0e6523810856a138a75dec70(A_0);
        }
        if (Trailer != null)
        {
            Trailer.__n0e6523810856a138a75dec70(A_0);
        }
        if (DictEntry != null)
        {
            DictEntry.__n0e6523810856a138a75dec70(A_0);
        }
        if (FirstEntry != null)
        {
            FirstEntry.__n0e6523810856a138a75dec70(A_0);
        }
        if (LastEntry != null)
        {
            LastEntry.__n0e6523810856a138a75dec70(A_0);
        }
        if (FlagEntry != null)
        {
            FlagEntry.__n0e6523810856a138a75dec70(A_0);
        }
        if (ItemEntry != null)
        {
            ItemEntry.__n0e6523810856a138a75dec70(A_0);
        }

        long b = A_0.BaseStream.Position; // 记录当前位置
        // Setting Position needs a seekable stream. The stored length leaves out 8 bytes of the
        // span: a record starting at offset 100 and ending at 180 gives 72. The rewritten header
        // must take the same number of bytes as its first write so the content after it is not
        // overwritten.
        A_0.BaseStream.Position = a;
        Header.vsv(b - a - 8L); // 计算长度
        Header.__n0e6523810856a138a75dec70(A_0);
        A_0.BaseStream.Position = b; // 恢复位置
    }

    // 默认构造函数
    public RecordSerializer()
    {
        // Only the mandatory parts are created. ReadFields fills these objects in place rather
        // than replacing them.
        header = new ObjectState();
        body = new RecordBody();
    }
}
