/// <summary>
/// Holds three small types used elsewhere in the program. ColorValue2 packs alpha, red, green and
/// blue channels into one int. It offers named presets built once in its static constructor,
/// channel getters, a brightness measure, alpha blending, and equality based only on the packed
/// int. BitmapFileHeader reads and writes a fixed 14-byte header field by field, with Read and
/// Write using the same order. ChunkEntry reads and writes a record made of a header byte, a tag
/// byte and a data block, then moves the stream position past any room left up to a total length
/// given by the caller.
/// </summary>
internal class ColorValue2
{
    /// <summary>
    /// Bits 24–31 hold alpha, 16–23 red, 8–15 green and 0–7 blue, so any colour with an alpha of
    /// 128 or more is a negative int.
    /// </summary>
    private readonly int argb;

    private const int AlphaShift = 24;

    private const int RedShift = 16;

    private const int GreenShift = 8;

    private const int BlueShift = 0;

    public static readonly ColorValue2 AliceBlue;

    public static readonly ColorValue2 AntiqueWhite;

    public static readonly ColorValue2 Aqua;

    public static readonly ColorValue2 Aquamarine;

    public static readonly ColorValue2 Azure;

    public static readonly ColorValue2 Beige;

    public static readonly ColorValue2 Bisque;

    public static readonly ColorValue2 Black;

    public static readonly ColorValue2 BlanchedAlmond;

    public static readonly ColorValue2 BlueColor;

    public static readonly ColorValue2 BlueViolet;

    public static readonly ColorValue2 Brown;

    public static readonly ColorValue2 BurlyWood;

    public static readonly ColorValue2 CadetBlue;

    public static readonly ColorValue2 Chartreuse;

    public static readonly ColorValue2 Chocolate;

    public static readonly ColorValue2 Coral;

    public static readonly ColorValue2 CornflowerBlue;

    public static readonly ColorValue2 Cornsilk;

    public static readonly ColorValue2 Crimson;

    public static readonly ColorValue2 Cyan;

    public static readonly ColorValue2 DarkBlue;

    public static readonly ColorValue2 DarkCyan;

    public static readonly ColorValue2 DarkGoldenrod;

    public static readonly ColorValue2 DarkGray;

    public static readonly ColorValue2 DarkGreen;

    public static readonly ColorValue2 DarkKhaki;

    public static readonly ColorValue2 DarkMagenta;

    public static readonly ColorValue2 DarkOliveGreen;

    public static readonly ColorValue2 DarkOrange;

    public static readonly ColorValue2 DarkOrchid;

    public static readonly ColorValue2 DarkRed;

    public static readonly ColorValue2 DarkSalmon;

    public static readonly ColorValue2 DarkSeaGreen;

    public static readonly ColorValue2 DarkSlateBlue;

    public static readonly ColorValue2 DarkSlateGray;

    public static readonly ColorValue2 DarkTurquoise;

    public static readonly ColorValue2 DarkViolet;

    public static readonly ColorValue2 DeepPink;

    public static readonly ColorValue2 DeepSkyBlue;

    public static readonly ColorValue2 DimGray;

    public static readonly ColorValue2 DodgerBlue;

    public static readonly ColorValue2 Firebrick;

    public static readonly ColorValue2 FloralWhite;

    public static readonly ColorValue2 ForestGreen;

    public static readonly ColorValue2 Fuchsia;

    public static readonly ColorValue2 Gainsboro;

    public static readonly ColorValue2 GhostWhite;

    public static readonly ColorValue2 Gold;

    public static readonly ColorValue2 Gray;

    public static readonly ColorValue2 GreenColor;

    public static readonly ColorValue2 GreenYellow;

    public static readonly ColorValue2 Goldenrod;

    public static readonly ColorValue2 Honeydew;

    public static readonly ColorValue2 HotPink;

    public static readonly ColorValue2 IndianRed;

    public static readonly ColorValue2 Indigo;

    public static readonly ColorValue2 Ivory;

