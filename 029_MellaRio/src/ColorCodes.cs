// Written from its callers (CellFormat2.Load/Build, DrawingObject.Context2/Drawing, ModelSerializer.WriteFillProperties,
// TrackCodec, WorkbookEncryption, DocumentProtection): the fill style property set of a drawing shape or chart frame (MS-ODRAW 2.3.7, property ids
// 0x0180-0x01BF in the shape's PropertySet2) read and written by meaning, with the preset tables the fill refers to. The
// hashed names are one name each for several properties, told apart by their arguments (as PropertySet2's axqi/axqh); the
// two other renderings (ByteSignatures over CellStyle9, FormatDecoder in RasterCommandWriter) keep the preset tables in the
// same class. The library holds none of the preset tables' data: the preset gradients give a table of no stops, and no
// preset texture or pattern bitmap is held (null, as TrackCodec.GetFormatBytes gives for a kind with no table).
using System;
using System.Drawing;

internal class ColorCodes
{
    // MS-ODRAW fill style property ids
    private const ushort FillType = 0x0180;
    private const ushort FillColor = 0x0181;
    private const ushort FillOpacity = 0x0182;
    private const ushort FillBackColor = 0x0183;
    private const ushort FillBackOpacity = 0x0184;
    // fillBlip with fComplex and fBid: the blip record is held in the complex data
    private const ushort FillBlip = 0xC186;
    private const ushort FillBlipComplex = 0x8186;
    private const ushort FillAngle = 0x018B;
    private const ushort FillFocus = 0x018C;
    private const ushort FillToLeft = 0x018D;
    private const ushort FillToTop = 0x018E;
    private const ushort FillToRight = 0x018F;
    private const ushort FillToBottom = 0x0190;
    // fillShadeColors with fComplex: an IMsoArray of colour and position pairs (the stop table TrackCodec decodes)
    private const ushort FillShadeColors = 0x8197;
    private const ushort FillShadeType = 0x019C;
    private const ushort FillStyleBooleans = 0x01BF;
    // fFilled in the fill style boolean properties
    private const int FilledBit = 4;
    // msoshadeOneColor in fillShadeType
    private const int ShadeOneColor = 8;
    private const int WhiteRgb = 0x00FFFFFF;

    private readonly DrawingObject owner;
    private readonly PropertySet2 properties;
    internal readonly Workbook2 hlt;

    internal ColorCodes(DrawingObject owner, PropertySet2 properties, Workbook2 workbook)
    {
        this.owner = owner;
        this.properties = properties;
        this.hlt = workbook;
    }

    // fill type; Automatic when the shape gives none
    internal PrintScaleKind hlv()
    {
        return (PrintScaleKind)properties.GetInt(FillType, (int)PrintScaleKind.Automatic);
    }

    internal void hlw(PrintScaleKind value)
    {
        properties.Set(FillType, PropertyKind.Integer, (int)value);
    }

    // fFilled
    internal bool hpg()
    {
        return properties.GetBool(FillStyleBooleans, FilledBit, true);
    }

    // whether the fill colour is given (else the fill is automatic)
    internal bool hmi()
    {
        return properties.Contains(FillColor);
    }

    // fill colour, its opacity
    internal Color hlx()
    {
        return properties.GetColor(FillColor, Color.FromArgb(WhiteRgb));
    }

    internal void hly(Color value)
    {
        properties.Set(FillColor, PropertyKind.Rgb, value);
    }

    internal double hlz()
    {
        return properties.GetFloat(FillOpacity, 1f);
    }

    internal void hly(double opacity)
    {
        properties.SetFloat(FillOpacity, (float)opacity);
    }

    // back colour: as a colour, and as the raw colour value (a fill-colour-derived system colour carries the one-colour
    // gradient's darken/lighten amount)
    internal Color hmc()
    {
        return properties.GetColor(FillBackColor, Color.FromArgb(WhiteRgb));
    }

    internal void hlw(Color value)
    {
        properties.Set(FillBackColor, PropertyKind.Rgb, value);
    }

    internal int hmd()
    {
        return properties.GetInt(FillBackColor, WhiteRgb);
    }

    internal void hme(int value)
    {
        properties.Set(FillBackColor, PropertyKind.Integer, value);
    }

    internal void hmg(double opacity)
    {
        properties.SetFloat(FillBackOpacity, (float)opacity);
    }

    // fill angle in degrees
    internal double hmh()
    {
        return properties.GetFloat(FillAngle, 0f);
    }

    internal void hly(float angle)
    {
        properties.SetFloat(FillAngle, angle);
    }

    // fill focus: a percentage, 1 = 100
    internal float hmk()
    {
        return properties.GetInt(FillFocus, 0) / 100f;
    }

    internal void hlw(float focus)
    {
        properties.Set(FillFocus, PropertyKind.Integer, unchecked((int)(long)(focus * 100d)));
    }

    // the focus rectangle (16.16 fixed point fractions of the shape)
    internal double hml()
    {
        return properties.GetFloat(FillToLeft, 0f);
    }

    internal double hmm()
    {
        return properties.GetFloat(FillToTop, 0f);
    }

    internal double hmo()
    {
        return properties.GetFloat(FillToRight, 0f);
    }

    internal double hmq()
    {
        return properties.GetFloat(FillToBottom, 0f);
    }

    internal void hmg(int value)
    {
        properties.Set(FillToLeft, PropertyKind.Integer, value);
    }

    internal void hmn(int value)
    {
        properties.Set(FillToTop, PropertyKind.Integer, value);
    }

    internal void hmp(int value)
    {
        properties.Set(FillToRight, PropertyKind.Integer, value);
    }

