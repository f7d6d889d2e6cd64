using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

// 062's copy of the PDF run-length encoder; the compiled copy is 015 RleEncodingStream (same states and output); nothing names RunLengthEncodeStream.
#if LANVODEX_062_RUNLENGTHENCODE_COPY
internal class RunLengthEncodeStream : EncodingStream
{
    private const byte MaxRunLength = 128;
    private const byte EndOfData = 128;

    internal RunLengthEncodeStream(Stream stream) : base(stream)
    {
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        byte[] literal = new byte[MaxRunLength];
        byte runLength = 0;
        byte current = 0;
        byte previous = 0;
        RleState state = RleState.Undefined;

        for (int i = 0; i < count; i++)
        {
            int position = offset + i;
            if (state != RleState.Undefined)
            {
                current = buffer[position];
                previous = buffer[position - 1];
            }

            switch (state)
            {
                case RleState.Undefined:
                    state = RleState.DetectRunType;
                    break;
                case RleState.DetectRunType:
                    if (current != previous)
                    {
                        state = RleState.LiteralCopy;
                        literal[0] = previous;
                        runLength = 1;
                    }
                    else
                    {
                        state = RleState.RepeatByte;
                        runLength = 2;
                    }
                    break;
                case RleState.LiteralCopy:
                    if (current != previous)
                    {
                        literal[runLength] = previous;
                        if (++runLength == MaxRunLength)
                        {
                            WriteLiteral(literal, runLength);
                            state = RleState.DetectRunType;
                        }
                    }
                    else
                    {
                        WriteLiteral(literal, runLength);
                        state = RleState.RepeatByte;
                        runLength = 2;
                    }
                    break;
                case RleState.RepeatByte:
                    if (current == previous)
                    {
                        if (++runLength == MaxRunLength)
                        {
                            WriteRepeat(current, runLength);
                            state = RleState.DetectRunType;
                        }
                    }
                    else
                    {
                        WriteRepeat(previous, runLength);
                        state = RleState.DetectRunType;
                    }
                    break;
                default:
                    throw new InvalidOperationException(PdfNamedAction.DecryptString("ко", 7));
            }
        }

        switch (state)
        {
            case RleState.LiteralCopy:
                literal[runLength] = current;
                WriteLiteral(literal, runLength + 1);
                break;
            case RleState.RepeatByte:
                WriteRepeat(current, runLength);
                break;
            default:
                throw new InvalidOperationException(PdfNamedAction.DecryptString("ко", 7));
        }

        Output.WriteByte(EndOfData);
    }

    private void WriteLiteral(byte[] data, int length)
    {
        Output.WriteByte((byte)(length - 1));
        Output.Write(data, 0, length);
    }

    private void WriteRepeat(byte value, int length)
    {
        Output.WriteByte((byte)(257 - length));
        Output.WriteByte(value);
    }

    private enum RleState
    {
        Undefined = 0,
        DetectRunType = 1,
        LiteralCopy = 2,
        RepeatByte = 3,
    }
}
#endif


internal class WmfRecordReader
{
    public const int HeaderSize = 6;

    private readonly WmfReader reader;
    private long recordEnd;
    private int recordSize;
    private GdiWmfRecordType recordType;

    public WmfRecordReader(WmfReader reader)
    {
        this.reader = reader;
    }

    public GdiWmfRecordType RecordType()
    {
        return recordType;
    }

    public int RecordSize()
    {
        return recordSize;
    }

    public int DataSize()
    {
        return recordSize - HeaderSize;
    }

    public int RemainingBytes()
    {
        return (int)(recordEnd - reader.BaseStream.Position);
    }

    public void ReadHeader()
    {
        long start = reader.BaseStream.Position;
        int sizeInWords = reader.ReadInt32();
        recordSize = sizeInWords * 2;
        recordType = (GdiWmfRecordType)reader.ReadUInt16();
        recordEnd = start + recordSize;
    }

    public void SkipRecord()
    {
        reader.BaseStream.Position = recordEnd;
    }
}

internal class RegionObject : IGdiObject
{
    private readonly ArrayList rectangles = new ArrayList();
    private RectangleF bounds = RectangleF.Empty;
    private int handle;

    public RegionObject()
    {
    }

    internal RectangleF Bounds()
    {
        return bounds;
    }

    internal void Bounds(RectangleF value)
    {
        bounds = value;
    }

    internal ArrayList Handle()
    {
        return rectangles;
    }

    public MfGdiObjectType ObjectType()
    {
        return MfGdiObjectType.Region;
    }

    public int Handle2()
    {
        return handle;
    }

    int IGdiObject.Handle()
    {
        return this.Handle2();
    }

    public void SetHandle(int value)
    {
        handle = value;
    }

