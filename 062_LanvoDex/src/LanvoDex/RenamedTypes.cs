// Names under which one rendering of this library uses a class that another rendering holds
// under another name. Each pair was found by lining up the copies of one class from the three
// folders (062, 015, 024) token by token: where one copy names X and the other Y in the same
// place, X is joined to Y here, so the callers of X run on the class Y.
global using AffineMatrix3 = global::TransformMatrix;
global using AlignmentMode = global::ArgbColor;
global using ArcGeometry2 = global::ArcGeometry;
// ArrayHelper, FloatArrayHelper: the callers' names (015 IntList, 024 IntList2.2 binary search; 015 ArrayUtil empty result) of the array helper 024 ArrayHelpers (EmptyBytes, BinarySearchInt/Float/Byte); 015 ArrayUtil is the LZ decompressor, not this class.
global using ArrayHelper = global::ArrayHelpers;
global using FloatArrayHelper = global::ArrayHelpers;
global using AxisInfo = global::ChartAxis;
global using AxisMath = global::TextLayoutHelper;
global using AxisModel = global::ChartAxis;
global using AxisSegment = global::DataPoint;
global using AxisTick = global::DataPoint;
global using BaseElement = global::LayoutElement;
global using BinaryFieldIO = global::BinaryHelpers;
global using BinaryFontReader = global::BigEndianReader2;
global using BinaryReaderSource = global::BigEndianReader2;
global using BinaryStream = global::BigEndianReader;
// BitmapFactory: its callers (024 BitmapAdapter: CreateBitmap(width, height)) mean the image file helper 062 ImageFormatHelper, as ImageLoader's do (RenamedTypes.HyperlinkAnnotation.cs).
global using BitmapFactory = global::ImageFormatHelper;
global using Block2 = global::LayoutElement;
global using BoxCommand = global::BoundsRecord;
global using IPdfPrimitive = global::PdfObject;
global using IPdfStream = global::IPdfWriter;
global using BrushObject = global::GdiBrushObject;
global using BrushRecord = global::Brush2;
// No alias BrushStyle = ShapeRenderContext: no built file names BrushStyle as a type (its users 015 ElementFactory.3, TransformedShape, DmlTextPropertiesWriter, StyledElementWrapper are not built); 024 ShapeRenderContext.cs (a chart-area shape builder on types held nowhere) is out.
// No alias ByteImage = Glyph: its users (015 StreamHeader2/GenericRegionDecoder, the JBIG2 copy) are under #if; the 062 Glyph class is out (alias of GlyphPage, RenamedTypes.PdfCore.cs).
global using ByteReader2 = global::BigEndianReader2;
global using CMapMapping = global::CharacterMap;
global using CategoryLabel = global::ChartLabel;
global using CharTypeNative = global::NativeKernel;
global using CharacterMaps = global::SymbolTables;
// No aliases ChartDataReference = ChartDataSource, ChartDrawContext = IChartPlane: no built file names them; the 062 chart data model they name is out (LanvoDex.Graphics.props).
global using ChartMath = global::TextLayoutHelper;
global using ChartSeriesLayout = global::ChartReferences;
global using ClipNode = global::PathBuilder4; // the path figure (ClipNode.FromRectangle); 015 PathSegment3.cs, a copy of it on the wrong base, is out (LanvoDex.Graphics.props).
global using CodeMap = global::IntKeyedSortedList; // the cmap subtable's sorted code-to-glyph map (062 spr.cs MappingBlock/TaggedBlock; its 015 copy TableRecord2 names IntKeyedSortedList)
global using Color2 = global::ArgbColor;
global using ColorComponents = global::HslColor;
global using ColorData = global::ColorValue;
global using ColorMapEntry = global::NodePair;
global using ColorMatrixData = global::ColorMatrix2;
global using ColorModelConverter = global::MatrixHelper;
// ColorOperation (024 AlphaOperation, 062 spr_.13.cs ScaleOperation/ClampOperation/OffsetOperation ...: one DrawingML colour
// step with an amount, cloned through a factory method) is the colour-modifier step 015 ThickPathBase (015 PdfActionParser
// hands new AlphaOperation()/new ScaleOperation() to ReadThickness(ThickPathBase)), not the 4x5 colour-matrix filter 024 ColorFilter.3.
global using ColorOperation = global::ThickPathBase;
global using ColorProvider = global::ColorResult;
global using ColorReference = global::ScaledThemeColorGroup;
global using ColorTransformBase = global::ColorTransform;
global using ComparableValue = global::CacheKey;
global using ContentReader2 = global::BigEndianReader;
global using CssColor = global::ColorValue;
global using CssErrors = global::Logger;
global using CssMeasure = global::CssLength;
global using CssSource = global::StyleSource;
global using CssValue3 = global::CssToken;
global using CurveFactory = global::PathFactory;
global using DataWriter2 = global::NumberFormatter2;
// (DeflateState = Deflater: the embedded zlib copy is out of the build, LanvoDex.PdfCore.props.)
global using Diagnostics = global::NativeMethods;
global using DrawPolyline = global::PointListElement;
// DrawingPen: the 024 name (EmfRecordPlayer/FormatHelper: new DrawingPen(colour, width); DashPatternElement.ApplyTo(pen)) of the pen 015 PenSettings.
global using DrawingPen = global::PenSettings;
global using Element4 = global::ElementNode;
global using ElementBase2 = global::LayoutElement;
global using ElementItem = global::ContentItem;
// ElementPainter: its callers (015 CompositeTextRun, ParagraphElement: DrawFrame/DrawBounds) are out, and its target 024 pdf_.cs LanvoDex.sprᯨ is a polar chart plane, not a painter (out, LanvoDex.Graphics.props); so no alias ElementPainter.
global using ElementSorter = global::ListUtil;
global using FlagStore2 = global::FlagSet;
global using FontFaceInfo = global::FontKey;
global using FontHandle = global::PdfName;
global using FontNameUtility = global::PathHelper;
global using FontReader = global::FontFileReader;
// GdiObject: 062 ObjectTable2's name (Add/indexer/GetObject over every metafile object: RenderContext casts it to GdiBrushObject/GdiPenObject/FontObject) of the metafile GDI object interface IGdiObject, not the region object alone.
global using GdiObject = global::IGdiObject;
global using GdiPoint = global::NativePoint;
// GlyphIdMap (062 GlyphLoader: Count/GetKey(i)/GetValue(i)/GetValueByKey/Add: the subset glyph-id map, old id -> new id) is
// the int-keyed sorted list 015 IntKeyedSortedList (015 StyledFont/TrueTypeFontReader; 024 AttributeList), not the cmap
// subtable GlyphIndexMap (015 system6.cs).
global using GlyphIdMap = global::IntKeyedSortedList;
global using GlyphLayout = global::PathGeometry2;
global using GraphicsBase = global::GraphicsStateBase;
global using GraphicsPath2 = global::PathGeometry2;
global using GraphicsPath3 = global::PdfPath2;
global using GridLayoutBase = global::ElementLayouter;
global using Guard = global::CommonHelpers;
global using HuffmanTable2 = global::HuffmanTable;
global using IDestination = global::IProvider2;
global using IEventListener = global::IPageVisitor;
global using IFontHost = global::LanvoDex.General.Render.Font.TrueTypeFont.IFont;
global using IItemCollection2 = global::IColorScheme;
global using IOperator = global::IStackConsumer;
// No alias IPageElement = ChildNode: every user is the ShapeGroup copy under #if LANVODEX_024_SHAPEGROUP_COPY (024 LanvoDex.44.8.15.2041.cs); 015 ChildNode.cs is out.
global using IPaintStyle = global::TransformMatrix2;
global using IStackOperation = global::IStackConsumer;
global using IStackOperator = global::IStackVisitor;
global using IStatusHolder = global::PdfObject;
global using ImageSource2 = global::TextureBrush2;
global using IntegerToken = global::PdfNumber;
global using ItemLocation = global::ElementWrapper;
global using KeywordTable = global::SymbolTables;
global using LayoutBase = global::LayoutSpan;
global using MatrixElements = global::MatrixValues;
global using MeasuredItem = global::TextTokenBase;
global using NodeIterator = global::ElementList;
global using NumericHelper = global::MathUtil;
global using ObjectDictionary = global::PdfDictionary;
global using ObjectKey = global::IndirectReference;
global using PdfBoxArray = global::PdfArray;
global using PdfDictionaryObject = global::PdfDictionary;
global using PdfElement2 = global::PathElement2;
global using PdfInteger = global::PdfNumber;
global using PdfItemHandle = global::PdfReference;
global using PdfName2 = global::PdfName;
global using PdfNameObject = global::PdfName;
global using PdfObjectReference = global::PdfReference;
global using PdfResolver = global::MatrixHelper;
global using PdfResourceMap = global::PdfDictionary;
global using Pen2 = global::PenSettings;
global using PixelFilter = global::ColorFilter;
global using PositionFactory = global::NumberFormatter2;
global using SavePdfPrimitiveEventArgs = global::ItemEventArgs;
global using SpaceElement = global::EmbeddedImage;
global using StreamUtil = global::BinaryHelper;
global using StreamUtility = global::DataUtilities;
global using StyleRule = global::StyleContext;
global using TableBase = global::FontTable;
// TrueTypeRenderFont (PDFFontViewer.GetRenderTTFont: the face made from the embedded font program, 062 TTFFont:
// Factory().CreateFont(context, MemoryFontSource(bytes)); 015 TTFFont: FontLoader().LoadFont(format, source)) is the font
// face IFontFace 062 TTFFont/Type0Font return, not the PostScript brush Brush2 (024's renamed copies wrote Brush2 there).
// (IFontFace is 015's face interface ITextRun, RenamedTypes.Front.cs; an alias may not name another alias.)
global using TrueTypeRenderFont = global::ITextRun;
global using XmpValue = global::XmpSimpleValue;
global using hfa = global::Limits;
global using jlt = global::CssToken;
global using kim = global::Limits;
global using pixelData = global::ImageData;
global using spr᜴ = global::ITextRun;
global using sprᝐ = global::PdfDictionary;
global using sprិ = global::PdfName;
global using sprេ = global::HslColor;
global using spr៏ = global::BigEndianReader2;
global using sprᢡ = global::PdfReference;
global using sprᤳ = global::PdfArray;
global using spr᪑ = global::PdfWriter;
global using sprᬸ = global::ElementNode;
global using sprᯆ = global::XmlHelper;
global using sprᵬ = global::UniscribeInterop;
// sprṀ: 062 WidgetEventArgs' widget; its maker (062 LanvoDex.Asp.10 WriteDocument) passes the document's PdfWriter.
global using sprṀ = global::PdfWriter;
global using sprṫ = global::ColorFilter;
// sprṯ: every built user (062 MarkerRenderer: marker.Symbol/Size/Properties) means the data point's chart marker 062 DmlChartMarkerParser, not the colour (the RgbColor sense is only the unbuilt 024 colour filters and PsRenderLayer.2).
global using sprṯ = global::DmlChartMarkerParser;
global using sprẶ = global::CssParsingHelper;
global using sprể = global::CssLength;
global using sprệ = global::PdfArray;
// sprᾖ: every compiled user is chart code casting the chart group to the bar chart group (062 LanvoDex.Asp.2.cs ErrorBarRenderer:
// series list, gap width, bar direction), the bar chart group 015 BarChart2 (the built copy); the cross-table sense is only 015
// Reader/PdfDocument.cs, which is not built.
global using sprᾖ = global::BarChart2;
// sprᾘ is the general helper 062 CommonHelper (its users call IsNotNullOrEmpty, ToHexString(bytes, offset, count, reverse), CopyStream,
// AddSize: all CommonHelper's; 015 NameComparer is a name comparer none of them uses).
global using sprᾘ = global::CommonHelper;
global using sprᾪ = global::BigEndianReader;
global using sprᾶ = global::RangeEntry;
global using spr⃖ = global::ArgbColor;
global using tzp = global::CssToken;
global using zkq = global::IntValue;
// No alias ᜁ = Offset: no built file names ᜁ as a type; 024 Offset.cs (a hue-offset colour effect) is out.
global using ᜂ = global::Metrics;
global using ᜋ = global::LanvoDex.HtmlConverter.Qt.Size;
global using CssTokenReader = global::CssToken;
global using sprḖ = global::PathGeometry2;
global using sprṌ = global::ChartAxis;
global using OutputWriter = global::ByteWriter;
global using Axis = global::ChartAxis;
// Glyphs is the XPS <Glyphs> element (024 GlyphRenderer.RenderGlyphs, GlyphRenderer.3/.4/.6, 062 XpsPageRenderer: UnicodeString,
// FontRenderingEmSize, OriginX, RenderTransform, GlyphsRenderTransform, Clip, Opacity), not the font data FontData; no folder holds
// that element class (nor XPS Canvas/FixedPage), so the former alias Glyphs = FontData is gone.
global using Geometry = global::GeometryHelper;
