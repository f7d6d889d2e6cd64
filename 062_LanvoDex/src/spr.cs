using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;

using LanvoDex.Actions;

internal class ImageBounds
{
    private readonly int height;
    private readonly double horizontalResolution;
    private readonly bool isDefaultResolution;
    private readonly int left;
    private readonly int top;
    private readonly double verticalResolution;
    private readonly int width;

    private ImageBounds(int left, int top, int width, int height, double horizontalResolution, double verticalResolution)
    {
        this.left = left;
        this.top = top;
        this.width = width;
        this.height = height;
        this.horizontalResolution = horizontalResolution;
        this.verticalResolution = verticalResolution;
        if (horizontalResolution == 0)
        {
            isDefaultResolution = true;
            this.horizontalResolution = 96;
            this.verticalResolution = 96;
            return;
        }
        if (verticalResolution != 0)
        {
            return;
        }
        isDefaultResolution = true;
        this.horizontalResolution = 96;
        this.verticalResolution = 96;
    }

    public int Left()
    {
        return left;
    }

    public int Top()
    {
        return top;
    }

    public int Right()
    {
        return Left() + Width();
    }

    public int Bottom()
    {
        return Top() + Height();
    }

    public int Width()
    {
        return width;
    }

    public int Height()
    {
        return height;
    }

    public double HorizontalResolution()
    {
        return horizontalResolution;
    }

    public double VerticalResolution()
    {
        return verticalResolution;
    }

    public bool IsDefaultResolution()
    {
        return isDefaultResolution;
    }

    public double ScaledWidth()
    {
        return Units.RatioToPoints(width, horizontalResolution);
    }

    public double ScaledHeight()
    {
        return Units.RatioToPoints(height, verticalResolution);
    }

    public int ScaledWidthPixels()
    {
        return Units.PointsToEmus(ScaledWidth());
    }

    public int ScaledHeightPixels()
    {
        return Units.PointsToEmus(ScaledHeight());
    }

    public int WidthPixels()
    {
        return Units.RatioToTwipsRounded(Width(), HorizontalResolution());
    }

    public int HeightPixels()
    {
        return Units.RatioToTwipsRounded(Height(), VerticalResolution());
    }

    public System.Drawing.Size Size()
    {
        return new System.Drawing.Size(width, height);
    }

    public System.Drawing.SizeF SizeF()
    {
        return new System.Drawing.SizeF(width, height);
    }

    public static ImageBounds Empty()
    {
        return new ImageBounds(0, 0, 0, 0, 0, 0);
    }

    public static ImageBounds FromSize(int width, int height, double horizontalResolution, double verticalResolution)
    {
        return new ImageBounds(0, 0, width, height, horizontalResolution, verticalResolution);
    }

    public static ImageBounds FromCorners(int left, int top, int right, int bottom, double horizontalResolution, double verticalResolution)
    {
        int width = right - left;
        int height = bottom - top;
        return new ImageBounds(left, top, width, height, horizontalResolution, verticalResolution);
    }

    public static ImageBounds FromCornersScaled(int left, int top, int right, int bottom, int horizontalScale, int verticalScale)
    {
        int width = right - left;
        int height = bottom - top;
        double horizontalResolution = 0;
        if (horizontalScale != 0)
        {
            horizontalResolution = width / Units.EmusToInches(horizontalScale);
        }
        double verticalResolution = 0;
        if (verticalScale != 0)
        {
            verticalResolution = height / Units.EmusToInches(verticalScale);
        }
        return new ImageBounds(left, top, width, height, horizontalResolution, verticalResolution);
    }
}

internal struct ShortTriple
{
    public readonly short Second;
    public readonly short First;
    public readonly short Third;

    public ShortTriple(short first, short second, short third)
    {
        First = first;
        Second = second;
        Third = third;
    }

    public ShortTriple(int first, int second, int third)
        : this((short)first, (short)second, (short)third)
    {
    }

    public static ShortTriple ReadAt(short[] values, int index)
    {
        int offset = index * 3;
        return new ShortTriple(values[offset], values[offset + 1], values[offset + 2]);
    }
}

internal class SymbolEncoder
{
    private const short NpushB = 0x40;
    private const short NpushW = 0x41;
    private const short PushBFirst = 0xB0;
    private const short PushBLast = 0xB7;
    private const short PushWFirst = 0xB8;
    private const short PushWLast = 0xBF;

