using System;
using System.Collections;
using System.Drawing;

// Typed as its implementer 062 FontProgramParser reads it: the name record of a font source (015 FontNameInfo of a FontSource).
internal interface ICodeLookup
{
	FontNameInfo Lookup(FontSource file);
}

internal interface IPaintSink
{
	void Paint(IHierarchy hierarchy);
}

#if LANVODEX_062_UNNAMED_DECLS // IGlyphProvider: named only by ServiceRegistry's options slot, itself out (no compiled caller); on types held nowhere (DocumentContext2)
internal interface IGlyphProvider
{
	IDrawTarget GetGlyph(DocumentContext2 context);
}
#endif

internal interface IBinaryOperation
{
	double Apply(double first, double second);
}

internal interface IPathSource
{
	ContainerNode Owner { get; }
	PathShape Path { get; }
}

internal interface IContentItemSource
{
	ContentItem GetItem();
}

/// <summary>
/// AppendPath takes another builder and Append takes raw geometry; Clone returns a builder the
/// caller then holds apart from this one.
/// </summary>
internal interface IPathBuilder : IRenderable
{
	object NativeRegion { get; }
	void Append(IPathGeometry geometry);
	void AppendPath(IPathBuilder path);
	bool IsVisible(PageContentWriter writer);
	IPathBuilder Clone();
}

/// <summary>
/// Exposes both ICloneable and IDisposable, so every clone a caller makes is its own to dispose.
/// </summary>
internal interface IClonableSegment : IDisposableStream, ICloneable, IDisposable
{
	bool IsClosed { get; }
	bool IsEmpty { get; }
	IClonableSegment Next();
	IClonableSegment Previous();
}

#if LANVODEX_062_UNNAMED_DECLS // IStyleHost: named by no compiled file; on types held nowhere (StyleItems)
internal interface IStyleHost
{
	StyleItems GetItems { get; }
	ArgbColor GetOwner { get; }
	ArgbColor Background { get; }
	ScaledFont Palette { get; }
}
#endif

internal interface IResolver2
{
	PathFill2 Resolve(ResourceKey key);
}

#if LANVODEX_062_UNNAMED_DECLS // IPenFactory: named by no compiled file; on types held nowhere
internal interface IPenFactory
{
	PenInfo Create(RenderOptions options);
	IPenFactory Clone();
}
#endif

#if LANVODEX_062_UNNAMED_DECLS // IDistanceMetric: named by no compiled file; on types held nowhere
internal interface IDistanceMetric
{
	double Distance(VectorPoint first, VectorPoint second);
}
#endif

/// <summary>
/// Count, Scale and Ascent pair read-only properties with explicit setters, so only those three can
/// change after creation.
/// </summary>
internal interface IMetricsSource
{
	bool IsValid { get; }
	BoundingBox Extent { get; }
	TransformMatrix2 Origin { get; }
	uint Count { get; }
	void SetCount(uint value);
	double Scale { get; }
	void SetScale(double value);
	double Ascent { get; }
	double Descent { get; }
	void SetAscent(double value);
	double LineGap { get; }
	double XHeight { get; }
	double CapHeight { get; }
	/// <summary>
	/// Takes two glyph keys, so the result depends on the pair and its order.
	/// </summary>
	double Measure(EquatableKey first, EquatableKey second);
	double MeasureGlyph(EquatableKey key);
	BoundingBox GetMetrics(EquatableKey key);
	double ScaleBy(double value);
	double OffsetBy(double value);
	double Round(double value);
	double Clamp(double value);
	double Normalize(double value);
}

internal interface IErrorFactory
{
	object CreateError(int code, Exception innerException);
}

#if LANVODEX_062_UNNAMED_DECLS // IBlobLoader: named by no compiled file; on types held nowhere
internal interface IBlobLoader
{
	LoadedBlob Load(ResourceKey key);
}
#endif

internal interface IRawImage
{
	int Width { get; }
	int Height { get; }
	byte[] Data { get; }
}

internal interface IListTransform
{
	ArrayList Transform(ArrayList items, ListRange range);
}

