using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

#if LANVODEX_024_GLYPH_METRICS_INTERFACE
// Out: a glyph-metrics interface (inverse, label, segments, face, weight, ...) implemented and named by no compiled file.
internal interface IGlyphMetrics
{
    IGlyphMetrics Inverse { get; }

    string Label { get; }

    GlyphFilter[] Segments { get; }

    int Length { get; }

    IFontFace Face { get; }

    double Weight { get; }

    bool IsVisible { get; }

    Hashtable Attributes { get; }

    double Ascent { get; }

    double Descent { get; }

    FontEncoding Origin { get; }

    FontEncoding Size { get; }

    LanvoDex.General.Render.ViewLayer.Entities.FontFlags Flags { get; }

    double Width { get; }

    double Height { get; }

    spr8593 Bounds { get; }

    spr6695 CellAt(int index);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // IResourceLocator: named by no compiled file; on types held nowhere
internal interface IResourceLocator
{
    spr5639 Resolve(string path);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // ImageBlock: named by no compiled file; on types held nowhere
/// <summary>
/// Offset together with Payload lets several blocks point into one shared byte array instead of
/// each holding its own copy.
/// </summary>
internal struct ImageBlock
{
    public spr9766 Descriptor;

    public int Offset;

    public byte[] Payload;
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // IJpegBufferModeSink: named by no compiled file; on the JPEG copy's namespace, which is out
internal interface IJpegBufferModeSink
{
    void SetBufferMode(LanvoDex.General.Render.Decode.Jpeg.Classic.Internal.J_BUF_MODE mode);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // IElementCollection: named by no compiled file; on types held nowhere
internal interface IElementCollection : IEnumerable<spr3899>
{
    void Add(spr3899 item);

    spr3899 this[int index] { get; }

    spr180 this[ValueHelper key] { get; }
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // ICopyableDisposable: named by no compiled file; on types held nowhere
/// <summary>
/// Copy and Detach both return a new instance, and because the type is IDisposable the caller owns
/// and must dispose whatever is returned.
/// </summary>
internal interface ICopyableDisposable : spr10454, ICloneable, IDisposable
{
    bool IsEmpty { get; }

    bool IsClosed { get; }

    ICopyableDisposable Copy();

    ICopyableDisposable Detach();
}
#endif

internal interface IStackConsumer
{
    void Restore(Stack<object> stack);
}

/// <summary>
/// Receives a short code and two 64-bit values; the pair can hold values that would overflow 32
/// bits.
/// </summary>
internal delegate void PointCallback(short code, long first, long second);

// The cmap lookup key of 015 CharMapper.GetGlyph(LookupKey, char) (`key as UShortPair`, null test, Low/High = platform/encoding id):
// a class on the key base LookupKey (LookupKey.cs); its First/Second struct copies (015 _.cs, 062 Records.cs) are out.
internal class UShortPair : LookupKey
{
    public ushort Low;

    public ushort High;
}

// Renamed from IFontResolver: 015 protected.cs holds the compiled IFontResolver (ResolveFont(XmlElementReader)); this is the page-tree font sense.
#if LANVODEX_024_UNNAMED_DECLS // PageFontResolver: named by no compiled file; with INode/IFontSourceProvider/PageFontResolver a closed group (INode's one namer, 015 _.cs IColorNode, is under #if); on types held nowhere (PageTreeNode, BinaryStateReader, spr5235, spr10593)
internal interface PageFontResolver
{
    IFontFace Resolve(PageTreeNode node, BinaryStateReader reader);
}
#endif

#if LANVODEX_HTML_DOM_GROUP // IOperationHandler: out with the HTML DOM group (named by nothing the public front reaches)
internal interface IOperationHandler
{
    void Handle(LanvoDex.General.Paper.Dom.OperationType operation, string name, object value, ElementCursor start, ElementCursor end);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // GlyphBitmapInfo: named by no compiled file; on types held nowhere
/// <summary>
/// The extra fields after Color describe a clip box and an offset, and Key is kept with them so a
/// rendered glyph bitmap can be matched to its cache entry.
/// </summary>
internal struct GlyphBitmapInfo
{
    public RectConverter Source;

    public int X;

    public int Y;

    public int Width;

    public int Height;

    public LanvoDex.Native.RASTER_CODE RasterCode;

    public int Stride;

    public int BitsPerPixel;

    public spr10018 Metrics;

    public int DestX;

    public int DestY;

    public int DestWidth;

    public int DestHeight;

    public int Mode;

    public uint Color;

