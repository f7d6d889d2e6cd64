#if LANVODEX_HTML_DOM_GROUP // IGlyphEncoder: out with the HTML DOM group (named by nothing the public front reaches)
internal interface IGlyphEncoder
{
    DomBuilder Encode(DomNode node, int index, IGlyphReader reader, bool flag);
    GlyphTransform Transform(DomNode node, int index, IGlyphReader reader, bool flag);
}
#endif
#if LANVODEX_015_TABLERECORD_STRUCT
// Out: the compiled TableRecord is the TrueType table-directory record class (024 TableRecord.cs); no compiled user means this struct.
internal struct TableRecord
{
    public TableHeader Header;
    public TableData Table;
    public TableLocation Location;
    public TableSource Source;
    public int Length;
    public long Offset;
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // ItemCallback: named by no compiled file, on types or members held nowhere
internal delegate void ItemCallback(IEvent evt);
#endif
#if LANVODEX_015_UNNAMED_COPIES // PairCallback: named by no compiled file, on types or members held nowhere
internal delegate void PairCallback(IEventSource source, IEvent evt);
#endif
#if LANVODEX_015_DUPLICATE_COPIES
// Out: ComparisonHandler's one user (PageRecord in protected.cs) holds protected.cs's copy.
internal delegate int ComparisonHandler(int first, int second, object state);
#endif
// Out: a copy of 024 V.cs's UShortPair (the cmap key 015 CharMapper reads as Low/High); this First/Second form is named by nothing.
#if LANVODEX_015_DUPLICATE_COPIES
internal struct UShortPair
{
    public ushort First;
    public ushort Second;
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // IElementHandle: named by no compiled file, on types or members held nowhere
internal interface IElementHandle
{
    bool IsActive { get; }
    IEventTarget Children { get; }
    LanvoDex.General.Paper.Dom.Events.EventPhaseType PhaseType { get; }
    IEventTarget Parent { get; }
    ulong Timestamp { get; }
    string Name { get; }
    void Apply(string type, bool bubbles, bool cancelable);
    void Reset();
}
#endif
internal interface IColorFilter
{
    ArgbColor Apply(ArgbColor color);
    IColorFilter Clone();
}
internal struct NativeBufferInfo
{
    public int Width;
    public int Height;
    public int Stride;
    public System.IntPtr Bits;
}
#if LANVODEX_015_UNNAMED_COPIES // PageLocation: named by no compiled file, on types or members held nowhere
internal struct PageLocation
{
    public int PageIndex;
    public int Offset;
    public RectangleValue Bounds;
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // IEntryResolver: named by no compiled file, on types or members held nowhere
internal interface IEntryResolver
{
    EntryInfo ResolveEntry(string name, string value);
    System.Collections.ArrayList ResolveEntries();
}
#endif
#if LANVODEX_015_DUPLICATE_COPIES // IGdiObject: a second declaration of 062 Interfaces.cs IGdiObject (ObjectType, Index as properties); no implementer has an Index and all declare ObjectType() as a method
internal interface IGdiObject
{
    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType ObjectType { get; }
    int Index { get; set; }
}
#endif
#if LANVODEX_015_DUPLICATE_COPIES
// Out: the same (ushort, short) pair stands compiled in 015 FenteRa.8.cs (Opcode/Displacement); no compiled user.
internal struct ShortPair
{
    public ushort Low;
    public short High;
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // BlitParameters: named by no compiled file, on types or members held nowhere
internal struct BlitParameters
{
    public BitmapSurface Target;
    public int DestX;
    public int DestY;
    public int DestWidth;
    public int DestHeight;
    public LanvoDex.Native.RASTER_CODE RasterOperation;
    public int SourceX;
    public int SourceY;
    public SourceBitmap Source;
    public int SourceWidth;
    public int SourceHeight;
    public int ColorUsage;
    public int BitsOffset;
    public int BitsSize;
    public uint TransparentColor;
    public int Flags;
    public int Mode;
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // IColorNode: named by no compiled file, on types or members held nowhere
internal interface IColorNode : INode
{
    System.Collections.ArrayList Children { get; set; }
    ArgbColor Apply(PixelContext context, IColorFilter filter);
    IColorNode Clone();
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // GlyphTable2 (entries GlyphRange), IByteSource (on IAttributedValue): named by no compiled file (the one namer of IByteSource, 024 LanvoDex.9.cs ByteWriteCallback, is named by none either); types held nowhere
internal struct GlyphTable2
{
    public ushort Version;
    public ushort Count;
    public ushort SearchRange;
    public GlyphRange[] Entries;
}
internal interface IByteSource : IAttributedValue
{
    byte Value { get; set; }
    IByteSource Copy();
}
#endif
internal delegate void StringCallback(string text);
#if LANVODEX_015_UNNAMED_COPIES // IEntryLoader: named by no compiled file, on types or members held nowhere
internal interface IEntryLoader
{
    FileEntry Load(IXpsObjectSource source);
}
#endif
internal delegate int CharWriter(ulong handle, char[] buffer);
internal struct IntPair
{
    public int First;
    public int Second;
}
#if LANVODEX_015_DUPLICATE_COPIES
// Out: ISourceProvider has no user; the compiled copy is 062 Interfaces.cs's.
internal interface ISourceProvider
{
    SourceImage Source();
}
#endif
// The owner of a Type 1 font program parse node (PatternNode.NotifyOwner: GetOwner().OnNotify(this); every implementer
// takes PatternNode.OnNotify(object)); no implementer held the byte-writer members this declared (Write(ByteChunk), a type
// held nowhere / Write(byte[]) / Flush) and no caller calls them.
internal interface IByteWriter
{
    void OnNotify(object content);
}
#if LANVODEX_015_UNNAMED_COPIES // ImageOperationSelector: named by no compiled file, on types or members held nowhere
internal delegate int ImageOperationSelector(ImageOperation operation);
#endif
#if LANVODEX_015_UNNAMED_COPIES // ImageOperationHandler: named by no compiled file, on types or members held nowhere
internal delegate void ImageOperationHandler(ImageOperation operation);
#endif
internal interface ITextStyle
{
    string Name { get; }
    float Size { get; }
    System.Collections.Generic.IList<TextRun> Runs { get; }
}
#if LANVODEX_HTML_DOM_GROUP // IGlyphReader: out with the HTML DOM group (named by nothing the public front reaches)
internal interface IGlyphReader
{
    short ReadGlyph(DomNode node);
}
#endif
internal struct TableTags
{
    public const string Cmap = "cmap";
    public const string Glyf = "glyf";
    public const string Head = "head";
    public const string Hhea = "hhea";
    public const string Hmtx = "hmtx";
    public const string Loca = "loca";
    public const string Maxp = "maxp";
    public const string Name = "name";
    public const string Post = "post";
    public const string Os2 = "OS/2";
    public const string Cff = "CFF ";
    public const string Cvt = "cvt ";
    public const string Fpgm = "fpgm";
    public const string Prep = "prep";
}
internal interface IPropertyConverter
{
    string ToText(object value);
    object FromNode(TokenReader reader);
    object FromText(string text);
    bool TryParse(TokenReader reader, out object value);
}
internal interface IResourceExporter
{
    string ExportImage(byte[] data, LanvoDex.General.Paper.Svg.SvgImageType imageType, string name);
    string ExportData(byte[] data, string name);
    string ExportName(byte[] data, string name);
}
// The session resources of the shape text layout as its one implementer 015 SessionAdapter and its readers (ItemSet, ContentSource) name them:
// the font cache, the document loader (images) and the run colour converter.
internal interface IResourceProvider
{
    ResourceCacheBase GetLoader();
    IDocumentLoader GetDocumentLoader();
    IConjalleTroair GetCache();
}
[System.CLSCompliant(false)]
internal struct NativeHandleInfo
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    public uint Kind;
    public System.IntPtr Value;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]
    public bool IsOwned;
}
internal struct Marker
{
    public int Code;
}
internal class EmbeddedFileSpecification : LanvoDex.General.PdfFileSpecificationBase
{
    private string fileName;
    public EmbeddedFileSpecification(string fileName) : base(fileName)
    {
        this.fileName = string.Empty;
    }
    public override string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            const int key = 9;
            if (value == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
            if (value.Length == 0) throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
            if (fileName != value)
            {
                fileName = value;
            }
        }
    }
    protected override void Initialize()
    {
        const int key = 5;
        base.Initialize();
        Dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)));
    }
    protected override void Save()
    {
        const int key = 11;
        Dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), new PdfString(FileName));
    }
}
internal class FilePathSpecification : LanvoDex.General.PdfFileSpecificationBase
{
    private string fileName;
    private LanvoDex.Actions.PdfFilePathType pathType;
    public FilePathSpecification(string fileName, LanvoDex.Actions.PdfFilePathType pathType) : base(fileName)
    {
        this.fileName = string.Empty;
        this.pathType = pathType;
        FileName = fileName;
    }
    public override string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            const int key = 19;
            if (value == null) throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
            if (value.Length == 0) throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));

            if (pathType == LanvoDex.Actions.PdfFilePathType.Absolute)
            {
                var parts = value.Split('\\');
                if (parts.Length > 1 && IsDriveName(parts[0]))
                {
                    fileName = value;
                    return;
                }
                fileName = System.IO.Path.GetFullPath(value);
                return;
            }
            else if (pathType == LanvoDex.Actions.PdfFilePathType.Relative) fileName = value;
        }
    }
    private bool IsDriveName(string drive)
    {
        const int key = 3;
        var allowed = LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
        allowed = string.Concat(allowed, allowed.ToLower(), LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
        foreach (var @char in drive)
        {
            if (!allowed.Contains(@char.ToString())) return false;
        }
        return true;
    }
    protected override void Save()
    {
        bool isRelative;
        const int key = 14;
        switch (pathType)
        {
            case LanvoDex.Actions.PdfFilePathType.Relative:
                isRelative = true;
                break;
            default:
                isRelative = false;
                break;
        }
        string str = FormatFileName(FileName, isRelative);
        Dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), new PdfString(str));
    }
}
#if LANVODEX_015_UNNAMED_COPIES // SaturationFilter: named by no compiled file, on types or members held nowhere
internal class SaturationFilter : AdjustmentFilterBase
{
    public override ArgbColor Apply(ArgbColor color)
    {
        var hslc = new HslColor(color);
        hslc.Saturation = hslc.Saturation * Amount.Value;
        var modifiedPixel = new ArgbColor(color.Alpha, hslc.Color);
        return modifiedPixel;
    }
    protected override AdjustmentFilterBase Clone()
    {
        return new SaturationFilter();
    }
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // HueRotateFilter: named by no compiled file, on types or members held nowhere
internal class HueRotateFilter : ColorFilterBase
{
    public AngleValue Angle { get; set; }
    public override ArgbColor Apply(ArgbColor color)
    {
        var hslc = new HslColor(color);
        hslc.Hue = Angle.Degrees / 360d;
        var modifiedPixel = new ArgbColor(color.Alpha, hslc.Color);
        return modifiedPixel;
    }
    public override IColorFilter Clone()
    {
        return new HueRotateFilter { Angle = Angle };
    }
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // GrayscaleFilter: named by no compiled file, on types or members held nowhere
internal class GrayscaleFilter : ColorFilterBase
{
    public override ArgbColor Apply(ArgbColor color)
    {
        var avg = 0.299 * color.Red + 0.587 * color.Green + 0.114 * color.Blue;
        return new ArgbColor(color.Alpha, (int)avg, (int)avg, (int)avg);
    }
    public override IColorFilter Clone()
    {
        return new GrayscaleFilter();
    }
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // OpacityFilter2: named by no compiled file, on types or members held nowhere
internal class OpacityFilter2 : AdjustmentFilterBase
{
    public override ArgbColor Apply(ArgbColor color)
    {
        var colorVal = AngleMath.Round(255d * Amount.Value);
        return new ArgbColor(color.Alpha + colorVal, color);
    }
    protected override AdjustmentFilterBase Clone()
    {
        return new OpacityFilter2();
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class SpeakPunctuationSerializer : PropertySerializerBase<LanvoDex.General.Paper.Css.Model.SpeakPunctuation>
{
    public override string ToText(LanvoDex.General.Paper.Css.Model.SpeakPunctuation value)
    {
        const int key = 11;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.SpeakPunctuation.None:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
            case LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
    }
    public override bool TryParse(TokenReader reader, out LanvoDex.General.Paper.Css.Model.SpeakPunctuation value)
    {
        if (reader.TokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            value = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.None;
            return true;
        }
        if (reader.TokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCode)
        {
            value = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code;
            return true;
        }
        value = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code;
        return false;
    }
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.SpeakPunctuation value)
    {
        const int key = 2;
        string word = text.ToLower();
        if (LanvoDex.Actions.PdfNamedAction.DecodeString("", key) == word)
        {
            value = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.Code;
            return true;
        }
        if (LanvoDex.Actions.PdfNamedAction.DecodeString("", key) == word)
        {
            value = LanvoDex.General.Paper.Css.Model.SpeakPunctuation.None;
            return true;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
    }
}
#endif