    public static readonly ColorValue2 Khaki;

    public static readonly ColorValue2 Lavender;

    public static readonly ColorValue2 LavenderBlush;

    public static readonly ColorValue2 LawnGreen;

    public static readonly ColorValue2 LemonChiffon;

    public static readonly ColorValue2 LightBlue;

    public static readonly ColorValue2 LightCoral;

    public static readonly ColorValue2 LightCyan;

    public static readonly ColorValue2 LightGoldenrodYellow;

    public static readonly ColorValue2 LightGray;

    public static readonly ColorValue2 LightGreen;

    public static readonly ColorValue2 LightPink;

    public static readonly ColorValue2 LightSalmon;

    public static readonly ColorValue2 LightSeaGreen;

    public static readonly ColorValue2 LightSkyBlue;

    public static readonly ColorValue2 LightSlateGray;

    public static readonly ColorValue2 LightSteelBlue;

    public static readonly ColorValue2 LightYellow;

    public static readonly ColorValue2 Lime;

    public static readonly ColorValue2 LimeGreen;

    public static readonly ColorValue2 Linen;

    public static readonly ColorValue2 Magenta;

    public static readonly ColorValue2 Maroon;

    public static readonly ColorValue2 MediumAquamarine;

    public static readonly ColorValue2 MediumBlue;

    public static readonly ColorValue2 MediumOrchid;

    public static readonly ColorValue2 MediumPurple;

    public static readonly ColorValue2 MediumSeaGreen;

    public static readonly ColorValue2 MediumSlateBlue;

    public static readonly ColorValue2 MediumSpringGreen;

    public static readonly ColorValue2 MediumTurquoise;

    public static readonly ColorValue2 MediumVioletRed;

    public static readonly ColorValue2 MidnightBlue;

    public static readonly ColorValue2 MintCream;

    public static readonly ColorValue2 MistyRose;

    public static readonly ColorValue2 Moccasin;

    public static readonly ColorValue2 NavajoWhite;

    public static readonly ColorValue2 Navy;

    public static readonly ColorValue2 OldLace;

    public static readonly ColorValue2 Olive;

    public static readonly ColorValue2 OliveDrab;

    public static readonly ColorValue2 Orange;

    public static readonly ColorValue2 OrangeRed;

    public static readonly ColorValue2 Orchid;

    public static readonly ColorValue2 PaleGoldenrod;

    public static readonly ColorValue2 PaleGreen;

    public static readonly ColorValue2 PaleTurquoise;

    public static readonly ColorValue2 PaleVioletRed;

    public static readonly ColorValue2 PapayaWhip;

    public static readonly ColorValue2 PeachPuff;

    public static readonly ColorValue2 Peru;

    public static readonly ColorValue2 Pink;

    public static readonly ColorValue2 Plum;

    public static readonly ColorValue2 PowderBlue;

    public static readonly ColorValue2 Purple;

    public static readonly ColorValue2 RedColor;

    public static readonly ColorValue2 RosyBrown;

    public static readonly ColorValue2 RoyalBlue;

    public static readonly ColorValue2 SaddleBrown;

    public static readonly ColorValue2 Salmon;

    public static readonly ColorValue2 SandyBrown;

    public static readonly ColorValue2 SeaGreen;

    public static readonly ColorValue2 SeaShell;

    public static readonly ColorValue2 Sienna;

    public static readonly ColorValue2 Silver;

    public static readonly ColorValue2 SkyBlue;

    public static readonly ColorValue2 SlateBlue;

    public static readonly ColorValue2 SlateGray;

    public static readonly ColorValue2 Snow;

    public static readonly ColorValue2 SpringGreen;

    public static readonly ColorValue2 SteelBlue;

    public static readonly ColorValue2 Tan;

    public static readonly ColorValue2 Teal;

    public static readonly ColorValue2 Thistle;

    public static readonly ColorValue2 Tomato;

    public static readonly ColorValue2 Turquoise;

