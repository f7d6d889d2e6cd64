// CSS property classes that one rendering names X and the chosen copy names Y. Each pair
// parses the same CSS property (same PropertyType, same value kind); the copy written against the
// other naming of the CSS model stays out of the build (LanvoDex.Layout.props).
// The layouter of a shape widget: 024 holds six copies named PdfShapeWidgetLayouter, 062 one named
// ShapeWidgetLayouter (same constructor, same base ElementLayouter, same HTML offsets path).
global using PdfShapeWidgetLayouter = global::ShapeWidgetLayouter;
// The line-by-line element flow (same members in the same order) stands twice in 015; TextFlow
// is the copy more callers use.
global using ElementFlow = global::TextFlow;
// The base layouter of widgets (Layout(PdfLayoutParams), Layout(HtmlToPdfLayoutParams), the next
// page, the paginate bounds) stands three times; 062 ElementLayouter is the copy its layouters use.
global using LayoutEngine3 = global::ElementLayouter;
global using PdfLayoutEngine = global::ElementLayouter;
// The text widget layouter (constructor over PdfTextWidget, same members): 015 names it
// TextWidgetLayouter, 062 TextLayouter.
global using TextWidgetLayouter = global::TextLayouter;
// Further classes compiled twice under two names (same fields, constructor and members in the same
// order); the copy with more callers stays.
global using ChartLayoutHelper = global::TextLayoutHelper;
global using ChartLegendLayout = global::LegendLayout;
// The place of a CSS token in its style sheet (source, offset, line, column; Empty(); CompareTo by
// offset): the 015 token Token names it SourceLocation, its twin CssToken SourceRef, the 024
// tokenizer TokenLocation. SourceRef is the copy that holds it.
global using SourceLocation = global::SourceRef;
global using TokenLocation = global::SourceRef;
// The CSS token (raw text, kind, place; decoded value, normalized text; CreateEmpty; same fields and
// members in the same order): 015 CssToken (kept: it holds its own strings) and 015 Token
// (its resource strings are held nowhere). (024's CssTokenPatterns.2 and DeclarationParser.2 also use
// the name CssToken for the token matcher: aqtb/ForType(TokenType).)
global using Token = global::CssToken;
// The sorted row buffer of the element group: 062 ElementCollection2 names it ElementBuffer, its 015
// twin ContentNode2 ElementCollection3 (same (dimension, ascending) ctor, filled with ItemLocation).
global using ElementBuffer = global::ElementCollection3;
// A run of tagged text as DrawString(..., htmlTags) draws it (text, font, position): the HTML text
// parser's HtmlTextRun.
global using RichTextLine = global::HtmlTextRun;
// The inline text element of the element group (wraps one text element; same members in the same
// order): 015 FlowTextElement and 015 PageElementSequence; the element group's files use the latter.
global using FlowTextElement = global::PageElementSequence;
// The text drawing element (font, fill and border colour, point, text, size, line width; added to a
// page's content stream): 015 PageBuilder/PdfPageCanvas name it FloatingElement, 015 TextElement5.
global using FloatingElement = global::TextElement5;
// The element group (rows of layout elements in a TextFlow store, ItemLocation cursors): 062 and
// parts of 015 (PolylinePath, TextFlow) name it ElementGroup2; 015 ContentNode2 is the copy kept.
global using ElementGroup2 = global::ContentNode2;
// 015 PointPath (a row of the element group: Add aligns inline text to the row's Y, the row's cursor
// over its segments) names the group AnnotationPath; no compiled file holds that name. (024's
// uncompiled ActionTextLayout files use AnnotationPath for an annotation appearance path.)
global using AnnotationPath = global::ContentNode2;
// The image element of the element group (image, place, index; same members in the same order):
// 015 PageElementBox, 015 LayoutElementGroup and 015 LayoutItem2; TextFlowLayout builds LayoutItem2.
global using PageElementBox = global::LayoutItem2;
global using LayoutElementGroup = global::LayoutItem2;
// The list group of the element group family (a ContentNode2 that merges runs on one line, gaps,
// row height, alignment; same members in the same order): 015 ElementList3 (not compiled), 015
// ElementGroup3 (kept), 062 ElementList2 and 062 BlockElement. The element group files name it
// ElementList3.
global using ElementList3 = global::ElementGroup3;
global using ElementList2 = global::ElementGroup3;
global using BlockElement = global::ElementGroup3;
// The text run sequence (primary and secondary parts of a line of runs): 024 StyledTextRun, 062
// TextRunSequence (kept; on the element group's row class PointList).
global using StyledTextRun = global::TextRunSequence;
// The element group's row class (same members in the same order): 015 RowCollection (kept), 062
// PointList, 015 PolylinePath, 015 PointPath, 062 PointCollection. (015 ShapePath/LineShape and 024's
// chart and vector-path files use the names PointList/PointCollection for point lists of other kinds,
// held by no compiled file. The compiled users of PointPath - 024 ExportState, BoundsMeasurer,
// LineElement, PdfPath2, SvgExporter.2 - mean the page tree's polyline, 024 PointPath.2.cs, built.)
global using PointList = global::RowCollection;
global using PolylinePath = global::RowCollection;
global using PointCollection = global::RowCollection;
// The text run sequence (same members in the same order): 062 TextRunSequence (kept), 015
// CompositeTextRun, 015 ScriptGroup, 062 ScriptRun.
global using CompositeTextRun = global::TextRunSequence;
global using ScriptGroup = global::TextRunSequence;
global using ScriptRun = global::TextRunSequence;
// Also 015 ScriptedRun and 015 TextLine.9 (the element group files name the sequence TextLine; 024
// ItemSequence's `as TextLine` means the word element).
global using ScriptedRun = global::TextRunSequence;
global using TextLine = global::TextRunSequence;
// The element group's sorted buffer of item cursors (same members in the same order): 015
// ElementCollection3 (kept) and 062 PageElementList.
global using PageElementList = global::ElementCollection3;
// The element box (a LayoutElement over a sorted buffer of item cursors; bounds, centre, style
// and measures cached until the box changes; same members in the same order): 015 ElementBox
// (kept) and 062 ElementGroup.cs. (The name ElementGroup also stands for the element group
// ContentNode2 in 024 ElementEnumerator.2/ItemSequence/ShapeGroup and for the image element in
// 015 LineList; 024 ShapeGroup in LanvoDex.44.8.15.2041.cs is a third compiled copy of the box.)
global using ElementGroup = global::ElementBox;
// 024 ShapeGroup (LanvoDex.44.8.15.2041.cs, under #if LANVODEX_024_SHAPEGROUP_COPY there): the same box; 024 ShapeItem2.Subdivide names it.
global using ShapeGroup = global::ElementBox;
// The region merger of the element group (runs of a flow matched into boxes, conflicts split;
// same members in the same order): 015 RegionMerger (kept) and 015 RegionLayout.
global using RegionLayout = global::RegionMerger;
// The list group: 015 LineList is a fifth copy (Draw/Accept/ApplyToAll/AverageSpacing/ComputeGaps/
// ComputeDeltas/IndexOfLine/TotalHeight/Alignment = ElementGroup3's Render/Add/SetItems/Reset3/
// GetGaps/GetSpacings/FindIndex/ComputeRowHeight/GetHorizontalAlignment). (024 LineAccessor's
// base LineList(ConverterContext) is a document's line list, held by no compiled file.)
global using LineList = global::ElementGroup3;
// The CSS parser's unexpected-token exception (the token it could not use): 015
// UnexpectedTokenException (kept) and 015 CssUnexpectedTokenException.
global using CssUnexpectedTokenException = global::UnexpectedTokenException;
// Another copy of the list group: 015 ParagraphElement (RenderTo/AddElement/SetElements/AverageSpacing/
// GetGaps/GetVerticalGaps/IndexOf/ComputedHeight/Alignment = ElementGroup3's Render/Add/SetItems/
// Reset3/GetGaps/GetSpacings/FindIndex/ComputeRowHeight/GetHorizontalAlignment; the same merge of
// a run into a line at the same overlap threshold).
global using ParagraphElement = global::ElementGroup3;
// The CSS token under a third name: ~40 015 and ~30 024 CSS files (TokenReader source,
// IList<TokenReader> values; TokenReader.Empty()/CreateEmpty()) name the token TokenReader. The 024
// tokenizer under that name (TokenReader.cs) is 015 CssTokenizer (LanvoDex.Layout.props); the
// 024 token-list scanner new TokenReader(token, values) is 015 DeclarationValues.
global using TokenReader = global::CssToken;
// Another copy of the element box: 024 ElementEnumerator.2 (a fourth copy of 015 ElementBox; 015
// GraphicsElement derives from it).
global using ElementEnumerator = global::ElementBox;
// (no alias LayoutBuilder = PageLayoutBuilder: 015 LayoutState's new LayoutBuilder(session).Setup/Build
// is the 015 LayoutBuilder.cs shape-text builder, built; 015 PageBuilder (out) names PageLayoutBuilder directly.)
// The CSS token under a fourth name: the 024 property and shorthand copies (Pechkin, FontParser.3,
// FontVariant, ObjectPositionValue, ... : XProperty(CssTerm token, IList<CssTerm> tokens)) name the
// token CssTerm. (024 CssValueTerm, the property factory = 015 CssPropertyDefinition, used the name
// for the property its Match builds: CssPropertyDefinition.ComputeValue returns CssProperty there.)
global using CssTerm = global::CssToken;
// The CSS parser's unexpected-token exception under a third name: ~60 015/024 parsers throw new CssParseException(token)
// (024 CssParseException.cs: the token and its getter Target = Token()).
global using CssParseException = global::UnexpectedTokenException;
// The page-content writer interface 062 HtmlWriter.2 implements explicitly (BeginPage/EndPage/Save/SetBrush/
// Restore/BeginText/EndText/SetPen/BeginGroup/EndGroup/BeginLayer/DrawTextRun/DrawTextBlock/DrawLabel/DrawHeading,
// the rest public with the same signatures) = 062 Interfaces.cs IFlowWriter (FlowDocumentWriter's, same members).
global using IDocumentRenderer = global::IFlowWriter;
// The same writer interface in a reduced 024 rendering (IPageWriter.cs, out): 024 PdfPageRenderer.RenderPages takes the HTML writer
// (HtmlWriter, an IFlowWriter) as IPageWriter, and the flow nodes (024 PaperNode) call BeginPage/EndPage on it.
global using IPageWriter = global::IFlowWriter;
// The shared font cache under a third name: 024 MultiLineText, TextBlockElement and PdfPageRenderer take it by FontFactory3.GetInstance()/
// Instance() and cast it to FontFactory for CreateFont(name, size, style); that is 024 PdfFontCache (FontCache.2.cs, : FontFactory),
// whose shared instance 062 gives under those names (FontFactory2 and FontRegistry are aliases of it, RenamedTypes.Front.cs).
global using FontFactory3 = global::PdfFontCache;
// The crop margins of a page-tree image (024 PaperImage's attributes/Parent2; SvgExporter.2 crops the bitmap to
// attributes.Intersect(bounds) where 062 HtmlWriter.2, the same code over the 062 image, uses CropMargins.ApplyTo, the call
// renamed) are 062 CropMargins under a 024 name held nowhere.
global using ImageAttributes2 = global::CropMargins;
// The page of the flow model the PDF-to-HTML writer (062 HtmlWriter.2) draws into an SVG block (new SvgPage(width, height),
// WidthValue/HeightValue, Add3(node), GetCount, items by index): 062 PageNode (ContentGroup of DocumentNodes), held nowhere
// under the name SvgPage.
global using SvgPage = global::SizedShape;
// The on/off property of the Word binary-format model under a second name: 024 CellFormat, StyleDefinition and
// officeToPdf build new ToggleProperty(true) / new ToggleProperty(operand byte) as BandStyle builds CellMargin (062).
global using ToggleProperty = global::CellMargin;
// The PDF-to-HTML markup writer (XmlWriter over the HTML file, open-element stack, class styles into the
// style files) under the names 062 HtmlWriter.2/HtmlBuilder give it: 024 HtmlExportWriter; its lower-casing
// subclass (tag and attribute names in the invariant culture) is 024 InvariantNameNormalizer; the style set
// it collects is HtmlListStyleSettings (= 024 HtmlListStyleMap, indexer by HtmlListStyle).
global using HtmlMarkupWriter = global::HtmlExportWriter;
global using HtmlElementWriter = global::HtmlExportWriter;
global using LowercaseKeyProvider = global::InvariantNameNormalizer;
global using ListStyleWriter = global::HtmlListStyleSettings;
// The HTML writer's list style (list type and name, its items by index): 024 ListFormatEntry.
global using ListStyleInfo = global::ListFormatEntry;
// The PDF-to-SVG page writer PdfDocumentBase.2 calls as ConvertSvg (SavePageRange): 024 SvgConverter.
global using ConvertSvg = global::SvgConverter;
// The solid brush of one ArgbColor (constructed from an ArgbColor; 024 SvgExporter.2 writes it as a stroke or fill colour, ReferenceRewriter/ArcPresenter/BrushFactory.2 test for it): 062 SolidBrush2.
global using ChildInfo = global::SolidBrush2;
// The HTML document writers and their options under the names 024 PdfToHtmlExporter gives them (ExportDocument, ConvertDocument,
// CreateHtmlExporter; 024's own copies Html5Exporter.cs, HtmlExportOptionsBase.cs, XhtmlExportOptions.cs are not built): the
// 062 writer family HtmlWriter.2 builds through HtmlWriter.Create. The XHTML writer (HtmlWriter.2's XhtmlDocumentWriter) is 062
// XhtmlTransitionalWriter.
global using HtmlExporter = global::HtmlWriter;
global using Html5Exporter = global::Html5DocumentWriter;
global using TableRowElement = global::LanvoDex.Implementation.Exporting.PdfToHtml.Writers.Impl.XhtmlTransitionalWriter;
global using XhtmlDocumentWriter = global::LanvoDex.Implementation.Exporting.PdfToHtml.Writers.Impl.XhtmlTransitionalWriter;
global using HtmlExportOptionsBase = global::HtmlDocumentBase;
global using XhtmlExportOptions = global::XhtmlDocument;
global using HtmlOptions = global::Html5ListStyleNames;
// The text flow's empty cell (the placeholder element 015 spr.block9.cs ListCursor.Initialize puts in a cell, that 015 TextFlow
// skips with `is EmptyCell`): 015 EmptyElement.cs, "a layout element that occupies no space and has no content", named by no other file.
global using EmptyCell = global::EmptyElement;
// MarkerProperties: the marker of a chart point's options (015 ParseState2.GetOrCreateStyle; symbol, size 2..72 with
// auto = 7) is the data point's chart marker 062 DmlChartMarkerParser; the 015 MarkerProperties copies stay out.
global using MarkerProperties = global::DmlChartMarkerParser;
// The width source of one line-breaking pass under the names the two line-breaker interfaces give it (062 IListTransform,
// 024 IListTransformer): WidthProvider (062), the one 015 LineLayoutBuilder and AxisEdgeLayout use.
global using ListContext = global::WidthProvider;
global using ListRange = global::WidthProvider;
// The DrawingML text body properties (anchor, insets, rotation, wrap, vertical type, overflow) that 015 ChartDocument2.SetStyle,
// ElementContainer.GetFactory, ChartPartReader and DmlTextReader.ApplyTextProperties (bodyPr) call CellStyle: 062 TextBodyProperties.
global using CellStyle = global::TextBodyProperties;
// StyleParser: the child item of a property-tree node as 024 ElementContainer2 names it (new StyleParser(name, label) /
// new StyleParser(name, owner node), .Owner = node; GetChildren returns them as NamedActionItem[]): 024 NamedActionItem.
global using StyleParser = global::NamedActionItem;
// FormatOwner: the paragraph format a 062 ColorSource paragraph returns from GetOwner (alignment, indents, line spacing, space
// before/after, as 062 StdTextLayouter reads it) = the basic layout's paragraph format ITextLayout (062).
global using FormatOwner = global::ITextLayout;
// DmlParagraphProperties: the DrawingML paragraph properties 062 TextFormatAdapter reads (alignment, first-line indent, margins,
// line spacing, space after/before) = 015 ParagraphSettings (kept by DmlParagraphPropertiesIds keys), as 015 TextStyleAdapter reads it.
global using DmlParagraphProperties = global::ParagraphSettings;
// IPenResolver: the type 062 ShapeContext gives its PenResolver field and CreateLine() (the run fill/outline colour resolver
// 062 ColorSchemeResolver reads) = IColorResolver (062), the interface PenResolver implements.
global using IPenResolver = global::IColorResolver;
// sprồ: the type of 062 RunProperties.EastAsianFont (a run's East Asian typeface, beside LatinFont = DefaultChartSettings, SymbolFont =
// DefaultRenderer, ComplexScriptFont = DefaultFontDescriptor, all TextAttributeBase) = 062 EastAsianFontInfo.cs, in.
global using sprồ = global::EastAsianFontInfo;
// sprᷧ: the DrawingML fill as 062 RunProperties.Fill, SeriesStyle.Border, ShapeStyle.ResolveBrush, TextRunFactory.Build and
// EmptyShapeFill name it = 015 EffectBase (Apply(IColorScheme), Clone(), CreateFor(ChartElementLayout) as PenResolver reads a run's fill),
// the fill the built 015 readers StyleResolver3/TextLayoutHelper/SpanNode take; 062 FillProvider.cs, its copy, is out.
global using sprᷧ = global::EffectBase;
