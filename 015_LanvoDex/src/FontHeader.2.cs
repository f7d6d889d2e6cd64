/// <summary>
/// Parses a fixed-layout binary header. The constructor pulls every field from a DataReader in one
/// strict sequence, so the order of reads there is the stream layout, and reordering any read
/// shifts every later value. The first value read, TableCount, decides how much optional tail
/// follows. Three properties test stored words against private constants through
/// EndianConverter.yjb, and Style turns low bits of StyleFlags into a System.Drawing.FontStyle.
/// </summary>
internal class FontHeader {
    private const ushort CompressedFlag = 128;
    private const uint AdjustedFlag = 0x80000000;
    private const uint VersionMarker = 770703360;
    internal byte[] ScriptTag;
    internal ushort StyleFlags;
    internal ushort UnitsPerEm;
    internal byte[] Panose;
    internal short Highest;
    internal short Descent;
    internal short Base;
    internal short Cap;
    internal short Mid;
    internal short Lowest;
    internal uint Checksum;
    internal uint Version;
    internal uint Ascent;
    internal uint Magic;
    internal uint Created;
    internal uint Modified;
    internal ushort Group;
    internal ushort Rank;
    internal ushort Alpha;
    internal ushort Beta;
    internal ushort Zone;
    internal ushort Width;
    internal ushort Height;
    internal ushort Low;
    internal ushort High;
    internal ushort TableCount;
    internal short Ascender;
    internal short Shift;
    internal short Offset;
    internal short Slant;
    internal short Kerning;
    internal short Gap;
    internal short Leading;
    internal short Pitch;
    internal short Spacing;
    internal short Indent;
    internal short Margin;
    /// <summary>
    /// Reads in stream order, and the read method chosen for each field fixes its width: yjn feeds
    /// ushort fields, yjm feeds short fields, yjl feeds uint fields and yjo(n) returns an n-byte
    /// array.
    /// </summary>
    internal FontHeader(DataReader reader) {
        TableCount = reader.yjn();
        Ascender = reader.yjm();
        Width = reader.yjn();
        Height = reader.yjn();
        UnitsPerEm = reader.yjn();
        Kerning = reader.yjm();
        Leading = reader.yjm();
        Slant = reader.yjm();
        Gap = reader.yjm();
        Spacing = reader.yjm();
        Margin = reader.yjm();
        Pitch = reader.yjm();
        Indent = reader.yjm();
        Offset = reader.yjm();
        Shift = reader.yjm();
        Descent = reader.yjm();
        Panose = reader.yjo(10);
        Ascent = reader.yjl();
        Magic = reader.yjl();
        Created = reader.yjl();
        Modified = reader.yjl();
        ScriptTag = reader.yjo(4);
        StyleFlags = reader.yjn();
        Alpha = reader.yjn();
        Beta = reader.yjn();
        Base = reader.yjm();
        Cap = reader.yjm();
        Mid = reader.yjm();
        Low = reader.yjn();
        High = reader.yjn();
        // TableCount is unsigned, so this stops only at zero. With 1, the Checksum and Version
        // words are read as well, and with 2 or more the five trailing fields are read too. Fields
        // not reached keep their default of zero or null.
        if (TableCount <= 0) return;
        Checksum = reader.yjl();
        Version = reader.yjl();
        if (TableCount <= 1) return;
        Lowest = reader.yjm();
        Highest = reader.yjm();
        Rank = reader.yjn();
        Group = reader.yjn();
        Zone = reader.yjn();
    }
    internal bool HasVersionMarker { get { return EndianConverter.yjb(Magic, VersionMarker); } }
    internal bool IsCompressed { get { return EndianConverter.yjb(StyleFlags, CompressedFlag); } }
    internal bool IsAdjusted { get { return EndianConverter.yjb(Checksum, AdjustedFlag); } }
    internal System.Drawing.FontStyle Style {
        get {
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            // Each set bit adds one style, and a clear bit ORs in Regular, which is zero and
            // changes nothing; for example, StyleFlags 33 (bits 1 and 32) gives Italic | Bold.
            style |= (StyleFlags & 1) != 0 ? System.Drawing.FontStyle.Italic : System.Drawing.FontStyle.Regular;
            style |= (StyleFlags & 2) != 0 ? System.Drawing.FontStyle.Underline : System.Drawing.FontStyle.Regular;
            style |= (StyleFlags & 16) != 0 ? System.Drawing.FontStyle.Strikeout : System.Drawing.FontStyle.Regular;
            style |= (StyleFlags & 32) == 0 ? System.Drawing.FontStyle.Regular : System.Drawing.FontStyle.Bold;
            return style;
        }
    }
}
