using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Dom.Events;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.Graphics;

#if LANVODEX_024_UNNAMED_INTERFACES // ITransformer: named by no compiled file, on types held nowhere
/// <summary>
/// A transformer reads from an XmlReaderBase and either writes straight to an ElementWriter3 or
/// returns the parsed value as a DmlEffect.
/// </summary>
internal interface ITransformer
{
    void Transform(ElementWriter3 writer, XmlReaderBase reader);
    DmlEffect Read(XmlReaderBase reader);
}
#endif

internal interface IMessageSink2
{
    void Write(string message);
}

#if LANVODEX_024_UNNAMED_INTERFACES // IResolver3: named by no compiled file; it is the only namer of XmlReaderBase, Destination (a shape frame on FontSet) and FontSet, which are out
internal interface IResolver3
{
    Destination Resolve(XmlReaderBase reader);
    FontSet Find(XmlReaderBase reader);
}
#endif

// 024's segment-length path interface (GetSegmentLengths/GetSubPath/GetSegmentIndex): implemented only by 024 PointPath (not built) and
// called by no compiled file; the name IPathGeometry belongs to 062 Interfaces.cs's view-layer path (IPathBuilder.Append, IArcBuilder.ArcTo).
#if LANVODEX_024_PATH_SEGMENTS_COPY
/// <summary>
/// Figures are addressed by a zero-based figure index, and points inside a figure by a point index,
/// which GetSegmentIndex maps to a segment position.
/// </summary>
internal interface IPathGeometry
{
    float[] GetSegmentLengths();
    GraphicsPath GetPath(int index);
    RectangleF Bounds();
    RectangleF OuterBounds();
    GraphicsPath OutlinePath();
    PointF StartPoint();
    PointF EndPoint();
    void AddPoint(PointF point);
    void AddArc(float x, float y, bool clockwise);
    bool IsClosed(int figure);
    float GetFigureLength(int figure);
    /// <summary>
    /// Takes a start position and a count, not a start and an end, so GetSubPath(2, 3) covers
    /// positions 2, 3 and 4.
    /// </summary>
    GraphicsPath GetSubPath(int start, int count);
    int GetPointCount(int figure);
    int FigureCount();
    int GetSegmentIndex(int figure, int point);
}
#endif

internal interface IPositioned
{
    ChartAxis Origin();
    ChartAxis Extent();
}

/// <summary>
/// Most bounds methods come in two forms, one in local coordinates and one taking a Matrix, so
/// callers can ask for the box after a transform without changing the stored transform.
/// </summary>
#if LANVODEX_024_UNNAMED_INTERFACES // IBoundedShape: named by no compiled file (only a comment in 024 Subsample.cs names it); it is the one namer of 024 source.cs ClipRegion
internal interface IBoundedShape
{
    RectangleF Bounds();
    RectangleF TransformedBounds(Matrix matrix);
    RectangleF ControlBounds();
    RectangleF TransformedControlBounds(Matrix matrix);
    void SetTransform(Matrix matrix);
    Matrix Transform();
    /// <summary>
    /// This is expected to be the inverse of Transform(), which lets a point in world space be
    /// mapped back into shape space for hit tests.
    /// </summary>
    Matrix InverseTransform();
    Matrix WorldTransform();
    RectangleF GetStrokeBounds();
    RectangleF GetBoundsWith(Matrix matrix);
    void SetVisible(bool visible);
    bool IsVisible();
    void SetClip(ClipRegion clip);
    ClipRegion GetClip();
    bool ContainsPoint(PointF point);
    bool ContainsRectangle(RectangleF rectangle);
}
#endif