    public int ClipLeft;

    public int ClipTop;

    public int ClipRight;

    public int ClipBottom;

    public int OffsetX;

    public int OffsetY;

    public uint Key;
}
#endif

internal struct ElementHandle
{
    public int Index;

    public IntPtr Handle;
}

/// <summary>
/// Unsigned fields are not CLS-compliant, so the attribute marks this type as unusable from
/// languages that lack unsigned integers.
/// </summary>
[CLSCompliant(false)]
internal struct UIntPair
{
    public uint Low;

    public uint High;
}

#if LANVODEX_024_UNNAMED_DECLS // INamedElement: named by no compiled file; on types held nowhere
internal interface INamedElement : spr3846
{
    string Name { get; }
}
#endif

/// <summary>
/// The two 16-bit fields followed by a 32-bit length fill eight bytes with no padding, which keeps
/// it easy to read from a packed binary stream.
/// </summary>
internal struct PackedHeader
{
    public ushort Tag;

    public ushort Flags;

    public uint Length;
}

#if LANVODEX_024_UNNAMED_INTERFACES // IDocumentPage (Container: IMeasureCalculator, start/end colours, a FontObject region): named by no compiled file; it is the one namer of 024 IMeasureCalculator.cs, out
internal interface IDocumentPage
{
    IMeasureCalculator Container { get; }

    ArgbColor Start { get; }

    ArgbColor End { get; }

    FontObject Region { get; }
}
#endif

internal interface IStackHolder
{
    Stack UndoStack { get; }

    void SetUndoStack(Stack stack);
}

#if LANVODEX_024_UNNAMED_DECLS // MetafileRecord: named by no compiled file; on types held nowhere
internal struct MetafileRecord
{
    public spr10018 Type;

    public LanvoDex.Native.MWT_DATA Payload;
}
#endif

internal interface ICommandSink
{
    void Dispatch(Pen2 pen);
}

#if LANVODEX_024_UNNAMED_DECLS // IMatrixTransform: a glyph-measure interface under the name of the compiled matrix interface (015 FenteRa.8.cs), which every compiled caller means; no compiled file uses its members; on types held nowhere
internal interface IMatrixTransform
{
    bool IsActive { get; }

    GlyphHeader Owner { get; }

    PointMetrics Metrics { get; }

    uint Order { get; }

    double Scale { get; }

    void SetActiveLevel(double value);

    double Offset { get; }

    double Spacing { get; }

    void SetOwnerDistance(double value);

    double Rotation { get; }

    double Skew { get; }

    double Angle { get; }

    double Combine(GlyphFilter first, GlyphFilter second);

    double Measure(double value);

    double Translate(double value);

    double Stretch(double value);

    double Shear(double value);