    public static readonly ColorValue2 Violet;

    public static readonly ColorValue2 Wheat;

    public static readonly ColorValue2 White;

    public static readonly ColorValue2 WhiteSmoke;

    public static readonly ColorValue2 Yellow;

    public static readonly ColorValue2 YellowGreen;

    public static readonly ColorValue2 Transparent;

    public static readonly ColorValue2 Empty;

    /// <summary>
    /// Each preset goes through the int constructor, so its packed value is stored as written, with
    /// no clamping. Aqua and Cyan share a value, as do Fuchsia and Magenta, so each pair compares
    /// equal through ==, Equals and GetHashCode.
    /// </summary>
    static ColorValue2()
    {
        AliceBlue = new ColorValue2(-984833);
        AntiqueWhite = new ColorValue2(-332841);
        Aqua = new ColorValue2(-16711681);
        Aquamarine = new ColorValue2(-8388652);
        Azure = new ColorValue2(-983041);
        Beige = new ColorValue2(-657956);
        Bisque = new ColorValue2(-6972);
        Black = new ColorValue2(-16777216);
        BlanchedAlmond = new ColorValue2(-5171);
        BlueColor = new ColorValue2(-16776961);
        BlueViolet = new ColorValue2(-7722014);
        Brown = new ColorValue2(-5952982);
        BurlyWood = new ColorValue2(-2180985);
        CadetBlue = new ColorValue2(-10510688);
        Chartreuse = new ColorValue2(-8388864);
        Chocolate = new ColorValue2(-2987746);
        Coral = new ColorValue2(-32944);
        CornflowerBlue = new ColorValue2(-10185235);
        Cornsilk = new ColorValue2(-1828);
        Crimson = new ColorValue2(-2354116);
        Cyan = new ColorValue2(-16711681);
        DarkBlue = new ColorValue2(-16777077);
        DarkCyan = new ColorValue2(-16741493);
        DarkGoldenrod = new ColorValue2(-4684277);
        DarkGray = new ColorValue2(-5658199);
        DarkGreen = new ColorValue2(-16751616);
        DarkKhaki = new ColorValue2(-4343957);
        DarkMagenta = new ColorValue2(-7667573);
        DarkOliveGreen = new ColorValue2(-11179217);
        DarkOrange = new ColorValue2(-29696);
        DarkOrchid = new ColorValue2(-6737204);
        DarkRed = new ColorValue2(-7667712);
        DarkSalmon = new ColorValue2(-1468806);
        DarkSeaGreen = new ColorValue2(-7357301);
        DarkSlateBlue = new ColorValue2(-12042869);
        DarkSlateGray = new ColorValue2(-13676721);
        DarkTurquoise = new ColorValue2(-16724271);
        DarkViolet = new ColorValue2(-7077677);
        DeepPink = new ColorValue2(-60269);
        DeepSkyBlue = new ColorValue2(-16728065);
        DimGray = new ColorValue2(-9868951);
        DodgerBlue = new ColorValue2(-14774017);
        Firebrick = new ColorValue2(-5103070);
        FloralWhite = new ColorValue2(-1296);
        ForestGreen = new ColorValue2(-14513374);
        Fuchsia = new ColorValue2(-65281);
        Gainsboro = new ColorValue2(-2302756);
        GhostWhite = new ColorValue2(-460545);
        Gold = new ColorValue2(-10496);
        Gray = new ColorValue2(-8355712);
        GreenColor = new ColorValue2(-16744448);
        GreenYellow = new ColorValue2(-5374161);
        Goldenrod = new ColorValue2(-2448096);
        Honeydew = new ColorValue2(-983056);
        HotPink = new ColorValue2(-38476);
        IndianRed = new ColorValue2(-3318692);
        Indigo = new ColorValue2(-11861886);
        Ivory = new ColorValue2(-16);
        Khaki = new ColorValue2(-989556);
        Lavender = new ColorValue2(-1644806);
        LavenderBlush = new ColorValue2(-3851);
        LawnGreen = new ColorValue2(-8586240);
        LemonChiffon = new ColorValue2(-1331);
        LightBlue = new ColorValue2(-5383962);
        LightCoral = new ColorValue2(-1015680);
        LightCyan = new ColorValue2(-2031617);
        LightGoldenrodYellow = new ColorValue2(-329006);
        LightGray = new ColorValue2(-2894893);
        LightGreen = new ColorValue2(-7278960);
        LightPink = new ColorValue2(-18751);
        LightSalmon = new ColorValue2(-24454);
        LightSeaGreen = new ColorValue2(-14634326);
        LightSkyBlue = new ColorValue2(-7876870);
        LightSlateGray = new ColorValue2(-8943463);
        LightSteelBlue = new ColorValue2(-5192482);
        LightYellow = new ColorValue2(-32);
        Lime = new ColorValue2(-16711936);
        LimeGreen = new ColorValue2(-13447886);
        Linen = new ColorValue2(-331546);
        Magenta = new ColorValue2(-65281);
        Maroon = new ColorValue2(-8388608);
        MediumAquamarine = new ColorValue2(-10039894);
        MediumBlue = new ColorValue2(-16777011);
        MediumOrchid = new ColorValue2(-4565549);
        MediumPurple = new ColorValue2(-7114533);
        MediumSeaGreen = new ColorValue2(-12799119);
        MediumSlateBlue = new ColorValue2(-8689426);
        MediumSpringGreen = new ColorValue2(-16713062);
        MediumTurquoise = new ColorValue2(-12004916);
        MediumVioletRed = new ColorValue2(-3730043);
        MidnightBlue = new ColorValue2(-15132304);
        MintCream = new ColorValue2(-655366);
        MistyRose = new ColorValue2(-6943);
        Moccasin = new ColorValue2(-6987);
        NavajoWhite = new ColorValue2(-8531);
        Navy = new ColorValue2(-16777088);
        OldLace = new ColorValue2(-133658);
        Olive = new ColorValue2(-8355840);
        OliveDrab = new ColorValue2(-9728477);
        Orange = new ColorValue2(-23296);
        OrangeRed = new ColorValue2(-47872);
        Orchid = new ColorValue2(-2461482);
        PaleGoldenrod = new ColorValue2(-1120086);
        PaleGreen = new ColorValue2(-6751336);
        PaleTurquoise = new ColorValue2(-5247250);
        PaleVioletRed = new ColorValue2(-2396013);
        PapayaWhip = new ColorValue2(-4139);
        PeachPuff = new ColorValue2(-9543);
        Peru = new ColorValue2(-3308225);
        Pink = new ColorValue2(-16181);
        Plum = new ColorValue2(-2252579);
        PowderBlue = new ColorValue2(-5185306);
        Purple = new ColorValue2(-8388480);
        RedColor = new ColorValue2(-65536);
        RosyBrown = new ColorValue2(-4419697);
        RoyalBlue = new ColorValue2(-12490271);
        SaddleBrown = new ColorValue2(-7650029);
        Salmon = new ColorValue2(-360334);
        SandyBrown = new ColorValue2(-744352);
        SeaGreen = new ColorValue2(-13726889);
        SeaShell = new ColorValue2(-2578);
        Sienna = new ColorValue2(-6270419);
        Silver = new ColorValue2(-4144960);
        SkyBlue = new ColorValue2(-7876885);
        SlateBlue = new ColorValue2(-9807155);
        SlateGray = new ColorValue2(-9404272);
        Snow = new ColorValue2(-1286);
        SpringGreen = new ColorValue2(-16711809);
        SteelBlue = new ColorValue2(-12156236);
        Tan = new ColorValue2(-2968436);
        Teal = new ColorValue2(-16744320);
        Thistle = new ColorValue2(-2572328);
        Tomato = new ColorValue2(-40121);
        Turquoise = new ColorValue2(-12525360);
        Violet = new ColorValue2(-1146130);
        Wheat = new ColorValue2(-663885);
        White = new ColorValue2(-1);
        WhiteSmoke = new ColorValue2(-657931);
        Yellow = new ColorValue2(-256);
        YellowGreen = new ColorValue2(-6632142);
        Transparent = new ColorValue2(16777215);
        Empty = new ColorValue2(0);
    }

