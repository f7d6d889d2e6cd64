/// <summary>
/// Reads and writes a composite record as a fixed sequence of sub-blocks: a header and a footer
/// that are always present, plus optional blocks each gated by a descriptor check on read and by a
/// null check on write. ReadContent and WriteContent walk the blocks in the same order, so the
/// property a block lands in depends on its place in that sequence. After writing, the header is
/// rewritten in place with a size taken from the bytes that follow its start.
/// </summary>
internal class ContainerRecord : RecordBase
{
    private PackedHeader2 header;
    private IndexBlock index;
    private FooterBlock footer;
    private DirectoryBlock directory;
    private EntryListBlock entries;
    private ChecksumBlock checksum;
    private NameBlock names;
    private SettingsBlock settings;
    private LinkBlock links;
    private OptionBlock options;
    private ObjectRecord metadata;
    private ChecksumBlock signature;
    private NameBlock titles;

    public PackedHeader2 Header
    {
        get { return header; }
        set { header = value; }
    }

    public IndexBlock Index
    {
        get { return index; }
        set { index = value; }
    }

    public FooterBlock Footer
    {
        get { return footer; }
        set { footer = value; }
    }

    public DirectoryBlock Directory
    {
        get { return directory; }
        set { directory = value; }
    }

    public EntryListBlock Entries
    {
        get { return entries; }
        set { entries = value; }
    }

    public ChecksumBlock Checksum
    {
        get { return checksum; }
        set { checksum = value; }
    }

    public NameBlock Names
    {
        get { return names; }
        set { names = value; }
    }

    public SettingsBlock Settings
    {
        get { return settings; }
        set { settings = value; }
    }

    public LinkBlock Links
    {
        get { return links; }
        set { links = value; }
    }

    public OptionBlock Options
    {
        get { return options; }
        set { options = value; }
    }

    public ObjectRecord Metadata
    {
        get { return metadata; }
        set { metadata = value; }
    }

    public ChecksumBlock Signature
    {
        get { return signature; }
        set { signature = value; }
    }

    public NameBlock Titles
    {
        get { return titles; }
        set { titles = value; }
    }

    /// <summary>
    /// Builds the descriptor this record's own content must match; ReadContent rejects input that
    /// fails it, and WriteContent passes a value from it to zcn.
    /// </summary>
    public static ObjectInfo CreateDefault()
    {
        ObjectInfo info = new ObjectInfo();
        info.oni(15);
        info.ong((short)0);
        info.ong(61444);
        return info;
    }

