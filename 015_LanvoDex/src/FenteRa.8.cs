using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using MediaMatrix = System.Windows.Media.Matrix;

#if LANVODEX_015_UNNAMED_COPIES // ISeekableSource: named by no compiled file, on types held nowhere
/// <summary>
/// Check CanSeek before calling Seek. The encryptor is passed in, so positioning can take account
/// of encrypted content.
/// </summary>
internal interface ISeekableSource
{
    #region 属性

    bool CanSeek { get; }

    bool CanRead { get; }

    #endregion

    #region 方法

    void Seek(PdfEncryptor encryptor, long offset);

    #endregion
}
#endif

/// <summary>
/// Collects bitmap header values in a fixed form. The masks are kept as single bytes, not as the
/// 32-bit masks of a DIB header.
/// </summary>
internal struct PixelHeaderInfo
{
    #region 字段

    public int Width;

    public int Height;

    public int XResolution;

    public int YResolution;

    public int ColorsUsed;

    public int ColorsImportant;

    public int Planes;

    public int BitCount;

    public int Compression;

    public int ImageSize;

    public int ProfileSize;

    public byte RedMask;

    public byte GreenMask;

    public byte BlueMask;

    public byte AlphaMask;

    public byte ReservedFlag;

    public byte Intent;

    public byte Reserved;

    public byte Gamma;

    public byte Flags;
    #endregion
}

internal interface IImageEncoder
{
    #region 方法

    string EncodeSvg(byte[] data, LanvoDex.General.Paper.Svg.SvgImageType imageType, string format);

    string EncodeToString(byte[] data, string format);

    string EncodeToFile(byte[] data, string path);
    #endregion
}

internal struct ColorRecord
{
    #region 字段

    public int Index;

#if LANVODEX_015_UNNAMED_COPIES // ColorRecord.Color: its type bzk is held nowhere and no built file reads the field
    public bzk Color;
#endif
    #endregion
}

/// <summary>
/// Uses 64-bit coordinates so that large offsets and extents do not overflow int.
/// </summary>
internal struct BoundingBox64
{
    #region 字段

    public long Left;

    public long Top;

    public long Right;

    public long Bottom;

    public long OffsetX;

    public long OffsetY;

    public long ExtentX;

    public long ExtentY;
    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // IDrawingSurface: named by no compiled file; on types or members held nowhere
internal interface IDrawingSurface : spr᪺, global::System.IDisposable
{
    #region 属性

    sprỹ Pen { get; }

    #endregion

    #region 方法

    void DrawPath(IMatrixTransform matrix, float x, float y);

    #endregion
}
#endif

internal interface IErrorLogger
{
    #region 方法

    void LogError(string message, Exception exception);

    void LogException(Exception exception);

    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // BolCallback: named by no compiled file, on types held nowhere
/// <summary>
/// Called with a Flag value; the handler returns nothing, so results must go through shared state.
/// </summary>
internal delegate void BolCallback(Flag flag);
#endif

#if LANVODEX_015_UNNAMED_COPIES // IPackageParts: named by no compiled file, on types held nowhere
internal interface IPackageParts
{
    #region 属性

    sprℨ Fonts { get; }

    aqc Graphics { get; }

    aqc Images { get; }

    sprᲯ Metadata { get; }
    #endregion
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // ICharacterFallback: named by no compiled file, on types held nowhere
internal interface ICharacterFallback
{
    #region 属性

    int MarkCount { get; }

    #endregion

    #region 方法

    char GetMappedChar();

    char GetReplacementChar();

    char GetErrorChar();

    int Compare(spr᷵ other);

    int Compare(Hashtable table);

    int HashValue { get; }

    int CompareRange(spr᷵ other);

    int CompareRange(Hashtable table);

    char GetSubstituteChar();

    char GetFontChar();

    int Category { get; }

    int CategoryCode { get; }

    string Message { set; }

    Hashtable Ranges { get; }

    IDictionary RangePairs { get; }

    char GetChar(int index);

    int Length { get; }

