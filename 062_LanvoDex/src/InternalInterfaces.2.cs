using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

/// <summary>
/// GetCharWidth and GetTextWidth return int, so any fractional width is lost before it reaches
/// callers.
/// </summary>
internal interface IFontAdapter
{
    System.Drawing.Font Font { get; }
    float FontSize { get; }
    TextRunMetrics FontFormat { get; }
    GlyphMetrics2 Metrics { get; }
    PdfObject Encoding();
    bool Matches(LanvoDex.Graphics.PdfFontBase font);
    void Reset();
    int GetCharWidth(char symbol);
    int GetTextWidth(string text);
    bool IsSupportedChar(char symbol);
    bool IsSupportedText(string text);
    void Flush();
}

// Out: compiled callers (015 Page.cs, private.cs, 062 ShapeContext) mean 024 LanvoDex.9.cs IRenderContext; these members are INode's (ForwardingNode).
#if LANVODEX_062_DUPLICATE_COPIES
internal interface IRenderContext
{
    EmptyContext GetStream();
    ItemList GetItemList();
    ResourceHolder IsOpen { get; }
    OperandStack Transform { get; }
    Placeholder Clip { get; }
    IErrorReporter Layer { get; }
    RenderMode Mode { get; }
    void ApplyState(SegmentedByteArray data);
}
#endif

internal interface IErrorReporter
{
    void LogError(string message, Exception exception);
    void LogException(Exception exception);
}

internal delegate void PageNodeHandler(PageNode node);

// Out: compiled code builds 015 protected.cs IFontResolver; this Resolve(RunProperties) sense is 062 CachedFontResolver's, which is built on the 015 name of the same interface, ResourceCacheBase.GetMetrics.
#if LANVODEX_062_DUPLICATE_COPIES
internal interface IFontResolver
{
    ScaledFont Resolve(RunProperties properties);
}
#endif

/// <summary>
/// Width and Height are read-only here; Resize is the only size-changing member this interface
/// offers.
/// </summary>
internal interface ISizedElement : IMeasurable
{
    double Width { get; }
    double Height { get; }
    void Resize(double value);
}

#if LANVODEX_062_UNNAMED_DECLS // IObjectWriter: named by no compiled file; on types or members held nowhere
internal interface IObjectWriter
{
    void WriteObject(NodeContext context, ContainerNode node);
    void WriteObjectWithOptions(NodeContext context, ShapeNodeBase node);
}
#endif

/// <summary>
/// Position, Length and WriteInteger use long, so offsets past 2 GB fit without overflow.
/// </summary>
internal interface IPdfWriter
{
    long Position { get; }
    void WriteInteger(long value);
    long Length { get; }
    LanvoDex.PdfDocumentBase Document { get; }
    void SetDocument(LanvoDex.PdfDocumentBase document);
    void WriteEncoded(PdfObject value);
    void Seek(long position);
    void WriteNumber(float value);
    void WriteName(string value);
    void WriteChars(char[] value);
    void WriteBytes(byte[] value);
}

#if LANVODEX_062_UNNAMED_DECLS // INamedItemSource: named by no compiled file; with 024 IItemSource and ItemRecord (out) a closed group whose child record RecordItem is held nowhere
internal interface INamedItemSource : IItemSource
{
    string GetOwner();
}
#endif

internal interface IBoundsMeasurer
{
    RectangleF MeasureBounds(Transformable element);
}

internal interface IAcceptor
{
    void Accept(object value);
}

/// <summary>
/// Split must assign both family and style on every return path, as out parameters require.
/// </summary>
internal interface IFontFinder
{
    ICompositeFontFace Find(IFontFace face);
    void Split(string name, out string family, out string style);
}