    double Shift(double value);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // ReadBufferCallback: named by no compiled file; on types held nowhere
/// <summary>
/// The count is unsigned 64-bit, so callers must check it fits in the char buffer before copying,
/// because an array cannot be larger than int range.
/// </summary>
internal delegate int ReadBufferCallback(ElementArgs args, ulong count, char[] buffer);
#endif

/// <summary>
/// Both arguments are passed by reference so the callback can change the caller's variables in
/// place.
/// </summary>
internal delegate void SwapShortsCallback(ref short first, ref short second);

#if LANVODEX_024_UNNAMED_DECLS // IHostUiHandler: named by no compiled file; on types held nowhere
/// <summary>
/// Slots in this COM interface are bound by declaration order, not by name, so members must never
/// be reordered, inserted or removed or calls will land on the wrong vtable entry.
/// </summary>
[ComImport]
[Guid("bd3f23c0-d43e-11cf-893b-00aa00bdce1a")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IHostUiHandler
{
    [PreserveSig]
    int ShowContextMenu(uint id, ref spr6209 point, [MarshalAs(UnmanagedType.IUnknown)] object commandTarget, [MarshalAs(UnmanagedType.IDispatch)] object element);

    [PreserveSig]
    int GetHostInfo(ref LanvoDex.HtmlConverter.Natives.DOCHOSTUIINFO pInfo);

    [PreserveSig]
    int ShowUi(uint id, IntPtr activeObject, IntPtr commandTarget, IntPtr frame, IntPtr document);

    [PreserveSig]
    int HideUi();

    [PreserveSig]
    int UpdateUi();

    [PreserveSig]
    int EnableModeless(int enable);

    [PreserveSig]
    int GetFlags(int activate);

    [PreserveSig]
    int SetTheme(int activate);

    [PreserveSig]
    int ResizeBorder(ref spr2816 pImage, [MarshalAs(UnmanagedType.Interface)] IntPtr ppElement, int frameWindow);

    [PreserveSig]
    int TranslateAccelerator(ref LanvoDex.HtmlConverter.Natives.tagMSG pMsg, ref Guid group, uint commandId);

    [PreserveSig]
    int GetOptionKeyPath(ref string pbstrExtra, uint reserved);

    /// <summary>
    /// This member lacks PreserveSig, so a failing HRESULT surfaces as a managed exception and the
    /// out pointer is not meaningful in that case.
    /// </summary>
    void GetDropTarget(IntPtr dropTarget, out IntPtr ppDropTarget);

    [PreserveSig]
    int GetExternal(ref object ppDispatch);

    [PreserveSig]
    int TranslateUrl(uint translate, ref ushort KeyIn, IntPtr KeysOut);

    [PreserveSig]
    int FilterDataObject(System.Windows.Forms.IDataObject pDO, ref System.Windows.Forms.IDataObject ppDORet);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // GlyphBitmapRecord: named by no compiled file; on types held nowhere
/// <summary>
/// Carries the same leading fields in the same order as GlyphBitmapInfo, without its clip
/// rectangle, offset and key fields, so a change to the shared fields must be made in both structs.
/// </summary>
internal struct GlyphBitmapRecord
{
    public RectConverter Source;

    public int X;

    public int Y;

    public int Width;

    public int Height;

    public LanvoDex.Native.RASTER_CODE RasterCode;

    public int Stride;

    public int BitsPerPixel;

    public spr10018 Metrics;

    public int DestX;

    public int DestY;

    public int DestWidth;

    public int DestHeight;

    public int Mode;

    public uint Color;
}
#endif

internal struct SizeValue
{
    public int Value;
}

#if LANVODEX_CSS_WORD_GROUP
internal interface IRenderSink : IDrawingBase
{
    void Render(Block block);

    void Render(LineSegment2 segment);

    void Render(BoxMetrics box);

    void Complete();
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // IFontSourceProvider: named by no compiled file; with INode/IFontSourceProvider/PageFontResolver a closed group (INode's one namer, 015 _.cs IColorNode, is under #if); on types held nowhere (PageTreeNode, BinaryStateReader, spr5235, spr10593)
internal interface IFontSourceProvider
{
    PageFontResolver GetResolver(NamedObject name);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // IPathResolver: the COM URL-zone security manager under the name of the compiled path resolver (015 protected.cs), which the compiled callers mean; nothing compiled uses it
/// <summary>
/// Native callers reach these methods by vtable slot, so the declaration order here is part of the
/// binary contract and has to stay fixed.
/// </summary>
[ComImport]
[ComVisible(true)]
[Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IPathResolver
{
    [PreserveSig]
    [return: MarshalAs(UnmanagedType.I4)]
    int SetSite([In] IntPtr site);

    [PreserveSig]
    [return: MarshalAs(UnmanagedType.I4)]
    int GetSite(out IntPtr site);

    [PreserveSig]
    [return: MarshalAs(UnmanagedType.I4)]
    int MapUrlToZone([In][MarshalAs(UnmanagedType.LPWStr)] string pwcsName, out uint pIt, [In] uint dwFlags);

    /// <summary>
    /// The caller sizes the buffer behind securityId, and pcbData is passed by reference so the
    /// native side can report back how many bytes it wrote.
    /// </summary>
    [PreserveSig]
    [return: MarshalAs(UnmanagedType.I4)]
    int GetSecurityId([In][MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [Out] IntPtr securityId, [In][Out] ref uint pcbData, [In] ref uint reserved);

    [PreserveSig]
    [return: MarshalAs(UnmanagedType.I4)]
    int ProcessUrlAction([In][MarshalAs(UnmanagedType.LPWStr)] string pwcsName, uint action, IntPtr pstm, uint cbData, IntPtr context, uint contextSize, uint dwFlags, uint om);

    [PreserveSig]
    [return: MarshalAs(UnmanagedType.I4)]
    int QueryCustomPolicy([In][MarshalAs(UnmanagedType.LPWStr)] string pwcsName, ref Guid key, out IntPtr policy, out uint pcbData, IntPtr context, uint contextSize, uint om);

    [PreserveSig]
    [return: MarshalAs(UnmanagedType.I4)]
    int SetZoneMapping(uint zone, [In][MarshalAs(UnmanagedType.LPWStr)] string pattern, uint dwFlags);

    [PreserveSig]
    [return: MarshalAs(UnmanagedType.I4)]
    int GetZoneMappings([In] uint zone, out System.Runtime.InteropServices.ComTypes.IEnumString ppenum, [In] uint dwFlags);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // ViewportRecord: named by no compiled file; on types held nowhere
internal struct ViewportRecord
{
    public int Left;

    public int Top;

    public int Right;

    public int Bottom;

    public RectConverter Bounds;
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // StreamCallback: named by no compiled file; on types held nowhere
internal delegate int StreamCallback(ElementArgs args, spr7610 source);
#endif

// 024's naming of the font-face interface (Profile/Ascender/Descender/Cmap/Matrix/Bbox/GetOutline/Encodings/Units/MeasureText);
// the compiled faces (062 PageFontBase, OpenTypeFont, XGraphics' SubsetFont) implement 062 Interfaces.cs's IFontFace (Name/Ascent/
// Descent/Metrics/Encoding/Glyphs/GetGlyph/GlyphNames/Charset/Measure), the copy kept; both at once would declare the interface twice (CS0101).
#if LANVODEX_024_IFONTFACE_COPY
internal interface IFontFace
{
    NamedObject Profile { get; }

    string FamilyName { get; }

    LanvoDex.General.Paper.Font.Common.FontStyle Style { get; }

    string PostScriptName { get; }

    string FullName { get; }

    spr8904 Ascender { get; }

    spr8904 Descender { get; }

    spr251 Cmap { get; }

    IMatrixTransform Matrix { get; }

    spr9068 Bbox { get; }

    GlyphOutline GetOutline(GlyphFilter glyph);

    GlyphFilter[] Encodings();

    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType { get; }

    PageTreeNode Units { get; }

    double MeasureText(string text, double size);
}
#endif

internal interface INamedScalar
{
    string Name { get; }

    float Tag { get; }
}

#if LANVODEX_024_UNNAMED_DECLS // IOutlineSource: named by no compiled file; on types held nowhere
internal interface IOutlineSource
{
    spr5312 GetOutline();
}
#endif

/// <summary>
/// Several names share one value: ControlCode4 and ControlCode4Alt are both 4, and ControlCode0 and
/// ControlCode0Alt are both 0. A switch over these constants cannot use both names of a pair as
/// separate cases.
/// </summary>
internal static class ControlCodes
{
    /// <summary>
    /// This one is an int, while all the others are short, so comparing it with a short code widens
    /// the short rather than narrowing this value.
    /// </summary>
    internal const int ControlCode4 = 4;
    internal const short ControlCode1 = 1;
    internal const short ControlCode2 = 2;
    internal const short ControlCode3 = 3;
    internal const short ControlCode4Alt = 4;
    internal const short ControlCode5 = 5;
    internal const short ControlCode6 = 6;
    internal const short ControlCode7 = 7;
    internal const short ControlCode8 = 8;
    internal const short ControlCode9 = 9;
    internal const short ControlCode10 = 10;
    internal const short ControlCode15 = 15;
    internal const short ControlCode16 = 16;
    internal const short ControlCode17 = 17;
    internal const short ControlCode18 = 18;
    internal const short ControlCode19 = 19;
    internal const short ControlCode20 = 20;
    internal const short ControlCode22 = 22;
    internal const short ControlCode23 = 23;
    internal const short ControlCode24 = 24;
    internal const short ControlCode25 = 25;
    internal const short ControlCode26 = 26;
    internal const short ControlCode31 = 31;
    internal const short ControlCode32 = 32;
    internal const short ControlCode33 = 33;
    internal const short ControlCode34 = 34;
    internal const short ControlCode35 = 35;
    internal const short ControlCode36 = 36;
    internal const short ControlCode37 = 37;
    internal const short ControlCode39 = 39;
    internal const short ControlCode40 = 40;
    internal const short ControlCode41 = 41;
    internal const short ControlCode44 = 44;
    internal const short ControlCode46 = 46;
    internal const short ControlCode49 = 49;
    /// <summary>
    /// These five are public while the rest are internal; because the class itself is internal, the
    /// wider modifier does not reach outside the assembly.
    /// </summary>
    public const short ControlCode0 = 0;
    public const short ControlCode0Alt = 0;
    public const short ControlCode65 = 65;
    public const short ControlCode66 = 66;
    public const short ControlCode127 = 127;
}

internal struct NameValueEntry
{
    internal string Name;

    internal string Value;

    internal double Scale;
}

#if LANVODEX_CSS_WORD_GROUP
/// <summary>
/// Being IDisposable, a sink must be disposed once drawing is finished so whatever it holds open is
/// released.
/// </summary>
internal interface IGraphicsSink : spr10454, IDisposable
{
    bool IsOpen { get; }

    int PageCount { get; }

    int CurrentPage { get; }

    void BeginDocument();

    void EndDocument();

    void WriteFile(string fileName, spr9821 options);

    void WriteStream(Stream stream, spr9821 options);

    ITextState TextState { get; }

    BlendModeTarget Page { get; }

    DrawTarget Writer { get; }

    LanvoDex.General.Render.ViewLayer.LayerType Layer { get; }

    PdfGraphicsContext Options { get; }

    void Reset();

    void Rewind();

    void Commit();

    void Rollback();

    void Suspend();

    void Resume();

    void Clip();

    void Fill();

    void Stroke();

    void Shade();

    void TranslateGraphics();

    void RotateGraphics();

    void ScaleGraphics();

    void SkewGraphics();

    void Save();

    void Restore();

    /// <summary>
    /// The six floats follow the usual 2x3 affine order: m11 m12 m21 m22 then dx dy. For example,
    /// 1,0,0,1,10,20 only moves by ten across and twenty down.
    /// </summary>
    void SetMatrix(float m11, float m12, float m21, float m22, float dx, float dy);

    void BeginGroup();

    void EndGroup();

    void DrawPath(Pattern2 pattern);

    void DrawText(Pattern2 pattern);

    void DrawImage(Pattern2 pattern);

    void ClearState();

    void ApplyTransform(float m11, float m12, float m21, float m22, float dx, float dy);

    void MoveCursor(float x, float y);

    void AddRectangle(float x, float y, float width, float height);

    void LineTo(float x, float y);

    void SetBrush(ImageResource brush);

    void SetPen(ColorSpaceState pen);

    System.Drawing.TextureBrush Texture { get; }

    void SetTexture(System.Drawing.TextureBrush texture);
}
#endif

internal struct TileCoordinate
{
    public int X;

    public int Y;

    public int Level;
}

internal struct PixelStateRecord
{
    public int Width;

    public int Height;

    public int Stride;

    public int Offset;

    public int X;

    public int Y;

    public int Leading;

    public int Advance;

    public int Indent;

    public int Spacing;

    public int Mode;

    public byte Red;

    public byte Green;

    public byte Blue;

    public byte Alpha;

    public byte Cyan;

    public byte Magenta;

    public byte Yellow;

    public byte Black;

    public byte Reserved;
}

#if LANVODEX_024_UNNAMED_DECLS // INode: named by no compiled file; with INode/IFontSourceProvider/PageFontResolver a closed group (INode's one namer, 015 _.cs IColorNode, is under #if); on types held nowhere (PageTreeNode, BinaryStateReader, spr5235, spr10593)
internal interface INode
{
    spr5235 Descriptor { get; set; }

    IFontSourceProvider Resolver { get; }

    spr10593 Context { get; }
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // ItemPredicate: named by no compiled file; on a type held nowhere (spr1995)
internal delegate int ItemPredicate(spr1995 item);
#endif

#if LANVODEX_024_UNNAMED_DECLS // IContentConverter: named by no compiled file; on types held nowhere
internal interface IContentConverter
{
    spr3011 Convert(IDrawingBase drawing);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // ItemHandler: named by no compiled file (015 ListenerList/IItemListener, its namers, are not built); on types held nowhere
internal delegate void ItemHandler(spr1995 item, belsarel339 state);
#endif

#if LANVODEX_024_DUPLICATE_COPIES // BitmapHeader: the bitmap info header a third time (no Planes, a Reserved in its place); 015 protected.cs holds the built copy in the BITMAPINFOHEADER field order
/// <summary>
/// The field order and widths follow a bitmap info header, so any block copied or marshalled into
/// this struct depends on them staying in this sequence.
/// </summary>
internal struct BitmapHeader
{
    /// <summary>
    /// Holds the byte size of the header itself, which the reader uses to tell which header layout
    /// follows.
    /// </summary>
    public int HeaderSize;

    public int width;

    public int height;

    public short BitCount;

    public short Reserved;

    public LanvoDex.Native.DIB_COMPRESSION Compression;

    /// <summary>
    /// Stored unsigned because it is a byte count; zero is commonly allowed here for uncompressed
    /// data, where the size can be worked out from width, height and bit count.
    /// </summary>
    public uint SizeImage;

    public int XPixelsPerMeter;

    public int YPixelsPerMeter;

    public int ColorsUsed;

    public int ColorsImportant;
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // IDistanceCalculator: named by no compiled file; on types held nowhere
internal interface IDistanceCalculator
{
    double Distance(spr8333 first, spr8333 second);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // BufferWriteCallback: named by no compiled file; on types held nowhere
/// <summary>
/// The buffer and the count are passed separately, so only the first count bytes are meant to be
/// written, not necessarily the whole array.
/// </summary>
internal delegate void BufferWriteCallback(ElementArgs args, byte[] buffer, ulong count);
#endif

#if LANVODEX_024_UNNAMED_DECLS // ICollectionVisitor: named by no compiled file; on types held nowhere
internal interface ICollectionVisitor
{
    void Visit(BrushPaint paint, spr4180 context, ArrayList items);
}
#endif

internal struct OffsetHolder
{
    public int Value;
}

#if LANVODEX_024_UNNAMED_DECLS // IDataObjectAdapter: named by no compiled file; on types held nowhere
/// <summary>
/// Methods here have no PreserveSig, so any failing HRESULT from the native object is raised as an
/// exception; callers must be ready for that on every call, including Close and Update.
/// </summary>
[ComImport]
[Guid("00000112-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IDataObjectAdapter
{
    void Attach(spr2651 site);

    void Unadvise(spr2651 site);

    void SetNames(object containerApp, object containerObject);

    void Close(uint saveOption);

    void SetMoniker(uint whichMoniker, object moniker);

    void GetMoniker(uint assign, uint whichMoniker, object moniker);

    void InitFromData(System.Windows.Forms.IDataObject dataObject, bool creation, uint reserved);

    void GetClipboardData(uint reserved, System.Windows.Forms.IDataObject dataObject);

    void DoVerb(uint verb, uint message, object activeSite, uint index, uint parent, uint rect);

    void EnumVerbs(object verbs);

    void Update();

    void Flush();

    void Open(uint value);

    void GetUserType(uint formOfType, uint userType);

    void Lock(uint first, uint second);

    void Unlock(uint first, uint second);

    void Advise(object sink, uint connection);

    void Trim(uint value);

    void Bind(object target);

    void GetMiscStatus(uint aspect, uint status);

    void Withdraw(object target);
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // TableBlock: named by no compiled file; on types held nowhere
/// <summary>
/// nfonts is stored apart from the fonts array, so the two can disagree; readers should bound their
/// loops by the array length as well.
/// </summary>
internal struct TableBlock
{
    public RectConverter bounds;

    public uint nfonts;

    public PointConverter[] fonts;
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // IContentProvider: named by no compiled file; on types held nowhere
internal interface IContentProvider
{
    spr3846[] Items { get; }

    spr6985 Source { get; }
}
#endif

/// <summary>
/// The values are vector-graphics attribute and element names matched by exact string, so their
/// case and hyphenation must be kept exactly as written.
/// </summary>
internal static class AttributeNames
{
    public const string AscentName = "ascent";

    public const string AscentHeightName = "ascent-height";

    public const string AlphabeticName = "alphabetic";

    public const string BboxName = "bbox";

    public const string ClipPathName = "clip-path";

    public const string ClipPathUnitsName = "clipPathUnits";

    public const string PathDataName = "d";

    public const string FontFamilyName = "font-family";

    public const string FontSizeName = "font-size";

    public const string ResultName = "result";

    public const string RotateName = "rotate";

    public const string PreserveAspectRatioName = "preserveAspectRatio";

    /// <summary>
    /// Includes the namespace prefix, so a match only works where the source document uses that
    /// exact prefix.
    /// </summary>
    public const string XlinkHrefName = "xlink:href";

    public const string InName = "in";

    public const string IdName = "id";

    public const string In2Name = "in2";

    public const string XName = "x";

    public const string YName = "y";

    public const string WidthName = "width";

    public const string HeightName = "height";

    public const string ModeName = "mode";

    public const string StemVName = "stemv";

    public const string UnicodeName = "unicode";

    public const string UnitsPerEmName = "units-per-em";

    public const string StemHName = "stemh";

    public const string StyleName = "style";

    public const string WritingModeName = "writing-mode";
}

#if LANVODEX_024_UNNAMED_DECLS // ICommandHandler: named by no compiled file; on types held nowhere
internal interface ICommandHandler
{
    void Handle(ActionHolder render);
}
#endif
