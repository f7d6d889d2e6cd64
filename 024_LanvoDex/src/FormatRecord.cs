using System.IO;

/// <summary>
/// Record whose values are packed into a single integer.
/// </summary>
internal class FormatRecord : RecordBase
{
    private short start;
    private short end;
    private PackedByte border;
    private byte style;
    private bool hidden;
    private bool locked;

    /// <summary>
    /// Gets or sets start.
    /// </summary>
    internal short Start()
    {
        return start;
    }
    internal void Start(short value)
    {
        start = value;
    }
    /// <summary>
    /// Gets or sets end.
    /// </summary>
    internal short End()
    {
        return end;
    }
    internal void End(short value)
    {
        end = value;
    }
    /// <summary>
    /// Get or set border
    /// </summary>
    internal PackedByte Border()
    {
        return border;
    }
    internal void Border(PackedByte value)
    {
        border = value;
    }
    /// <summary>
    /// Get or set style
    /// </summary>
    internal byte Style()
    {
        return style;
    }
    internal void Style(byte value)
    {
        style = value;
    }
    /// <summary>
    /// Get or set hidden.
    /// </summary>
    internal bool Hidden()
    {
        return hidden;
    }
    internal void Hidden(bool value)
    {
        hidden = value;
    }
    /// <summary>
    /// Get or set locked.
    /// </summary>
    internal bool Locked()
    {
        return locked;
    }
    internal void Locked(bool value)
    {
        locked = value;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    internal FormatRecord() : base()
    {
        border = new PackedByte();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="start">start</param>
    /// <param name="end">end</param>
    /// <param name="border">border</param>
    /// <param name="style">style</param>
    /// <param name="hidden">hidden</param>
    /// <param name="locked">locked</param>
    internal FormatRecord(short start, short end, short border, byte style, bool hidden, bool locked) : base()
    {
        this.border = new PackedByte();
        this.start = start;
        this.end = end;
        this.border.qhe((byte)border);
        this.style = style;
        this.hidden = hidden;
        this.locked = locked;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="value">packed value</param>
    internal FormatRecord(int value)
    {
        border = new PackedByte();
        Unpack(value);
    }

    /// <summary>
    /// Init
    /// </summary>
    /// <param name="value">packed value</param>
    private void Unpack(int value)
    {
        Start((short)(value & 0xFF));
        End((short)((value >> 8) & 0xFF));
        Border().qhe((byte)((value >> 16) & 0xFF));
        Style((byte)((value >> 24) & 0x1F));
        Hidden((value >> 29 & 0x01) == 0x01);
        Locked((value >> 30 & 0x01) == 0x01);
    }

    /// <summary>
    /// Converts the record to a format block.
    /// </summary>
    /// <returns>the format block</returns>
    internal FormatBlock ToRecord()
    {
        FormatBlock block = new FormatBlock();
        block.qhq(Start());
        block.qhq((FormatBlock.BrcType)(int)End());
        block.qhq(Style());
        block.qhq(Hidden());
        block.qht(Locked());
        block.qhq(Border().qhe());
        return block;
    }

    /// <summary>
    /// Reads the record from the specified stream
    /// </summary>
    /// <param name="reader">stream with the record data</param>
    protected override void ReadValue(BinaryReader reader)
    {
        Unpack(reader.ReadInt32());
    }

    /// <summary>
    /// Writes the record to the specified stream
    /// </summary>
    /// <param name="writer">stream to write to</param>
    protected override void WriteValue(BinaryWriter writer)
    {
        int num = (int)(Start() | (End() << 8) | (Border().qhd() << 16) | (Style() << 24 | (Hidden() ? 536870912 : 0) | (Locked() ? 1073741824 : 0)));
        writer.Write(num);
    }
}