    /// <summary>
    /// Any int is accepted and kept bit for bit, so this is the inverse of ToArgb.
    /// </summary>
    public ColorValue2(int argb)
    {
        this.argb = argb;
    }

    /// <summary>
    /// Each channel is first bounded to 0..255 and then shifted into its byte. For example, (255,
    /// 300, -5, 16) becomes alpha 255, red 255, green 0 and blue 16. Shifting 255 left by 24 sets
    /// the sign bit, so the packed result is negative.
    /// </summary>
    public ColorValue2(int alpha, int red, int green, int blue)
    {
        alpha = (Clamp(alpha) & 0xFF) << 24;
        red = (Clamp(red) & 0xFF) << 16;
        green = (Clamp(green) & 0xFF) << 8;
        blue = Clamp(blue) & 0xFF;
        argb = alpha | red | green | blue;
    }

    /// <summary>
    /// Takes the red, green and blue of color but replaces its alpha. color must not be null,
    /// because its getters are read before this body runs.
    /// </summary>
    public ColorValue2(int alpha, ColorValue2 color)
        : this(alpha, color.Red, color.Green, color.Blue)
    {
    }

    /// <summary>
    /// Alpha defaults to 255, so colours built from three channels are always opaque.
    /// </summary>
    public ColorValue2(int red, int green, int blue)
        : this(255, red, green, blue)
    {
    }