#if LANVODEX_062_UNNAMED_DECLS // IPageContentWriter: named by no compiled file; on types or members held nowhere
/// <summary>
/// Extends IDisposable; release it with Dispose or a using block once writing ends.
/// </summary>
internal interface IPageContentWriter : IDisposableStream, IDisposable
{
    bool IsOpen { get; }
    int Offset { get; }
    int Count { get; }
    void Commit();
    void WriteText(string text);
    void WriteTextEncoded(string text, TextEncoder encoder);
    void WriteStream(Stream stream);
    void WriteStreamEncoded(Stream stream, TextEncoder encoder);
    FilterSettings Filter { get; }
    IGraphicsState Compression { get; }
    ResourceMap Resources { get; }
    LanvoDex.General.Render.ViewLayer.LayerType Layer { get; }
    ILayerRegistry Options { get; }
    void BeginPage();
    void EndPage();
    void BeginText();
    void EndText();
    void SaveState();
    void RestoreState();
    void ClosePath();
    void StrokePath();
    void FillRectangle();
    void DrawEllipse();
    void ClipToRect();
    void SetDashPattern();
    void ShowText();
    void MoveTo();
    void LineTo();
    void CurveTo();
    /// <summary>
    /// The six values follow System.Drawing's Matrix element order; a pure shift by (10, 20) is (1,
    /// 0, 0, 1, 10, 20).
    /// </summary>
    void SetMatrix(float m11, float m12, float m21, float m22, float offsetX, float offsetY);
    void ResetTransform();
    void ApplyRenderMode();
    void WriteImage(IColorSpaceInfo info);
    void WriteForm(IColorSpaceInfo info);
    void WriteShading(IColorSpaceInfo info);
    void WriteFont(IColorSpaceInfo info);
    void EndGroup();
    void Translate(float x, float y);
    /// <summary>
    /// Same element order as SetMatrix.
    /// </summary>
    void ConcatMatrix(float m11, float m12, float m21, float m22, float offsetX, float offsetY);
    void Scale(float x, float y);
    void SetClipRect(float x, float y, float width, float height);
    void DrawPage(IGlyphNode page);
    void SetTextPosition(float x, float y);
    void SetColor(IBitmapSource color);
    void SetPattern(PatternBrush pattern);
}
#endif

internal interface ICompositeFontFace : IFontFace
{
    ObservableItemList Target { get; }
    IFontFace Source { get; }
}

/// <summary>
/// Level is a CompressionType filter kind such as Zlib or ASCIIHex, not a 0 to 9 compression level.
/// </summary>
internal interface ICompressor
{
    LanvoDex.CompressionType Level { get; }
    string Name { get; }
    byte[] Compress(byte[] data);
    byte[] CompressText(string text);
    Stream CompressStream(Stream stream);
    byte[] DecompressText(string text);
    byte[] Decompress(byte[] data);
    Stream DecompressStream(Stream stream);
}

// Out: repeat name; compiled code builds 015 InternalTypes.cs IRenderable; nothing built calls IsVisible/Clone/Render here.
#if LANVODEX_062_DUPLICATE_COPIES
/// <summary>
/// IsVisible is read-only; Clone returns IRenderable, so callers cast to reach the concrete type.
/// </summary>
internal interface IRenderable
{
    bool IsVisible { get; }
    IRenderable Clone();
    GradientStopSet Render(RectangleF bounds, ChartElement element, bool flag);
}
#endif

internal interface IThemeResolver
{
    string ResolveFont(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont font);
    IColorScheme ResolveColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color);
    EffectBase GetFormatScheme(int index);
    EffectBase GetFillStyle(int index);
    LineFormat GetEffectStyle(int index);
}