internal interface IArcBuilder : IRenderable, IDisposable
{
	IByteProperty Current { get; }
	void ArcTo(IPathGeometry geometry, float x, float y);
	object GetState();
}

internal interface IEnumerableWrapper : IEnumerable
{
	bool Contains(object item);
}

internal interface IDimensions : IRenderable
{
	float Width { get; }
	float Height { get; }
}

internal interface IMeasureSource
{
	double Measure(ColorSource source);
	MeasureValue Convert(MeasureValue value);
}

internal interface IBlend
{
	double Blend(double first, double second, double amount);
}

internal interface IProviderSource
{
#if LANVODEX_062_UNNAMED_DECLS // Provide: no compiled file implements or calls it; its LoadedBlob is held nowhere (ChartElement keeps the owner only)
	LoadedBlob Provide();
#endif
}

internal interface IColorSourceList
{
	ColorSource[] Sources { get; }
	IAnchorSettings Anchor { get; }
}

internal interface IContainerVisitor
{
	void Visit(ContainerNode node);
}

// 062's font-face interface; no compiled class implements it any more (062 PageFontBase/OpenTypeFont and XGraphics FontBase2/SubsetFont
// are out as copies of the 015 faces), and its callers get 015 faces (OpenTypeFace, DocumentFont, PdfFont2): IFontFace is aliased to
// 015's face interface ITextRun (RenamedTypes.Front.cs).
#if LANVODEX_062_IFONTFACE_COPY
internal interface IFontFace
{
	KeyedItem Name { get; }
	/// <summary>
	/// Ascent and Descent return CultureNameTable and Metrics returns IEncoding; callers go by
	/// these declared types, not the member names.
	/// </summary>
	string FamilyName { get; }
	LanvoDex.General.Paper.Font.Common.FontStyle Style { get; }
	string PostScriptName { get; }
	string FullName { get; }
	CultureNameTable Ascent { get; }
	CultureNameTable Descent { get; }
	IEncoding Metrics { get; }
	IMetricsSource Encoding { get; }
	GlyphCollection Glyphs { get; }
	GlyphOutline GetGlyph(EquatableKey key);
	EquatableKey[] GlyphNames();
	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType { get; }
	FontData Charset { get; }
	double Measure(string text, double size);
}
#endif

#if LANVODEX_062_UNNAMED_DECLS // IObjectSink: named by no compiled file (its one implementer, 062 Type1FontLoader, is not built); InternalInterfaces.cs held the name a second time
internal interface IObjectSink
{
	void Accept(object item);
}
#endif

#if LANVODEX_062_UNNAMED_DECLS // IImagePaint: named by no compiled file; on types held nowhere
internal interface IImagePaint : IPaintStyle
{
	IBitmapSource Palette { get; }
	double[] Values { get; }
}
#endif

internal interface IItemReporter
{
	void Report(object sender, ItemEventArgs e);
}

internal interface IAttributeOwner
{
	AttributeBag Stream { get; }
}

/// <summary>
/// Every creation path returns an IFontFace; CreateDerived takes an existing face as its base.
/// </summary>
internal interface IFontFaceFactory
{
	IFontFace Create(FontSource data);
	IFontFace CreateWithOptions(FontSource data, BigEndianReader reader);
	IFontFace CreateFromFile(FontLocator locator, StreamSource source);
	IFontFace CreateFromPath(FontLocator locator);
	IFontFace CreateDerived(FontLocator locator, IFontFace baseFace, FlagHolder flags);
	IFontFace CreateFromSource(FindCriteria criteria);
}

// A copy of the glyph outline element EntryItem (Tag, Duplicate, Offset, Transform) under other member names; the name is
// aliased to EntryItem (RenamedTypes.PdfCore.cs), this copy is not built.
#if LANVODEX_062_DUPLICATE_COPIES
internal interface ICloneableSink : ICloneable
{
	TokenRuleCollection Point { get; }
	void SetPoint(TokenRuleCollection value);
	ICloneableSink Copy();
	void MoveTo(double x, double y);
	void Add(TransformMatrix2 matrix);
}
#endif