    public int Alpha
    {
        get
        {
            // The >> on an int is arithmetic, so an opaque colour shifts in copies of the sign
            // bit. The mask keeps only the low byte, so alpha 255 reads back as 255 rather than
            // -1.
            return (argb >> 24) & 0xFF;
        }
    }

    public int Red
    {
        get
        {
            return (argb >> 16) & 0xFF;
        }
    }

    public int Green
    {
        get
        {
            return (argb >> 8) & 0xFF;
        }
    }

    public int Blue
    {
        get
        {
            return argb & 0xFF;
        }
    }

    /// <summary>
    /// True only when all four channels are zero. Transparent has a nonzero packed value, so it is
    /// not empty, even though its name suggests no visible colour.
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            return argb == 0;
        }
    }

    /// <summary>
    /// Only the three colour channels are compared. Alpha is ignored, so a half-transparent grey
    /// still counts as gray.
    /// </summary>
    public bool IsGray
    {
        get
        {
            return Red == Green && Green == Blue;
        }
    }

    /// <summary>
    /// The conversion is done entirely by ColorConverter2; this is a shortcut to it.
    /// </summary>
    public System.Drawing.Color ToColor()
    {
        return ColorConverter2.ToColor(this);
    }

    /// <summary>
    /// Also delegates to ColorConverter2, the counterpart of ToColor.
    /// </summary>
    public static ColorValue2 FromColor(System.Drawing.Color color)
    {
        return ColorConverter2.FromColor(color);
    }

    /// <summary>
    /// The weights 0.3, 0.59 and 0.11 add up to 1, and each channel is divided by 255. White
    /// therefore gives 1.0, black gives 0, and every result falls in 0..1. Alpha plays no part.
    /// </summary>
    public float GetBrightness()
    {
        return ((float)(0.3f * Red) / 255f) + ((float)(0.59f * Green) / 255f) + ((float)(0.11f * Blue) / 255f);
    }

    public static ColorValue2 FromRgb(int red, int green, int blue)
    {
        return new ColorValue2(red, green, blue);
    }

    public static ColorValue2 FromArgb(int alpha, int red, int green, int blue)
    {
        return new ColorValue2(alpha, red, green, blue);
    }

    /// <summary>
    /// The foreground's alpha is its weight against the background. The background's alpha is
    /// ignored and the result is always opaque. For example, a foreground with alpha 128 and red
    /// 200 over a background with red 0 gives fraction ≈ 0.502 and red ≈ 100.4 before rounding.
    /// Alpha 0 returns the background's channels; alpha 255 returns the foreground's.
    /// </summary>
    public static ColorValue2 Blend(ColorValue2 foreground, ColorValue2 background)
    {
        float fraction = foreground.Alpha / (float)255;
        int r = Interpolate(background.Red, foreground.Red, fraction);
        int g = Interpolate(background.Green, foreground.Green, fraction);
        int b = Interpolate(background.Blue, foreground.Blue, fraction);
        return new ColorValue2(255, r, g, b);
    }

    /// <summary>
    /// Linear step from from toward to: fraction 0 yields from and fraction 1 yields to. fraction
    /// is not bounded here, and MathUtil.RoundToInt turns the float back into an int.
    /// </summary>
    internal static int Interpolate(int from, int to, float fraction)
    {
        return MathUtil.RoundToInt(from + (fraction * (to - from)));
    }

    /// <summary>
    /// The packed value is formatted by NumberFormatter.FormatIntFullPattern and inserted into the
    /// format string returned by PdfNamedAction.DecodeString.
    /// </summary>
    public override string ToString()
    {
        return string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("㖼់ᗃ᷿ᑡ៸Ꮫ⬳⺴ⷌ>⨚⧂៴┃⪳◀❤₸", 7), NumberFormatter.FormatIntFullPattern(argb));
    }

    /// <summary>
    /// Bounds any int to 0..255 so that each channel fits its one byte. Out-of-range values are
    /// pinned to the nearer end, not wrapped.
    /// </summary>
    private static int Clamp(int value)
    {
        if (value < 0)
        {
            value = 0;
        }

        if (value > 255)
        {
            value = 255;
        }

        return value;
    }

    public int ToArgb()
    {
        return argb;
    }

    /// <summary>
    /// Uses the packed value so that colours equal under AreEqual always produce the same hash,
    /// which keeps them consistent as dictionary keys.
    /// </summary>
    public override int GetHashCode()
    {
        return argb;
    }

    /// <summary>
    /// Only another ColorValue2 can be equal. A null or an object of any other type gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is ColorValue2)
        {
            return AreEqual(this, (ColorValue2)obj);
        }

        return false;
    }

    /// <summary>
    /// ReferenceEquals first covers both the same instance and two nulls. The null checks cast to
    /// object so that they do not call the overloaded == again and recurse.
    /// </summary>
    public static bool AreEqual(ColorValue2 left, ColorValue2 right)
    {
        if (object.ReferenceEquals(left, right))
        {
            return true;
        }

        if (((object)left == null) || ((object)right == null))
        {
            return false;
        }

        return left.argb == right.argb;
    }

    /// <summary>
    /// Both operators go through AreEqual, so comparing a colour with null gives a result instead
    /// of calling a member on null.
    /// </summary>
    public static bool operator ==(ColorValue2 left, ColorValue2 right)
    {
        return AreEqual(left, right);
    }

    public static bool operator !=(ColorValue2 left, ColorValue2 right)
    {
        return !AreEqual(left, right);
    }
}