    internal void ReadFromWmf(WmfReader reader)
    {
        try
        {
            reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadInt32();
            reader.ReadInt16();
            int scanCount = reader.ReadInt16();
            reader.ReadInt16();
            bounds = reader.ReadRectangleReversed();
            rectangles.Clear();
            for (int scan = 0; scan < scanCount; scan++)
            {
                int count = reader.ReadUInt16();
                int top = reader.ReadUInt16();
                int bottom = reader.ReadUInt16();
                for (int i = 0; i < count / 2; i++)
                {
                    int left = reader.ReadUInt16();
                    int right = reader.ReadUInt16();
                    rectangles.Add(new RectangleF(left, top, right - left, bottom - top));
                }
                reader.ReadUInt16();
            }
        }
        catch (Exception)
        {
        }
    }

    internal void ReadFromEmf(EmfReader reader)
    {
        reader.ReadInt32();
        reader.ReadInt32();
        int count = reader.ReadInt32();
        reader.ReadInt32();
        bounds = reader.ReadRectangleFromLTRB();
        rectangles.Clear();
        for (int i = 0; i < count; i++)
        {
            rectangles.Add(reader.ReadRectangleFromLTRB());
        }
    }
}

internal class FontObject : IGdiObject
{
    public const string DefaultFontName = "Microsoft Sans Serif";
    public const float DefaultFontSize = 12f;

    private int charSet;
    private int escapement;
    private string faceName;
    private FontStyle style;
    private int handle;
    private int height;
    private bool italic;
    private bool strikeout;
    private bool underline;
    private int weight;

    internal FontObject()
    {
        height = 0;
        escapement = 0;
        weight = 0;
        style = FontStyle.Regular;
        italic = false;
        underline = false;
        strikeout = false;
        faceName = PdfNamedAction.DecryptString("яла", 18);
    }

    internal System.Text.Encoding Encoding()
    {
        int codePage = CodePages.GetCodePageOrDefault(CharSet(), 1252);
        return System.Text.Encoding.GetEncoding(codePage);
    }

    internal float PointSize()
    {
        return escapement / 10f;
    }

    internal string FaceName()
    {
        return faceName;
    }

    internal void FaceName(string value)
    {
        faceName = value;
    }

    internal int CharSet()
    {
        return charSet;
    }

    MfGdiObjectType IGdiObject.ObjectType()
    {
        return MfGdiObjectType.Font;
    }

    public int Handle3()
    {
        return handle;
    }

    int IGdiObject.Handle()
    {
        return this.Handle3();
    }

    public void SetHandle(int value)
    {
        handle = value;
    }

    internal void ReadFromWmf(WmfReader reader)
    {
        height = reader.ReadInt16();
        reader.ReadInt16();
        escapement = reader.ReadInt16();
        reader.ReadInt16();
        weight = reader.ReadInt16();
        italic = reader.ReadBoolean();
        underline = reader.ReadBoolean();
        strikeout = reader.ReadBoolean();
        charSet = reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        ApplyFaceName(reader.ReadEncodedString(32, Encoding()));
    }

    internal void ReadFromEmf(EmfReader reader)
    {
        handle = reader.ReadInt32();
        height = reader.ReadInt32();
        reader.ReadInt32();
        escapement = reader.ReadInt32();
        reader.ReadInt32();
        weight = reader.ReadInt32();
        italic = reader.ReadBoolean();
        underline = reader.ReadBoolean();
        strikeout = reader.ReadBoolean();
        charSet = reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        ApplyFaceName(reader.ReadUnicodeString(32));
    }

    private void ApplyFaceName(string name)
    {
        name = CommonHelper.EncodeCharSequence(name);
        name = PrivateUseMapper.NormalizeKeyword(name);
        faceName = name;
        StripFacePrefix();
    }

    private void StripFacePrefix()
    {
        if (faceName.StartsWith(PdfNamedAction.DecryptString("рпн", 7)))
        {
            height = MathUtil.RoundToInt(height * 0.8);
            faceName = faceName.Substring(1, faceName.Length - 1);
        }
    }

    internal ScaledFont CreateFont()
    {
        return PdfFontCache.Instance().CreateFont(faceName, GetSize(), GetStyle(), PdfNamedAction.DecryptString("яла", 10));
    }

    private FontStyle GetStyle()
    {
        if (style != FontStyle.Regular)
        {
            return style;
        }
        if (weight >= 700)
        {
            style |= FontStyle.Bold;
        }
        if (italic)
        {
            style |= FontStyle.Italic;
        }
        if (underline)
        {
            style |= FontStyle.Underline;
        }
        if (strikeout)
        {
            style |= FontStyle.Strikeout;
        }
        return style;
    }

    private float GetSize()
    {
        if (height != 0)
        {
            return Math.Abs(height);
        }
        return DefaultFontSize;
    }
}
