using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;

internal interface ObjectBase
{
    StateHolder2 Store();
}

internal struct PolyPoint16Record
{
    public IntRectangle Bounds;
    public uint Count;
    public PackedPoint[] Points;
}

internal interface MfObject
{
    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType ObjectType { get; }
    int Index { get; }
}

internal struct ScaleRecord
{
    public int XNumerator;
    public int XDenominator;
    public int YNumerator;
    public int YDenominator;
}

internal struct ColorRef
{
    public byte Red;
    public byte Green;
    public byte Blue;
    public byte Reserved;
}

internal struct Dimension
{
    public LanvoDex.Native.BS_BRUSH_STYLE Style;
    public int Hatch;
    public uint Color;
}

#if LANVODEX_015_UNNAMED_COPIES // PostTable: named by no compiled file (the PostTable of the uncompiled font readers is the TrueType post table, a class); its state RenderState (062) is out
internal delegate void PostTable(RenderState state, BoundingBox2 bounds);
#endif

internal struct IntBounds
{
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;
}

#if LANVODEX_015_UNNAMED_COPIES // IConverter (the text-run converter; Convert(NamedValueBase) on a type held nowhere): named by no built file, its one other namer (024 FileRecord.cs ThemeColorFill) is under #if
internal interface IConverter
{
    ITextRun Convert(NamePair2 name);
    ITextRun Convert(NamePair2 name, BigEndianReader reader);
    ITextRun Convert(NamedItem item, ContentSource2 source);
    ITextRun Convert(NamedItem item);
    ITextRun Convert(NamedItem item, ITextRun run, FlagHolder flags);
    ITextRun Convert(NamedValueBase value);
}
#endif

internal interface ContainerNode
{
    Stack PendingNames { get; set; }
}

internal interface ITableSource
{
    Hashtable GetTable();
}

internal delegate void ChangeHandler(object sender, PayloadEventArgs e);

#if LANVODEX_015_UNNAMED_COPIES
internal interface PathElementBase
{
    PointF GetLocation { get; }
    float[] GetOffsets { get; }
    PaddedBox GetSegment(int index);
    GraphicsPath CreateSegmentPath(int index);
    RectangleF GetBounds4 { get; }
    GraphicsPath GetOutline { get; }
    PointF GetStartPoint { get; }
    PointF GetAnchorPoint { get; }
    void SetScale(float scaleX, float scaleY, bool keepRatio);
    bool ContainsIndex(int index);
    float GetSegmentLength(int index);
    GraphicsPath BuildPath(int startIndex, int endIndex);
    int FindPreviousIndex(int index);
    int GetPointCount { get; }
    int GetPointValue(int index, int component);
}
#endif

internal struct TextMetric
{
    public int Height;
    public int Ascent;
    public int Descent;
    public int InternalLeading;
    public int ExternalLeading;
    public int AveCharWidth;
    public int MaxCharWidth;
    public int Weight;
    public int Overhang;
    public int DigitizedAspectX;
    public int DigitizedAspectY;
    public byte FirstChar;
    public byte LastChar;
    public byte DefaultChar;
    public byte BreakChar;
    public byte Italic;
    public byte Underlined;
    public byte StruckOut;
    public byte PitchAndFamily;
    public byte CharSet;
}

#if LANVODEX_015_UNNAMED_COPIES // PathRegion: named by no compiled file; on types or members held nowhere
internal interface PathRegion : IDrawable
{
    float Top { get; }
    float Left { get; }
    float Right { get; }
    float Bottom { get; }
}
#endif

internal struct RegionFillRecord
{
    public IntRectangle Bounds;
    public int DataSize;
    public RegionData Region;
}

#if LANVODEX_CSS_WORD_GROUP
internal interface IPropertyFilter
{
    bool Accept(PropertyEntry entry);
}
#endif

internal interface IBar3DChart : IChartAxisPair
{
    ChartAxis GetAxisIdZ { get; }
}

#if LANVODEX_015_UNNAMED_COPIES // ContextBase: named by no compiled file, on types held nowhere
internal interface ContextBase
{
    IFlagSource GetFlagSource();
}
#endif

internal interface Canvas2
{
    PointF Origin { get; }
    EvaluationContext Transform { get; }
    double InitialWidth { get; }
    double InitialHeight { get; }
    bool IsReady { get; }
    PointF MapPoint(PointValue point);
    void ApplyLineSettings(double x, double y);
    PenSettings CreatePen();
    PsBrush CreateBrush(ColorModifier modifier, PathGeometry2 path);
}

