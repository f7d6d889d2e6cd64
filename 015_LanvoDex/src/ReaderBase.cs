/// <summary>
/// Abstract base for readers driven by a Jbig2Decoder. The constructor copies the decoder's page
/// reader, data reader and bitmap reader into protected fields for subclasses, which implement the
/// parameterless Render. Render(FrameHeader) only stores the header that GetPrimary later returns.
/// ReadInt16Value reads a short and sign-extends its low byte: when bit 7 is set all higher bits
/// are set, so 0x0080 becomes -128 and 0x00FF becomes -1. The named integer constants are available
/// to subclasses.
/// </summary>
internal abstract class ReaderBase
{
    public const int Idle = 0;

    public const int Header = 4;

    public const int Body = 6;

    public const int Trailer = 7;

    public const int Footer = 16;

    public const int Padding = 20;

    public const int Marker = 22;

    public const int Terminator = 23;

    public const int Reserved = 36;

    public const int Checksum = 38;

    public const int Signature = 39;

    public const int Version = 40;

    public const int Flags = 42;

    public const int Length = 43;

    public const int Offset = 48;

    public const int Count = 49;

    public const int Width = 50;

    public const int Height = 51;

    public const int Stride = 52;

    public const int Depth = 53;

    public const int Limit = 62;

    public const int Capacity = 70;

    protected internal FrameHeader Primary;

    protected internal ReadCursor Cursor;

    protected internal ByteBuffer2 Buffer;

    protected internal BitmapReader Table;

    protected internal Jbig2Decoder Source;

    public abstract void Render();

    internal FrameHeader GetPrimary()
    {
        return Primary;
    }

    internal void Render(FrameHeader header)
    {
        Primary = header;
    }

    public ReaderBase(Jbig2Decoder source)
    {
        Source = source;
        Cursor = Source.PageReader();
        Buffer = Source.DataReader();
        Table = Source.BitmapReader();
    }

    protected short ReadInt16Value()
    {
        short value = Source.ReadShort();
        if ((value & 128) != 0)
        {
            value |= -256;
        }
        return value;
    }
}
