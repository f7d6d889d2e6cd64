/*
 * Holds a border as line width, line type, color index, spacing, and shadow and frame flags. It
 * converts between that form, a packed 32-bit integer and a BorderStruct. ReadBody and the int
 * constructor both go through Unpack, and WriteBody packs the fields back at the same bit
 * positions.
 */
using System.IO;

internal partial class BorderDescriptor : Record
{
    internal short LineWidth
    {
        get
        {
            return lineWidth;
        }
        set
        {
            lineWidth = value;
        }
    }
    internal short LineType
    {
        get
        {
            return lineType;
        }
        set
        {
            lineType = value;
        }
    }
    internal ColorValue Color
    {
        get
        {
            return color;
        }
        set
        {
            color = value;
        }
    }
    internal byte Spacing
    {
        get
        {
            return spacing;
        }
        set
        {
            spacing = value;
        }
    }
    internal bool Shadow
    {
        get
        {
            return shadow;
        }
        set
        {
            shadow = value;
        }
    }
    internal bool Frame
    {
        get
        {
            return frame;
        }
        set
        {
            frame = value;
        }
    }
    internal BorderDescriptor()
    {
        color = new ColorValue();
    }
    internal BorderDescriptor(short width, short type, short colorIndex, byte spaceWidth, bool hasShadow, bool hasFrame)
    {
        color = new ColorValue();
        lineWidth = width;
        lineType = type;
        // The short color index is cast to byte, so only its low 8 bits are kept.
        color.SetColorIndex((byte)colorIndex);
        spacing = spaceWidth;
        shadow = hasShadow;
        frame = hasFrame;
    }
    internal BorderDescriptor(int value)
    {
        color = new ColorValue();
        Unpack(value);
    }
    /// <summary>
    /// Bits 0-7 hold the width, 8-15 the type, 16-23 the color index, 24-28 the spacing (5 bits),
    /// bit 29 the shadow and bit 30 the frame; bit 31 is ignored. For example, 0x21020304 gives
    /// width 4, type 3, color index 2, spacing 1 (0x21 &amp; 31), shadow true and frame false.
    /// </summary>
    private void Unpack(int value)
    {
        LineWidth = (short)(value & 255);
        LineType = (short)((value >> 8) & 255);
        Color.SetColorIndex((byte)((value >> 16) & 255));
        Spacing = (byte)((value >> 24) & 31);
        Shadow = ((value >> 29) & 1) == 1;
        Frame = ((value >> 30) & 1) == 1;
    }
    internal BorderStruct ToBorderStruct()
    {
        BorderStruct border = new BorderStruct();
        border.SetLineWidth(LineWidth);
        border.SetBorderType((BorderStruct.BrcType)LineType);
        border.SetSpacing(Spacing);
        border.SetShadow(Shadow);
        border.SetFrame(Frame);
        border.SetColor(Color.GetColor());
        return border;
    }
    protected override void ReadBody(BinaryReader reader)
    {
        Unpack(reader.ReadInt32());
    }
    protected override void WriteBody(BinaryWriter writer)
    {
        // Reverses Unpack: 536870912 is 1 << 29 for the shadow bit, and 1073741824 is 1 << 30 for
        // the frame bit.
        int value = LineWidth | LineType << 8 | Color.GetIndex() << 16 | Spacing << 24 | (Shadow ? 536870912 : 0) | (Frame ? 1073741824 : 0);
        writer.Write(value);
    }
}