    #endregion
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // IRenderStep: named by no compiled file, on types held nowhere
internal interface IRenderStep
{
    #region 方法

    void Execute(BrushSource source, EvaluationContext context, global::System.Collections.ArrayList items);

    #endregion
}
#endif

// A header + MWT_DATA pair (015's copy of 062 Records.cs MwtEntry / 015 MwtRecord); renamed from GlyphEntry, a name held by 062 Records.cs's glyph entry.
#if LANVODEX_015_UNNAMED_COPIES // MwtHeaderEntry: named by no compiled file, on types held nowhere
internal struct MwtHeaderEntry
{
    #region 字段

    public byd Header;

    public LanvoDex.Native.MWT_DATA Data;
    #endregion
}
#endif

#if LANVODEX_015_TEXTANCHOR_COPY // the one built user (015 TextElement3) means 015 ITextAnchor.cs (AnchoringType/Index/Offset methods)
internal interface ITextAnchor
{
    #region 属性

    TextAnchoringType Anchoring { get; }

    int Alignment { get; }

    double Spacing { get; }
    #endregion
}
#endif

internal struct FixedBuffers
{
    #region Fields

    /// <summary>
    /// Marshals inline as exactly 2 uints; the array must be allocated with length 2 before
    /// marshaling, or the native layout will not match.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public uint[] Slots;

    /// <summary>
    /// Marshals inline as exactly 4 uints; a null or shorter array breaks marshaling of the whole
    /// struct.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public uint[] Marks;

    /// <summary>
    /// Fixed 64-byte inline block, so it must hold exactly 64 bytes when passed to native code.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public byte[] Header;

    /// <summary>
    /// Fixed 16-byte inline block; keep SizeConst unchanged, because later fields and the struct
    /// size depend on it.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] Padding;
    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // ProgressHandler: named by no compiled file, on types held nowhere
internal delegate void ProgressHandler(CounterDelta delta, sprᶀ state);
#endif

/// <summary>
/// Start and End are 64-bit positions; this struct does not say whether End is inclusive.
/// </summary>
internal struct Range64
{
    #region 字段

    public long Start;

    public long End;