internal interface IGlyphNode
{
    [System.Runtime.CompilerServices.SpecialName]
    IGlyphNode Parent();
    [System.Runtime.CompilerServices.SpecialName]
    string Name();
    [System.Runtime.CompilerServices.SpecialName]
    byte[] Data();
    [System.Runtime.CompilerServices.SpecialName]
    EquatableKey[] Children();
    [System.Runtime.CompilerServices.SpecialName]
    int Depth();
    [System.Runtime.CompilerServices.SpecialName]
    IFontFace Owner();
    [System.Runtime.CompilerServices.SpecialName]
    double Opacity();
    [System.Runtime.CompilerServices.SpecialName]
    bool IsHidden();
    /// <summary>
    /// Non-generic Hashtable: keys and values are object, reads need casts, and a missing key
    /// returns null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    Hashtable Properties();
    [System.Runtime.CompilerServices.SpecialName]
    double OffsetX();
    [System.Runtime.CompilerServices.SpecialName]
    double OffsetY();
    [System.Runtime.CompilerServices.SpecialName]
    AffineMatrix2 StartPoint();
    [System.Runtime.CompilerServices.SpecialName]
    AffineMatrix2 EndPoint();
    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Render.ViewLayer.Entities.FontFlags Flags();
    [System.Runtime.CompilerServices.SpecialName]
    double Width();
    [System.Runtime.CompilerServices.SpecialName]
    double Height();
    [System.Runtime.CompilerServices.SpecialName]
    IGlyphSequence Style();
    ICursor GetChild(int index);
}

// Out: compiled callers mean 024 Interfaces.cs ITextLayout; this shape is ILayouter's (062 StdTextLayouter, not built).
#if LANVODEX_062_DUPLICATE_COPIES
internal interface ITextLayout
{
    ColorSource Colors { get; }
    void Fit(double width);
    void Render(ILayoutItem item);
    RunEnumerator EnumerateRuns();
    void ApplyAlignment();
}
#endif

#if LANVODEX_062_UNNAMED_DECLS // IImageCommand: named by no compiled file; on types or members held nowhere
internal interface IImageCommand
{
    void Execute(ImageState state, ChartElement element, ImageBounds bounds);
    IImageCommand Clone();
}
#endif

internal interface IStackSerializer
{
    void Serialize(Stack<object> stack);
}

// Out: repeat of 062 Interfaces.cs IItemReporter (same Report member), which is built.
#if LANVODEX_062_DUPLICATE_COPIES
internal interface IItemReporter
{
    void Report(object sender, ItemEventArgs args);
}
#endif

internal interface ISpan
{
    void SetSpanWidth(double value);
    double SpanWidth { get; }
    LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType { get; }
    double SpanHeight { get; }
    void SetSpanHeight(double value);
    DocumentNode Content();
}

internal interface IBlockFormat
{
    LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment GetItems();
    double GetOwner();
    double Background { get; }
    double Palette { get; }
    IMeasureSource LeftBorder { get; }
    IMeasureSource RightBorder { get; }
    IMeasureSource TopBorder { get; }
}

#if LANVODEX_062_UNNAMED_DECLS // ILayoutFactory: named by no compiled file; on types held nowhere (LineBuilder)
internal interface ILayoutFactory
{
    ConversionOptions List();
    IFontResolver CreateSpan();
    LineBuilder CreateLine();
}
#endif

/// <summary>
/// Declared as a method, so implementers need a method named get_Start; a C# property Start does
/// not satisfy it.
/// </summary>
internal interface IStartProvider
{
    double get_Start();
}

internal interface IIntCounter
{
    int Count { get; }
    int Capacity { get; }
    int Limit { get; }
}

internal delegate void ItemInfoHandler(LongQuad key, ItemInfo info);

internal interface IActionLookup
{
    ActionBase2 Lookup(string name);
}

// Out: compiled code builds 024 Subsample.cs IBinder; nothing built names this Bind(NodeContext) sense.
#if LANVODEX_062_DUPLICATE_COPIES
internal interface IBinder
{
    ArrangedElement Bind(NodeContext context);
}
#endif

/// <summary>
/// Uses the non-generic Stack, a different type from the Stack&lt;object&gt; taken by
/// IStackSerializer.
/// </summary>
internal interface IStackProperty
{
    Stack Stack { get; }
    void SetStack(Stack stack);
}

// 062's IResolver (Resolve(NodeContext) -> PathBuilder): no compiled file names it (015/024's IResolver copies are out too) and
// NodeContext is held by no file; kept out of the build.
#if LANVODEX_062_IRESOLVER_UNUSED
internal interface IResolver
{
    PathBuilder Resolve(NodeContext context);
}
#endif
