// Type-name joins of the graphics files (global using aliases).
// MetafileReader: the 015/024 name of the binary metafile record reader (BinaryReader) that 062 names MetafileBinaryReader.
global using MetafileReader = global::MetafileBinaryReader;
// DocumentContext3: the 024 name of the page content renderer interface (024 GraphicsRenderer : IDisposable, DocumentContext3; ImageDecoder((DocumentContext3)renderer, ...)) that 062 names IContentRenderer (PageContentRenderer : IDisposable, IContentRenderer; ImageDecoder(IContentRenderer, PdfObject)).
global using DocumentContext3 = global::IContentRenderer;
// IContentElementList: the 024 name of the parsed content operations list (024 ContentParser.Parse(), DocumentContext.Layers(): Count(), Clear(), enumerated) that 062 names OperationCollection (ContentStreamParser.Parse(), PageContentRenderer.contentElements).
global using IContentElementList = global::OperationCollection;
// GdiApi: the 024 GDI renderer's name for the gdi32 calls (SaveDC/RestoreDC, Set/GetMapMode, SetGraphicsMode, SelectObject, ArcTo...) that 062 GdiNative stands in for.
global using GdiApi = global::GdiNative;
// ClipState3: the 024 name of the renderer's colour and path state (GraphicsRenderer cacheStore, pushed and popped with the graphics state; PdfPageBase.GraphicObject with Set/GetStroke/FillColorSpace) that 062 names ColorState (PageContentRenderer currentState / colorStateStack).
global using ClipState3 = global::ColorState;
// PixelCanvas: the 024 image decoders' name for the RGBA pixel canvas written out as PNG (new PixelCanvas(w, h), SetPixel(x, y, r, g, b, a), GetStream(), Dispose()) that 015 names BitmapCanvas (same constructor and SetPixel overloads, ToMemoryStream, Clear).
global using PixelCanvas = global::BitmapCanvas;
// GraphicStringHelper: the 024 page renderer's name (GraphicsRenderer.RenderText: new GraphicStringHelper(text), setters, Draw(g, renderer, flag), GetAdvance()) for the text run 062 names StyledText (PageContentRenderer.DrawGlyph: new StyledText(text), the same settings in the same order, Draw(g, renderer, flag), XPosition); 024's own StyledText is an unrelated layout class.
global using GraphicStringHelper = global::StyledText;
// PdfFontResource, PdfTextFormatter, sprἊ: 062 names of the font resource used while content is rendered or its text extracted (PdfPageBase LineFormatters: List<PdfFontResource> = new List<PdfTextFormatter>(); StyledText.Font; PageContentWriter.SetFont) whose compiled copy is 024 TextOperandParser (062's own copy, FontTool.cs (not compiled), has the same constants, fields and members in the same order: FontFile/FontFile2/FontFile3/Flags, fontViewer = FontViewer, LoadState = operatorHandler, IsReady = IsLoaded, Descriptor = FontDescriptor, Widths = GlyphWidths, GetFontWithRefresh = LoadFont, ResolveFont = FindFont, ...).
global using PdfFontResource = global::TextOperandParser;
global using PdfTextFormatter = global::TextOperandParser;
global using sprἊ = global::TextOperandParser;
// AutomaticField: the canvas's name (PdfCanvas.DrawTemplate: new AutomaticField(field, location, scaleX, scaleY); OnBeginSave: Field().PerformDraw(canvas, Location(), HorizontalScale(), VerticalScale())) for the automatic-field placement 062 names AutomaticFieldPlacement (same constructors and accessors; 024 copy in SvgConverter.cs).
global using AutomaticField = global::AutomaticFieldPlacement;
// FontCacheTable, sprỉ: the page renderer's and the font resource's names (GraphicsRenderer.FontCache, ProcessContent(fontCache); TextOperandParser.GetDocumentFontCache(); PdfToImageConverter: sprỉ fontCache = document.DocumentFontCache) for the document's font cache, 024 PdfDocumentBase.DocumentFontCache : PdfFontCache.
global using FontCacheTable = global::PdfFontCache;
global using sprỉ = global::PdfFontCache;
// FlateDecodeStream: the image decoder's name (062 ImageDecoder.GetDecodedStream: new FlateDecodeStream(stream, predictor, colors, bitsPerComponent, columns), ReadHeader(), SetErrorBehavior(ErrorBehaviorEnum.ReturnSuccessBytes), Read) for the Flate decoding stream 062 names InflateStream (same constructor, members and nested enum).
global using FlateDecodeStream = global::InflateStream;
// AutoFieldLayout: the 015 name (PdfAutomaticField.Draw: graphics.AutomaticFields.Add(new AutoFieldLayout(this, new PointF(x, y)))) of the same automatic-field placement (015 AutoFieldLayout.cs: same fields, constructors and accessors as 062 AutomaticFieldPlacement).
global using AutoFieldLayout = global::AutomaticFieldPlacement;
// CachedTemplate: the 015 automatic fields' name (PdfSingleValueField/PdfMultipleValueField: new CachedTemplate(template, value) per document or canvas) for the template-and-value pair 062 names TemplateReference (015 CachedTemplate.cs: same two fields, constructors and Get/Set pairs; label = name).
global using CachedTemplate = global::TemplateReference;
// PageObjectRenderer: 024's scrambled copy (out, LanvoDex.Graphics.props) of the form/pattern XObject renderer 024 ContentHelper (same ctor (PdfDictionary, string), same fields and members in the same order); its one compiled caller outside the copy, 024 FormFieldAppearanceBuilder (itself the copy of 062 PageResourceCollector), builds it by that name.
global using PageObjectRenderer = global::ContentHelper;
// PageImage: the same copy's name (out) of the page render context 024 DocumentContext (ctor(PdfPageBase), GetPageBounds, GetRotation ... same members); 024 PdfGraphicsContext takes it by that name.
global using PageImage = global::DocumentContext;
// GraphicsFormatHelper: 015's name (BitmapImage2.2: CreateBitmap(width, height)) of the image file format helper 062 ImageFormatHelper (015 GraphicsFormatHelper.cs, out: the same members in the same order under other names).
global using GraphicsFormatHelper = global::ImageFormatHelper;
// ImageFormatDetector: 015's name (RasterImage, 062 ImageRenderer) of the same image file format helper (015 ImageFormatDetector.cs, out; its member names are forwarded in ImageFormatHelper.CallerNames.cs).
global using ImageFormatDetector = global::ImageFormatHelper;
// CommonUtils: another name (062 ImageFormatHelper, EmbeddedFile2, EmfPlusObjectReader, FontFileLoader and others: CeilingDivide, CopyStream, EncodeCharSequence, GetDefaultValue, GetFilePaths, IsNotNullOrEmpty, IsOdd, PeekBytes, ReadAllStreamBytes, RoundUpToMultiple, ThrowIfNullOrEmpty, ToMemoryStream, TruncateToInt) of the static helper 062 CommonHelper, which declares every one of those members under the same name (A's alias Utilities = CommonHelper is the same class under a third name).
global using CommonUtils = global::CommonHelper;
// ThemeResolver, DocumentTheme: 062 names of the DrawingML theme resolver IThemeResolver (062 InternalInterfaces.2: ResolveColor(ThemeColor) -> IHierarchy, ResolveFont, Get*Style): 062 spr_.13.cs's ThemeColorFill.Apply(ThemeResolver resolver) calls resolver.ResolveColor(ThemeColor) and passes the result's Process(resolver, ...); HexColor/ThemeColorFill override ProcessChain.Apply(DocumentTheme) with Apply(ThemeResolver); ContainerElement/DefaultEffectRenderer(DocumentTheme) hand it to EffectRendererBase(ThemeResolver).
global using ThemeResolver = global::IThemeResolver;
global using DocumentTheme = global::IThemeResolver;
// ChartRenderContext, ChartContext, ChartContext3: the 015 and 024 renderings' names of the chart render context 062 ChartContext2 (the shape stack with CurrentState/Push/Pop, StyleResolver, DataSet, PlotSize, GapWidth: 015 ChartSeriesBuilder/LegendLayout, 024 ArcRenderer/ChartFormatHelper (ahlq/ahlp/ahlt = StyleResolver/CurrentState/PlotSize), 062 BezierPathWriter/ChartPlotter (CurrentState, StyleResolver)); 015 ChartRenderContext.cs, the same class member for member, is out (LanvoDex.Graphics.props).
global using ChartRenderContext = global::ChartContext2;
global using ChartContext = global::ChartContext2;
global using ChartContext3 = global::ChartContext2;
// ChartRendererBase: the 015/024/062 renderings' name of the chart renderer base 015 ChartSeriesBuilder (abstract RenderPlot(IPlaneLayout, context), legend entries by category (AddCategoryEntries) or by series (AddSeries), upper/lower series, drop and high-low lines); 015 ChartRendererBase.cs, the same class member for member, is out (LanvoDex.Graphics.props). ChartCanvas and ChartLabelHost, the plane and legend of that copy, are ChartSeriesBuilder's IPlaneLayout and 015 LegendLayout.
global using ChartRendererBase = global::ChartSeriesBuilder;
global using ChartCanvas = global::IPlaneLayout;
global using ChartLabelHost = global::LegendLayout;
// GroupContext: the 024 renderers' (ArcRenderer, BezierCurveRenderer, StockChartRenderer) name of the chart legend layout 015 LegendLayout; 024 GroupContext.cs is out (LanvoDex.Graphics.props).
global using GroupContext = global::LegendLayout;
// ChartBase, ChartGroup: the 015/024 and 062 renderings' names of the chart group base 015 DmlChartBase (attributes, axis ids X/Y/Z, series list, vary colours, data labels, stacked totals, renderer made by chart type); 015 ESDmlChartGroup.cs (ChartBase) and 062 ChartGroup.cs, the same class member for member, are out (LanvoDex.Graphics.props).
global using ChartBase = global::DmlChartBase;
global using ChartGroup = global::DmlChartBase;
// RadarChartModel: 015's name (LegendLayout: ((RadarChartModel)chart).RadarStyle) of the radar chart group 062 RadarChartGroup; 015 RadarChartModel.2.cs, the same members on the wrong base, is out (LanvoDex.Graphics.props).
global using RadarChartModel = global::RadarChartGroup;
// CartesianChartPlane: the 024 renderers' name (ArcRenderer, BezierCurveRenderer casts; AxisLayout base) of the 2D cartesian chart plane 015 CartesianPlaneRenderer.9 (constructed by PlotLayout.2); 015 CartesianChartPlane.7.cs and CartesianChartRenderer.2.cs, the same class step for step, are out (LanvoDex.Graphics.props).
global using CartesianChartPlane = global::CartesianPlaneRenderer;
// DmlChartPlaneRenderer: 015's name (CartesianPlaneRenderer.9, DmlChartPolarPlaneRenderer: base(horizontalAxis, verticalAxis, context, rect)) of the chart plane base 015 ChartPlaneLayout (ctor (ChartAxis, ChartAxis, ChartRenderContext, RectangleF), axis pair, offsets, layers).
global using DmlChartPlaneRenderer = global::ChartPlaneLayout;
// RenderCanvas, PostScriptLayer: 024 RenderFactory's and 015 LayerFactory's names (CreatePsContext / CreatePostScriptLayer: new X(layer[, matrix]); 015 TextElement4: context as PostScriptLayer) of the PostScript view layer's page canvas 062 PageRenderer4 (built by 062 RenderObjectFactory; group/clip stacks, GDI caps/joins, alpha limits, text/image/shape appends); 024 RenderCanvas.cs and 015 PostScriptLayer.cs, the same class step for step in other namings, are out (LanvoDex.Graphics.props).
global using RenderCanvas = global::PageRenderer4;
global using PostScriptLayer = global::PageRenderer4;
// CartesianAxisRenderer: the 024 chart renderers' name (ChartRenderer, TrendlineRenderer.2: (CartesianAxisRenderer)plane, ToPoint, ComputeSpacing) of the 2D cartesian chart plane 015 CartesianPlaneRenderer.9; 024 CartesianAxisRenderer.2.cs, the same plane in another rendering, is out (LanvoDex.Graphics.props).
global using CartesianAxisRenderer = global::CartesianPlaneRenderer;
// LayerRenderState, GraphicsStateWrapper: the 015 and 024 names (015 LayerFactory.CreateLayerSpec, 024 RenderFactory.CreateBaseLayer: new X(layerType); casts in the PS canvas) of the view layer's graphics-state decorator 062 GraphicsStateProxy; 015 LayerRenderState.cs and 024 GraphicsStateWrapper.2.cs, the same class under other member names, are out (LanvoDex.Graphics.props).
global using LayerRenderState = global::GraphicsStateProxy;
global using GraphicsStateWrapper = global::GraphicsStateProxy;
// SizedLayout: 015 PlotLayout.2's name (new SizedLayout(chartRect.Size, inner) for pie and doughnut charts) of the pie chart plane 015 ChartAreaLayout (ctor (SizeF, bool), IPlaneLayout, PlaneType Pie).
global using SizedLayout = global::ChartAreaLayout;
// sprᯩ: the 062 name (casts of path/figure/node elements added to layers and groups; ElementList4 and LayoutRectangle derive from it overriding Accept(sprẸ)) of the content element base 062 ContentNode, = the 015 element base PathElement2 (below); 024 spr_.48.cs, an unrelated polar chart plane of that name, is out (LanvoDex.Graphics.props).
global using sprᯩ = global::PathElement2;
// ShapePath: the 062 renderers' and 015 chart layout's name (new ShapePath(), FromLine, FromRect2, Options/Style pairs) of the path geometry 015 PathGeometry2; 015 ShapePath.cs, the same class as properties, is out (LanvoDex.Graphics.props).
global using ShapePath = global::PathGeometry2;
// PathShape: the 062 name (062 ChartSeriesRenderer/ShapeFactory FromPoints/FromRectangleSegment, EmfPlusPathReader, ExtentCalculator Enter(PathShape) = ElementVisitor Enter(PathGeometry2), HtmlWriter.2, Interfaces IDmlEffect) of the path geometry 015 PathGeometry2 (same fields and members: pen, brush, fill mode, Previous = Next, Owner = Effect, IsClosed = IsLastFigureClosed, AssignOwner = ApplyEffect, Copy/Clone(bool) = Duplicate/CopyWith); 062 PathShape.cs is out (LanvoDex.Graphics.props), the 062 member names are forwarded in PathGeometry2.CallerNames.cs.
global using PathShape = global::PathGeometry2;
// PsPath: the 062 element-tree name (BoundsVisitor Enter/Exit(PsPath) = ElementVisitor Enter/Exit(PathGeometry2); PathGradientBrush2(PsPath boundary, center), built by 015 EmfPlusRecordReader2 from a PathGeometry2; RenderContext.ApplyClipPath/ClipSource, fed PageRenderer5's current path and read into DocumentNode.SetHandle(PathGeometry2); ShapeScaler) of the path geometry 015 PathGeometry2. (024 RenderFactory.CreatePath's PsPath, a view-layer ClipState2, means another class.)
global using PsPath = global::PathGeometry2;
// PsPen, sprỞ: the 062 names (RenderContext.CurrentPen, Graphics.WriteStyle/WriteStrokeStyle, ShapeScaler, 015 ChartData/EmfPlusRecordReader2/FillPathBatch; PageRenderer5's scrambled sprỞ: new sprỞ(color), CopyBrush, shape.Options = pen) of the pen 015 PenSettings (the path geometry's Options): the same fields, constructors and members (BaseColor = Tint, Kind = PenKind, Join = LineJoin, DashEnd = DashCapStyle, Dashing = DashStyle, CreatePen = ToPen; forwarded in PenSettings.Setters.cs); 062 PsPen.cs is out (LanvoDex.Graphics.props).
global using PsPen = global::PenSettings;
global using sprỞ = global::PenSettings;
// PenOptions: the 062 metafile renderer base's name (MetafileRenderer.DrawImage(region, pen, brush), overridden by PageRenderer5 with its pen and called by BoundsCalculator2 with RenderContext's pen; ClonableNode.Apply; ObjectTransformer over shape.Options()) of the same pen 015 PenSettings.
global using PenOptions = global::PenSettings;
// Polyline: the 062 name (062 PathFactory/PathRasterizer/PathBuilder.2 new Polyline(...), LineSegment/HtmlWriter.2 figure.GetItem(i) as Polyline, ElementVisitor Enter(Polyline) = Dispatcher Visit(PointListElement)) of the 015 point-list path element PointListElement (same constructors, Points list, deep copy, in-place transform); 062 Polyline.cs, on a PsNode base that stands nowhere, is out (LanvoDex.Graphics.props).
global using Polyline = global::PointListElement;
// PointConverter: the EMF players' name (015 EmfRecordPlayer.2.2/.3/.4, protected.cs record fields, ItemCount, 024 Surface, V: a 32-bit x/y point read from a record, PointConverter.ToPoint/ToPointF/FromPoint, fields X/Y) of the 015 POINTL struct PackedPoint (the same fields and the same three statics); without it the name meant System.Drawing.PointConverter, a type converter.
global using PointConverter = global::PackedPoint;
// BoundsHelper: the EMF players' name (015 EmfRecordPlayer.3/.4/.6 BoundsHelper.ToRectangleF/ToRectangle, Marshal.SizeOf(typeof(BoundsHelper)); the rectangle fields of the record structs in protected.cs and GlyphRef) of the 32-bit left/top/right/bottom rectangle 062 IntRectangle (the same statics; InternalTypes' record structs already use it).
global using BoundsHelper = global::IntRectangle;
// RectRecord: 015 EmfRecordPlayer.3's name (PlayRectangle/PlayEllipse: MarshalStructure(record, typeof(RectRecord)).Bounds) of the one-rectangle EMF record body 015 Wrapper3 (read the same way by 015 MetafileRenderer3.4).
global using RectRecord = global::Wrapper3;
// PathGeometry: the view layer's name (062 RenderLayer: pending sub-paths AddPath(sub.Clone()), AddRectangle, CloseFigure, IsEmpty, Transform; 015 GraphicsStateTracker.PushClip; PageRenderer4's Paint/Fill overrides) of the view-layer path interface 062 IPathGeometry (Interfaces.cs; the 024 segment-length interface of that name is under #if).
global using PathGeometry = global::IPathGeometry;
// sprẸ: the 062 element tree's name (ContentNode/ContentGroup/ElementList4/PathShape Accept(sprẸ); GraphicsPathVisitor and Cursor2.Recorder derive from it overriding Enter/Exit of DocumentNode, ImageElement, PathFigure2, Polyline, ElementList4, sprḖ) of the element visitor 062 ElementVisitor, the same visitor kind for kind as 015 Dispatcher (Enter = Visit, Exit = Process), which the 015 elements' Accept calls; 062 ElementVisitor.cs is out (LanvoDex.Graphics.props).
global using sprẸ = global::Dispatcher;
// ImageFileHelper, TileMetrics: 015's second names (BitmapWrapper, EmbeddedImage, ImageThumbnail, MetafileImage, PenObject, StretchDibExtractor, TextMeasurer, MetafilePlayer2; IVisitorFactory) of the image file format helper 062 ImageFormatHelper and its result 062 ImageBounds; 015 ImageFileHelper.cs and TileMetrics.cs, the same classes under other member names, are out (LanvoDex.Graphics.props; the called names are forwarded in ImageFormatHelper.CallerNames.cs).
global using ImageFileHelper = global::ImageFormatHelper;
global using TileMetrics = global::ImageBounds;
// ImageFrame: 024's name (SvgExporter.2 BuildPattern Width()/Height(), PaperImage.Decoder; both take ImageFormatHelper.LoadImageBytesDetected) of the image bounds-and-resolution result 062 ImageBounds; 024 ImageFrame.cs is out (LanvoDex.Graphics.props).
global using ImageFrame = global::ImageBounds;
// ColorTransformMatrix: 062's name (iGhgsUtr GrayscaleEffect.GetMatrix, LuminanceEffectRenderer.CreateMatrix: the result of 062 ColorMatrixFactory.GetGrayscaleMatrix/CreateToneMatrix, ColorMatrixData) of the 5x5 colour matrix 015 ColorMatrix2.
global using ColorTransformMatrix = global::ColorMatrix2;
// ColorMatrix3: the second name (062 ShapeStyle2.Transform/AppendTransform, PdfPolyGonStyledPen; 015 Layer2.Target, BitmapWrapper, ToneCurveFactory) of the 5x5 colour matrix 015 ColorMatrix2; 015 ColorMatrix3.cs, the same class, is out (LanvoDex.Graphics.props).
global using ColorMatrix3 = global::ColorMatrix2;
// ImageAdjustment: 024's name (BitmapImage.2 ApplyAdjustment/CreateImageAttributes, ImageEditor.RenderState, ReferenceRewriter) of the image attribute layer 015 Layer2 (threshold Opacity, colour maps Elements, colour matrix Target/MergeTarget, colour key Handler), the class 015 BitmapWrapper uses at the same steps; its scrambled member calls renamed to Layer2's.
global using ImageAdjustment = global::Layer2;
// ColorKeyMask: 024's name (BitmapImage.2 colour key, PaperImage.FormatInfo, ReferenceRewriter) of the colour key range 062 ColorRange (Lower/Upper bounds, Contains), which Layer2.Handler holds.
global using ColorKeyMask = global::ColorRange;
// ColorKeyRange: 015's name (RasterImage.ToImageData/ApplyMask/SetColorKey: Contains(r, g, b), Contains(color), GetLowColor/GetHighColor; Layer.Owner) of the same colour key range 062 ColorRange; GetLowColor/GetHighColor = Lower/Upper (ColorRange.cs).
global using ColorKeyRange = global::ColorRange;
// IMetafileObject: 062 GdiBrushObject's name (ObjectType(), Handle()) of the metafile GDI object interface IGdiObject (062 Interfaces.cs).
global using IMetafileObject = global::IGdiObject;
// MetafileRecordNames: the metafile record/raster-operation name table the players and EMF+ readers call (015 MetafileContext,
// MetafileRecordBuilder, MetafilePlayer2: GetEmfPlusRecordName, GetWmfRecordName, GetTernaryRasterOperationName) is 015
// MetafileRecordNameLookup; 015 MetafileRecordNames.cs is the same table with every method named GetName (out, D.props).
global using MetafileRecordNames = global::MetafileRecordNameLookup;
// sprᵦ: 062 ItemCollection2's scrambled name (Add/FindStart/FindEnd/Merge over vertical ranges: new sprᵦ(position, 1f), Top, Intersects, Union) of the vertical range 062 VerticalSpan (ctor (top, height), Top, Height, Intersects, static Union).
global using sprᵦ = global::VerticalSpan;
// LayerHeader: 015 Layer's name (Header, CombineHeaders; RasterImage passes ColorMatrixFactory matrices, IsIdentity, the 5x5 indexer) of the 5x5 colour matrix 015 ColorMatrix2; its Combine is ColorMatrix2.Multiply (call renamed).
global using LayerHeader = global::ColorMatrix2;
// spr᷹: the 062 view layer's scrambled name (PsPathLayer's IArcBuilder.ArcTo(spr᷹, x, y) where 062 Interfaces.cs IArcBuilder takes IPathGeometry; PathBuffer's pending paths; CanvasRenderer's stroke/fill/clip overrides, the scrambled rendering of RenderLayer's PathGeometry ones; GraphicsStateLayer) of the view-layer path interface 062 IPathGeometry.
global using spr᷹ = global::IPathGeometry;
// ArcElement / QuadElement: the 062 element visitor's names (ElementVisitor Enter(ArcElement)/Enter(QuadElement), between Enter(ElementList4) and Enter(ImageElement)) of the 015 arc and bezier path elements ArcPathBuilder and QuadrilateralShape (015 Dispatcher visits the same list in the same order: PointListElement, ObjectList, ArcPathBuilder, QuadrilateralShape, EmbeddedImage).
global using ArcElement = global::ArcPathBuilder;
global using QuadElement = global::QuadrilateralShape;
// ArcSegment: 062 PathFactory's name (CreateArcSegment: new ArcSegment(), Origin/Size of the bounding box, StartAngle/SweepAngle, StartPoint; added to a PathFigure2) of the same 015 arc element ArcPathBuilder (the setters are forwarded in ArcPathBuilder.CallerNames.cs).
global using ArcSegment = global::ArcPathBuilder;
// CubicBezier3: 015's name (ArcBezierBuilder.BuildBezierSegments, PathBuilder4 arcs, QuadrilateralShape.Points, PageScaler, XpsBoundsVisitor, BezierBoundsCalculator, PathBuilder3) of the cubic Bezier segment 062 CubicBezier (the same fields, constructor and split); 015 CubicBezier3.cs is out (LanvoDex.Graphics.props), its member names forwarded in CubicBezier.CallerNames.cs.
global using CubicBezier3 = global::CubicBezier;
// DocumentNode: the 062 name (PageRenderer4/5 groups and root node, RecordScaler, BoundsCalculator2, ChartPlotter, HtmlWriter.2 node.GetItem(i) is PathShape, ExtentCalculator/BoundsVisitor Enter/Exit(DocumentNode) = Dispatcher Visit/Process(ChartSeriesElement)) of the 015 element group ChartSeriesElement (settings = Format, region = Line, transform = Effect/Data, clip = Parent; children are 015 path elements); 062 DocumentNode.cs is out (LanvoDex.Graphics.props), its member names forwarded in ChartSeriesElement.CallerNames.cs.
global using DocumentNode = global::ChartSeriesElement;
// ContentNode, ContentGroup: the 062 names (PageRenderer4/5 layers and groups, MarkerRenderer/BubbleSeriesRenderer/LanvoDex.Asp.2 casts of path geometries and figures, PathBuilder, ExtentCalculator) of the 015 element base PathElement2 and element group PathElementGroup (062; parent link, GetAt/Insert/AddRange/RemoveAt/IndexOf/GetItems added there); 062 ContentNode.cs and ContentGroup.cs are out (LanvoDex.Graphics.props).
global using ContentNode = global::PathElement2;
global using ContentGroup = global::PathElementGroup;
// ElementList4: the 062 name (ElementVisitor Enter(ElementList4) = Dispatcher Visit(ObjectList); GraphicsPathVisitor reads Items) of the 015 bezier-quad list element ObjectList; 062 ElementList4.cs is out (LanvoDex.Graphics.props).
global using ElementList4 = global::ObjectList;
// LayoutRectangle: the 062 name (ElementVisitor.Owner, the tiled region of 062 DocumentNode) of the 015 region RectRegion (Dispatcher's current region; ChartSeriesElement.Line); 062 LayoutRectangle.cs is out (LanvoDex.Graphics.props).
global using LayoutRectangle = global::RectRegion;
// BoundsVisitor: the 062/024 name (024 GraphicsHelper, RenderResult.2, p1362_SeriesBase; 062 DataLabelLayout, HtmlWriter.2, MarkerRenderer: new BoundsVisitor().MeasureBounds(node)) of the element-tree bounds visitor 015 BoundsCalculator3; 062 BoundsVisitor.cs is out (LanvoDex.Graphics.props), MeasureBounds forwarded in BoundsCalculator3.CallerNames.cs.
global using BoundsVisitor = global::BoundsCalculator3;
// ExtentCalculator: 062 RecordScaler's name (new ExtentCalculator(), MeasureNode(group), MaxAbsVertical) of the element-tree extent visitor 015 XpsBoundsVisitor; 062 ExtentCalculator.cs is out (LanvoDex.Graphics.props), its member names forwarded in XpsBoundsVisitor.CallerNames.cs.
global using ExtentCalculator = global::XpsBoundsVisitor;
// ImageElement: the 062/024 name (new ImageElement(location, size, data) in BitmapImageData/BitmapRecord/BitmapLayer; PageRenderer4/5, RecordScaler, HtmlWriter.2; Dispatcher Visit(EmbeddedImage) = ElementVisitor Enter(ImageElement)) of the 015 image element EmbeddedImage; 062 ImageElement.cs is out (LanvoDex.Graphics.props), the 062 property names forwarded in EmbeddedImage.CallerNames.cs.
global using ImageElement = global::EmbeddedImage;
// RectangleInsets: 015's name (EmbeddedImage owner; MetadorraRener, PdfPagePainter, HtmlFragmentBuilder: ComputeHash, IsNullOrEmpty, ApplyToRectF, IsEmpty) of the image crop margins 062 CropMargins (062 ImageElement.Parent); the 015 names forwarded in CropMargins.CallerNames.cs.
global using RectangleInsets = global::CropMargins;
// ChartSeries: 024 IGeometryBuilder's name (TransformPoints(ChartSeries), a chart plane interface named by nothing compiled) of the chart series 015 DataPoint (IPlaneLayout.GetPoints(DataPoint)); 015 ChartSeries.cs, a third rendering of the series, is out (LanvoDex.Graphics.props).
global using ChartSeries = global::DataPoint;
// ChartTextElement: 015 CartesianPlaneRenderer.9's name (axis tick labels: GetBounds(), GetShape() placed and added to the axis group) of the chart label 015 ChartLabel (Bounds, Content); 024 ChartTextElement.cs, a text-sink chart element under that name, is out (LanvoDex.Graphics.props).
global using ChartTextElement = global::ChartLabel;
// sprἄ: 062 GradientBrush's scrambled base (base(PsBrushType.LinearGradient)) = the brush with a transform and wrap mode 062 PsWrappedBrush (protected ctor (PsBrushType), on PsBrush); so HtmlWriter.2's path.Style() is GradientBrush test and gradient.Transform() hold.
global using sprἄ = global::PsWrappedBrush;
// spr᳑: 062 BubbleSeriesRenderer's name (new spr᳑(plane point, bubble size); point.ᜀ()/ᜁ(); passed to DataLabelLayout.CreateCentered(..., PointMarker marker)) of the bubble point 024 PointMarker (ctor (PointF, float)); 015 PointMarker.cs, an action element under that name, is out (LanvoDex.Graphics.props).
global using spr᳑ = global::PointMarker;
// PageNode: the 062 name (PageRenderer4: new PageNode(width, height), AddChild(layer), added to the registry's page list; InternalInterfaces.2 PageNodeHandler; under SvgPage, HtmlWriter.2's page: WidthValue/HeightValue, GetCount/GetAt, Add3) of the 015 page element SizedShape (a PathElementGroup with a size and a layer: the same two constructors; RoundedWidth/RoundedHeight = WidthValue/HeightValue, forwarded in SizedShape.Fields.cs); 062 PageNode.cs, on the 062 node base and visitor, is out (LanvoDex.Graphics.props).
global using PageNode = global::SizedShape;
// BrushElement: the 024 name (BrushFactory.2 CreateBrush(BrushElement): GetBrushType(), cast to the solid (ChildInfo = SolidBrush2), hatch, texture and gradient brushes; HatchBrush2 : BrushElement with base(PsBrushType.Hatch); BitmapImage.2, LineFormat, PatternBrush, ReferenceRewriter) of the brush base 062 PsBrush (ctor(PsBrushType), GetBrushType).
global using BrushElement = global::PsBrush;
// XPSLoader, sprḡ: the names XpsConverter and XPSRenderer give the XPS package reader 062 names XpsPackageReader (new XPSLoader(path|stream), Load(), DeserializePart(part, type), ResourceDictionaries, Images, TrueTypeFonts, StreamsByName, OpenPart, OpenFontStream, OpenStreamForName).
global using XPSLoader = global::XpsPackageReader;
global using sprḡ = global::XpsPackageReader;
// XPSToPdfContext, XpsDrawingContext: XpsConverter's and XpsPageRenderer's names for the fixed-page drawer 062 names XPSRenderer (new XPSToPdfContext(page, loader, fixedPage), Canvas, DrawCanvas, DrawGlyphs, DrawPath3, Dispose).
global using XPSToPdfContext = global::XPSRenderer;
global using XpsDrawingContext = global::XPSRenderer;
// IScaledShape, IScalableShape: 062 PathBuilder's/AnchoredPoint's and ShapeScaler's (its implementer's) names (Scale(), Rotation(), IsVisible(), Hit, SetLocation, Draw) of the shape a preset-geometry path is built against, 062 IShapeNode (Interfaces.cs).
global using IScaledShape = global::IShapeNode;
global using IScalableShape = global::IShapeNode;
// GdiPenObject: the 062/024 players' name (BoundsCalculator2, RenderContext, ObjectRegistry2.2: new GdiPenObject(), ReadPen16, SetBrush, SetPenStyle, CreateNativePen) of the GDI pen object 062 MfObjPenBase; 024 GdiPenObject.cs is out (LanvoDex.Graphics.props).
global using GdiPenObject = global::MfObjPenBase;
// DrawingHost, PlayerOptions: the 062 metafile sessions' names (DrawingSessionBase(MetafileImage, DrawingHost) host with Dispose, warning context, stop/fail flags; BoundsCalculator2(image, new PlayerOptions()); PageRenderer5/RecordReader2 options) for the playback host 015 PageRecorder: 062 DrawingSessionBase is 015 CaptureBase(MetafileImage, PageRecorder) field for field (host, image, size, ready flag, Dispose of both, TryLoad/TryCapture, warning reporter of the host); the 062 flag names are forwarded in PageRecorder.DrawingHostNames.cs.
global using DrawingHost = global::PageRecorder;
global using PlayerOptions = global::PageRecorder;
// DefaultRecordSink: 062 MetafileStringReader's name (base(new MetafileImage(data), new DefaultRecordSink())) for the same default host; its 024 copy CommentStringReader passes new PlayerOptions().
global using DefaultRecordSink = global::PageRecorder;
// IWarningReporter: 015's name (CaptureBase.GetSurface, PageRecorder.GetWarningReporter, MetafileContext.WarningLog().Warn, PdfPagePainter, DefaultOptions) of the warning receiver 015 IWarningSink (FenteRa.8.cs: Warn(type, source, message[, data])); 015 ImageConverter.cs (IWarningReporter) and ImageConverter.2.cs (IWarningSink) are the same class.
global using IWarningReporter = global::IWarningSink;
// CaptureBase, MetafilePlayer2, EmfRecordHandlerBase: the 015 names (015 MetafileImage new MetafilePlayer2(this), StretchDibExtractor, EmfCommentRecordHandler) of the WMF/EMF playback sessions built as the 062 chain DrawingSessionBase, BoundsCalculator2 (WMF record player: bounds pass and scaled pass) and RecordReader2 (EMF record loop): the same fields and steps under other member names; the 015 copies are out (LanvoDex.Graphics.props), the callers use the 062 member names.
global using CaptureBase = global::DrawingSessionBase;
global using MetafilePlayer2 = global::BoundsCalculator2;
global using EmfRecordHandlerBase = global::RecordReader2;
