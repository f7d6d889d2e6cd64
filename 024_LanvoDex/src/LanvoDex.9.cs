using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

#if LANVODEX_024_UNNAMED_INTERFACES // ILayoutMetrics (Ascent/Descent/LineGap): a second interface under the name of 062 InternalInterfaces.cs ILayoutMetrics; nothing compiled implements or calls either
internal interface ILayoutMetrics
{
[System.Runtime.CompilerServices.SpecialName] double Ascent();
[System.Runtime.CompilerServices.SpecialName] double Descent();
[System.Runtime.CompilerServices.SpecialName] void SetDescent(double value);
[System.Runtime.CompilerServices.SpecialName] double LineGap();
[System.Runtime.CompilerServices.SpecialName] void SetLineGap(double value);
[System.Runtime.CompilerServices.SpecialName] double Baseline();
[System.Runtime.CompilerServices.SpecialName] void SetBaseline(double value);
void Measure(IPaintContext context, ScaleBase scale);
void Scale(double factor);
void Prepare(IPaintContext context);
}
#endif
internal struct GlyphSpan
{
public ushort Row; public ushort Column; public uint Offset;
}
[System.CLSCompliant(false)] internal struct PixelBlock {
public ushort Value1; public ushort Value2; public ushort Value3; public ushort Value4; public ushort Value5; public ushort Value6; public ushort Value7; public ushort Value8; }
#if LANVODEX_024_UNNAMED_INTERFACES // IShapeEffect: a DML shape effect; its one namer (024 PoweredGraphics.ShapeEffectsRenderingManager) is out, and its PdfAnnotation is held nowhere in this sense
internal interface IShapeEffect { PdfAnnotation Apply(PdfAnnotation annotation);
[System.Runtime.CompilerServices.SpecialName] bool IsEnabled();
[System.Runtime.CompilerServices.SpecialName]LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType(); }
#endif
internal delegate int ValueComparer(int first, int second, object state);
#if LANVODEX_024_UNNAMED_INTERFACES // CharacterHandler: named by no compiled file; its target IRenderTarget (015, an XML element loader on ElementFactoryBase, held nowhere) is out
internal delegate int CharacterHandler(IRenderTarget target, uint code, CurvePoint point);
#endif
#if LANVODEX_CSS_WORD_GROUP
[System.Reflection.DefaultMember("Item")] internal interface IPageList : System.Collections.Generic.IEnumerable<PageItem> { void Add(PageItem item);
[System.Runtime.CompilerServices.SpecialName] PageItem GetItem(int index);
[System.Runtime.CompilerServices.SpecialName] ItemRecord GetItem(StyleSelector selector); }
#endif
internal interface IUndoStack { void Restore(Stack<object> stack); }
internal delegate void PositionChangedHandler(short kind, long oldPosition, long newPosition);
#if LANVODEX_024_UNNAMED_INTERFACES // ViewportState: named by no compiled file; on types or members held nowhere
internal struct ViewportState {
public BoundingBox3 Origin; public int Index; public ClipPath Owner; }
#endif
internal interface IFlaggable { [System.Runtime.CompilerServices.SpecialName] bool IsLocked(); void Lock(object owner); }
internal struct Dimensions16 { public ushort Width; public ushort Height; }
internal interface IChildProvider { ElementItem[] GetChildren(); }
#if LANVODEX_024_UNNAMED_INTERFACES // IPositionedElement: named by no compiled file; on types or members held nowhere
internal interface IPositionedElement
{
[System.Runtime.CompilerServices.SpecialName] PointF Location();
[System.Runtime.CompilerServices.SpecialName] PointValue Parent();
[System.Runtime.CompilerServices.SpecialName] double Rotation();
[System.Runtime.CompilerServices.SpecialName] double Opacity();
[System.Runtime.CompilerServices.SpecialName] bool IsVisible();
PointF TransformPoint(IPointArgs args);
void Offset(double dx, double dy);
ColorBrush GetBounds();
}
#endif
internal interface ILayoutProvider { IListTransformer GetTransformer(); ITextLayout GetStyle(); }
#if LANVODEX_024_UNNAMED_INTERFACES // DeviceContextState: named by no compiled file; on types or members held nowhere
internal struct DeviceContextState {
public uint Size; public ColorModel Model; public byte Flags; public ByteTable10 Colors; public uint Width; public uint Height; public int OriginX;
public int OriginY; public int MapMode; public uint BackgroundColor; public int BackgroundMode; public int FillMode; public uint TextColor; public uint TextAlign; public uint StretchMode; public BoundingBox3 Brush; public int ViewportX; public int ViewportY; public uint ArcDirection;
public uint RelativeMode; public EmfPointConverter MatrixA; public EmfPointConverter MatrixB; public EmfPointConverter MatrixC; public EmfPointConverter MatrixD; public uint RasterOperation; public int WindowX; public int WindowY;
public int MiterLimit; public IntPtr Pen; public IntPtr Font; public IntPtr Palette; public IntPtr Region; }
#endif
internal interface ISignatureHandler
{
[System.Runtime.CompilerServices.SpecialName] string Name();
[System.Runtime.CompilerServices.SpecialName] string Algorithm();
[System.Runtime.CompilerServices.SpecialName] bool IsSigned();
bool Verify(byte[] data);
string Sign(byte[] data, Stream output, string reason);
[System.Runtime.CompilerServices.SpecialName] X509Certificate Certificate();
[System.Runtime.CompilerServices.SpecialName] byte[] Signature();
}
#if LANVODEX_024_UNNAMED_INTERFACES
internal interface IScalable : IBaseRange { bool Contains(double value); double Clamp(double value); }
#endif
internal struct MetricsBlock
{
public long Component1; public long Component2; public long Component3; public long Component4; public long Component5; public long Component6; public long Component7; public long Component8;
}
internal struct IndexedPointer { public int Count; public IntPtr Pointer; }
[System.CLSCompliant(false)] internal struct SizePair { public uint First; public uint Second; }
internal interface INamedItem : IDocumentPart {
[System.Runtime.CompilerServices.SpecialName] string Name(); }
#if LANVODEX_024_UNNAMED_INTERFACES // IPageSource (Source): another interface under the name of the page tree's 024 IPageSource.cs (built); nothing compiled implements or calls this one
internal interface IPageSource { [System.Runtime.CompilerServices.SpecialName] FontHandle Source(); }
#endif
internal interface IRenderContext
{
[System.Runtime.CompilerServices.SpecialName] IPathBuilder Surface();
[System.Runtime.CompilerServices.SpecialName] ActionValue Stroke();
[System.Runtime.CompilerServices.SpecialName] ActionValue Clip();
#if LANVODEX_024_UNNAMED_DECLS // IRenderContext.Transform(): no compiled file calls or implements it; its type EmfFont is held nowhere
[System.Runtime.CompilerServices.SpecialName] EmfFont Transform();
#endif
}
#if LANVODEX_024_UNNAMED_INTERFACES // GlyphPlacement: named by no compiled file; on types or members held nowhere
internal struct GlyphPlacement
{
public EmfPointConverter Converter;
public int Index;
public float X;
public float Y;
}
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // IElementSink (Append(Declaration2 list), a type held nowhere): named by no compiled file (RenamedTypes holds no alias IElementContainer)
internal interface IElementSink { void Append(IList<Declaration2> declarations); }
#endif
internal struct Triplet16 { public ushort Red; public ushort Green; public ushort Blue; }
internal interface IImageDecoder { [System.Runtime.CompilerServices.SpecialName] int Height();
[System.Runtime.CompilerServices.SpecialName]int Width();
[System.Runtime.CompilerServices.SpecialName]LanvoDex.General.Render.Decode.Jpeg.Colorspace ColorSpace();
[System.Runtime.CompilerServices.SpecialName]int Components(); void Reset(); byte[] ReadData(); void Decode(); }
internal struct Rectangle5
{
public int Left;
public int Top;
public int Right;
public int Bottom;
public int Extra;
public uint Flags;
}
#if LANVODEX_024_DUPLICATE_COPIES // IPageVisitor (Visit(AffineMatrix3)): a second interface under the name of 024 Interfaces.cs IPageVisitor (VisitPage(ActionNode)), which the compiled DOM event code and LineStyle2 use; nothing compiled implements or calls this one
internal interface IPageVisitor { void Visit(AffineMatrix3 matrix); }
#endif
internal delegate LanvoDex.General.Render.Font.Type3FontGraphics Type3GlyphFactory(PdfObject glyph, PdfDictionary resources, Matrix matrix, LanvoDex.General.Render.Font.Type3FontGraphics graphics, ref float width);
#if LANVODEX_024_UNNAMED_INTERFACES // ILengthConverter: named by no compiled file; on a type held nowhere (IMeasure)
internal interface ILengthConverter { IMeasure Convert(float value); }
#endif
internal interface IValueProvider { object GetValue(int code, Exception error); }
[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B196B288-BAB4-101A-B69C-00AA00341D07")] internal interface INativeObject { void GetInfo();
void Unlock();
void OnPropertyChange(int id);
void Release(); }
internal interface IDocumentPart {
[System.Runtime.CompilerServices.SpecialName] IRenderContext Part(); }
internal interface IPageTree { [System.Runtime.CompilerServices.SpecialName] AffineMatrix3 Root(); [System.Runtime.CompilerServices.SpecialName] GraphicsPath3 Path(); }
internal delegate int ByteStreamCallback(ulong length, char[] buffer);
#if LANVODEX_024_UNNAMED_INTERFACES // IChartSeries: named by no compiled file; on types or members held nowhere
internal interface IChartSeries : IChartBase { [System.Runtime.CompilerServices.SpecialName] IChartAxis Axis();
[System.Runtime.CompilerServices.SpecialName] double[] Values(); }
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // EventNotifier: named by no compiled file; on a type held nowhere (ChangeArgs)
internal delegate void EventNotifier(object sender, ChangeArgs args);
#endif
#if LANVODEX_024_DUPLICATE_COPIES // IConverter (Convert/Reverse(ChartSpec)): a second interface under the name of 015 InternalTypes.cs IConverter, on types held nowhere (IConvertedResult, ChartSpec, IReversedResult); nothing compiled implements it
internal interface IConverter { IConvertedResult Convert(ChartSpec spec); IReversedResult Reverse(ChartSpec spec); }
#endif
internal interface IShapeGeometry
{
[System.Runtime.CompilerServices.SpecialName] float[] Dashes();
GraphicsPath GetPath(int index);
[System.Runtime.CompilerServices.SpecialName] RectangleF Bounds();
[System.Runtime.CompilerServices.SpecialName] RectangleF InnerBounds();
[System.Runtime.CompilerServices.SpecialName] GraphicsPath Outline();
[System.Runtime.CompilerServices.SpecialName] PointF StartPoint();
[System.Runtime.CompilerServices.SpecialName] PointF EndPoint();
[System.Runtime.CompilerServices.SpecialName] void MoveTo(PointF point);
void LineTo(float x, float y, bool close);
bool IsClosed(int index);
float GetLength(int index);
GraphicsPath Subpath(int start, int count);
int PointCount(int index);
[System.Runtime.CompilerServices.SpecialName] int SegmentCount();
int Intersect(int first, int second);
}
#if LANVODEX_024_UNNAMED_INTERFACES // ITextLayout (DrawText/SetLeading/SetAnchor): no compiled file implements it or calls these members; the built ITextLayout is the 015 paragraph format in 062
internal interface ITextLayout { void DrawText(IPaintContext context, ScaleBase scale, double x, double y, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment alignment); void DrawTextClipped(IPaintContext context, ScaleBase scale, double x, double y, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment alignment, bool clip); void SetLeading(double leading); void SetIndent(double indent); void SetAnchor(LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType anchor); }
#endif
internal struct Flags32 { public uint Value; }
#if LANVODEX_024_UNNAMED_INTERFACES // Point2i: named by no compiled file; on types or members held nowhere
internal struct Point2i
{
public int X;
public int Y;
}
#endif
#if LANVODEX_024_DUPLICATE_COPIES // IntPair: the pair First/Second a second time, as the compiled 015 _.cs IntPair
[ComVisibleAttribute(true)] internal struct IntPair {
 [MarshalAs(UnmanagedType.I4)] public int First; [MarshalAs(UnmanagedType.I4)] public int Second; }