internal struct SystemTimeStruct
{
    public ushort Year;
    public ushort Month;
    public ushort DayOfWeek;
    public ushort Day;
    public ushort Hour;
    public ushort Minute;
    public ushort Second;
    public ushort Milliseconds;
}

internal interface IRecordSink
{
    MemoryStream Stream { get; }
    ArrayList GetItems { get; }
    bool IsComplete { get; }
    bool AutoFlush { set; }
}

#if LANVODEX_015_UNNAMED_COPIES // IImageSource: named by no other compiled file; its ColorRgb source is out
internal interface IImageSource
{
    ColorRgb Source { get; }
}
#endif

internal interface ICssConverter
{
    string ConvertToString(object value);
    object Convert(Token token);
    object Convert(string text);
    bool TryConvert(Token token, out object result);
}

internal interface IStyleable
{
    void Apply(IColorScheme scheme);
}

internal interface FunctionBase
{
    byte[] GetTable { get; }
}

[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("B196B288-BAB4-101A-B69C-00AA00341D07")]
internal interface BrowserActiveXObject
{
    void GetControlInfo();
    void OnMnemonic();
    void OnAmbientPropertyChange(int dispatchId);
    void FreezeEvents();
}

internal interface IActionWriter
{
    void Write(XmlContentReader reader, ContainerNode2 container);
}

internal struct NamedHandle
{
    public string Name;
    public int Index;
    public IntPtrPair Handles;
}

internal struct RegionPaintRecord
{
    public IntRectangle Bounds;
    public int DataSize;
    public int BrushIndex;
    public RegionData Region;
}

internal struct ViewportOriginRecord
{
    public PackedPoint Origin;
}

internal interface IUpdatable
{
    void BeginUpdate(bool suspend);
    void EndUpdate();
}

#if LANVODEX_015_DUPLICATE_COPIES // Graphics2: the view-layer path interface, built once as 062 Interfaces.cs IPathGeometry (alias in RenamedTypes.Front.cs)
internal interface Graphics2 : IDrawable
{
    void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3);
    void QuadraticTo(float x1, float y1, float x2, float y2);
    void CubicTo(float x1, float y1, float x2, float y2);
    void AddRectangle(float x, float y, float width, float height);
    void MoveTo(float x, float y);
    void LineTo(float x, float y);
    void AppendTransformed(ITransformMatrix matrix);
    void CloseFigure();
    Graphics2 Clone();
    float CurrentY { get; }
    float CurrentX { get; }
    LanvoDex.General.Render.ViewLayer.Entities.FillMode FillRule { get; }
    PathRegion Bounds();
    bool ContainsPoint(float x, float y);
    bool IsClosed();
    bool HasNoSegments();
}
#endif

internal struct HheaTable
{
    public float Version;
    public short Ascender;
    public ushort AdvanceWidthMax;
    public short Descender;
    public ushort NumberOfHMetrics;
    public short LineGap;
    public short MinLeftSideBearing;
    public short MinRightSideBearing;
    public short XMaxExtent;
    public short CaretSlopeRise;
    public short CaretSlopeRun;
    public short CaretOffset;
    public short MetricDataFormat;
}

internal interface TextSourceBase
{
    LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType TokenType { get; }
    bool ReadToken();
}

internal interface DocumentState : FontEncoding2
{
    bool IsCompressed();
}

internal interface ResourceCacheBase
{
    ScaledFont GetMetrics(RunProperties properties);
}

internal struct MiterLimitRecord
{
    public int MiterLimit;
}

internal interface IRenderable
{
#if LANVODEX_015_UNNAMED_COPIES // CreateAcceptor: no file implements or calls it; the 062 view-layer entities implement IRenderable as a marker
    IAcceptor CreateAcceptor();
#endif
}

#if LANVODEX_015_DUPLICATE_COPIES
// Out: 015 FenteRa.8.cs compiles the fuller PointRecord (Point + Flags/Scale/Angle); no compiled user of either.
internal struct PointRecord
{
    public PackedPoint Point;
}
#endif

internal interface ContentElement
{
    void ApplyTransform(TransformMatrix matrix);
}