    internal static int[] ReadPushValues(BigEndianReader2 reader)
    {
        IntArrayList values = new IntArrayList();
        while (true)
        {
            short opcode = reader.ReadByteValue();
            bool words;
            int count;
            if (opcode == NpushB)
            {
                words = false;
                count = reader.ReadByteValue();
            }
            else if (opcode == NpushW)
            {
                words = true;
                count = reader.ReadByteValue();
            }
            else if (opcode >= PushBFirst && opcode <= PushBLast)
            {
                words = false;
                count = (opcode - PushBFirst) + 1;
            }
            else if (opcode >= PushWFirst && opcode <= PushWLast)
            {
                words = true;
                count = (opcode - PushWFirst) + 1;
            }
            else
            {
                reader.BaseStream.Position -= 1L;
                return values.ToArray();
            }
            for (int i = 0; i < count; i++)
            {
                short value = words ? reader.ReadInt16() : reader.ReadByteValue();
                values.Add(value);
            }
        }
    }

    public static void WritePushValues(BigEndianWriter2 writer, short[] values)
    {
        int index = 0;
        while (index < values.Length)
        {
            int count = System.Math.Min(0xff, values.Length - index);
            WritePushWordsHeader(writer, count);
            for (int i = 0; i < count; i++)
            {
                writer.WriteInt16(values[index++]);
            }
        }
    }

    private static void WritePushWordsHeader(BigEndianWriter2 writer, int count)
    {
        writer.WriteByte((byte)NpushW);
        writer.WriteByte((byte)count);
    }
}

internal abstract class GlyphRecord
{
    public short Kind;
    public short Flags;
    public short Offset;
    public short Extra;
    public short Length;

    public bool IsEmpty()
    {
        return Kind == 0;
    }

    public virtual void Write(BigEndianWriter3 writer)
    {
        writer.WriteInt16(Kind);
        writer.WriteInt16(Offset);
        writer.WriteInt16(Length);
        writer.WriteInt16(Flags);
        writer.WriteInt16(Extra);
    }

    public static GlyphRecord Read(BigEndianReader2 reader)
    {
        short kind = reader.ReadInt16();
        reader.BaseStream.Position -= 2L;
        if (kind < 0)
        {
            return CompositeGlyphRecord.Read(reader);
        }
        return GlyphTable.Read(reader);
    }
}

internal abstract class MappingBlock
{
    private readonly CodeMap map;
    private readonly int encodingId;
    private readonly int platformId;

    protected MappingBlock(int platformId, int encodingId, CodeMap map)
    {
        this.platformId = platformId;
        this.encodingId = encodingId;
        this.map = map;
    }

    public abstract void Write(BigEndianWriter2 writer);

    public int EncodingId()
    {
        return encodingId;
    }

    public int PlatformId()
    {
        return platformId;
    }

    public CodeMap Map()
    {
        return map;
    }

    public byte[] ToBytes()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            BigEndianWriter2 writer = new BigEndianWriter2(stream);
            this.Write(writer);
            return stream.ToArray();
        }
    }
}

internal class TaggedBlock : MappingBlock
{
    private readonly int tag;

    public TaggedBlock(int platformId, int encodingId, CodeMap map, int tag)
        : base(platformId, encodingId, map)
    {
        this.tag = tag;
    }

    public int Tag()
    {
        return tag;
    }

    public static TaggedBlock Read(BigEndianReader2 reader, RangeEntry record)
    {
        int stringKey = 19;
        reader.BaseStream.Position = record.Offset();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadInt32();
        int tag = reader.ReadInt32();
        int groupCount = reader.ReadInt32();
        CodeMap map = new CodeMap();
        for (int group = 0; group < groupCount; group++)
        {
            int startCode = reader.ReadInt32();
            int endCode = reader.ReadInt32();
            int glyph = reader.ReadInt32();
            if (startCode > endCode || startCode < 0 || glyph < 0)
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString(@"'ㅉ㍏ㅑㅓㄕㅗㅙㅝㅛㅟㅡㄣㄩㄫ㈭㄰㈲㡴㡶㡸㑺፼᝾㥀㍂ୄᑆꅈ힊矌횎푐걒힔ퟖ님㽚킜킞㭠ퟢ펤뗦패ప쑬뙮훰", stringKey));
            }
            for (int code = startCode; code <= endCode; code++)
            {
                map.Add(code, glyph++);
            }
        }
        map.Add(0xffff, 0);
        return new TaggedBlock(record.Start(), record.End(), map, tag);
    }

    public override void Write(BigEndianWriter2 writer)
    {
        writer.WriteUInt16(0xc);
        writer.WriteUInt16(0);
        writer.WriteInt32(0x10 + (12 * this.Map().Count));
        writer.WriteInt32(this.tag);
        writer.WriteInt32(this.Map().Count);
        for (int index = 0; index < this.Map().Count; index++)
        {
            int code = this.Map().GetKeyAt(index);
            int glyph = (int)this.Map().GetValueAt(index);
            writer.WriteInt32(code);
            writer.WriteInt32(code);
            writer.WriteInt32(glyph);
        }
    }
}

