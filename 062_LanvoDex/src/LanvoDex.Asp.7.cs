using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing;

internal class VisitNode : CompositeNode
{
    public override void Accept(Visitor visitor)
    {
        visitor.Process(this);
        base.Accept(visitor);
        visitor.Visit(this);
    }
}

internal class PsHatchBrush : PsBrush
{
    private ArgbColor backgroundBrush;
    private ArgbColor foregroundBrush;
    private HatchStyle hatchStyle;

    public PsHatchBrush(HatchStyle style, ArgbColor foreground, ArgbColor background) : base(PsBrushType.Hatch)
    {
        SetHatchStyle(style);
        SetForegroundBrush(foreground);
        SetBackgroundBrush(background);
    }

    public HatchStyle CreateDefault()
    {
        return this.hatchStyle;
    }

    public void SetHatchStyle(HatchStyle value)
    {
        this.hatchStyle = value;
    }

    public ArgbColor GetForegroundBrush()
    {
        return this.foregroundBrush;
    }

    public void SetForegroundBrush(ArgbColor value)
    {
        if (ArgbColor.Equality(value, null))
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
        }
        this.foregroundBrush = value;
    }

    public ArgbColor GetBackgroundBrush()
    {
        return this.backgroundBrush;
    }

    public void SetBackgroundBrush(ArgbColor value)
    {
        if (ArgbColor.Equality(value, null))
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));
        }
        this.backgroundBrush = value;
    }
}

internal class SampleBuffer : ContentSerializer
{
    private const int MaxShortOffset = 131070;
    private bool enabled;
    private readonly IntArrayList samples = new IntArrayList();

    public SampleBuffer()
    {
    }

    public SampleBuffer(bool enabled)
    {
        this.SetEnabled(enabled);
    }

    public bool GetEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    public IntArrayList GetSamples()
    {
        return this.samples;
    }

    public static SampleBuffer Create(BigEndianReader2 reader, uint length, bool enabled)
    {
        SampleBuffer buffer = new SampleBuffer(enabled);
        if (enabled)
        {
            int count = (int) (length / 2u);
            for (int i = 0; i < count; i++)
            {
                buffer.GetSamples().Add(reader.ReadUInt16() * 2);
            }
        }
        else
        {
            int count = (int) (length / 4u);
            for (int i = 0; i < count; i++)
            {
                buffer.GetSamples().Add(reader.ReadInt32());
            }
        }
        return buffer;
    }

    internal override void WriteContent(BigEndianWriter2 writer)
    {
        for (int i = 0; i < this.GetSamples().Count; i++)
        {
            if (this.GetEnabled())
            {
                writer.WriteInt16(this.GetSamples()[i] / 2);
            }
            else
            {
                writer.WriteInt32(this.GetSamples()[i]);
            }
        }
    }

    public void Finish()
    {
        int max = 0;
        for (int i = 0; i < this.GetSamples().Count; i++)
        {
            if (this.GetSamples()[i] % 2 != 0)
            {
                this.SetEnabled(false);
                return;
            }
            max = Math.Max(max, this.GetSamples()[i]);
        }
        this.SetEnabled(max <= MaxShortOffset);
    }
}

// An int rectangle under the name Bounds3 (GetLeft/GetTop/GetRight/GetBottom): named by no compiled file; the Bounds3
// the compiled 015 IntervalCollection (PdfViewerControlHelper.cs) uses is 015 Bounds3.cs (float interval), built instead.
#if LANVODEX_062_INT_BOUNDS
internal class Bounds3
{
    private readonly int left;
    private readonly int top;
    private readonly int right;
    private readonly int bottom;