/// <summary>
/// Layout holder for the header at the start of a bitmap file. The fields are public to the
/// assembly and are filled by Read or set by hand before Write.
/// </summary>
internal class BitmapFileHeader
{
    /// <summary>
    /// 14 equals the byte counts of the five fields that Read and Write handle: 2 + 4 + 2 + 2 + 4.
    /// </summary>
    public const int HeaderSize = 14;

    internal uint PixelDataOffset;

    internal ushort Reserved1;

    internal ushort Reserved2;

    internal uint FileSize;

    /// <summary>
    /// The value used when a header is built and written without Read; Read overwrites it with
    /// whatever the stream holds.
    /// </summary>
    internal ushort Type = 19778;

    internal BitmapFileHeader()
    {
    }

    /// <summary>
    /// BinaryReader reads each field little-endian, in the same order Write uses. No field is
    /// checked, so a wrong Type or offset passes through. Fewer than 14 bytes left makes
    /// BinaryReader throw EndOfStreamException.
    /// </summary>
    internal void Read(System.IO.BinaryReader reader)
    {
        Type = reader.ReadUInt16();
        FileSize = reader.ReadUInt32();
        Reserved1 = reader.ReadUInt16();
        Reserved2 = reader.ReadUInt16();
        PixelDataOffset = reader.ReadUInt32();
    }