    internal void hmr(int value)
    {
        properties.Set(FillToBottom, PropertyKind.Integer, value);
    }

    // shade type: one colour or not
    internal void hlw(int shadeType)
    {
        properties.Set(FillShadeType, PropertyKind.Integer, shadeType);
    }

    internal FontFlags hpe()
    {
        return (properties.GetInt(FillShadeType, 0) & ShadeOneColor) != 0 ? FontFlags.Linear : FontFlags.Default;
    }

    // shade colours: the stop table, and the preset whose table it is
    internal bool hpc()
    {
        return properties.GetBytes(FillShadeColors) != null;
    }

    internal byte[] hpb()
    {
        return properties.GetBytes(FillShadeColors);
    }

    internal void hmg(byte[] stops)
    {
        properties.Set(FillShadeColors, PropertyKind.ByteArray, stops);
    }

    internal BorderStyle5 hox()
    {
        byte[] stops = hpb();
        if (stops == null)
        {
            return BorderStyle5.None;
        }
        foreach (BorderStyle5 preset in Enum.GetValues(typeof(BorderStyle5)))
        {
            if (preset == BorderStyle5.Custom || preset == BorderStyle5.None)
            {
                continue;
            }
            if (SameBytes(GetStyleBytes(preset), stops))
            {
                return preset;
            }
        }
        return BorderStyle5.None;
    }

    // fill blip: the texture or picture, and the preset texture it is
    internal Picture2 hmt()
    {
        byte[] data = properties.GetBytes(FillBlip) ?? properties.GetBytes(FillBlipComplex);
        if (data == null)
        {
            return null;
        }
        Picture2 picture = new Picture2();
        picture.LoadFromBytes(data, hlt.Sheets().rii());
        return picture;
    }

    internal void hmb(byte[] blip)
    {
        properties.Set(FillBlip, PropertyKind.ByteArray, blip);
    }

    internal ChannelKind hou()
    {
        Picture2 picture = hmt();
        return picture == null || picture.GetData() == null ? (ChannelKind)24 : hly(picture.GetData());
    }

    // the preset texture whose blip has the given checksum (the blip's 16-byte uid, Picture2.GetData); 24 = none
    internal static ChannelKind hly(byte[] uid)
    {
        for (int kind = 0; kind < 24; kind++)
        {
            byte[] table = TrackCodec.GetFormatBytes((ChannelKind)kind);
            if (table == null)
            {
                continue;
            }
            Picture2 preset = new Picture2();
            preset.LoadFromBytes(table, 96);
            if (SameBytes(preset.GetData(), uid))
            {
                return (ChannelKind)kind;
            }
        }
        return (ChannelKind)24;
    }

    // the pattern whose bitmap the fill blip is
    internal ColorPalette6 hmx()
    {
        byte[] data = properties.GetBytes(FillBlip) ?? properties.GetBytes(FillBlipComplex);
        if (data != null)
        {
            foreach (ColorPalette6 pattern in Enum.GetValues(typeof(ColorPalette6)))
            {
                if (SameBytes(hlw(pattern), data))
                {
                    return pattern;
                }
            }
        }
        return ColorPalette6.None;
    }

    // the pattern bitmap blip of a fill pattern: no table of the pattern bitmaps is held
    internal static byte[] hlw(ColorPalette6 pattern)
    {
        return null;
    }

    // the stop table of a preset gradient: header (stop count twice, 8 bytes a stop), no stops held
    internal static byte[] GetStyleBytes(BorderStyle5 preset)
    {
        return new byte[] { 0, 0, 0, 0, 8, 0 };
    }

    internal static byte[] hly(BorderStyle5 preset)
    {
        return GetStyleBytes(preset);
    }

    // the 24 preset textures' blips: none held
    internal static byte[] GetPreset0Bytes() { return null; }
    internal static byte[] GetPreset1Bytes() { return null; }
    internal static byte[] GetPreset2Bytes() { return null; }
    internal static byte[] GetPreset3Bytes() { return null; }
    internal static byte[] GetPreset4Bytes() { return null; }
    internal static byte[] GetPreset5Bytes() { return null; }
    internal static byte[] GetPreset6Bytes() { return null; }
    internal static byte[] GetPreset7Bytes() { return null; }
    internal static byte[] GetPreset8Bytes() { return null; }
    internal static byte[] GetPreset9Bytes() { return null; }
    internal static byte[] GetPreset10Bytes() { return null; }
    internal static byte[] GetPreset11Bytes() { return null; }
    internal static byte[] GetPreset12Bytes() { return null; }
    internal static byte[] GetPreset13Bytes() { return null; }
    internal static byte[] GetPreset14Bytes() { return null; }
    internal static byte[] GetPreset15Bytes() { return null; }
    internal static byte[] GetPreset16Bytes() { return null; }
    internal static byte[] GetPreset17Bytes() { return null; }
    internal static byte[] GetPreset18Bytes() { return null; }
    internal static byte[] GetPreset19Bytes() { return null; }
    internal static byte[] GetPreset20Bytes() { return null; }
    internal static byte[] GetPreset21Bytes() { return null; }
    internal static byte[] GetPreset22Bytes() { return null; }
    internal static byte[] GetPreset23Bytes() { return null; }

    private static bool SameBytes(byte[] a, byte[] b)
    {
        if (a == null || b == null || a.Length != b.Length)
        {
            return false;
        }
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                return false;
            }
        }
        return true;
    }
}

// The shade kind CellFormat2.Load reads from the fill (ColorCodes.hpe): Linear for a one-colour shade (msoshadeOneColor in
// fillShadeType), else Default. Names nothing fixes: fresh values.
internal enum FontFlags
{
    Default = 0,
    Linear = 1
}
