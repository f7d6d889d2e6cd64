/*
 * Holds one border's line width, type, color index, space and shadow and frame flags, and converts
 * them to and from a single 32-bit value. Read and the int constructor share Unpack, Write packs
 * the same layout back, and ToBorder copies the fields into a Border.
 */
using System.IO;

/// <summary>
/// Border settings packed into 32 bits:
/// line width (8), border type (8), color (8), space (5), shadow (1), frame (1).
/// </summary>
internal class BorderCode : RecordBase
{
    private short _lineWidth;
    private short _borderType;
    private byte _space;
    private bool _shadow;
    private bool _frame;
    private ColorIndex _color = new ColorIndex();

    internal short LineWidth
    {
        get { return _lineWidth; }
        set { _lineWidth = value; }
    }

    internal short BorderType
    {
        get { return _borderType; }
        set { _borderType = value; }
    }

    internal ColorIndex Color
    {
        get { return _color; }
        set { _color = value; }
    }

    internal byte Space
    {
        get { return _space; }
        set { _space = value; }
    }

    internal bool Shadow
    {
        get { return _shadow; }
        set { _shadow = value; }
    }

    internal bool Frame
    {
        get { return _frame; }
        set { _frame = value; }
    }

    internal BorderCode()
    {
    }

    internal BorderCode(short lineWidth, short borderType, short color, byte space, bool shadow, bool frame)
    {
        _lineWidth = lineWidth;
        _borderType = borderType;
        // Only the low 8 bits of color are kept, because the index is a byte.
        _color.Index = (byte)color;
        _space = space;
        _shadow = shadow;
        _frame = frame;
    }

    internal BorderCode(int value)
    {
        Unpack(value);
    }

    private void Unpack(int value)
    {
        // Example: 0x21030201 unpacks to width 1, type 2 and color 3, then space 1 (0x21 & 31),
        // shadow set (bit 29) and frame clear (bit 30); bit 31 is ignored.
        LineWidth = (short)(value & 255);
        BorderType = (short)(value >> 8 & 255);
        Color.Index = (byte)(value >> 16 & 255);
        Space = (byte)(value >> 24 & 31);
        Shadow = (value >> 29 & 1) == 1;
        Frame = (value >> 30 & 1) == 1;
    }

    internal Border ToBorder()
    {
        Border border = new Border();
        border.LineWidth = LineWidth;
        border.BorderType = (Border.BrcType)BorderType;
        border.Space = Space;
        border.Shadow = Shadow;
        border.Frame = Frame;
        // The Border receives the color's Value rather than the raw index.
        border.Color = Color.Value;
        return border;
    }

    protected override void Read(BinaryReader reader)
    {
        Unpack(reader.ReadInt32());
    }

    protected override void Write(BinaryWriter writer)
    {
        // Reverses Unpack by shifting each part back to its bit position, so values within
        // Unpack's field widths round-trip unchanged.
        int value = LineWidth | BorderType << 8 | Color.Index << 16 | Space << 24
            | (Shadow ? 0x20000000 : 0) | (Frame ? 0x40000000 : 0);
        writer.Write(value);
    }
}