/// <summary>
/// Write takes the encryption handler and an object number together, so each object is written
/// under its own number.
/// </summary>
internal interface IBoolLong
{
	bool GetStatus();
	bool IsModified();
	void Write(EncryptionHandler handler, long objectNumber);
}

internal interface IListProvider
{
	IListTransform List();
}

internal interface IFontLoader
{
	IFontFace Load(FontSource data);
	IFontFace LoadWithOptions(FontSource data, BigEndianReader reader);
}

internal interface ITableWriter
{
	void WriteTable(IShapeNode node, PathFigure2 figure);
}

// The shape a preset-geometry path is built against (062 PathBuilder/PathFill2 and the path commands ArcShape, AnchoredPoint,
// FlagApplier) that 062 ShapeScaler implements (as IScalableShape): its callers read the getters as methods.
internal interface IShapeNode
{
	PointF Location();
	void SetLocation(PointF location);
	EvaluationContext Style();
	double Scale();
	double Rotation();
	bool IsVisible();
	void SetVisible(bool visible);
	PointF Hit(GuidePoint point);
	double Measure(NamedAction action, bool flag);
	void Move(double x, double y);
	PsPen Brush();
	PsBrush Draw(ShapeFill fill, PsPath shape);
}

#if LANVODEX_062_UNNAMED_DECLS // ISourceProvider: named by no compiled file; on types held nowhere (SourceData)
internal interface ISourceProvider
{
	SourceData Source();
}
#endif

internal interface IEffectFinder
{
	IDmlEffect Find(ResourceKey key);
}

// The metafile GDI object (brush, pen, font, palette, region): its implementers (062 RegionObject, FontObject, PaletteObject,
// GdiBrushObject; 015 MetafileBrush; 024 GdiPenObject) and 062 ObjectTable2/RenderContext use ObjectType() and Handle() as methods.
internal interface IGdiObject
{
	LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType ObjectType();
	int Handle();
	void SetHandle(int handle);
}

internal interface IByteProperty : IRenderable
{
	byte Value { get; }
	void SetValue(byte value);
	IByteProperty Clone();
}

#if LANVODEX_062_UNNAMED_DECLS // IElementSink: named by no compiled file (the compiled IElementSink is 024 LanvoDex.9.cs's); on types held nowhere (RenderElement)
internal interface IElementSink
{
	void Accept(RenderElement element);
}
#endif

internal interface IFontDataFinder
{
	FontSource Find(FindCriteria criteria);
	FontSource Find(FontLocator[] locators, FindCriteria criteria);
}

#if LANVODEX_062_UNNAMED_DECLS // IIndexedPaint: named by no compiled file; on types held nowhere
internal interface IIndexedPaint : IPaintStyle
{
	int[] Indices { get; }
}
#endif

#if LANVODEX_062_UNNAMED_DECLS // IColorModelSource: named by no compiled file; on types held nowhere
internal interface IColorModelSource
{
	ColorModel Model { get; }
}
#endif

/// <summary>
/// Drawing calls use the current point, read through CurrentX and CurrentY.
/// </summary>
internal interface IPathGeometry : IRenderable
{
	/// <summary>
	/// The six floats are two control points then the end point.
	/// </summary>
	void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3);
#if LANVODEX_062_UNNAMED_DECLS // IPathGeometry.AddLine/AddEllipse: no compiled file calls it; the PS path 062 PathBuilder (the one compiled implementer besides the GDI+ RecordLayerB) has none
	void AddLine(float x1, float y1, float x2, float y2);
#endif
	void AddRectangle(float x, float y, float width, float height);
#if LANVODEX_062_UNNAMED_DECLS
	void AddEllipse(float x, float y, float width, float height);
#endif
	void AddPath(IPathGeometry path);
	void MoveTo(float x, float y);
	void LineTo(float x, float y);
	void Transform(AffineMatrix2 matrix);
	void CloseFigure();
	IPathGeometry Clone();
	IPathGeometry Copy();
	object GetPath();
	void SetFillMode(LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode);
	void StartAt(float x, float y);
	float CurrentX { get; }
	float CurrentY { get; }
	/// <summary>
	/// FillMode is read-write, so it can change between Contains calls and give different answers
	/// for the same point.
	/// </summary>
	LanvoDex.General.Render.ViewLayer.Entities.FillMode FillMode { get; set; }