    public Bounds3(int left, int top, int right, int bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public int GetLeft()
    {
        return this.left;
    }

    public int GetTop()
    {
        return this.top;
    }

    public int GetRight()
    {
        return this.right;
    }

    public int GetBottom()
    {
        return this.bottom;
    }
}
#endif

// 062's 'head' table and Windows-Unicode cmap subtable (HeadTable : FontTable with Write(BigEndianWriter), EncodedCmapTable : CmapTable
// over CharMapDictionary) are named by no compiled file (the built 'head' table is 015 FontHeaderTable2; 024's `HeadTable` is a field): out.
#if LANVODEX_062_FONT_TABLE_COPY
internal class HeadTable : FontTable
{
    internal uint ChecksumAdjustment;
    internal long Created;
    internal ushort Flags;
    internal short FontDirectionHint;
    internal short GlyphDataFormat;
    internal short IndexToLocFormat;
    internal ushort LowestReadablePpem;
    internal ushort MacStyle;
    internal uint MagicNumber;
    internal long Modified;
    internal uint FontRevision;
    internal ushort UnitsPerEm;
    internal uint Version;
    internal short XMax;
    internal short XMin;
    internal short YMax;
    internal short YMin;

    internal bool GetShortLocFormat()
    {
        return this.IndexToLocFormat == 0;
    }

    internal void SetShortLocFormat(bool value)
    {
        this.IndexToLocFormat = (short) (value ? 0 : 1);
    }

    internal FontStyle GetStyle()
    {
        FontStyle style = FontStyle.Regular;
        if ((this.MacStyle & 1) != 0)
        {
            style |= FontStyle.Bold;
        }
        if ((this.MacStyle & 2) != 0)
        {
            style |= FontStyle.Italic;
        }
        if ((this.MacStyle & 4) != 0)
        {
            style |= FontStyle.Underline;
        }
        return style;
    }

    internal static HeadTable Read(BigEndianReader2 reader)
    {
        HeadTable table = new HeadTable();
        table.Version = reader.ReadUInt32();
        if (table.Version != 0x10000)
        {
            throw new NotSupportedException(PdfNamedAction.DecryptString("", 8));
        }
        table.FontRevision = reader.ReadUInt32();
        table.ChecksumAdjustment = reader.ReadUInt32();
        table.MagicNumber = reader.ReadUInt32();
        if (table.MagicNumber != 0x5f0f3cf5)
        {
            throw new NotSupportedException(PdfNamedAction.DecryptString("", 8));
        }
        table.Flags = reader.ReadUInt16();
        table.UnitsPerEm = reader.ReadUInt16();
        table.Created = reader.ReadInt64();
        table.Modified = reader.ReadInt64();
        table.XMin = reader.ReadInt16();
        table.YMin = reader.ReadInt16();
        table.XMax = reader.ReadInt16();
        table.YMax = reader.ReadInt16();
        table.MacStyle = reader.ReadUInt16();
        table.LowestReadablePpem = reader.ReadUInt16();
        table.FontDirectionHint = reader.ReadInt16();
        table.IndexToLocFormat = reader.ReadInt16();
        table.GlyphDataFormat = reader.ReadInt16();
        return table;
    }

    internal override void Write(BigEndianWriter writer)
    {
        writer.WriteUInt32(this.Version);
        writer.WriteUInt32(this.FontRevision);
        writer.WriteUInt32(this.ChecksumAdjustment);
        writer.WriteUInt32(this.MagicNumber);
        writer.WriteUInt16((int) this.Flags);
        writer.WriteUInt16((int) this.UnitsPerEm);
        writer.WriteInt64(this.Created);
        writer.WriteInt64(this.Modified);
        writer.WriteInt16(this.XMin);
        writer.WriteInt16(this.YMin);
        writer.WriteInt16(this.XMax);
        writer.WriteInt16(this.YMax);
        writer.WriteUInt16((int) this.MacStyle);
        writer.WriteUInt16((int) this.LowestReadablePpem);
        writer.WriteInt16(this.FontDirectionHint);
        writer.WriteInt16(this.IndexToLocFormat);
        writer.WriteInt16(this.GlyphDataFormat);
    }
}

internal class EncodedCmapTable : CmapTable
{
    private readonly int encodingId;
    private readonly int platformId;

    public EncodedCmapTable(CharMapDictionary charMap, int tableOffset, int platformId, int encodingId) : base(charMap, tableOffset)
    {
        this.platformId = platformId;
        this.encodingId = encodingId;
    }

    public override bool IsValid()
    {
        if (this.platformId == 3)
        {
            return this.encodingId == 0;
        }
        return false;
    }

