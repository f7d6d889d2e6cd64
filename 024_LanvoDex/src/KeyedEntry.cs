/// <summary>
/// Holds one font description and converts it to and from a binary record made of a properties
/// block, weight, pitch, panose data, a 24-byte range buffer and one or two null-terminated UTF-16
/// face names. An entry can come from three sources. Read parses a serialized record. The
/// FontFileData constructor builds one from font file fields. CreateDefault, followed by the
/// setters and SetFaceNameFlags, assembles one by hand. Write emits the fields in the order Read
/// consumes them, led by the length from ComputeSize, so all three must change together.
/// </summary>
internal class KeyedEntry : RecordBase
{
    /// <summary>
    /// Kept as an int but stored as a 16-bit value on disk. The file constructor copies the weight
    /// class, and CreateDefault sets 400.
    /// </summary>
    private int weight;

    /// <summary>
    /// Written verbatim by Write and read back as exactly 24 bytes, so it must stay 24 bytes long
    /// or every later field shifts. Null until a constructor, the setter or SetFaceNameFlags fills
    /// it.
    /// </summary>
    private byte[] encodedData;

    private FontProperties2 properties = new FontProperties2();

    /// <summary>
    /// Defaults to 1. It is a separate byte from the Pitch held in properties.
    /// </summary>
    private byte pitch = 1;

    private PanoseData panose = PanoseData.Create();

    private string faceName = "";

    /// <summary>
    /// An empty string means no alternate name. In that case Write emits a zero offset and no
    /// second string, and ComputeSize adds nothing.
    /// </summary>
    private string altFaceName = "";

    /// <summary>
    /// Leaves every field at its initializer, so Weight is 0 and EncodedData is null until set.
    /// </summary>
    internal KeyedEntry()
    {
    }

    /// <summary>
    /// Needs at least four panose bytes. Index 3 equal to 9 is checked before anything else, so {2,
    /// 11, 0, 9} gives Modern even though 2 then 11 would otherwise give Swiss.
    /// </summary>
    private FontProperties2.FontFamily GetFontFamily(byte[] panoseBytes)
    {
        if (panoseBytes[3] == 9)
        {
            return FontProperties2.FontFamily.Modern;
        }
        // Only a first byte of 2 looks at the second byte. There, 2–10 give Roman, 11–13 give
        // Swiss, and anything else gives Unspecified.
        switch (panoseBytes[0])
        {
            case 2:
                switch (panoseBytes[1])
                {
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                        return FontProperties2.FontFamily.Roman;
                    case 11:
                    case 12:
                    case 13:
                        return FontProperties2.FontFamily.Swiss;
                    default:
                        return FontProperties2.FontFamily.Unspecified;
                }
            case 3:
                return FontProperties2.FontFamily.Script;
            case 4:
                return FontProperties2.FontFamily.Decorative;
            default:
                return FontProperties2.FontFamily.Unspecified;
        }
    }