    protected override void ReadContent(System.IO.BinaryReader A_0)
    {
        // A mismatch aborts the whole read before any block is touched.
        if (!ObjectInfo.onf(CreateDefault(), A_0))
        {
            throw new System.Exception("Invalid container record.");
        }
        // Header and Footer are read into the instances made by the constructor, so this path
        // needs no null check.
        Header.__n19581e27de7ced00ff1ce50b(A_0);

        if (ObjectInfo.onf(IndexBlock.uxr(), A_0))
        {
            Index = new IndexBlock();
            Index.__n19581e27de7ced00ff1ce50b(A_0);
        }

        Footer.__n19581e27de7ced00ff1ce50b(A_0);

        // This test uses the footer just read, so Footer must be read before it; Directory has no
        // descriptor of its own and is read only when xud is true and xua is false.
        if (Footer.xud() && !Footer.xua())
        {
            Directory = new DirectoryBlock();
            Directory.__n19581e27de7ced00ff1ce50b(A_0);
        }

        if (ObjectInfo.onf(EntryListBlock.xuq(), A_0))
        {
            Entries = new EntryListBlock();
            Entries.__n19581e27de7ced00ff1ce50b(A_0);
        }

        // Checksum and Signature share the lrr descriptor, as Names and Titles share fhh; only the
        // place in the sequence decides which property is filled, so moving these checks changes
        // where the blocks end up.
        if (ObjectInfo.onf(ChecksumBlock.lrr(), A_0))
        {
            Checksum = new ChecksumBlock();
            Checksum.__n19581e27de7ced00ff1ce50b(A_0);
        }

        if (ObjectInfo.onf(NameBlock.fhh(), A_0))
        {
            Names = new NameBlock();
            Names.__n19581e27de7ced00ff1ce50b(A_0);
        }

        if (ObjectInfo.onf(SettingsBlock.oob(), A_0))
        {
            Settings = new SettingsBlock();
            Settings.__n19581e27de7ced00ff1ce50b(A_0);
        }

        if (ObjectInfo.onf(LinkBlock.uyc(), A_0))
        {
            Links = new LinkBlock();
            Links.__n19581e27de7ced00ff1ce50b(A_0);
        }

        if (ObjectInfo.onf(OptionBlock.whk(), A_0))
        {
            Options = new OptionBlock();
            Options.__n19581e27de7ced00ff1ce50b(A_0);
        }

        if (ObjectInfo.onf(ObjectRecord.CreateDefaultInfo(), A_0))
        {
            Metadata = new ObjectRecord();
            Metadata.__n19581e27de7ced00ff1ce50b(A_0);
        }

        if (ObjectInfo.onf(ChecksumBlock.lrr(), A_0))
        {
            Signature = new ChecksumBlock();
            Signature.__n19581e27de7ced00ff1ce50b(A_0);
        }

        if (ObjectInfo.onf(NameBlock.fhh(), A_0))
        {
            Titles = new NameBlock();
            Titles.__n19581e27de7ced00ff1ce50b(A_0);
        }
    }

    protected override void WriteContent(System.IO.BinaryWriter A_0)
    {
        zcn(CreateDefault().ong());
        // The start is taken after zcn but before the header, so the later header rewrite lands on
        // the same bytes it first occupied.
        long start = A_0.BaseStream.Position;
        Header.__n19581e27de7ced00ff1ce50b(A_0);

        // Optional blocks are written only when non-null and in the order ReadContent checks them.
        if (Index != null)
        {
            Index.__n19581e27de7ced00ff1ce50b(A_0);
        }
        Footer.__n19581e27de7ced00ff1ce50b(A_0);
        if (Directory != null)
        {
            Directory.__n19581e27de7ced00ff1ce50b(A_0);
        }
        if (Entries != null)
        {
            Entries.__n19581e27de7ced00ff1ce50b(A_0);
        }
        if (Checksum != null)
        {
            Checksum.__n19581e27de7ced00ff1ce50b(A_0);
        }
        if (Names != null)
        {
            Names.__n19581e27de7ced00ff1ce50b(A_0);
        }
        if (Settings != null)
        {
            Settings.__n19581e27de7ced00ff1ce50b(A_0);
        }
        if (Links != null)
        {
            Links.__n19581e27de7ced00ff1ce50b(A_0);
        }
        if (Options != null)
        {
            Options.__n19581e27de7ced00ff1ce50b(A_0);
        }
        if (Metadata != null)
        {
            Metadata.__n19581e27de7ced00ff1ce50b(A_0);
        }
        if (Signature != null)
        {
            Signature.__n19581e27de7ced00ff1ce50b(A_0);
        }
        if (Titles != null)
        {
            Titles.__n19581e27de7ced00ff1ce50b(A_0);
        }

        long end = A_0.BaseStream.Position;
        A_0.BaseStream.Position = start;
        // The offset is the bytes written from the header's start to the end, minus 8: start 100
        // and end 164 give 56. Rewriting in place needs a seekable stream and a header whose
        // written size does not change with this offset.
        Header.SetOffset(end - start - 8);
        Header.__n19581e27de7ced00ff1ce50b(A_0);
        // Restoring the position leaves the writer after the last block.
        A_0.BaseStream.Position = end;
    }

    public ContainerRecord()
    {
        // Every optional block stays null until a read finds it or a caller sets it, and a null
        // block is skipped on write.
        header = new PackedHeader2();
        footer = new FooterBlock();
    }
}