#endif
internal interface IStreamHeader { [System.Runtime.CompilerServices.SpecialName] int Length();
[System.Runtime.CompilerServices.SpecialName]int Version();
[System.Runtime.CompilerServices.SpecialName] byte[] Data(); }
internal interface IDocumentHandle
{
[System.Runtime.CompilerServices.SpecialName] long Position();
[System.Runtime.CompilerServices.SpecialName] long Length();
[System.Runtime.CompilerServices.SpecialName] LanvoDex.PdfDocumentBase Document();
[System.Runtime.CompilerServices.SpecialName] void SetDocument(LanvoDex.PdfDocumentBase document);
void Seek(long position);
}
#if LANVODEX_024_UNNAMED_INTERFACES // RecordHandler: named by no compiled file (the compiled RecordHandler names are MetafileContext methods); on a type held nowhere (IRecord)
internal delegate void RecordHandler(IRecord record, CurvePoint point);
#endif
internal interface IListTransformer { ArrayList Transform(ArrayList items, ListContext context); }
internal interface IStringTransformer { string Transform(string text); }
#if LANVODEX_024_UNNAMED_INTERFACES // FormatEntry: named by no compiled file; on a type held nowhere (StorageMedium)
[System.CLSCompliant(false)] internal struct FormatEntry {
 [MarshalAs(UnmanagedType.U4)] public uint FormatId; [MarshalAs(UnmanagedType.LPWStr)] public string DeviceName; [MarshalAs(UnmanagedType.Struct)] public System.Runtime.InteropServices.ComTypes.STGMEDIUM Medium;
 [MarshalAs(UnmanagedType.U4)] public uint AspectFlags; [MarshalAs(UnmanagedType.U4)] public uint Lindex; [MarshalAs(UnmanagedType.LPWStr)] public string TargetName; [MarshalAs(UnmanagedType.U4)] public uint Advise;
 [MarshalAs(UnmanagedType.U4)] public uint Reserved; [MarshalAs(UnmanagedType.U4)] public uint Extra; [MarshalAs(UnmanagedType.U4)] public uint Tymed; [MarshalAs(UnmanagedType.Struct)] public StorageMedium Storage;
 public Guid ClassId; [MarshalAs(UnmanagedType.IUnknown)] public object Unknown; [MarshalAs(UnmanagedType.U4)] public uint Flags; }