// 024's text-run interface (IsBold/IsItalic/Font/Direction/Brush/ColorKey/Text/Apply/Reset/Clear): no compiled file implements
// or calls these members; the name ITextRun belongs to 015's font-face interface (DocumentFont, PdfFont2, OpenTypeFace; ITextRun.cs).
#if LANVODEX_024_TEXTRUN_COPY
internal interface ITextRun
{
    bool IsBold();
    bool IsItalic();
    TextStyle Font();
    EventPhaseType Direction();
    TextStyle Brush();
    ulong ColorKey();
    string Text();
    /// <summary>
    /// Sets the text and the bold and italic flags in a single call, so the three values change
    /// together.
    /// </summary>
    void Apply(string text, bool bold, bool italic);
    void Reset();
    void Clear();
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // IStyledNode: named by no compiled file, on types held nowhere
internal interface IStyledNode : ContentStream4
{
    GlyphEntryList Entries();
    ContentStream4 Parent();
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // IConverterFactory: named by no compiled file, on types held nowhere
internal interface IConverterFactory
{
    ActionWriter Create(XmlReaderBase reader);
}
#endif

internal interface IIndexedData
{
    int Length();
    int Capacity();
    byte[] Data();
}

#if LANVODEX_015_ACTION_DICTIONARY // IDrawingContext: named by no compiled file; out with IEvaluator/015 ActionDictionary (LanvoDex.PdfCore.props)
/// <summary>
/// Groups the current canvas, brush, pen, font and transform. Only the brush and the font have
/// setters here, so the other members are read-only through this interface.
/// </summary>
internal interface IDrawingContext
{
    ActionWriter Canvas();
    ChartBlock Brush();
    void SetBrush(ChartBlock brush);
    IEvaluator Pen();
    DmlBWMode BlackWhiteMode();
    ElementWriter3 State();
    FrameAxis Font();
    void SetFont(FrameAxis font);
    LabelAxis Transform();
}
#endif

internal interface IGeometryBuilder
{
    PointF MakePoint(float x, float y);
    PointF[] TransformPoints(ChartSeries series);
    PointF CurrentPoint();
    void AddRectangle(float x, float y, float width, float height);
    void ClearPath();
    void BeginFigure();
    void EndFigure();
    RectangleF PathBounds();
    RectangleF ClipBounds();
    float Left();
    float Top();
    float Width();
    float Height();
    DmlChartPlaneType PlaneType();
}

internal interface IListFilter
{
    ArrayList Filter(ArrayList items, IScalar scalar);
}

internal interface IStringMapper
{
    string Map(string value);
}

#if LANVODEX_024_UNNAMED_INTERFACES // IVisitorTarget (Accept(VisitorNode), a type held nowhere): named only by 024 Subsample.cs IAcceptor2, which nothing names and is under #if too
internal interface IVisitorTarget
{
    void Accept(VisitorNode node);
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // ICharMetrics: named by no compiled file, on types held nowhere
internal interface ICharMetrics
{
    char Character();
    FontFace2 Glyph2();
    GlyphMetrics Outline();
    double Advance();
    double Ascent();
    int GlyphIndex();
    int Code();
}
#endif

internal interface IIndexPair
{
    int First();
    void SetFirst(int value);
    int Second();
    void SetSecond(int value);
}

internal interface IPageVisitor
{
    void VisitPage(ActionNode node);
}

#if LANVODEX_024_UNNAMED_INTERFACES // IMetricsProvider: named by no compiled file, on types held nowhere
/// <summary>
/// Apart from the arithmetic helpers, SetScale and SetRotation are the only members that change
/// state, so Scale() and Rotation() can differ between calls.
/// </summary>
internal interface IMetricsProvider
{
    bool IsScaled();
    GlyphBounds Origin();
    GraphicsState3 State();
    uint Flags();
    double Scale();
    void SetScale(double value);
    double Rotation();
    double Skew();
    void SetRotation(double value);
    double MinValue();
    double MaxValue();
    double Tolerance();
    double Distance(FontFace2 first, FontFace2 second);
    double Multiply(double value);
    double Divide(double value);
    double Add(double value);
    double Subtract(double value);
    double Clamp(double value);
}
#endif

#if LANVODEX_SMALL_WRITER_FONT_CONTEXT
// Out: a font-context interface over the small writer's PdfObject2 (two copies: 024 LanvoDex.9.cs, Interfaces.cs), named by no compiled file.
internal interface IFontContext
{
    Font FontHandle();
    float FontSize();
    CjkFontData FontStyle();
    FontDescriptor2 FontFamily();
    PdfObject2 CreateMetrics();
    bool ContainsFont(PdfFontBase font);
    void ResetMetrics();
    /// <summary>
    /// Returns int widths rather than float, so callers get whole units and any fractional advance
    /// is not available through this call.
    /// </summary>
    int GetCharWidth(char c);
    int GetTextWidth(string text);
    /// <summary>
    /// There are two overloads, one per character and one per string, so a caller can check a whole
    /// run of text in one call.
    /// </summary>
    bool CanEncode(char c);
    bool CanEncode(string text);
    void Flush();
}
#endif

#if LANVODEX_024_PARAGRAPH_FORMAT_COPY // ITextLayout (LineSpacing/Indent/Padding/margins): no compiled file implements it or calls these members; the built ITextLayout is the 015 paragraph format in 062
internal interface ITextLayout
{
    TextAlignment Alignment();
    double LineSpacing();
    double Indent();
    double Padding();
    RendererBase LeftMargin();
    RendererBase RightMargin();
    RendererBase TopMargin();
}
#endif

internal interface INodeCollection
{
    ArgbColor Convert(ArgbColor value);
    INodeCollection Clone();
}

#if LANVODEX_024_UNNAMED_INTERFACES // IScalarValue: named by no compiled file, on types held nowhere
internal interface IScalarValue
{
    double Value();
    double Minimum();
    double Maximum();
    void Update(LayoutBase2 layout, RendererBase renderer);
    void SetValue(double value);
    void SetMinimum(double value);
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // IExtendedSurface: named by no compiled file, on types held nowhere
/// <summary>
/// Has two Fill overloads, one for a width-by-height rectangle and one for a single run of a given
/// length that starts at x, y.
/// </summary>
internal interface IExtendedSurface : DocumentContext4
{
    void Fill(int x, int y, int width, int height);
    void Fill(int x, int y, int length);
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // IFactoryPair: named by no compiled file; its parameter, the 062 chart data model's ChartDataSource, is out
internal interface IFactoryPair
{
    ArgbColor CreateFirst(ChartDataSource source);
    ArgbColor CreateSecond(ChartDataSource source);
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // IDocumentContext: named by no compiled file, on types held nowhere
internal interface IDocumentContext
{
    StreamHandle Document();
    PageResources2 Page();
    AnnotationList2 Resources();
    DestinationRef2 Options();
    OutlineTree Parent();
    IMessageSink2 Messages();
    FontCollection Cache();
    void Attach(SegmentedByteBuffer buffer);
}
#endif
