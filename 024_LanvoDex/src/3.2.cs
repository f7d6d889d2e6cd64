/*
 * Defines how four record types read and write their contents in binary, overriding ReadContent
 * and WriteContent from RecordBase. RecordGroup holds six DataBlock children. RecordHeader3 holds
 * one integer between fixed values. TableEntryHeader holds nine 16-bit slots. ContentTree holds a
 * prologue, a buffer and up to eleven optional children, and after writing it goes back and
 * rewrites the prologue with the length of what followed. In each type the write order mirrors the
 * read order, so the two methods must be changed together.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

partial class RecordGroup : RecordBase
{
    /// <summary>
    /// These getter and setter pairs expose the six blocks the constructor creates. Setting one to
    /// null makes both ReadContent and WriteContent throw NullReferenceException, because both call
    /// into every block.
    /// </summary>
    internal DataBlock First()
    {
        return ajmu;
    }

    internal void First(DataBlock A_0)
    {
        ajmu = A_0;
    }

    internal DataBlock Second()
    {
        return ajmv;
    }

    internal void Second(DataBlock A_0)
    {
        ajmv = A_0;
    }

    internal DataBlock Third()
    {
        return ajmw;
    }

    internal void Third(DataBlock A_0)
    {
        ajmw = A_0;
    }

    internal DataBlock Fourth()
    {
        return ajmx;
    }

    internal void Fourth(DataBlock A_0)
    {
        ajmx = A_0;
    }

    internal DataBlock Fifth()
    {
        return ajmy;
    }

    internal void Fifth(DataBlock A_0)
    {
        ajmy = A_0;
    }

    internal DataBlock Sixth()
    {
        return ajmz;
    }

    internal void Sixth(DataBlock A_0)
    {
        ajmz = A_0;
    }

    /// <summary>
    /// Compares a leading value read through BinaryHelper.hxp with 24, the same value WriteContent
    /// writes. It then fills the existing blocks in order from First to Sixth. A mismatch throws
    /// before any block is read.
    /// </summary>
    protected override void ReadContent(BinaryReader A_0)
    {
        int b = 10;
        if (BinaryHelper.hxp(A_0) != 24)
        {
            throw new Exception(PdfNamedAction.b("", b));
        }
        First().__n5feceb66ffc86f38d952786c(A_0);
        Second().__n5feceb66ffc86f38d952786c(A_0);
        Third().__n5feceb66ffc86f38d952786c(A_0);
        Fourth().__n5feceb66ffc86f38d952786c(A_0);
        Fifth().__n5feceb66ffc86f38d952786c(A_0);
        Sixth().__n5feceb66ffc86f38d952786c(A_0);
    }

    /// <summary>
    /// Writes 24 as a short, then the six blocks in the order ReadContent expects.
    /// </summary>
    protected override void WriteContent(BinaryWriter A_0)
    {
        BinaryHelper.hxp(A_0, (short)24);
        First().__n06de973bb45531d52cdbd483(A_0);
        Second().__n06de973bb45531d52cdbd483(A_0);
        Third().__n06de973bb45531d52cdbd483(A_0);
        Fourth().__n06de973bb45531d52cdbd483(A_0);
        Fifth().__n06de973bb45531d52cdbd483(A_0);
        Sixth().__n06de973bb45531d52cdbd483(A_0);
    }

    public RecordGroup()
    {
        ajmu = new DataBlock();
        ajmv = new DataBlock();
        ajmw = new DataBlock();
        ajmx = new DataBlock();
        ajmy = new DataBlock();
        ajmz = new DataBlock();
    }
}
partial class RecordHeader3 : RecordBase
{
    internal int Marker()
    {
        return ajng;
    }

    internal void Marker(int A_0)
    {
        ajng = A_0;
    }

    /// <summary>
    /// Expects five values in a fixed order: 0, the value kept as Marker, then 64, 0 and 10. If any
    /// fixed value differs, it throws. Marker is assigned as soon as the first check passes, so a
    /// failure on a later check leaves it already changed.
    /// </summary>
    protected override void ReadContent(BinaryReader A_0)
    {
        int b = 6;
        if (BinaryHelper.hxr(A_0) != 0)
        {
            throw new Exception(PdfNamedAction.b("", b));
        }
        ajng = BinaryHelper.hxr(A_0);
        if (BinaryHelper.hxr(A_0) != 64)
        {
            throw new Exception(PdfNamedAction.b("", b));
        }
        if (BinaryHelper.hxr(A_0) != 0)
        {
            throw new Exception(PdfNamedAction.b("", b));
        }
        if (BinaryHelper.hxr(A_0) != 10)
        {
            throw new Exception(PdfNamedAction.b("", b));
        }
    }

    /// <summary>
    /// Emits the same five-value sequence that ReadContent checks, with Marker in second place.
    /// </summary>
    protected override void WriteContent(BinaryWriter A_0)
    {
        BinaryHelper.hxp(A_0, 0);
        BinaryHelper.hxp(A_0, ajng);
        BinaryHelper.hxp(A_0, 64);
        BinaryHelper.hxp(A_0, 0);
        BinaryHelper.hxp(A_0, 10);
    }

    public RecordHeader3()
    {
    }
}
partial class TableEntryHeader : RecordBase
{
    internal ushort Flags()
    {
        return ajni;
    }

    internal void Flags(ushort A_0)
    {
        ajni = A_0;
    }

    /// <summary>
    /// Version has no setter, so it changes only when ReadContent runs. A header that was never
    /// read writes whatever value the field starts with.
    /// </summary>
    internal ushort Version()
    {
        return ajnj;
    }

    internal ushort Extent()
    {
        return ajnk;
    }

    internal void Extent(ushort A_0)
    {
        ajnk = A_0;
    }

    internal short Bias()
    {
        return ajnl;
    }

    internal void Bias(short A_0)
    {
        ajnl = A_0;
    }

    internal short Shift()
    {
        return ajnm;
    }

    internal void Shift(short A_0)
    {
        ajnm = A_0;
    }

    internal short Tail()
    {
        return ajnn;
    }

    internal void Tail(short A_0)
    {
        ajnn = A_0;
    }

    /// <summary>
    /// Reads nine 16-bit values, 18 bytes in all. The third, fifth and sixth are read only to move
    /// the stream forward and are then dropped.
    /// </summary>
    protected override void ReadContent(BinaryReader A_0)
    {
        Flags(A_0.ReadUInt16());
        ajnj = A_0.ReadUInt16();
        A_0.ReadUInt16();
        Extent(A_0.ReadUInt16());
        A_0.ReadUInt16();
        A_0.ReadUInt16();
        Bias(A_0.ReadInt16());
        Shift(A_0.ReadInt16());
        Tail(A_0.ReadInt16());
    }

    /// <summary>
    /// Writes the nine values in read order and puts the constants 1, 15 and 0 in the three slots
    /// that ReadContent drops. Whatever a read stream held in those slots is replaced by these
    /// constants on write.
    /// </summary>
    protected override void WriteContent(BinaryWriter A_0)
    {
        A_0.Write(Flags());
        A_0.Write(Version());
        A_0.Write((short)1);
        A_0.Write(Extent());
        A_0.Write((ushort)15);
        A_0.Write((ushort)0);
        A_0.Write(Bias());
        A_0.Write(Shift());
        A_0.Write(Tail());
    }

    public TableEntryHeader()
    {
    }
}
partial class ContentTree : RecordBase
{
    /// <summary>
    /// The constructor creates Prologue and Buffer, and both are written every time. The other
    /// children stay null until ReadContent finds them or a setter assigns them, and WriteContent
    /// skips any child that is null.
    /// </summary>
    public PackedRecord Prologue()
    {
        return ajoc;
    }

    public void Prologue(PackedRecord A_0)
    {
        ajoc = A_0;
    }

    public FileHeaderRecordFactory Actions()
    {
        return ajod;
    }

    public void Actions(FileHeaderRecordFactory A_0)
    {
        ajod = A_0;
    }

    public ByteBuffer Buffer()
    {
        return ajoe;
    }

    public void Buffer(ByteBuffer A_0)
    {
        ajoe = A_0;
    }

    public ContentHeader Header()
    {
        return ajof;
    }

    public void Header(ContentHeader A_0)
    {
        ajof = A_0;
    }

    public TextBlock Body()
    {
        return ajog;
    }

    public void Body(TextBlock A_0)
    {
        ajog = A_0;
    }

    public ColorValue Color()
    {
        return ajoh;
    }

    public void Color(ColorValue A_0)
    {
        ajoh = A_0;
    }

    public DictionaryNode Dictionary()
    {
        return ajoi;
    }

    public void Dictionary(DictionaryNode A_0)
    {
        ajoi = A_0;
    }

    public ListNode Items()
    {
        return ajoj;
    }

    public void Items(ListNode A_0)
    {
        ajoj = A_0;
    }

    public ChunkHeaderRecord Pattern()
    {
        return ajok;
    }

    public void Pattern(ChunkHeaderRecord A_0)
    {
        ajok = A_0;
    }

    public FileHeader Size()
    {
        return ajol;
    }

    public void Size(FileHeader A_0)
    {
        ajol = A_0;
    }

    public AnnotationNode Annotation()
    {
        return ajom;
    }

    public void Annotation(AnnotationNode A_0)
    {
        ajom = A_0;
    }

    public ColorValue Tint()
    {
        return ajon;
    }

    public void Tint(ColorValue A_0)
    {
        ajon = A_0;
    }

    public DictionaryNode Lookup()
    {
        return ajoo;
    }

    public void Lookup(DictionaryNode A_0)
    {
        ajoo = A_0;
    }

    /// <summary>
    /// Builds the template that ReadContent must match at the start of the content and from which
    /// WriteContent derives the prologue. Each call returns a new instance.
    /// </summary>
    public static EncodedValue Create()
    {
        EncodedValue obj = new EncodedValue();
        obj.vlq(15);
        obj.vlo((short)0);
        obj.vlo(61444);
        return obj;
    }

    /// <summary>
    /// Requires the opening template to match, then reads Prologue, Buffer and each optional child
    /// in a fixed order. For most children, EncodedValue.vln tests a template from that child's
    /// type against the stream, and the child is created and read only on a match.
    /// </summary>
    protected override void ReadContent(BinaryReader A_0)
    {
        int b = 3;
        if (!EncodedValue.vln(Create(), A_0))
        {
            throw new Exception(PdfNamedAction.b("", b));
        }
        Prologue().__n5feceb66ffc86f38d952786c(A_0);
        if (EncodedValue.vln(FileHeaderRecordFactory.CreateFileHeader(), A_0))
        {
            Actions(new FileHeaderRecordFactory());
            Actions().__n5feceb66ffc86f38d952786c(A_0);
        }
        Buffer().__n5feceb66ffc86f38d952786c(A_0);
        // Header depends on two checks on the Buffer just read, not on a template match.
        if (Buffer().ahsn() && !Buffer().ahsk())
        {
            Header(new ContentHeader());
            Header().__n5feceb66ffc86f38d952786c(A_0);
        }
        if (EncodedValue.vln(TextBlock.ahta(), A_0))
        {
            Body(new TextBlock());
            Body().__n5feceb66ffc86f38d952786c(A_0);
        }
        // The qfk and hwm templates are each tested twice in this sequence. The first match fills
        // Color or Dictionary, and a later one fills Tint or Lookup. Reordering these blocks would
        // change which property receives which record.
        if (EncodedValue.vln(ColorValue.qfk(), A_0))
        {
            Color(new ColorValue());
            Color().__n5feceb66ffc86f38d952786c(A_0);
        }
        if (EncodedValue.vln(DictionaryNode.hwm(), A_0))
        {
            Dictionary(new DictionaryNode());
            Dictionary().__n5feceb66ffc86f38d952786c(A_0);
        }
        if (EncodedValue.vln(ListNode.vmj(), A_0))
        {
            Items(new ListNode());
            Items().__n5feceb66ffc86f38d952786c(A_0);
        }
        if (EncodedValue.vln(ChunkHeaderRecord.CreateChunkHeader(), A_0))
        {
            Pattern(new ChunkHeaderRecord());
            Pattern().__n5feceb66ffc86f38d952786c(A_0);
        }
        if (EncodedValue.vln(FileHeader.CreateHeader(), A_0))
        {
            Size(new FileHeader());
            Size().__n5feceb66ffc86f38d952786c(A_0);
        }
        if (EncodedValue.vln(AnnotationNode.afzi(), A_0))
        {
            Annotation(new AnnotationNode());
            Annotation().__n5feceb66ffc86f38d952786c(A_0);
        }
        if (EncodedValue.vln(ColorValue.qfk(), A_0))
        {
            Tint(new ColorValue());
            Tint().__n5feceb66ffc86f38d952786c(A_0);
        }
        if (EncodedValue.vln(DictionaryNode.hwm(), A_0))
        {
            Lookup(new DictionaryNode());
            Lookup().__n5feceb66ffc86f38d952786c(A_0);
        }
    }

    /// <summary>
    /// Writes each non-null child after the prologue, then seeks back to rewrite the prologue.
    /// Setting BaseStream.Position needs a seekable stream.
    /// </summary>
    protected override void WriteContent(BinaryWriter A_0)
    {
        // Replaces any prologue read earlier with one derived from a fresh template.
        Prologue(Create().vlo());
        // Records where the prologue starts so it can be rewritten once the total length is known.
        long start = A_0.BaseStream.Position;
        Prologue().__n06de973bb45531d52cdbd483(A_0);
        if (Actions() != null)
        {
            Actions().__n06de973bb45531d52cdbd483(A_0);
        }
        Buffer().__n06de973bb45531d52cdbd483(A_0);
        if (Header() != null)
        {
            Header().__n06de973bb45531d52cdbd483(A_0);
        }
        if (Body() != null)
        {
            Body().__n06de973bb45531d52cdbd483(A_0);
        }
        if (Color() != null)
        {
            Color().__n06de973bb45531d52cdbd483(A_0);
        }
        if (Dictionary() != null)
        {
            Dictionary().__n06de973bb45531d52cdbd483(A_0);
        }
        if (Items() != null)
        {
            Items().__n06de973bb45531d52cdbd483(A_0);
        }
        if (Pattern() != null)
        {
            Pattern().__n06de973bb45531d52cdbd483(A_0);
        }
        if (Size() != null)
        {
            Size().__n06de973bb45531d52cdbd483(A_0);
        }
        if (Annotation() != null)
        {
            Annotation().__n06de973bb45531d52cdbd483(A_0);
        }
        if (Tint() != null)
        {
            Tint().__n06de973bb45531d52cdbd483(A_0);
        }
        if (Lookup() != null)
        {
            Lookup().__n06de973bb45531d52cdbd483(A_0);
        }
        long end = A_0.BaseStream.Position;
        A_0.BaseStream.Position = start;
        // Passes the span minus 8 to xrl. For example, a prologue at position 100 with writing
        // ending at 160 gives 52. This second write must take exactly as many bytes as the first,
        // or it would overrun the first child or leave stale bytes.
        Prologue().xrl(end - start - 8L);
        Prologue().__n06de973bb45531d52cdbd483(A_0);
        // Restores the end position so that later writes continue after this record.
        A_0.BaseStream.Position = end;
    }

    /// <summary>
    /// Only Prologue and Buffer are created here, matching the two children that ReadContent and
    /// WriteContent use without a null check.
    /// </summary>
    public ContentTree()
    {
        ajoc = new PackedRecord();
        ajoe = new ByteBuffer();
    }
}