    #endregion
}

/// <summary>
/// COM IOleClientSite. With InterfaceIsIUnknown the vtable order is the declaration order, so these
/// methods must not be reordered, added to or removed.
/// </summary>
[ComImport, Guid("00000118-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IOleClientSite
{
    #region 方法

    /// <summary>
    /// Each method returns the raw HRESULT as int instead of throwing, so callers must check the
    /// value themselves.
    /// </summary>
    int SaveObject();
    int GetMoniker(uint assign, uint whichMoniker, Object moniker);
    int GetContainer(Object container);
    int ShowObject();
    int OnShowWindow(bool show);
    int RequestNewObjectLayout();

    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // BitmapInfo2: named by no compiled file, on types held nowhere
internal struct BitmapInfo2
{
    #region Fields

    public byi Header;

    public int Value1;

    public int Value2;

    public int Value3;

    public int Value4;

    public LanvoDex.Native.RASTER_CODE RasterCode;

    public int Value5;

    public int Value6;

    public byd Data;

    public int Reserved1;

    public int Reserved2;

    public int Reserved3;

    public int Reserved4;

    public int Reserved5;

    public uint Reserved6;

    public int ProfileData;

    public int ProfileOffset;

    public int Reserved7;

    public int Reserved8;

    public int Reserved9;

    public int Reserved10;

    public uint Reserved11;

    #endregion
}
#endif

internal struct Rgba8
{
    #region 字段

    public byte Red;

    public byte Green;

    public byte Blue;

    public byte Alpha;

    #endregion
}

/// <summary>
/// Both values are passed by ref, so the handler may rewrite either one in place.
/// </summary>
internal delegate void ShortPairHandler(ref short first, ref short second);

internal interface IMatrixFactory
{
    #region 方法

    BandPair Create(float value);
    #endregion
}

internal struct LocalizedText
{
    #region 字段

    internal string Key;

    internal string Value;

    internal double Weight;

    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // IVisitor: a closed visitor chain (024 IVisitor2.Visit(IVisitor), IVisitor.Accept(IElementVisitor2), IElementVisitor2 over CharacterRun/Section2/Document2/Paragraph, held nowhere) named by no built file, as 024 Annotation.2.cs is out; 024 IVisitor2.cs is out
internal interface IVisitor
{
    #region 方法

    void Accept(IElementVisitor2 visitor);
    #endregion
}
#endif

internal struct PointRecord
{
    #region Fields

    public PackedPoint Point;

    public int Flags;

    public float Scale;

    public float Angle;

    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // IFactory: named by no compiled file, on types held nowhere
internal interface IFactory
{
    #region 方法

    kj Create(string name);

    #endregion
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // IBufferSink: named by no compiled file, on types held nowhere
internal interface IBufferSink
{
    #region 方法

    void Append(cav item);
    void Append(byte[] data);
    void Flush();

    #endregion
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // IRecordFormatter: named by no compiled file, on types held nowhere
internal interface IRecordFormatter
{
    #region 方法

    aab Format(afp input);

    aab Format(afp input, sprᾫ section);

    aab Format(sprᬩ element, afo options);

    aab Format(sprᬩ element);

    aab Format(sprᬩ element, aab previous, bfh flags);

    aab Format(spr᫊ command);
    #endregion
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // OutputRecord: named by no compiled file, on types held nowhere
internal struct OutputRecord
{
    #region 字段

    public byi Header;

    public int Mode;

    public float ScaleX;

    public float ScaleY;

    public bzl Extra;

    #endregion
}
#endif

/// <summary>
/// Fields follow the order of an OpenType OS/2 table. Reading must follow the same order and
/// big-endian byte order, and the later fields exist only in newer table versions.
/// </summary>
internal struct FontTable2
{
    #region 字段

    public ushort Version;

    public short AverageCharWidth;

    public ushort WeightClass;

    public ushort WidthClass;

    public short TypeFlags;

    public short SubscriptXSize;

    public short SubscriptYSize;

    public short SubscriptXOffset;

    public short SubscriptYOffset;

    public short SuperscriptXSize;

    public short SuperscriptYSize;

    public short SuperscriptXOffset;

    public short SuperscriptYOffset;

    public short StrikeoutSize;

    public short StrikeoutPosition;

    public short FamilyClass;

    /// <summary>
    /// A byte array is not inline, so this struct cannot be blitted directly; the reader has to
    /// fill it.
    /// </summary>
    public byte[] Names;

    public uint Checksum;

    public uint UnicodeRange2;

    public uint UnicodeRange3;

    public uint UnicodeRange4;

    public byte[] VendorId;

    public ushort Selection;

    public ushort FirstCharIndex;

    public ushort LastCharIndex;

    public short TypoAscender;

    public short TypoDescender;

    public short TypoLineGap;

    public ushort WinAscent;

    public ushort WinDescent;

    public uint CodePageRange1;

    public uint CodePageRange2;

    public short XHeight;

    public short CapHeight;

    public ushort DefaultChar;

    public ushort BreakChar;

    public ushort MaxContext;

    #endregion
}

internal interface IRecordReader
{
    #region 方法

    ResourceBase CreateItem();

    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // IFontSource: named by no compiled file (its namers in 024 LanvoDex.9.cs are under #if); on types held nowhere (ky, fo)
internal interface IFontSource
{
    #region 属性

    ky[] Entries { get; }

    fo Info { get; }

    #endregion
}
#endif

/// <summary>
/// Field order and types follow the Windows BITMAPINFOHEADER layout. Size holds the header's own
/// byte count, 40 for this layout, and reordering fields breaks any blit or marshal of this struct.
/// </summary>
internal struct DibHeader
{
    #region 字段

    public int Size;

    public int Width;

    /// <summary>
    /// In this layout a positive Height means bottom-up rows and a negative one means top-down
    /// rows.
    /// </summary>
    public int Height;

    public short Planes;

    public short BitCount;

    public LanvoDex.Native.DIB_COMPRESSION Compression;

    /// <summary>
    /// May be zero for uncompressed bitmaps; in that case derive the size from the stride times the
    /// height.
    /// </summary>
    public uint ImageSize;

    public int XPelsPerMeter;

    public int YPelsPerMeter;

    public int ColorsUsed;

    public int ColorsImportant;

    #endregion
}

internal interface IWarningSink
{
    #region 方法

    void Warn(LanvoDex.General.Paper.Base.WarningTypeCore warningType, LanvoDex.General.Paper.Base.WarningSourceCore source, string message);

    void Warn(LanvoDex.General.Paper.Base.WarningTypeCore warningType, LanvoDex.General.Paper.Base.WarningSourceCore source, string message, object extra);
    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // IElementVisitor2: a closed visitor chain (024 IVisitor2.Visit(IVisitor), IVisitor.Accept(IElementVisitor2), IElementVisitor2 over CharacterRun/Section2/Document2/Paragraph, held nowhere) named by no built file, as 024 Annotation.2.cs is out; 024 IVisitor2.cs is out
internal interface IElementVisitor2
{
    #region 方法

    void Visit(CharacterRun run);

    void Visit(Block2 block);

    void Visit(ImageElement image);

    void Visit(Section2 section);

    void Visit(Document2 document);

    void Visit(Paragraph paragraph);

    void Visit(Bounds2 bounds);

    #endregion
}
#endif

internal struct NativeRecord
{
    #region 常量

    public int Reserved;

    public int Kind;

    public uint Flags;

    public int Density;

    public IntPtr Handle;

    public int ColorIndex;

    public int[] Items;

    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // ImageLoadedHandler: named by no compiled file, on types held nowhere
internal delegate void ImageLoadedHandler(object sender, FontChangeArgs e);
#endif

#if LANVODEX_015_UNNAMED_COPIES // BrushStyleRecord: named by no compiled file, on types held nowhere
/// <summary>
/// Style, color and hatch fields in the order of a GDI LOGBRUSH. Hatch matters only for hatched
/// styles.
/// </summary>
internal struct BrushStyleRecord
{
    #region 字段

    public LanvoDex.Native.BS_BRUSH_STYLE Style;

    public int Color;

    public uint Hatch;

    #endregion
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // PairHandler: named by no compiled file (its one user, protected.cs, is under #if), on types held nowhere
internal delegate void PairHandler(aaf sender, Flag flag);
#endif

#if LANVODEX_015_UNNAMED_COPIES // IStepper: named by no compiled file, on types held nowhere
/// <summary>
/// Call Reset before the first Advance. Current has meaning only while Advance returns true.
/// </summary>
internal interface IStepper
{
    #region 方法

    void Reset();
    bool Advance();
    bool IsDone();

    #endregion

    #region 属性

    oq Current { get; }

    #endregion
}
#endif

internal struct ByteQuad
{
    #region 字段

    public byte First;

    public byte Second;

    public byte Third;

    public byte Fourth;

    #endregion
}

#if LANVODEX_015_DUPLICATE_COPIES
// Out: the stack holder interface is compiled once, as 024 V.cs's IStackHolder (ObjectVisitor implements it).
internal interface IStackHolder
{
    #region 属性

    Stack Items { get; set; }

    #endregion
}
#endif

internal struct ShadingInfo
{
    #region 字段

    public ushort EdgeFlags;

    public ushort BackupFlag;

    public ushort ComponentCount;

    public ushort BitsPerComponent;

    public ushort Count;

    #endregion
}

internal interface INameSetter
{
    #region 方法

    void AppendHeading(string text);
    void AppendCaption(string text);

    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // IPathSet: named by no compiled file, on types held nowhere
internal interface IPathSet
{
    #region 成员

    PointF Origin { get; }

    float[] Widths { get; }

    sprⅆ GetSegment(int index);

    global::System.Drawing.Drawing2D.GraphicsPath GetPath(int index);

    RectangleF Bounds { get; }

    RectangleF TightBounds { get; }

    global::System.Drawing.Drawing2D.GraphicsPath Path { get; }

    PointF Start { get; }

    PointF Location { get; set; }

    void MoveTo(float x, float y, bool close);

    bool IsClosed(int index);

    sprℛ Transform { get; }

    float GetWidth(int index);

    global::System.Drawing.Drawing2D.GraphicsPath GetPath(int start, int end);

    int GetPointCount(int index);

    int Count { get; }

    int GetIndex(int first, int second);

    #endregion
}
#endif

internal interface IMatcher<T>
{
    #region 方法

    /// <summary>
    /// Returns true when the item satisfies this matcher's condition.
    /// </summary>
    bool Matches(T item);
    #endregion
}

#if LANVODEX_015_LAYOUTSPAN_COPY // built users (ParagraphLayout2, LineLayoutBuilder, LayoutSpanContainer) mean 015 ILayoutSpan.cs
internal interface ILayoutSpan
{
    #region 属性

    double Width { get; set; }

    BasicLayoutSpanType SpanType { get; }

    double X { get; set; }

    bfm GetShape();

    #endregion
}
#endif

internal struct UShortOctet
{
    #region 字段

    public ushort Width;

    public ushort Height;

    public ushort Depth;

    public ushort Mode;

    public ushort SampleSize;

    public ushort OffsetX;

    public ushort OffsetY;

    public ushort ColorCount;

    #endregion
}

internal interface IStreamHolder
{
    #region 属性

    MemoryStream Buffer { get; }

    global::System.Collections.ArrayList Items { get; }

    bool IsEnabled { get; }

    bool IsActive { set; }

    #endregion
}

internal struct ShortPair
{
    #region 字段

    public ushort Opcode;

    public short Displacement;
    #endregion
}

internal interface ITextTransform
{
    string Transform(string text);
}

#if LANVODEX_015_DUPLICATE_COPIES
// Out: ISourceProvider has no user; the compiled copy is 062 Interfaces.cs's.
internal interface ISourceProvider
{
    sprᥧ Source { get; }
}
#endif

/// <summary>
/// TryRead returns false instead of throwing when the reader does not hold a readable value.
/// </summary>
internal interface IObjectConverter
{
    string ToText(object value);
    object Read(TokenReader reader);
    object Parse(string text);
    bool TryRead(TokenReader reader, out object value);
}

#if LANVODEX_CSS_WORD_GROUP
internal interface IAbilityVisitor
{
    #region 方法

    void Apply(CssValue value);

    #endregion
}
#endif

internal interface IBytesProvider
{
    #region 属性

    byte[] Bytes { get; }

    #endregion
}

/// <summary>
/// COM IOleControlSite, an IUnknown-based vtable. Declaration order fixes each slot, so adding,
/// removing or reordering members breaks calls from COM.
/// </summary>
[ComImport, Guid("B196B288-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IComRequester
{
    #region 方法

    /// <summary>
    /// These methods return void, so a failing HRESULT from the native side is turned into an
    /// exception by interop rather than returned.
    /// </summary>
    void GetControlInfo();
    void OnMnemonic();
    /// <summary>
    /// The int is the dispatch id of the ambient property that changed.
    /// </summary>
    void OnAmbientPropertyChange(int dispatchId);
    void FreezeEvents();
    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // IRowWriter: named by no compiled file, on types held nowhere
internal interface IRowWriter
{
    #region 方法

    void SetEnabled(bool enabled);

    /// <summary>
    /// Copies count rows from source, starting at sourceIndex, into target, starting at
    /// targetIndex. Both ranges must lie within their arrays.
    /// </summary>
    void WriteRows(byte[][] source, int sourceIndex, byte[][] target, int targetIndex, int count);

    /// <summary>
    /// Begin and End bracket a run of WriteRows calls.
    /// </summary>
    void Begin();

    void End();
    #endregion
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // IMatrixTransform: named by no compiled file (its namers, 015 IDrawingSurface above and 024 V.cs, are under #if); on types held nowhere (spr᪺, spr᷾, zd)
internal interface IMatrixTransform : spr᪺
{
    #region 方法

    /// <summary>
    /// Elements follow the System.Drawing affine order: m11, m12, m21, m22, then the translation dx
    /// and dy.
    /// </summary>
    void SetElements(float m11, float m12, float m21, float m22, float dx, float dy);

    void MapRect(float x, float y, float width, float height);

    void BoundRect(float x, float y, float width, float height);

    void AppendRect(float x, float y, float width, float height);

    void Multiply(IMatrixTransform matrix);

    void Translate(float x, float y);

    void Scale(float x, float y);

    void TransformPoints(spr᷾ points);

    /// <summary>
    /// Returns a new transform instead of changing this one.
    /// </summary>
    IMatrixTransform Invert();

    float OffsetX { get; }

    float OffsetY { get; }

    LanvoDex.General.Render.ViewLayer.Entities.FillMode FillRule { get; set; }

    zd GetElements();

    bool TestPoint(float x, float y);

    bool IsIdentity();

    #endregion
}
#endif

/// <summary>
/// Field order follows a font header metrics block. Units are font design units, scaled by
/// UnitsPerEm; for example, an Ascent of 1638 at 2048 units per em is 0.8 em.
/// </summary>
internal struct MetricsRecord
{
    #region 字段

    public float Version;
    public short Ascent;
    public ushort Flags;
    public short Descent;
    public ushort UnitsPerEm;
    public short XMin;
    public short YMin;
    public short XMax;
    public short YMax;
    public short BaselineX;
    public short BaselineY;
    public short SlopeRise;
    public short SlopeRun;
    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // IResourceResolver: named by no compiled file, on types held nowhere
internal interface IResourceResolver
{
    sprᲯ Resolve(sprᣖ key);
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // IHandleProvider: named by no compiled file, on types held nowhere
internal interface IHandleProvider
{
    #region 方法

    VisitorBase GetVisitor();
    #endregion
}
#endif

internal interface IRunVisitor
{
    #region 方法

    void Apply(TransformMatrix2 matrix);
    #endregion
}

internal struct Box4
{
    #region 字段

    internal int OffsetX;

    internal int OffsetY;

    internal int Mode;

    internal int Color;

    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // IFontFamilyInfo: named by no compiled file, on types held nowhere
internal interface IFontFamilyInfo
{
    #region 属性

    string FamilyName { get; }

    IList<bho> Styles { get; }

    LanvoDex.General.Paper.Css.Model.FontStyle MissingStyle { get; }

    sprᤝ Source { get; }

    #endregion
}
#endif

internal struct UIntBuffer
{
    #region 字段

    public uint[] Values;

    #endregion
}

internal interface IRange
{
    #region 属性

    double Height { get; }

    double Width { get; }

    #endregion
}

#if LANVODEX_015_UNNAMED_COPIES // GlyphRenderer2: named by no compiled file, on types held nowhere
/// <summary>
/// The width is passed by ref, so a renderer can report the advance it used back to the caller.
/// </summary>
internal delegate LanvoDex.General.Render.Font.Type3FontGraphics GlyphRenderer2(sprỶ glyph, PdfDictionary2 resources, MediaMatrix matrix, LanvoDex.General.Render.Font.Type3FontGraphics graphics, ref float width);
#endif

#if LANVODEX_015_UNNAMED_COPIES // TypeThreeFontRecord: named by no compiled file, on types held nowhere
internal struct TypeThreeFontRecord
{
    #region 字段

    public int Length;

    public sprᶡ Name;

    public bzr Buffer;

    public sprᶡ Writer;

    public bzx Image;

    public bzx Mask;

    public sprᶡ Width;

    public bzt Mode;

    public sprᶡ Stride;

    public sprᶡ Font;

    public int Kind;

    public bzu Origin;

    #endregion
}
#endif