    /// <summary>
    /// Builds an entry from parsed font file fields. It fills Panose, Weight, EncodedData and
    /// FaceName, then sets fixed properties.
    /// </summary>
    internal KeyedEntry(FontFileData info)
    {
        // The same panose array is parsed into the Panose object here and read again raw by
        // GetFontFamily, so both views agree.
        System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(info.PanoseBytes));
        try
        {
            panose.Read(reader);
        }
        finally
        {
            if (reader != null)
            {
                ((System.IDisposable)reader).Dispose();
            }
        }
        weight = (int)info.WeightClass;
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        try
        {
            // Unicode range words are written first and code page words after, each as a 4-byte
            // little-endian uint. This puts the Unicode bits at byte 0, where SetFaceNameFlags
            // sets them. Four Unicode words plus two code page words would give the 24 bytes Read
            // expects.
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
            uint[] ranges = info.UnicodeRanges;
            for (int i = 0; i < ranges.Length; i++)
            {
                uint value = ranges[i];
                writer.Write(value);
            }
            ranges = info.CodePageRanges;
            for (int j = 0; j < ranges.Length; j++)
            {
                uint value = ranges[j];
                writer.Write(value);
            }
            // The bytes are copied out before the finally block disposes the stream.
            encodedData = stream.ToArray();
        }
        finally
        {
            if (stream != null)
            {
                ((System.IDisposable)stream).Dispose();
            }
        }
        // Decoded as UTF-16 little-endian. No alternate name is taken from the file, so
        // AltFaceName stays empty.
        faceName = System.Text.Encoding.Unicode.GetString(info.FaceNameBytes);
        // Every entry built from file data is marked TrueType and variable pitch, with its family
        // derived from the raw panose bytes.
        properties.IsTrueType = true;
        properties.Family = GetFontFamily(info.PanoseBytes);
        properties.Pitch = FontProperties2.Prq.Variable;
    }

    /// <summary>
    /// Read-only reference. Callers change the returned object in place, as Read does through
    /// Properties.Read.
    /// </summary>
    internal FontProperties2 Properties
    {
        get { return properties; }
    }

    internal int Weight
    {
        get { return weight; }
        set { weight = value; }
    }

    internal byte Pitch
    {
        get { return pitch; }
        set { pitch = value; }
    }

    /// <summary>
    /// Read-only reference that Read and the file constructor fill in place.
    /// </summary>
    internal PanoseData Panose
    {
        get { return panose; }
    }

    internal byte[] EncodedData
    {
        get { return encodedData; }
        set { encodedData = value; }
    }

    internal string FaceName
    {
        get { return faceName; }
        set { faceName = value; }
    }

    internal string AltFaceName
    {
        get { return altFaceName; }
        set { altFaceName = value; }
    }

    /// <summary>
    /// Record length in bytes: a fixed 39, plus, for each name written, two bytes per UTF-16 code
    /// unit and two for its terminator. For "Arial" with no alternate name this is 39 + 10 + 2 =
    /// 51. Adding the alternate "Helv" gives 51 + 8 + 2 = 61.
    /// </summary>
    public short ComputeSize
    {
        get
        {
            int num = 39 + FaceName.Length * 2 + 2;
            int num2;
            // Matches Write, which leaves out the alternate name entirely when it is empty.
            if (AltFaceName.Length == 0)
            {
                num2 = 0;
            }
            else
            {
                num2 = AltFaceName.Length * 2 + 2;
            }
            return (short)(num + num2);
        }
    }

    /// <summary>
    /// Only Weight is set. EncodedData is still null and must be supplied, for example by
    /// SetFaceNameFlags, before Write can emit a full record.
    /// </summary>
    public static KeyedEntry CreateDefault()
    {
        KeyedEntry entry = new KeyedEntry();
        entry.Weight = 400;
        return entry;
    }

    /// <summary>
    /// Fields are read in exactly the order Write emits them.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        // Discards the length byte that Write produces from ComputeSize. It is not needed here
        // because every field has a fixed size or ends at a terminator.
        reader.ReadByte();
        Properties.Read(reader);
        Weight = ByteConverter.ReadUInt16(reader);
        Pitch = reader.ReadByte();
        // Only compared with zero. A nonzero value means an alternate name follows the face name's
        // terminator. The value itself is never used to seek.
        short altNameOffset = ByteConverter.ReadByte(reader);
        Panose.Read(reader);
        // Always takes 24 bytes, so EncodedData on the writing side must be exactly that long.
        EncodedData = reader.ReadBytes(24);
        FaceName = ReadNullDelimitedUnicode(reader);
        if (altNameOffset != 0)
        {
            AltFaceName = ReadNullDelimitedUnicode(reader);
        }
    }

    /// <summary>
    /// Reads 16-bit units until a zero unit, which is consumed but not added to the result. A name
    /// whose first unit is zero comes back as an empty string.
    /// </summary>
    private string ReadNullDelimitedUnicode(System.IO.BinaryReader reader)
    {
        string text = "";
        while (true)
        {
            char c = (char)ByteConverter.ReadUInt16(reader);
            if (c == '\0')
            {
                break;
            }
            text += c;
        }
        return text;
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        // The length is computed from the current names, so both names must be final before Write
        // is called.
        ByteConverter.WriteByte(writer, ComputeSize);
        Properties.Write(writer);
        ByteConverter.WriteUInt16(writer, Weight);
        writer.Write(Pitch);
        // Counted in characters from the start of the face name: its length plus one for the
        // terminator. For example, "Arial" gives 6. Zero tells Read that no alternate name
        // follows.
        int altNameOffset = 0;
        if (AltFaceName != null && AltFaceName != "")
        {
            altNameOffset = FaceName.Length + 1;
        }
        ByteConverter.WriteByte(writer, (short)altNameOffset);
        Panose.Write(writer);
        // Written with no length prefix, which is why its size must stay at 24 bytes for Read to
        // stay aligned.
        writer.Write(EncodedData);
        // Appending '\0' before encoding produces the two zero bytes where
        // ReadNullDelimitedUnicode stops.
        writer.Write(System.Text.Encoding.Unicode.GetBytes(FaceName + '\0'));
        if (AltFaceName != null && AltFaceName != "")
        {
            writer.Write(System.Text.Encoding.Unicode.GetBytes(AltFaceName + '\0'));
        }
    }

    /// <summary>
    /// Marks a bit in EncodedData for each character block that the name's code units fall in. Bits
    /// are only ORed in, never cleared. Calls therefore add to bits already present, including any
    /// copied from font file data. Only bytes 0 through 15 are touched, so the trailing bytes keep
    /// their values.
    /// </summary>
    internal void SetFaceNameFlags(string name)
    {
        if (EncodedData == null)
        {
            // Creates the 24-byte buffer on first use, so a later Write emits a full block.
            EncodedData = new byte[24];
        }
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(name);
        // Walks the UTF-16 little-endian bytes in pairs. Each c is one 16-bit code unit rebuilt
        // from low byte i and high byte i + 1, so it never exceeds 0xFFFF. A character outside
        // that range arrives as two surrogate units.
        for (int i = 0; i < bytes.Length; i += 2)
        {
            int c = bytes[i + 1] << 8 | bytes[i];
            byte[] flags = EncodedData;
            // Each test ORs one bit. Bit number n of the buffer is byte n / 8 with mask 1 << (n %
            // 8). Several ranges can map to the same bit. Example: "Arial" sets only flags[0] |=
            // 0x01. A Greek capital omega, 0x03A9, also sets 0x80, giving flags[0] = 0x81.
            if (c >= 0x0000 && c <= 0x007F) flags[0] |= 0x01;
            if (c >= 0x0080 && c <= 0x00FF) flags[0] |= 0x02;
            if (c >= 0x0100 && c <= 0x017F) flags[0] |= 0x04;
            if (c >= 0x0180 && c <= 0x024F) flags[0] |= 0x08;
            if (c >= 0x0250 && c <= 0x02AF) flags[0] |= 0x10;
            if (c >= 0x1D00 && c <= 0x1D7F) flags[0] |= 0x10;
            if (c >= 0x1D80 && c <= 0x1DBF) flags[0] |= 0x10;
            if (c >= 0x02B0 && c <= 0x02FF) flags[0] |= 0x20;
            if (c >= 0xA700 && c <= 0xA71F) flags[0] |= 0x20;
            if (c >= 0x0300 && c <= 0x036F) flags[0] |= 0x40;
            if (c >= 0x1DC0 && c <= 0x1DFF) flags[0] |= 0x40;
            if (c >= 0x0370 && c <= 0x03FF) flags[0] |= 0x80;
            if (c >= 0x2C80 && c <= 0x2CFF) flags[1] |= 0x01;
            if (c >= 0x0400 && c <= 0x04FF) flags[1] |= 0x02;
            if (c >= 0x0500 && c <= 0x052F) flags[1] |= 0x02;
            if (c >= 0x2DE0 && c <= 0x2DFF) flags[1] |= 0x02;
            if (c >= 0xA640 && c <= 0xA69F) flags[1] |= 0x02;
            if (c >= 0x0530 && c <= 0x058F) flags[1] |= 0x04;
            if (c >= 0x0590 && c <= 0x05FF) flags[1] |= 0x08;
            if (c >= 0xA500 && c <= 0xA63F) flags[1] |= 0x10;
            if (c >= 0x0600 && c <= 0x06FF) flags[1] |= 0x20;
            if (c >= 0x0750 && c <= 0x077F) flags[1] |= 0x20;
            if (c >= 0x07C0 && c <= 0x07FF) flags[1] |= 0x40;
            if (c >= 0x0900 && c <= 0x097F) flags[1] |= 0x80;
            if (c >= 0x0980 && c <= 0x09FF) flags[2] |= 0x01;
            if (c >= 0x0A00 && c <= 0x0A7F) flags[2] |= 0x02;
            if (c >= 0x0A80 && c <= 0x0AFF) flags[2] |= 0x04;
            if (c >= 0x0B00 && c <= 0x0B7F) flags[2] |= 0x08;
            if (c >= 0x0B80 && c <= 0x0BFF) flags[2] |= 0x10;
            if (c >= 0x0C00 && c <= 0x0C7F) flags[2] |= 0x20;
            if (c >= 0x0C80 && c <= 0x0CFF) flags[2] |= 0x40;
            if (c >= 0x0D00 && c <= 0x0D7F) flags[2] |= 0x80;
            if (c >= 0x0E00 && c <= 0x0E7F) flags[3] |= 0x01;
            if (c >= 0x0E80 && c <= 0x0EFF) flags[3] |= 0x02;
            if (c >= 0x10A0 && c <= 0x10FF) flags[3] |= 0x04;
            if (c >= 0x2D00 && c <= 0x2D2F) flags[3] |= 0x04;
            if (c >= 0x1B00 && c <= 0x1B7F) flags[3] |= 0x08;
            if (c >= 0x1100 && c <= 0x11FF) flags[3] |= 0x10;
            if (c >= 0x1E00 && c <= 0x1EFF) flags[3] |= 0x20;
            if (c >= 0x2C60 && c <= 0x2C7F) flags[3] |= 0x20;
            if (c >= 0xA720 && c <= 0xA7FF) flags[3] |= 0x20;
            if (c >= 0x1F00 && c <= 0x1FFF) flags[3] |= 0x40;
            if (c >= 0x2000 && c <= 0x206F) flags[3] |= 0x80;
            if (c >= 0x2E00 && c <= 0x2E7F) flags[3] |= 0x80;
            if (c >= 0x2070 && c <= 0x209F) flags[4] |= 0x01;
            if (c >= 0x20A0 && c <= 0x20CF) flags[4] |= 0x02;
            if (c >= 0x20D0 && c <= 0x20FF) flags[4] |= 0x04;
            if (c >= 0x2100 && c <= 0x214F) flags[4] |= 0x08;
            if (c >= 0x2150 && c <= 0x218F) flags[4] |= 0x10;
            if (c >= 0x2190 && c <= 0x21FF) flags[4] |= 0x20;
            if (c >= 0x27F0 && c <= 0x27FF) flags[4] |= 0x20;
            if (c >= 0x2900 && c <= 0x297F) flags[4] |= 0x20;
            if (c >= 0x2B00 && c <= 0x2BFF) flags[4] |= 0x20;
            if (c >= 0x2200 && c <= 0x22FF) flags[4] |= 0x40;
            if (c >= 0x27C0 && c <= 0x27EF) flags[4] |= 0x40;
            if (c >= 0x2980 && c <= 0x29FF) flags[4] |= 0x40;
            if (c >= 0x2A00 && c <= 0x2AFF) flags[4] |= 0x40;
            if (c >= 0x2300 && c <= 0x23FF) flags[4] |= 0x80;
            if (c >= 0x2400 && c <= 0x243F) flags[5] |= 0x01;
            if (c >= 0x2440 && c <= 0x245F) flags[5] |= 0x02;
            if (c >= 0x2460 && c <= 0x24FF) flags[5] |= 0x04;
            if (c >= 0x2500 && c <= 0x257F) flags[5] |= 0x08;
            if (c >= 0x2580 && c <= 0x259F) flags[5] |= 0x10;
            if (c >= 0x25A0 && c <= 0x25FF) flags[5] |= 0x20;
            if (c >= 0x2600 && c <= 0x26FF) flags[5] |= 0x40;
            if (c >= 0x2700 && c <= 0x27BF) flags[5] |= 0x80;
            if (c >= 0x3000 && c <= 0x303F) flags[6] |= 0x01;
            if (c >= 0x3040 && c <= 0x309F) flags[6] |= 0x02;
            if (c >= 0x30A0 && c <= 0x30FF) flags[6] |= 0x04;
            if (c >= 0x31F0 && c <= 0x31FF) flags[6] |= 0x04;
            if (c >= 0x3100 && c <= 0x312F) flags[6] |= 0x08;
            if (c >= 0x31A0 && c <= 0x31BF) flags[6] |= 0x08;
            if (c >= 0x3130 && c <= 0x318F) flags[6] |= 0x10;
            if (c >= 0xA840 && c <= 0xA87F) flags[6] |= 0x20;
            if (c >= 0x3200 && c <= 0x32FF) flags[6] |= 0x40;
            if (c >= 0x3300 && c <= 0x33FF) flags[6] |= 0x80;
            if (c >= 0xAC00 && c <= 0xD7AF) flags[7] |= 0x01;
            // Any surrogate unit lands here, so every character beyond 0xFFFF in the name sets
            // flags[7] 0x02.
            if (c >= 0xD800 && c <= 0xDFFF) flags[7] |= 0x02;
            if (c >= 0x10900 && c <= 0x1091F) flags[7] |= 0x04;
            if (c >= 0x2E80 && c <= 0x2EFF) flags[7] |= 0x08;
            if (c >= 0x2F00 && c <= 0x2FDF) flags[7] |= 0x08;
            if (c >= 0x2FF0 && c <= 0x2FFF) flags[7] |= 0x08;
            if (c >= 0x3190 && c <= 0x319F) flags[7] |= 0x08;
            if (c >= 0x3400 && c <= 0x4DBF) flags[7] |= 0x08;
            if (c >= 0x4E00 && c <= 0x9FFF) flags[7] |= 0x08;
            if (c >= 0x20000 && c <= 0x2A6DF) flags[7] |= 0x08;
            if (c >= 0xE000 && c <= 0xF8FF) flags[7] |= 0x10;
            if (c >= 0x31C0 && c <= 0x31EF) flags[7] |= 0x20;
            if (c >= 0xF900 && c <= 0xFAFF) flags[7] |= 0x20;
            if (c >= 0x2F800 && c <= 0x2FA1F) flags[7] |= 0x20;
            if (c >= 0xFB00 && c <= 0xFB4F) flags[7] |= 0x40;
            if (c >= 0xFB50 && c <= 0xFDFF) flags[7] |= 0x40;
            // From here on, the tests fill bytes 8 through 15 in the same bit order as bytes 0
            // through 7.
            if (c >= 0xFE20 && c <= 0xFE2F) flags[8] |= 0x01;
            if (c >= 0xFE10 && c <= 0xFE1F) flags[8] |= 0x02;
            if (c >= 0xFE30 && c <= 0xFE4F) flags[8] |= 0x02;
            if (c >= 0xFE50 && c <= 0xFE6F) flags[8] |= 0x04;
            if (c >= 0xFE70 && c <= 0xFEFF) flags[8] |= 0x08;
            if (c >= 0xFF00 && c <= 0xFFEF) flags[8] |= 0x10;
            if (c >= 0xFFF0 && c <= 0xFFFF) flags[8] |= 0x20;
            if (c >= 0x0F00 && c <= 0x0FFF) flags[8] |= 0x40;
            if (c >= 0x0700 && c <= 0x074F) flags[8] |= 0x80;
            if (c >= 0x0780 && c <= 0x07BF) flags[9] |= 0x01;
            if (c >= 0x0D80 && c <= 0x0DFF) flags[9] |= 0x02;
            if (c >= 0x1000 && c <= 0x109F) flags[9] |= 0x04;
            if (c >= 0x1200 && c <= 0x137F) flags[9] |= 0x08;
            if (c >= 0x1380 && c <= 0x139F) flags[9] |= 0x08;
            if (c >= 0x2D80 && c <= 0x2DDF) flags[9] |= 0x08;
            if (c >= 0x13A0 && c <= 0x13FF) flags[9] |= 0x10;
            if (c >= 0x1400 && c <= 0x167F) flags[9] |= 0x20;
            if (c >= 0x1680 && c <= 0x169F) flags[9] |= 0x40;
            if (c >= 0x16A0 && c <= 0x16FF) flags[9] |= 0x80;
            if (c >= 0x1780 && c <= 0x17FF) flags[10] |= 0x01;
            if (c >= 0x19E0 && c <= 0x19FF) flags[10] |= 0x01;
            if (c >= 0x1800 && c <= 0x18AF) flags[10] |= 0x02;
            if (c >= 0x2800 && c <= 0x28FF) flags[10] |= 0x04;
            if (c >= 0xA000 && c <= 0xA48F) flags[10] |= 0x08;
            if (c >= 0xA490 && c <= 0xA4CF) flags[10] |= 0x08;
            if (c >= 0x1700 && c <= 0x171F) flags[10] |= 0x10;
            if (c >= 0x1720 && c <= 0x173F) flags[10] |= 0x10;
            if (c >= 0x1740 && c <= 0x175F) flags[10] |= 0x10;
            if (c >= 0x1760 && c <= 0x177F) flags[10] |= 0x10;
            if (c >= 0x10300 && c <= 0x1032F) flags[10] |= 0x20;
            if (c >= 0x10330 && c <= 0x1034F) flags[10] |= 0x40;
            if (c >= 0x10400 && c <= 0x1044F) flags[10] |= 0x80;
            if (c >= 0x1D000 && c <= 0x1D0FF) flags[11] |= 0x01;
            if (c >= 0x1D100 && c <= 0x1D1FF) flags[11] |= 0x01;
            if (c >= 0x1D200 && c <= 0x1D24F) flags[11] |= 0x01;
            if (c >= 0x1D400 && c <= 0x1D7FF) flags[11] |= 0x02;
            if (c >= 0xFF000 && c <= 0xFFFFD) flags[11] |= 0x04;
            if (c >= 0x100000 && c <= 0x10FFFD) flags[11] |= 0x04;
            if (c >= 0xFE00 && c <= 0xFE0F) flags[11] |= 0x08;
            if (c >= 0xE0100 && c <= 0xE01EF) flags[11] |= 0x08;
            if (c >= 0xE0000 && c <= 0xE007F) flags[11] |= 0x10;
            if (c >= 0x1900 && c <= 0x194F) flags[11] |= 0x20;
            if (c >= 0x1950 && c <= 0x197F) flags[11] |= 0x40;
            if (c >= 0x1980 && c <= 0x19DF) flags[11] |= 0x80;
            if (c >= 0x1A00 && c <= 0x1A1F) flags[12] |= 0x01;
            if (c >= 0x2C00 && c <= 0x2C5F) flags[12] |= 0x02;
            if (c >= 0x2D30 && c <= 0x2D7F) flags[12] |= 0x04;
            if (c >= 0x4DC0 && c <= 0x4DFF) flags[12] |= 0x08;
            if (c >= 0xA800 && c <= 0xA82F) flags[12] |= 0x10;
            if (c >= 0x10000 && c <= 0x1007F) flags[12] |= 0x20;
            if (c >= 0x10080 && c <= 0x100FF) flags[12] |= 0x20;
            if (c >= 0x10100 && c <= 0x1013F) flags[12] |= 0x20;
            if (c >= 0x10140 && c <= 0x1018F) flags[12] |= 0x40;
            if (c >= 0x10380 && c <= 0x1039F) flags[12] |= 0x80;
            if (c >= 0x103A0 && c <= 0x103DF) flags[13] |= 0x01;
            if (c >= 0x10450 && c <= 0x1047F) flags[13] |= 0x02;
            if (c >= 0x10480 && c <= 0x104AF) flags[13] |= 0x04;
            if (c >= 0x10800 && c <= 0x1083F) flags[13] |= 0x08;
            if (c >= 0x10A00 && c <= 0x10A5F) flags[13] |= 0x10;
            if (c >= 0x1D300 && c <= 0x1D35F) flags[13] |= 0x20;
            if (c >= 0x12000 && c <= 0x123FF) flags[13] |= 0x40;
            if (c >= 0x12400 && c <= 0x1247F) flags[13] |= 0x40;
            if (c >= 0x1D360 && c <= 0x1D37F) flags[13] |= 0x80;
            if (c >= 0x1B80 && c <= 0x1BBF) flags[14] |= 0x01;
            if (c >= 0x1C00 && c <= 0x1C4F) flags[14] |= 0x02;
            if (c >= 0x1C50 && c <= 0x1C7F) flags[14] |= 0x04;
            if (c >= 0xA880 && c <= 0xA8DF) flags[14] |= 0x08;
            if (c >= 0xA900 && c <= 0xA92F) flags[14] |= 0x10;
            if (c >= 0xA930 && c <= 0xA95F) flags[14] |= 0x20;
            if (c >= 0xAA00 && c <= 0xAA5F) flags[14] |= 0x40;
            if (c >= 0x10190 && c <= 0x101CF) flags[14] |= 0x80;
            if (c >= 0x101D0 && c <= 0x101FF) flags[15] |= 0x01;
            if (c >= 0x10280 && c <= 0x1029F) flags[15] |= 0x02;
            if (c >= 0x102A0 && c <= 0x102DF) flags[15] |= 0x02;
            if (c >= 0x10920 && c <= 0x1093F) flags[15] |= 0x02;
            if (c >= 0x1F000 && c <= 0x1F02F) flags[15] |= 0x04;
            if (c >= 0x1F030 && c <= 0x1F09F) flags[15] |= 0x04;
        }
    }
}