internal class MetadataWriter
{
    private MetadataWriter()
    {
    }

    public static void WriteMetadata(XmlStreamWriter writer, string title, string subject, string author, string keywords, string description, string lastModifiedBy, string revision, DateTime created, DateTime modified, DateTime printed, string category)
    {
        int stringKey = 0;
        writer.StartDocument(PdfNamedAction.DecryptString("<</Type /Sig", stringKey));
        writer.WriteAttribute(PdfNamedAction.DecryptString("/Prop_Build<</App<</Name/", stringKey), PdfNamedAction.DecryptString("", stringKey));
        writer.WriteAttribute(PdfNamedAction.DecryptString("/UserName(", stringKey), PdfNamedAction.DecryptString("", stringKey));
        writer.WriteAttribute(PdfNamedAction.DecryptString("/Date(", stringKey), PdfNamedAction.DecryptString("", stringKey));
        writer.WriteAttribute(PdfNamedAction.DecryptString("/REx(", stringKey), PdfNamedAction.DecryptString("", stringKey));
        writer.WriteAttribute(PdfNamedAction.DecryptString("/R ", stringKey), PdfNamedAction.DecryptString("", stringKey));
        writer.WriteOptionalElement(PdfNamedAction.DecryptString("/Name", stringKey), title);
        writer.WriteOptionalElement(PdfNamedAction.DecryptString("/REx", stringKey), subject);
        writer.WriteOptionalElement(PdfNamedAction.DecryptString("/R", stringKey), author);
        writer.WriteOptionalElement(PdfNamedAction.DecryptString("/OS", stringKey), keywords);
        writer.WriteOptionalElement(PdfNamedAction.DecryptString("/Host", stringKey), description);
        writer.WriteOptionalElement(PdfNamedAction.DecryptString("/User", stringKey), lastModifiedBy);
        writer.WriteElement(PdfNamedAction.DecryptString("/os", stringKey), revision);
        writer.WriteElement(PdfNamedAction.DecryptString("/os_Help", stringKey), created);
        WriteDateElement(writer, PdfNamedAction.DecryptString("/os_Send", stringKey), modified);
        WriteDateElement(writer, PdfNamedAction.DecryptString("/os_Receipt", stringKey), printed);
        writer.WriteOptionalElement(PdfNamedAction.DecryptString("/os_Id", stringKey), category);
        writer.EndDocument();
    }

    private static void WriteDateElement(XmlStreamWriter writer, string name, DateTime value)
    {
        int stringKey = 1;
        if (value.Year > 1)
        {
            writer.StartElement(PdfNamedAction.DecryptString("<</Type /Prop_", stringKey) + name);
            writer.WriteAttribute(PdfNamedAction.DecryptString("/Name(", stringKey), PdfNamedAction.DecryptString("", stringKey));
            writer.WriteText(InvariantConvert.FormatDateTimeLong(value));
            writer.EndElement();
        }
    }
}

internal class UIntTable
{
    private readonly System.Collections.ArrayList values = new System.Collections.ArrayList();

    internal UIntTable()
    {
    }

    internal UIntTable(Stream stream)
    {
        stream.Position = 0L;
        Load(stream, (((int)stream.Length) / 4));
    }

    internal uint this[uint index]
    {
        get
        {
            return (uint)this.values[(int)index];
        }
        set
        {
            this.values[(int)index] = value;
        }
    }

    internal int Count()
    {
        return this.values.Count;
    }

    internal void Load(Stream stream, int count)
    {
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream, System.Text.Encoding.Unicode);
        for (int i = 0; i < count; i++)
        {
            this.values.Add(reader.ReadUInt32());
        }
    }

    internal MemoryStream ToStream()
    {
        MemoryStream output = new MemoryStream();
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(output, System.Text.Encoding.Unicode);
        for (uint index = 0; index < this.values.Count; index++)
        {
            writer.Write(this[index]);
        }
        return output;
    }

    internal void Add(uint value)
    {
        this.values.Add(value);
    }
}