    internal void Write(System.IO.BinaryWriter writer)
    {
        // Casting to short and int keeps the same bits, and BinaryWriter writes 2 and 4 bytes for
        // them, so Write produces exactly the layout Read expects.
        writer.Write((short)Type);
        writer.Write((int)FileSize);
        writer.Write((short)Reserved1);
        writer.Write((short)Reserved2);
        writer.Write((int)PixelDataOffset);
    }
}


/// <summary>
/// A record made of a header byte, a tag byte and a data block. On disk it takes a slot whose
/// length the caller supplies, and that slot may be larger than the record.
/// </summary>
internal class ChunkEntry
{
    internal byte Tag;

    internal byte Header;

    internal byte[] Data;

    /// <summary>
    /// Reads a record whose data is dataLength bytes, held in a slot of totalLength bytes. For
    /// example, dataLength 5 and totalLength 10 reads 2 + 5 = 7 bytes, then moves the position 3
    /// bytes further, to the end of the slot.
    /// </summary>
    internal static ChunkEntry Read(FontDataReader2 reader, int dataLength, int totalLength)
    {
        // The slot must hold at least the two leading bytes plus the data; otherwise an
        // InvalidOperationException is thrown before anything is read.
        if (totalLength < ComputeSize(dataLength))
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("ᖖក᷎ᘰ៷Ꮚ⭱⺦⶚>⧕⮝៑├⯲◅❹₸⍘⇌ᤒⱤᯰ≰", 13));
        }

        ChunkEntry result = new ChunkEntry();
        // Header comes before Tag in the stream, the reverse of their declaration order. Write
        // keeps the same order, so Read and Write must change together.
        result.Header = (byte)reader.ReadByte();
        result.Tag = (byte)reader.ReadByte();
        result.Data = reader.ReadBytes(dataLength);
        // Jumps over the unused part of the slot instead of reading it, so the next read starts at
        // the following slot. The jump is zero when the slot fits the record exactly.
        reader.GetBaseStream().Position += totalLength - ComputeSize(dataLength);
        return result;
    }

    /// <summary>
    /// Writes the record into a slot of totalLength bytes. Data must be set, because its length
    /// drives both the check and the final position.
    /// </summary>
    internal void Write(FontDataWriter writer, int totalLength)
    {
        if (totalLength < ComputeSize(Data.Length))
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("ᖕក᷎ᘰ៷Ꮚ⭱⺦⶚>⧙⮝៑├⯲◅❹₸⍘⇌ᤒⱤᯰ", 5));
        }

        // Same byte order as Read, Header then Tag, so a written record can be read back field for
        // field.
        writer.Write(Header);
        writer.Write(Tag);
        writer.Write(Data);
        // Moves the position forward by the rest of the slot without writing the bytes in between.
        // Size() equals ComputeSize(Data.Length), so this matches the guard above.
        writer.GetBaseStream().Position += totalLength - Size();
    }

    /// <summary>
    /// Two bytes for Header and Tag plus the data. This sets the smallest slot that Read and Write
    /// accept.
    /// </summary>
    internal static int ComputeSize(int dataLength)
    {
        return dataLength + 2;
    }

    internal int Size()
    {
        return ComputeSize(Data.Length);
    }
}