#endif
internal interface IIndexedPosition { [System.Runtime.CompilerServices.SpecialName] int Row();
[System.Runtime.CompilerServices.SpecialName]void SetRow(int row); [System.Runtime.CompilerServices.SpecialName] int Column();
[System.Runtime.CompilerServices.SpecialName]void SetColumn(int column); }
#if LANVODEX_024_UNNAMED_INTERFACES // IGeometryContext: named by no compiled file; on types or members held nowhere
internal interface IGeometryContext
{
[System.Runtime.CompilerServices.SpecialName] bool IsReady();
[System.Runtime.CompilerServices.SpecialName] BoundingBox Bounds();
[System.Runtime.CompilerServices.SpecialName] AffineMatrix2 Transform();
[System.Runtime.CompilerServices.SpecialName] uint Flags();
[System.Runtime.CompilerServices.SpecialName] double Scale();
[System.Runtime.CompilerServices.SpecialName] void SetTolerance(double tolerance);
[System.Runtime.CompilerServices.SpecialName] double Offset();
[System.Runtime.CompilerServices.SpecialName] double Angle();
[System.Runtime.CompilerServices.SpecialName] void SetWidth(double width);
[System.Runtime.CompilerServices.SpecialName] double Miter();
[System.Runtime.CompilerServices.SpecialName] double Dash();
[System.Runtime.CompilerServices.SpecialName] double Cap();
double Distance(FontTagKey first, FontTagKey second);
double Ceiling(double value);
double Floor(double value);
double Round(double value);
double Clip(double value);
double Wrap(double value);
}
#endif
internal struct ByteTable10 { public byte Byte1; public byte Byte2; public byte Byte3; public byte Byte4; public byte Byte5; public byte Byte6; public byte Byte7; public byte Byte8; public byte Byte9; public byte Byte10; }
#if LANVODEX_SMALL_WRITER_FONT_CONTEXT
// Out: a font-context interface over the small writer's PdfObject2 (two copies: 024 LanvoDex.9.cs, Interfaces.cs), named by no compiled file.
internal interface IFontContext
{
[System.Runtime.CompilerServices.SpecialName] System.Drawing.Font Font();
[System.Runtime.CompilerServices.SpecialName] float Size();
[System.Runtime.CompilerServices.SpecialName] TextLayoutInfo Style();
[System.Runtime.CompilerServices.SpecialName] TextBrush2 Encoding();
PdfObject2 Glyphs();
bool Contains(LanvoDex.Graphics.PdfFontBase font);
void Reset();
int IndexOf(char character);
int IndexOfText(string text);
bool CanEncode(char character);
bool CanEncodeText(string text);
void Flush();
}
#endif
internal interface ITextLayoutOptions
{
[System.Runtime.CompilerServices.SpecialName] LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment Alignment();
[System.Runtime.CompilerServices.SpecialName] double Leading();
[System.Runtime.CompilerServices.SpecialName] double Indent();
[System.Runtime.CompilerServices.SpecialName] double Spacing();
[System.Runtime.CompilerServices.SpecialName] ScaleBase Origin();
[System.Runtime.CompilerServices.SpecialName] ScaleBase Size();
[System.Runtime.CompilerServices.SpecialName] ScaleBase Box();
}
#if LANVODEX_024_UNNAMED_INTERFACES // ByteWriteCallback: named by no compiled file; its IByteSource is under #if in 015 _.cs
internal delegate int ByteWriteCallback(IByteSource source, ulong length, char[] buffer);
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // IViewport: named by no compiled file; on types or members held nowhere
internal interface IViewport
{
[System.Runtime.CompilerServices.SpecialName] double Width();
[System.Runtime.CompilerServices.SpecialName] double Height();
[System.Runtime.CompilerServices.SpecialName] double Offset();
void Layout(IPaintContext context, ScaleBase scale);
void SetWidth(double width);
void SetHeight(double height);
}
#endif
internal struct Rectangle4 { public int Left; public int Top; public int Right; public int Bottom; }
#if LANVODEX_024_UNNAMED_INTERFACES // IClipRegion: named by no compiled file; on types or members held nowhere
internal interface IClipRegion : IClipBase { void Add(int left, int top, int right, int bottom); void Add(int x, int y, int radius); }
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // IShapeConverter: named by no compiled file; on types or members held nowhere
internal interface IShapeConverter { ActionValue Convert(ChartLayoutInfo info); ActionValue ConvertBack(ChartLayoutInfo info); }
#endif
// A second interface under the name of the compiled 015 _.cs IResourceProvider (Fonts/Images/Colors); nothing compiled calls its
// other members or implements it, and its style types (ILayoutStyle, IBorderStyle, ... IShadowStyle) stand nowhere; IPageStyle is in the CSS/Word group.
#if LANVODEX_024_RESOURCEPROVIDER_COPY
internal interface IResourceProvider
{
[System.Runtime.CompilerServices.SpecialName] ILayoutStyle Fonts();
[System.Runtime.CompilerServices.SpecialName] IPageStyle Images();
[System.Runtime.CompilerServices.SpecialName] IBorderStyle Colors();
[System.Runtime.CompilerServices.SpecialName] IGradientStyle Patterns();
[System.Runtime.CompilerServices.SpecialName] IHatchStyle Shadings();
[System.Runtime.CompilerServices.SpecialName] IFontStyle Styles();
[System.Runtime.CompilerServices.SpecialName] IShadowStyle Annotations();
void AddFont(FontData font);
}
#endif
internal struct Word8 { public ushort Word1; public ushort Word2; public ushort Word3; public ushort Word4; public ushort Word5; public ushort Word6; public ushort Word7; public ushort Word8Value; }
[ComImportAttribute()] [ComVisibleAttribute(true)]
[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)] [Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B")] internal interface INativeStorage { [MethodImplAttribute(MethodImplOptions.PreserveSig)]
[return: MarshalAs(UnmanagedType.I4)] int SetSecuritySite([In] IntPtr site); [MethodImplAttribute(MethodImplOptions.PreserveSig)]
[return: MarshalAs(UnmanagedType.I4)] int GetSecuritySite(out IntPtr site); [MethodImplAttribute(MethodImplOptions.PreserveSig)]
[return: MarshalAs(UnmanagedType.I4)] int MapUrlToZone([In, MarshalAs(UnmanagedType.LPWStr)] string url, out uint zone, [In] uint flags); [MethodImplAttribute(MethodImplOptions.PreserveSig)]
[return: MarshalAs(UnmanagedType.I4)] int GetSecurityId([In, MarshalAs(UnmanagedType.LPWStr)] string url, [Out] IntPtr securityId, [In, Out] ref uint securityIdLength, [In] ref uint reserved); [MethodImplAttribute(MethodImplOptions.PreserveSig)]
[return: MarshalAs(UnmanagedType.I4)] int ProcessUrlAction([In, MarshalAs(UnmanagedType.LPWStr)] string url, uint action, IntPtr policy, uint policyLength, IntPtr context, uint contextLength, uint flags, uint reserved); [MethodImplAttribute(MethodImplOptions.PreserveSig)]
[return: MarshalAs(UnmanagedType.I4)] int QueryCustomPolicy([In, MarshalAs(UnmanagedType.LPWStr)] string url, ref System.Guid key, out IntPtr policy, out uint policyLength, IntPtr context, uint contextLength,
uint reserved); [MethodImplAttribute(MethodImplOptions.PreserveSig)]
[return: MarshalAs(UnmanagedType.I4)] int SetZoneMapping(uint zone, [In, MarshalAs(UnmanagedType.LPWStr)] string pattern, uint flags); [MethodImplAttribute(MethodImplOptions.PreserveSig)]
[return: MarshalAs(UnmanagedType.I4)] int GetZoneMappings([In] uint zone, out System.Runtime.InteropServices.ComTypes.IEnumString mappings, [In] uint flags); }
#if LANVODEX_HTML_DOM_GROUP // IDisposableResource: out with the HTML DOM group (named by nothing the public front reaches)
internal interface IDisposableResource : System.IDisposable
{
[System.Runtime.CompilerServices.SpecialName] DomNode Node();
[System.Runtime.CompilerServices.SpecialName] int Mode();
[System.Runtime.CompilerServices.SpecialName] StreamOptions Owner();
[System.Runtime.CompilerServices.SpecialName] bool IsOpen();
[System.Runtime.CompilerServices.SpecialName] DomNode Current();
[System.Runtime.CompilerServices.SpecialName] void SetNode(DomNode node);
DomNode Read();
DomNode Peek();
DomNode Seek();
DomNode Flush();
DomNode Close();
}
#endif
#if LANVODEX_HTML_DOM_GROUP // IResourceFactory: out with the HTML DOM group (named by nothing the public front reaches)
internal interface IResourceFactory { IStreamResult Create(DomNode node, int mode, StreamOptions options, bool readOnly); IDisposableResource Open(DomNode node, int mode, StreamOptions options, bool readOnly); }
#endif
internal struct Margins3 {
public int Left; public int Top; public int Right; public int Bottom; public BoundingBox3 Style; }
#if LANVODEX_024_UNNAMED_INTERFACES // IValidator: named by no compiled file; on a type held nowhere (IValidationRule)
internal interface IValidator { bool Validate(IValidationRule rule); }
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // ICloneablePoint: named by no compiled file; on types or members held nowhere
internal interface ICloneablePoint : System.ICloneable { [System.Runtime.CompilerServices.SpecialName] ContentPart2 Location(); ICloneablePoint Copy(); void Translate(double dx, double dy); }
#endif
internal struct SegmentEntry { public ISegmentSource Source; public IntPtr Handle; }
#if LANVODEX_024_UNNAMED_INTERFACES // IBrushProvider (brush, font, colour, pattern sources; three of their types held nowhere): named by no compiled file (RenamedTypes holds no alias IActionCollection)
internal interface IBrushProvider {
[System.Runtime.CompilerServices.SpecialName] IBrushSource Brush();
[System.Runtime.CompilerServices.SpecialName] IFontSource Font();
[System.Runtime.CompilerServices.SpecialName] ColorSpec Color();
[System.Runtime.CompilerServices.SpecialName] IPatternSource Pattern(); }
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // ITextProvider: named by no compiled file; on a type held nowhere (IFontStyle)
internal interface ITextProvider { IFontStyle GetStyle(); }
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // IFontFamily: named by no compiled file; on a type held nowhere (DataSeriesValue)
internal interface IFontFamily : IFontSource { DataSeriesValue GetValue(string name); }
#endif
internal struct LabelMetrics {
internal string Text; internal string Format; internal double Angle; internal SizeF Size; internal System.Drawing.RectangleF Bounds;
}
internal delegate void ActionCallback();
#if LANVODEX_024_UNNAMED_INTERFACES // IPlotOptions: named by no compiled file; on types or members held nowhere
internal interface IPlotOptions
{
[System.Runtime.CompilerServices.SpecialName] ActionTarget Axis();
[System.Runtime.CompilerServices.SpecialName] void SetAxis(ActionTarget axis);
[System.Runtime.CompilerServices.SpecialName] LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition Position();
[System.Runtime.CompilerServices.SpecialName] bool IsVisible();
[System.Runtime.CompilerServices.SpecialName] bool IsReversed();
void Reset();
}
#endif