internal struct LocaTable2
{
    public uint[] Offsets;
}

internal interface ActionContext
{
    IDocumentLoader Data { get; }
    IThemeResolver ThemeResolver { get; }
}

#if LANVODEX_015_DUPLICATE_COPIES
// Out: IStringResolver as its compiled users name it is 015 IStringResolver.cs (a formula text mapped to its
// IMeasureProvider: 015 EntryTable's Resolver().Resolve(name), implemented by 015 CommandParser); this string-to-string
// rendering's one implementer, 015 PrefixFilter, is not compiled.
internal interface IStringResolver
{
    string Resolve(string value);
}
#endif

internal interface SerializableRoot
{
    void Read(BinaryReader reader);
}

internal interface Dimension2
{
    double Width { get; }
    double Depth { get; }
    double Height { get; }
    double Footprint { get; }
}

internal delegate int AccumulatorCallback(Accumulator2D accumulator, object state);

internal struct RgbTriple
{
    public byte Red;
    public byte Green;
    public byte Blue;
}

internal interface FontEncoding2
{
    long GetTableSize();
}

internal delegate LanvoDex.General.Render.Font.Type3FontGraphics FontResources(IEnabledState content, PdfObjectDictionary resources, System.Windows.Media.Matrix matrix, LanvoDex.General.Render.Font.Type3FontGraphics graphics, ref float width);

internal struct OutlineHandler
{
    public FilterCallback Filter;
    public AccumulatorCallback Accumulator;
    public ItemComparison Comparison;
    public TripleComparison TripleCompare;
    public int Count;
    public long Position;
}

internal interface ElementTemplate
{
    IProvider Parent { get; set; }
    object Resolve(object key);
    void Store(object key, object value);
}

#if LANVODEX_015_UNNAMED_COPIES // WindowDescriptor: named by no compiled file, on types held nowhere
internal struct WindowDescriptor
{
    public int Size;
    public IntPtrPair Instance;
    public HandleInfo Info;
    public IntPtrPair Parent;
    public PointOffset2 Position;
    public PointOffset2 Extent;
    public IntPtrPair Menu;
    public PairEntry Entry;
    public IntPtrPair Icon;
    public IntPtrPair Cursor;
    public int Flags;
    public HandleState State;
}
#endif

internal struct ParagraphItem
{
    public short Offset;
    public ushort Length;
    public byte Level;
}

internal struct PolyPolyline16Record
{
    public IntRectangle Bounds;
    public uint PolygonCount;
    public uint PointCount;
    [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysUInt)]
    public uint[] PolygonPointCounts;
    [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 1)]
    public PackedPoint[] Points;
}

#if LANVODEX_HTML_DOM_GROUP // INodeFactory: out with the HTML DOM group (named by nothing the public front reaches)
internal interface INodeFactory
{
    IElementCursor CreateCursor(DomNode2 node, int filter, ElementState state, bool expand);
    NodeEnumerator2 CreateEnumerator(DomNode2 node, int filter, ElementState state, bool expand);
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // LayerBase: named by no compiled file; on types or members held nowhere
internal interface LayerBase
{
    LanvoDex.General.Render.ViewLayer.LayerType LayerType { get; }
    void RegisterComponent(IPoint component);
    IPoint GetComponent(Type componentType);
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // GlyphRenderCallback: named by no compiled file; its GlyphRenderOptions is out with the closed group FontTables2/GlyphRenderOptions/VisitNodeFunc (LanvoDex.Graphics.props)
internal delegate void GlyphRenderCallback(GlyphRenderOptions options);
#endif

#if LANVODEX_CSS_WORD_GROUP
internal interface BlockBase : IEnumerable<SelectorHolder>
{
    void Add(SelectorHolder selector);
    SelectorHolder this[int index] { get; }
    CascadedStyleSet this[AttributeSequence selector] { get; }
}
#endif

internal interface FontParserBase
{
    ITextRun Parse(NamePair2 name, BigEndianReader reader);
}

internal delegate void Handler2(string value);

#if LANVODEX_015_UNNAMED_COPIES // ClipSource (on RenderContext2, held nowhere): named only by 015 ParseContext.Owner, and ParseContext is named by no built file and out
internal interface ClipSource : RenderContext2
{
    void SetClip(int left, int top, int right, int bottom);
    void SetClip(int left, int top, int mode);
}
#endif