#if LANVODEX_062_UNNAMED_DECLS // IPathGeometry.GetBounds/Contains: no compiled file calls it; the PS path 062 PathBuilder (the one compiled implementer besides the GDI+ RecordLayerB) has none; PathBounds is held nowhere
	PathBounds GetBounds();
	bool Contains(float x, float y);
#endif
	bool IsEmpty();
	bool IsClosed();
}

internal interface IDmlEffect
{
	LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder Order { get; }
	void Apply(ImageExporter exporter, LanvoDex.General.Paper.Base.FileFormat format, IColorMapper mapper);
	void ApplyTo(PathShape shape, IColorMapper mapper);
}

#if LANVODEX_062_UNNAMED_DECLS // ILayoutSource: named by no compiled file; on types held nowhere
internal interface ILayoutSource
{
	FormLayout GetLayout();
}
#endif

/// <summary>
/// Begin and End calls come in pairs: BeginPage and EndPage, Save and Restore, BeginText and
/// EndText, BeginGroup and EndGroup.
/// </summary>
internal interface IFlowWriter
{
	void BeginPage();
	void EndPage();
	void MoveTo(float x, float y);
	void DrawLine(float x, float y, FormatAttributes attributes);
	void Save();
	void DrawRect(float x, float y, float width, float height);
	void SetBrush(FormatAttributes attributes);
	void Restore();
	void ClipRect(RectangleF rect);
	void BeginText();
	void WriteList(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType type, string text);
	void EndText();
	void SetPen(FormatAttributes attributes);
	void BeginGroup();
	void SetWidth(float width, FormatAttributes attributes);
	void EndGroup();
	void SetDash(float value, FormatAttributes attributes, bool enabled);
	void BeginLayer();
	void SetIndex(int index, FormatAttributes attributes);
	void DrawTextRun(string text, string fontName, float size, bool bold, bool italic, Color color, int flags);
	void DrawTextLine(string text, string fontName, float size, bool bold, bool italic, Color color, int flags);
	void DrawTextBlock(string text, string fontName, float size, bool bold, bool italic, Color color, int flags);
	void DrawLabel(string text, ScaledFont font, Color color, int flags);
	void DrawCaption(string text, ScaledFont font, Color color, int flags);
	void DrawHeading(string text, ScaledFont font, Color color, int flags);
	/// <summary>
	/// The three unnamed booleans are passed by position only, so callers must keep the argument
	/// order.
	/// </summary>
	void DrawImage(PointF location, SizeF size, byte[] data, bool first, bool second, bool third, FormatAttributes attributes);
	void ApplyProperties(DocumentNode node, Hashtable properties);
}

internal interface IColorMapper
{
	ArgbColor GetBrush(ArgbColor color);
	IColorMapper Clone();
}

#if LANVODEX_062_UNNAMED_DECLS // IStyleHostSource: named by no compiled file; its IStyleHost is under #if above
internal interface IStyleHostSource
{
	IStyleHost GetItems { get; }
}
#endif

#if LANVODEX_062_UNNAMED_DECLS // IErrorReporterSource: named by no compiled file; its ErrorReporter is out (LanvoDex.Graphics.props)
internal interface IErrorReporterSource
{
	ErrorReporter Items();
}
#endif

#if LANVODEX_062_UNNAMED_DECLS // IFileLocator: named by no compiled file; on types held nowhere
internal interface IFileLocator
{
	LocatedFile Locate(string name, string directory);
	ArrayList Files();
}
#endif

#if LANVODEX_062_UNNAMED_DECLS // IJpegDecoder: named by no compiled file; on types held nowhere
/// <summary>
/// The buffer mode is set before Decode runs; data is indexed in three levels.
/// </summary>
internal interface IJpegDecoder
{
	void SetBufferMode(LanvoDex.General.Render.Decode.Jpeg.Classic.Internal.J_BUF_MODE mode);
	bool Decode(byte[][][] data);
}
#endif

internal interface IAnchorSettings
{
	LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType GetItems { get; }
	int GetOwner { get; }
	double Background { get; }
}