    protected override CmapRecord[] GetGlyphRecords()
    {
        return new CmapRecord[] { new CmapEncodingRecord(this.platformId, this.encodingId, CharMap, TableOffset) };
    }
}
#endif

// 062 IdentityLookup : LookupBase is 024 DocumentWriter : FontWriter (the font-writer family), named by no compiled file; its base
// LookupBase is held by no folder: out with that family (024 FontInfo.CreateWriter, which nothing calls).
#if LANVODEX_FONT_WRITER_FAMILY
internal sealed class IdentityLookup : LookupBase
{
    private readonly bool compress;

    public IdentityLookup(FontMetrics metrics, bool compress) : base(metrics)
    {
        Initialize();
        this.compress = compress;
    }

    public override bool IsReady()
    {
        return false;
    }

    public override void Load(Stream stream)
    {
        CharMapDictionary glyphs = new CharMapDictionary();
        for (int i = 0; i < this.Cache().GetCount(); i++)
        {
            int glyphId = (int) this.Cache().GetItem(i);
            glyphs.Add(glyphId, (object) glyphId);
        }
        DeflateWriter writer = new DeflateWriter();
        writer.Write(this.Source(), glyphs, stream, this.compress);
    }

    public override Hashtable Build()
    {
        throw new InvalidOperationException(PdfNamedAction.DecryptString("", 8));
    }

    protected override int Resolve(int id)
    {
        return id;
    }
}

#endif

internal class FileSource : StreamSource
{
    private readonly string path;

    public FileSource(string path)
    {
        this.path = path;
    }

    public string GetFilePath()
    {
        return this.path;
    }

    public override Stream OpenStream()
    {
        return File.OpenRead(this.GetFilePath());
    }

    public override long Length()
    {
        if (!this.IsAvailable())
        {
            return 0;
        }
        FileInfo info = new FileInfo(this.GetFilePath());
        return (int) info.Length;
    }

    public override bool IsAvailable()
    {
        if (this.GetFilePath() == null)
        {
            return false;
        }
        return File.Exists(this.GetFilePath());
    }
}

// 024 LanvoDex.cs's FontFormatException is built: it has the (message, innerException) constructor FontTableParser calls.
#if LANVODEX_062_FONTFORMATEXCEPTION_COPY
internal class FontFormatException : Exception
{
    public FontFormatException()
    {
    }

    public FontFormatException(string message) : base(message)
    {
    }
}
#endif

internal class TextEncoding
{
    public static int UnsignedShiftRight(int value, int shift)
    {
        return (int) (((uint) value) >> shift);
    }

    public static long UnsignedShiftRight(long value, int shift)
    {
        return (long) (((ulong) value) >> shift);
    }

    public static int ReadAsBytes(TextReader reader, byte[] buffer, int offset, int count)
    {
        if (buffer.Length == 0)
        {
            return 0;
        }
        char[] chars = new char[buffer.Length];
        int read = reader.Read(chars, offset, count);
        if (read == 0)
        {
            return -1;
        }
        for (int i = offset; i < offset + read; i++)
        {
            buffer[i] = (byte) chars[i];
        }
        return read;
    }

    internal static byte[] ToUtf8Bytes(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    internal static char[] ToUtf8Chars(byte[] data)
    {
        return Encoding.UTF8.GetChars(data);
    }
}

internal sealed class Adler32Checksum
{
    private static int modulus;
    private static int maxBlockSize;

    static Adler32Checksum()
    {
        modulus = 65521;
        maxBlockSize = 5552;
    }

    internal static long Update(long adler, byte[] buffer, int index, int length)
    {
        if (buffer == null)
        {
            return 1L;
        }
        long low = adler & 0xffffL;
        long high = (adler >> 0x10) & 0xffffL;
        while (length > 0)
        {
            int block = (length < maxBlockSize) ? length : maxBlockSize;
            length -= block;
            while (block >= 0x10)
            {
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                low += buffer[index++] & 0xff;
                high += low;
                block -= 0x10;
            }
            while (block != 0)
            {
                block--;
                low += buffer[index++] & 0xff;
                high += low;
            }
            low %= modulus;
            high %= modulus;
        }
        return ((high << 0x10) | low);
    }
}
