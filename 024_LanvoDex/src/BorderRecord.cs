/// <summary>
/// Packs a border description (spacing, type, palette colour index, line width and two flags) into
/// a single 32-bit value and unpacks it again. Unpack and WriteBody share one bit layout: bits 0–7
/// spacing, 8–15 border type, 16–23 colour index, 24–28 line width, bit 29 frame, bit 30 shadow.
/// ReadBody reads one Int32 and passes it to Unpack. ToBorderSpec copies the unpacked fields into a
/// BorderSpec, turning the colour index into a colour through ColorValue.
/// </summary>
internal class BorderRecord:RecordBase
{
private System.Int16 spacing;
private System.Int16 borderType;
private ColorValue color=new ColorValue();
private System.Byte lineWidth;
private System.Boolean frame;
private System.Boolean shadow;
internal BorderRecord()
    {
    }
internal BorderRecord(System.Int16 spacingValue, System.Int16 borderTypeValue, System.Int16 colorIndex, System.Byte lineWidthValue, System.Boolean frameValue, System.Boolean shadowValue)
    {
        spacing=spacingValue;
        borderType=borderTypeValue;
        // The colour is kept only as an index, so it is cast to a byte here, which keeps just the
        // low 8 bits of colorIndex.
        color.SetIndex((System.Byte)colorIndex);
        lineWidth=lineWidthValue;
        frame=frameValue;
        shadow=shadowValue;
    }
internal BorderRecord(System.Int32 value)
    {
        Unpack(value);
    }
internal System.Int16 Spacing
    {
        get
        {
            return spacing;
        }
        set
        {
            spacing=value;
        }
    }
internal System.Int16 BorderType
    {
        get
        {
            return borderType;
        }
        set
        {
            borderType=value;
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
            color=value;
        }
    }
internal System.Byte LineWidth
    {
        get
        {
            return lineWidth;
        }
        set
        {
            lineWidth=value;
        }
    }
internal System.Boolean Frame
    {
        get
        {
            return frame;
        }
        set
        {
            frame=value;
        }
    }
internal System.Boolean Shadow
    {
        get
        {
            return shadow;
        }
        set
        {
            shadow=value;
        }
    }
/// <summary>
/// Worked example: 0x24030201 gives Spacing 1, BorderType 2, colour index 3 and LineWidth 4 (0x24
/// &amp; 31). Bit 29 is set, so Frame is true, and Shadow is false.
/// </summary>
private void Unpack(System.Int32 value)
    {
        Spacing=(System.Int16)(value & 255);
        BorderType=(System.Int16)(value >> 8 & 255);
        Color.SetIndex((System.Byte)(value >> 16 & 255));
        // Only five bits hold the width, so widths range from 0 to 31. Bits 29 and 30 are the
        // flags, and bit 31 is never read.
        LineWidth=(System.Byte)(value >> 24 & 31);
        Frame=((value >> 29 & 1) == 1);
        Shadow=((value >> 30 & 1) == 1);
    }
internal BorderSpec ToBorderSpec()
    {
        BorderSpec spec=new BorderSpec();
        spec.Spacing=Spacing;
        // The raw 16-bit type is cast straight to the enum, so a value with no named member passes
        // through unchanged.
        spec.BorderType=(BorderSpec.BrcType)BorderType;
        spec.LineWidth=LineWidth;
        spec.Frame=Frame;
        spec.Shadow=Shadow;
        spec.Color=Color.GetColor();
        return spec;
    }
protected override void ReadBody(System.IO.BinaryReader reader)
    {
        Unpack(reader.ReadInt32());
    }
protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        // This mirrors Unpack. 536870912 is 1<<29 (frame) and 1073741824 is 1<<30 (shadow). A
        // field wider than its slot would overlap the next one, so values must fit the ranges that
        // Unpack reads.
        writer.Write((((Spacing) | ((BorderType) << (8)) | ((Color.GetIndex()) << (16)) | (LineWidth << 24) | (Frame ? ((System.Int32)536870912) : 0) | (Shadow ? ((System.Int32)1073741824) : 0))));
    }
}
