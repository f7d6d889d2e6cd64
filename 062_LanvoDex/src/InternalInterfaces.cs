using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.IO;

[ComImport]
[ComVisible(false)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
internal interface IGuidQuery
{
	[PreserveSig]
	[return: MarshalAs(UnmanagedType.I4)]
	int QueryGuids(ref Guid serviceId, ref Guid interfaceId, out IntPtr result);
}

internal interface ILayoutMetrics
{
	double GetWidth();

	void SetWidth(double value);

	double GetHeight();

	void SetHeight(double value);

	double GetDepth();

	void SetDepth(double value);

	double GetMargin();

	void SetMargin(double value);

	double GetScale();

	void Layout(ITextLayout layout, IMeasureSource source);

	void SetCurrentScaleX(double value);

	void SetCurrentScaleY(double value);

	void Layout(ITextLayout layout);
}

internal interface IPrimarySource
{
	LayoutInfo GetLayout();
}

#if LANVODEX_062_UNNAMED_DECLS // ContentElement: the document model's visitor hook (ApplyVisitor(DocumentBuilder)), implemented only by 062 ContentBlock/Paragraph/TextStyle, which are out (LanvoDex.Graphics.props); the compiled ContentElement is 015 InternalTypes.cs's path element
internal interface ContentElement
{
	void ApplyVisitor(DocumentBuilder builder);
}
#endif

internal interface IModifiable
{
	bool GetStatus();

	void SetValue(object value);
}

internal interface IDisposableStream
{
	void OnAdded(MessageHandler handler);

	void OnRemoved(MessageHandler handler);
}

internal interface ITextToken
{
	TextTokenType GetTokenType();

	string GetText();

	bool IsWhitespace();
}

#if LANVODEX_062_UNNAMED_DECLS // IJpegOutput: named by no compiled file; on types held nowhere
internal interface IJpegOutput
{
	void WriteItem(JpegSegment segment);

	void WriteBytes(byte[] data);

	void Flush();
}
#endif

#if LANVODEX_062_UNNAMED_DECLS // IObjectSink: named by no compiled file; Interfaces.cs held the name a second time
internal interface IObjectSink
{
	void Process(object value);
}
#endif

internal interface PdfObject
{
	void Accept(IPdfWriter writer);

	PrimitiveStatus GetStatus();

	void SetStatus(PrimitiveStatus status);

	bool IsModified();

	void SetModified(bool value);

	int GetIndex();

	void SetIndex(int index);
}

internal interface ColorSource
{
#if LANVODEX_062_UNNAMED_DECLS // GetItems: no compiled file implements ColorSource or calls it; its run type ColorStop is held nowhere
	ColorStop[] GetItems();
#endif

	FormatOwner GetOwner();
}

internal interface IChangeListener
{
	void OnChanged(object sender, string name);
}

#if LANVODEX_062_UNNAMED_DECLS // AnnotationList: named by no compiled file; on types held nowhere
internal interface AnnotationList
{
	ParsedAnnotation ParseAction(ActionNode node);
}
#endif

// Renamed from IFontResolver: 015 protected.cs holds the compiled IFontResolver (ResolveFont(XmlElementReader)); this is the font-path sense.
// The font-kind resolver of 062 ServiceRegistry (its sprᜲ slot, IServiceRegistry.Parser()/Resolver(value)): ObjectFactory2 asks it for the
// loader of a font source's kind (Resolver().ᜀ(source.Target)); the decompiled member read FontInfo Resolve(FontPath), FontPath held nowhere.
internal interface FontPathResolver
{
	IFontLoader ᜀ(FontLocator kind);
}

internal interface NotifierBase
{
	void Subscribe(IChangeListener listener);

	void Unsubscribe(IChangeListener listener);
}

internal interface AttributeBag
{
	StreamContainer Instance();

	void Owner(StreamContainer owner);

	object GetValue(object key);

	void SetValue(object key, object value);
}

#if LANVODEX_062_DUPLICATE_COPIES // ReaderContext: 015 InternalTypes.cs ActionContext (Data, ThemeResolver) under a second name; its compiled users reach only Outline (= Data) and Fill (= ThemeResolver); alias in RenamedTypes.ReaderContext.cs
internal interface ReaderContext
{
	ReaderStyle get_Style();

	ConversionOptions get_Outline();

	ThemeResolver get_Fill();
}
#endif

internal interface FilterSettings : IClonableSegment
{
	double CharacterSpacing();

	void SetHorizontalScaling(double value);

	double WordSpacing();

	void SetFontSize(double value);

	double HorizontalScaling();

	void SetWordSpacing(double value);

	IFontFace FontSize();

	void SetFontResource(IFontFace font);

	double TextMatrix();

	void SetLeading(double value);

	TextRenderingMode Tag();

	void SetRenderingMode(TextRenderingMode mode);

	double RenderingMode();

	void SetRise(double value);

	double Leading();

	void SetCharacterSpacing(double value);

	AffineMatrix2 LineMatrix();

	AffineMatrix2 Rise();

	object FontResource();

	void SetTag(object tag);

	AffineMatrix2 MultiplyMatrix(AffineMatrix2 matrix);
}

#if LANVODEX_062_UNNAMED_DECLS // IPartResolver: named by no compiled file; its IPartProvider (IPartProvider.cs, out) returns PartInfo, held nowhere
internal interface IPartResolver
{
	IPartProvider GetProvider(string name);
}
#endif

internal interface ActionBase2
{
	double Evaluate(EvaluationContext context);
}

internal interface Cursor2
{
	void Source();

	bool HasFormattedElements();

	bool Location();

	LayoutItem AllValid();
}

internal interface ChartItem
{
	ChartSheet GetSheet();

	void SetSheet(ChartSheet sheet);

	TitlePosition GetTitlePosition();

	bool IsOverlay();

	bool IsVisible();

	void Reset();
}

#if LANVODEX_062_UNNAMED_DECLS // IActionHandler: named by no compiled file; on types held nowhere
internal interface IActionHandler
{
	ResolvedAction ResolveAction(ActionNode node);
}
#endif

#if LANVODEX_062_DUPLICATE_COPIES // ConversionOptions: 024 IDocumentLoader.cs (the same seven members in the same order) under a second name; alias in RenamedTypes.ReaderContext.cs
internal interface ConversionOptions
{
	void SetBaseUri(string uri);

	void Reset();

	string ReadText(string path);

	byte[] ReadBytes(string path);

	XmlDocument ReadXml(string path);

	byte[] ReadImage(string path);

	ScaledFont CreateFont(string name, float size, FontStyle style);
}
#endif

internal interface IServiceRegistry
{
	IFontFaceFactory Instance();

	void Factory(IFontFaceFactory factory);

	FontPathResolver Parser();

	void Resolver(FontPathResolver resolver);

	IFontDataFinder Resolver();

	void Catalog(IFontDataFinder catalog);
}

internal interface EffectStyle
{
	void Dispatch(PsTextureBrush fill, ChartElement element, ArrayList items);
}

#if LANVODEX_062_UNNAMED_DECLS // ElementWriter: named by no compiled file; on types held nowhere
internal interface ElementWriter : DocumentContext2
{
	void Write(MovablePoint point);

	void Write(Vertex vertex);

	void Write(BezierSink matrix);

	void Close();
}
#endif

internal interface ICharIndecydaRel
{
	Hashtable GetTable();
}

internal interface IPositionTracker
{
	int GetFirst();

	void SetFirst(int value);

	int GetSecond();

	void SetSecond(int value);
}

// No base DocumentContext2: held nowhere as an interface; the one implementer, BoundsAdapter, supplies only these two members.
internal interface GlyphTag
{
	void SetBounds(int left, int top, int right, int bottom);

	void MoveTo(int x, int y, int z);
}

internal interface ActionReaderBase
{
	LayoutOptions2 ParseAction(ActionNode node);
}

internal interface IBufferHolder
{
	MemoryStream GetStream();

	ArrayList GetItemList();

	bool IsOpen();

	void SetOpen(bool value);
}

internal interface ISegmentSource
{
	PathSegment GetSegment();
}

internal interface IOpacity : IRenderable
{
	object GetPen();

	IByteProperty Color();

	float GetOpacity();

	void SetOpacity(float value);

	float Width { get; }

	void Render(IPathGeometry path, float x, float y);
}

#if LANVODEX_062_UNNAMED_DECLS // DocumentBuilder: the document model's builder, implemented by no file; on types held nowhere (ListElement, TableElement, ShapeElement, PdfDocumentWriter)
internal interface DocumentBuilder
{
	void Visit(TextStyle style);

	void Visit(ListElement list);

	void Visit(TableElement table);

	void Visit(ShapeElement shape);

	void VisitAll(PdfDocumentWriter writer);

	void Visit(Paragraph paragraph);

	void Visit(ImageElement image);
}
#endif

internal interface IBinarySerializable
{
	void Read(BinaryReader reader);

	void Write(BinaryWriter writer);
}

internal interface ConverterBase
{
	double Evaluate(double value);
}

internal interface ILayoutItem
{
	double GetX();

	double GetY();

	double GetZ();

	void VisitNodes(ITextLayout layout, IMeasureSource source);

	void SetCurrentScaleX(double value);

	void SetCurrentScaleY(double value);
}

internal interface IColorConverter
{
	void SetEnabled(bool value);

	void Convert(byte[][] input, int inputOffset, byte[][] output, int outputOffset, int rows);

	void Start();

	void Reset();
}

internal partial interface IContentRenderer
{
	float GetOpacity();

	void SetOpacity(float value);

	bool IsVisible();

	void IsType3Font(bool value);

	PointF GetLocation();

	void CurrentPoint(PointF point);

	Matrix GetTransform();

	Color GetColor();

	void StrokeColor(Color color);

	RenderBrush GetFillBrush();

	RenderBrush GetStrokeBrush();
}

internal interface IPaletteBitmap
{
	RgbColor Palette();
}

internal interface AffineMatrix2 : IRenderable
{
	float M11();

	float M12();

	float M21();

	float M22();

	float OffsetX();

	float OffsetY();

	float[] ToArray();

	AffineMatrix2 Clone();

	void Reset();

	object Data { get; }

	void Multiply(AffineMatrix2 matrix);

	void Concatenate(AffineMatrix2 matrix);

	void Multiply(AffineMatrix2 matrix, MatrixOrder order);

	void CopyFrom(AffineMatrix2 matrix);

	void Translate(float offsetX, float offsetY);

	void SetElements(float m11, float m12, float m21, float m22, float offsetX, float offsetY);

	void TransformVector(float x, float y, out float resultX, out float resultY);

	void InverseTransformPoint(float x, float y, out float resultX, out float resultY);

	void TransformPoint(float x, float y, out float resultX, out float resultY);
}

internal interface IBitmapLayer
{
	object GetTag();
}

internal interface EvaluationContext
{
	double GetValue(string name);
}

[ComImport]
[Guid("00000118-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IClientSite
{
	int GetCount();

	int GetMoniker(uint assign, uint whichMoniker, object moniker);

	int GetContainer(object container);

	int Release();

	int SetFlag(bool value);

	int GetFlags();
}
