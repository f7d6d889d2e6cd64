/// <summary>
/// Holds the entries of a CFF Top DICT. Most entries start at the CFF defaults: underline position
/// -100, thickness 50, charstring type 2 and CID count 8720. The offset, size and id entries start
/// at long.MinValue until something assigns them. FontMatrix has no initializer, while the static
/// DefaultFontMatrix is shared by all instances.
/// </summary>
internal class CffTopDict
{
    public bool IsCidFont;
    public uint Version;
    public uint Notice;
    public uint Copyright;
    public uint FullName;
    public uint FamilyName;
    public uint Weight;
    public bool IsFixedPitch;
    public long ItalicAngle;
    public int PaintType;
    public TransformMatrix FontMatrix;
    public static TransformMatrix DefaultFontMatrix;
    public long StrokeWidth;
    public long Charset;
    public long Encoding;
    public uint PostScript;
    public uint BaseFontName;
    public uint Registry;
    public uint Ordering;
    public uint Supplement;
    public long CidFontVersion;
    public long CidFontRevision;
    public long CidFontType;
    public uint FontName;
    public long UnderlinePosition = -100L;
    public long UnderlineThickness = 50L;
    public int CharstringType = 2;
    public long UniqueId = long.MinValue;
    public BoundingBox FontBBox = new BoundingBox(0.0, 0.0, 0.0, 0.0);
    public double[] Xuid = new double[0];
    /// <summary>
    /// long.MinValue is left here unless a value is assigned.
    /// </summary>
    public long CharStrings = long.MinValue;
    public long PrivateSize = long.MinValue;
    public long PrivateOffset = long.MinValue;
    public long SyntheticBase = long.MinValue;
    public long BaseFontBlend = long.MinValue;
    public long CidCount = 8720L;
    public long UidBase = long.MinValue;
    public long FdArray = long.MinValue;
    public long FdSelect = long.MinValue;
    static CffTopDict()
    {
        // Scales by 0.001 on both axes, so 1000 glyph units map to one text-space unit.
        double[] values = new double[6] { 0.001, 0.0, 0.0, 0.001, 0.0, 0.0 };
        DefaultFontMatrix = new TransformMatrix(values);
    }
}
