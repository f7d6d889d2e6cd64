using System;

#if WELRITEC_3_ELEMENTOPTIONS_UNUSED // IElementOptions (Option1..36 flags over IPairedBody) and IElementHost.Options: implemented and read by nothing built (IElementHost is named only by the interfaces ICellCollectionOwner and IRowCollection, which nothing built names or implements)
internal interface IElementOptions : IDisposable, IPairedBody
{
    bool Option1 { get; set; }

    bool Option2 { get; set; }

    bool Option3 { get; set; }

    bool Option4 { get; set; }

    bool Option5 { get; set; }

    bool Option6 { get; set; }

    bool Option7 { get; set; }

    bool Option8 { get; set; }

    bool Option9 { get; set; }

    bool Option10 { get; set; }

    bool Option11 { get; set; }

    bool Option12 { get; set; }

    bool Option13 { get; set; }

    bool Option14 { get; set; }

    bool Option15 { get; set; }

    bool Option16 { get; set; }

    bool Option17 { get; set; }

    bool Option18 { get; set; }

    float FloatValue1 { get; set; }

    bool Option19 { get; set; }

    bool Option20 { get; set; }

    bool Option21 { get; }

    ElementType2 ElementType { get; }

    bool Option22 { get; set; }

    bool Option23 { get; set; }

    bool Option24 { get; set; }

    bool Option25 { get; set; }

    bool Option26 { get; set; }

    bool Option27 { get; set; }

    bool Option28 { get; set; }

    bool Option29 { get; set; }

    int IntValue1 { get; set; }

    bool Option30 { get; set; }

    bool Option31 { get; set; }

    bool Option32 { get; set; }

    double DoubleValue { get; set; }

    bool Option33 { get; set; }

    bool Option34 { get; set; }

    bool Option35 { get; set; }

    float FloatValue2 { get; set; }

    int IntValue2 { get; set; }

    bool Option36 { get; set; }
}
#endif
internal interface IInvokable
{
    void Invoke();
}
#if WELRITEC_3_UNUSED_INTERFACES // IItemHandler .. IRangeCollection: interfaces over placeholder types declared nowhere (Class692, sprㅫ, Class1053, Enum289, ...); nothing built implements or names them. IImageSource here is another rendering of the built Interfaces.2 IImageSource
internal interface IItemHandler
{
    void OnBegin(Class692 item);

    void OnEnd(Class692 item);

    void OnEnter(Class692 item);

    void OnLeave(Class692 item);
}
internal interface ICharacterFormatHandler
{
    void ApplyFormat(WelriTec.Formatting.CharacterFormat format, string name, OpacityKind kind);

    void Apply1(WelriTec.Formatting.CharacterFormat format);

    void Apply2(WelriTec.Formatting.CharacterFormat format);

    void Apply3(WelriTec.Formatting.CharacterFormat format);

    void Apply4(WelriTec.Formatting.CharacterFormat format);

    void Apply5(WelriTec.Formatting.CharacterFormat format);

    void Apply6(WelriTec.Formatting.CharacterFormat format);

    void Apply7(WelriTec.Formatting.CharacterFormat format);

    void Apply8(WelriTec.Formatting.CharacterFormat format);

    void Apply9(WelriTec.Formatting.CharacterFormat format);

    void ApplyWithFlag(WelriTec.Formatting.CharacterFormat format, bool flag);
}
internal interface INodePairHandlerEx : INodePairHandler
{
    void HandleNodes(sprㅫ first, sprㅫ second);
}
internal interface INodePairHandler
{
    void Handle(WelriTec.DocumentObject source, WelriTec.DocumentObject target);
}
internal interface IObjectImporter
{
    WelriTec.DocumentObject Import(WelriTec.DocumentObject source, WelriTec.DocumentObject target, bool deep, INodePairHandler handler);
}
internal interface INodeCallback
{
    void Handle(sprㅭ node);
}
internal interface IItemProcessor
{
    void Process(Class714 item);
}
internal interface ICompletable
{
    void Complete();
}
internal interface IResultSource
{
    Class1053 GetResult();

    sprㅫ GetNode();
}
internal interface IValueParser
{
    Enum289 Parse(string value);
}
internal interface INameTable
{
    string GetName(int index);

    bool Contains(string name);
}
internal interface ILayoutHandler
{
    bool TryGetBounds(out System.Drawing.RectangleF bounds, out System.Drawing.RectangleF clip, ref int index, ref bool done, bool force, ref bool changed);

    void BeginBox(BoundsBox box);

    void EndBox(BoundsBox box);

    bool TryPlace(ElementWrapper element, BreakKind breakKind, BoundsBox box, ref bool changed);
}
internal interface ITextTriple
{
    string FirstText { get; }

    string SecondText { get; }

    string ThirdText { get; }
}
internal interface ICharacterFormatProvider
{
    WelriTec.Formatting.CharacterFormat GetCharacterFormat();
}
internal interface ICursor
{
    bool MoveNext();

    sprㅬ GetCurrent();

    CursorMode2 Mode { get; set; }

    bool IsAtEnd { get; }

    char CurrentChar { get; }

    WelriTec.DocumentObject CurrentObject { get; }

    bool HasObject { get; }

    int Position { get; }

    int Offset { get; }

    int Length { get; }

    bool IsValid { get; }

    void MoveTo(int position);

    void Skip(int count);
}
internal interface ICharacterFormatSource
{
    WelriTec.Formatting.CharacterFormat GetCharacterFormat();
}
internal interface IResultBuilder
{
    Class1053 Build(WelriTec.Document document, INameTable names);
}
internal interface IFieldInfo
{
    WelriTec.Fields.Field Field { get; }

    WelriTec.Fields.FieldMark SeparatorMark { get; }

    WelriTec.Fields.FieldMark EndMark { get; }

    bool IsLocked();

    string GetCode();

    bool IsValid();
}
internal interface IParagraphReader
{
    sprㅫ Find(string name);

    int Count { get; }

    bool IsEmpty { get; }

    WelriTec.Documents.Paragraph Paragraph { get; }

    string GetText();

    sprㅫ GetFirst();
}
internal interface IFieldState
{
    bool Option1 { get; }

    bool Option2 { get; }

    bool Option3 { get; }

    bool Option4 { get; }

    bool Option5 { get; }

    bool Option6 { get; }

    bool Option7 { get; }

    string Name { get; }

    Class953 StartPosition { get; }

    Class953 EndPosition { get; }

    string Code { get; }

    WelriTec.Bookmark GetBookmark();

    int Level { get; }

    int GetIndex(WelriTec.Documents.Paragraph paragraph, WelriTec.Documents.Style style);

    WelriTec.Fields.FieldMark SeparatorMark { get; }

    WelriTec.Fields.Field Field { get; }

    bool IsNested { get; }
}
internal interface IObjectSink
{
    void Add(WelriTec.DocumentObject item);
}
internal interface INamed
{
    string Name { get; }
}
internal interface IItemOwner
{
    WelriTec.Fields.ParagraphBase GetItem();

    INodeAcceptor GetAcceptor();
}
internal interface INodeAcceptor
{
    void Accept(sprㅫ node);
}
internal interface INamedFlag
{
    string Name { get; }

    bool IsEnabled { get; }
}
internal interface IEntryInfo
{
    string Name { get; }

    string Value { get; }

    bool IsDefault { get; }

    string Prefix { get; }

    string Suffix { get; }

    int Index { get; }
}
internal interface IItemFactory
{
    Class1053 Create(Class767 source);

    object CreateObject(Class767 source);

    void Release(Class767 source);
}
internal interface IPositionLocator
{
    bool TryLocate(sprㅫ node, LayoutPosition position);
}
internal interface IImageSource
{
    System.Drawing.Image RenderImage(RenderRequest request);

    System.Drawing.Image CreateEmptyImage(EmptySource source);
}
internal interface IElementSource : Interface4, ITextContent, ILayoutElement, IElementHost, ITextSource, Interface10
{
    string Text { get; set; }

    string Description { get; set; }
}
internal interface IInitializable
{
    void Initialize();
}
internal interface INumberFormatter
{
    string FormatNumber(double value, string format);
    string FormatDate(DateTime value, string format, Enum319 kind);
    string FormatText(string value, Enum298 style);
    string FormatNumberAs(double value, Enum298 style);
}
internal interface IStringResolver
{
    string Resolve(string name, string fallback);
}
internal interface IParagraphFilter
{
    bool Matches(WelriTec.Documents.Paragraph paragraph);
}
internal interface IResultCommand
{
    void Execute();

    object Result { get; }
}
internal interface ILayoutProcessor
{
    void SetMode(Enum307 mode);

    Class1048 Create(Class767 source, bool flag);

    void Apply(Class1042 target, Enum308 kind);
}
internal interface IEntryConverter
{
    Class1053 Convert(Class1066 entry);
}
internal interface ITextSplitter
{
    System.Collections.ArrayList Split(System.Collections.ArrayList items, Class1073 options);

    Class1068 Transform(Class1068 item, Class1073 options, string text);

    bool TryAppend(char character, string text, int index, System.Text.StringBuilder builder);
}
internal interface IRangeCollection : System.Collections.IEnumerable
{
    bool IsEmpty { get; }

    bool IsSingle { get; }

    Class1117 First { get; }

    Class1117 Last { get; }

    Class1053 Owner { get; }

    bool IsComplete { get; }
}
#endif
#if WELRITEC_3_ITEXTCONTENT_UNUSED // nothing built implements or names it (its namers InlineItemLayouter.2/.3 and WelriTec/ParagraphLayout.cs are out); its base Interface10 is declared nowhere
internal interface ITextContent : ILayoutElement, IElementHost, ITextSource, Interface10
{
    string Content { get; set; }
}
#endif
internal interface IShapeProcessor
{
    void Process(global::ShapeObject shape);
}
internal interface IShapeHandler
{
    bool CanHandle(global::ShapeObject shape, bool flag);

    global::ShapeObject Clone(WelriTec.DocumentObject document, global::ShapeObject shape);

    void UpdateListStyles(WelriTec.Collections.ListStyleCollection listStyles);

    void Remove(global::ShapeObject shape);

    System.Collections.Hashtable Map { get; }
}
#if WELRITEC_3_IMATHPARSER_UNUSED // nothing built implements or names it; its OfficeMath is declared nowhere
internal interface IMathParser
{
    WelriTec.Fields.OMath.OfficeMath Parse(byte[] data, WelriTec.FileFormat format);
}
#endif
internal interface ILinkedNode
{
    ILinkedNode Next { get; set; }

    ILinkedNode Previous { get; set; }

    int Index { get; set; }

    int Count { get; set; }

    bool IsDetached { get; }

    void Detach();
}
internal interface IWidthTable
{
    float GetWidth(int code, float size);

    float GetWidth(string text, float size);

    float Scale { get; set; }

    float Offset { get; set; }

    float Spacing { get; set; }
}
internal interface IOrderedShape
{
    long Order { get; set; }
}
#if WELRITEC_IPAGESOURCE_UNUSED // the page source of the GridItem line renderer DocumentRenderer.cs (out); nothing built implements or names it, and its PathBuilder is the out PathBuilder.cs (EnterNode)
internal interface IPageSource
{
    void BeginPage(System.Drawing.SizeF size, PathBuilder path);

    void BeginSection(Class740 section);

    void EndSection(Class740 section);

    void BeginBlock(Class743 block);

    void EndBlock(Class743 block);

    IStyleScope BeginShape(LayoutShape shape);

    IStyleScope BeginItem(LayoutItem item);

    void BeginRow(Class758 row);

    void EndRow(Class758 row);

    void BeginCell(Class744 cell);

    void EndCell(Class744 cell);

    void BeginTable(Class735 table);

    void EndTable(Class735 table);

    void BeginGroup(Class734 group);

    void EndGroup(Class734 group);

    void Draw(spr䟙 element);

    void EndPage();

    IStyleScope GetScope();

    spr䟬 Canvas { get; }

    bool IsClipped { get; }
}
#endif
#if WELRITEC_3_PAGEVISITOR_UNUSED // IStyleScope, ILayoutScopeFactory, IPageVisitor: page-model visitors over placeholder types (spr䟑, spr䟙, Class743, LayoutShape); nothing built implements or names them
internal interface IStyleScope
{
    spr䟑 GetStyle();
}
internal interface ILayoutScopeFactory
{
    IStyleScope BeginShape(LayoutShape shape);

    IStyleScope BeginItem(LayoutItem item);

    IStyleScope GetScope();

    void Draw(spr䟙 element);

    void EndPage();
}
internal interface IPageVisitor
{
    void BeginPage();

    void EndPage();

    void BeginBlock(Class743 block);

    void EndBlock(Class743 block);

    void BeginRow(Class758 row);

    void EndRow(Class758 row);

    void BeginCell(Class744 cell);

    void EndCell(Class744 cell);

    void BeginTable(Class735 table);

    void EndTable(Class735 table);

    void Draw(spr䟙 element);

    void Flush();

    IStyleScope BeginItem(LayoutItem item);

    IStyleScope BeginShape(LayoutShape shape);

    IStyleScope GetScope();
}
#endif
internal interface ILayoutElement
{
    string GetName();
}
#if WELRITEC_3_FORMATOWNER_OLEOBJECT_COPY // ICharacterFormatOwner and IOleObject are built under these names in ICharacterFormatOwner.cs and Interfaces.2.cs (IOleObject implemented by DocOleObject); these are other renderings that nothing built needs
internal interface ICharacterFormatOwner
{
    WelriTec.Formatting.CharacterFormat GetCharacterFormat();
}
internal interface IOleObject : WelriTec.Interface.IParagraphBase, WelriTec.Interface.IDocumentObject
{
    WelriTec.Formatting.CharacterFormat CharacterFormat { get; }

    System.IO.Stream DataStream { get; }

    bool ShowAsIcon { get; set; }

    string ObjectKind { get; set; }

    WelriTec.Documents.OleLinkType LinkKind { get; }

    byte[] DataBytes { get; }

    string SourcePath { get; set; }

    WelriTec.Fields.DocPicture Picture { get; }

    string ProgramId { get; set; }

    string FileName { get; }

    void SetData(byte[] data);

    void SetPicture(WelriTec.Fields.DocPicture picture);
}
#endif
internal interface IPictureData
{
    void LoadImage(System.Drawing.Image image);

    void LoadImage(System.IO.Stream stream);

    void LoadImage(string path);

    System.Drawing.Image GetImage();

    System.IO.Stream GetStream();

    byte[] GetBytes();

    void Save(System.IO.Stream stream);

    void Save(string path);

    byte[] ImageBytes { get; set; }

    bool HasImage { get; }

    WelriTec.Fields.Shape.ImageSize ImageInfo { get; }

    Codec Format { get; }

    bool IsMetafile { get; }

    bool IsCompressed { get; }

    string Title { get; set; }
}
internal interface IEmbeddedData
{
    string Name { get; set; }

    byte[] Data { get; set; }
}
#if WELRITEC_3_IINDEXEDTABLE_UNUSED // nothing built implements or names it; its Class1607 is declared nowhere
internal interface IIndexedTable
{
    Class1607 GetItem(int index);

    int IndexOf(Class1607 item);
}
#endif
internal interface IBinaryRecord
{
    void Write(System.IO.BinaryWriter writer);

#if WELRITEC_IBINARYRECORD_NAME_UNUSED // implemented by no class (FlagRecord, ControlKey, ShapeFrame and the out records write only) and read by nothing built
    string Name { get; }
#endif
}
internal interface IShapeSource
{
    System.Drawing.RectangleF Bounds { get; }
}
#if WELRITEC_3_SHAPELAYOUTER_UNUSED // IShapeLayouter: nothing built implements or names it; IShapeMeasurer: the same declaration stands in Runtime.cs, which is built
internal interface IShapeLayouter
{
    float Scale { get; set; }

    Choice407 Mode { get; set; }

    float Spacing { get; set; }

    System.Drawing.RectangleF GetBounds(object item);

    System.Drawing.RectangleF GetInnerBounds(object item);

    System.Drawing.RectangleF GetOuterBounds(object item);

    System.Drawing.PointF GetOrigin(object item);

    int GetIndex(object item);

    object Prepare(global::ShapeObject shape, IShapeMeasurer measurer);

    spr䟎 Render(object item, System.Drawing.SizeF size, float scale, System.Drawing.Color color);

    bool CanLayout(global::ShapeObject shape);

    bool IsEnabled { get; }
}
internal interface IShapeMeasurer
{
    System.Drawing.SizeF[] Measure(global::ShapeObject[] shapes);
}
#endif
internal interface IElementHost
{
#if WELRITEC_3_ELEMENTOPTIONS_UNUSED
    IElementOptions Options { get; }
#endif
}
internal interface ITextSource
{
    string GetText();
}
[CLSCompliant(false)]
internal struct IntTriple
{
    public int First;

    public int Second;

    public int Third;
}
/// <summary>
/// Same six values as a GDI XFORM or a System.Drawing matrix. A point (x, y) maps to (x*M11 + y*M21
/// + Dx, x*M12 + y*M22 + Dy). With M11 = M22 = 2 and Dx = 10, the point (1, 1) becomes (12, 2).
/// </summary>
internal struct MatrixValues
{
    public float M11;

    public float M12;

    public float M21;

    public float M22;

    public float Dx;

    public float Dy;
}
/// <summary>
/// Handle is nint, so with padding this struct is 16 bytes in a 32-bit process and 24 in a 64-bit
/// one.
/// </summary>
internal struct HandleEntry
{
    public int Id;

    public int Width;

    public int Height;

    public nint Handle;
}
/// <summary>
/// Field order and widths follow the Windows BITMAPINFOHEADER record. 4+4+4+2+2+4+4+4+4+4+4 gives
/// 40 bytes, so moving or retyping any field changes the layout a native reader expects.
/// </summary>
internal struct BitmapInfoHeader
{
    /// <summary>
    /// Holds the header's own byte count, 40 for this layout, not the size of the whole bitmap.
    /// </summary>
    public int Size;

    public int Width;

    /// <summary>
    /// By the BITMAPINFOHEADER rules, a positive height means rows are stored bottom-up and a
    /// negative one means top-down, so keep the sign when copying it.
    /// </summary>
    public int Height;

    public short Planes;

    public short BitCount;

    public int Compression;

    /// <summary>
    /// May be zero for uncompressed bitmaps. The pixel data size then has to be worked out from
    /// width, height and bit count.
    /// </summary>
    public uint SizeImage;

    public int XPelsPerMeter;

    public int YPelsPerMeter;

    /// <summary>
    /// Zero means the table holds the maximum count for BitCount, for example 256 entries at 8
    /// bits.
    /// </summary>
    public int ClrUsed;

    public int ClrImportant;
}
/// <summary>
/// The color table comes after the header and each entry takes four bytes, so 256 entries need 1024
/// bytes in Colors.
/// </summary>
internal struct BitmapInfo
{
    public BitmapInfoHeader Header;
    public byte[] Colors;
}
/// <summary>
/// The ten PANOSE classification digits, one byte each. The standard fixes their order, so the
/// fields must not be rearranged.
/// </summary>
internal struct Panose
{
    public byte FamilyType;

    public byte SerifStyle;

    public byte Weight;

    public byte Proportion;

    public byte Contrast;

    public byte StrokeVariation;

    public byte ArmStyle;

    public byte Letterform;

    public byte Midline;

    public byte XHeight;
}
/// <summary>
/// Mirrors the GDI TEXTMETRIC record with single-byte character fields. Values are in logical units
/// of the device the font was selected into.
/// </summary>
internal struct TextMetric
{
    /// <summary>
    /// By the GDI definition, Height equals Ascent plus Descent, so an ascent of 16 and a descent
    /// of 4 give 20.
    /// </summary>
    public int Height;

    public int Ascent;

    public int Descent;

    public int InternalLeading;

    public int ExternalLeading;

    public int AveCharWidth;

    public int MaxCharWidth;

    /// <summary>
    /// Uses the 0 to 1000 weight scale, where 400 is normal and 700 is bold.
    /// </summary>
    public int Weight;

    public int Overhang;

    public int DigitizedAspectX;

    public int DigitizedAspectY;

    public byte FirstChar;

    public byte LastChar;

    public byte DefaultChar;

    public byte BreakChar;

    /// <summary>
    /// A nonzero value means the style is set. These stay bytes rather than bool to keep the record
    /// layout.
    /// </summary>
    public byte Italic;

    public byte Underlined;

    public byte StruckOut;

    public byte PitchAndFamily;

    public byte CharSet;
}
#if WELRITEC_3_ITEMPAIR_UNUSED // nothing built names it; its Class1480/Class1481 are declared nowhere
internal struct ItemPair
{
    public Class1480 First;
    public Class1481 Second;
}
#endif
/// <summary>
/// Data is a raw address, not a managed reference. The struct neither keeps that memory alive nor
/// frees it.
/// </summary>
internal struct NativeBuffer
{
    internal uint Size;

    internal nint Data;

    internal int Count;
}
#if WELRITEC_3_FIELDRANGE_COPY // FieldRange is built in FieldResultCollector.cs (Start/End FieldPosition, as FieldSpan and the collector use it)
internal struct FieldRange
{
    public WelriTec.Fields.Field Field;
    public bool IsNested;
    public System.Collections.Generic.List<WelriTec.DocumentObject> Items;
    public Struct30 Start;
    public Struct30 End;
    public Struct29 State;
}
#endif
internal struct FontEntry
{
    public string Name;

    public float Size;

    public Measure2 Style; // Enum265: the line-kind enum of the same struct's rendering TextFragment (Style)
}
internal interface IGraphicsFactory
{
    System.Drawing.Graphics Create(DefaultLayout layout, System.IO.MemoryStream stream);
}
#if WELRITEC_3_ILISTCONTAINER_UNUSED // nothing built implements or names it; its lb/kx/md are declared nowhere
internal interface IListContainer
{
    lb Owner { get; }

    System.Collections.Generic.IList<kx> Items { get; }

    md Settings { get; }

    void Add(kx item);
}
#endif
internal enum TriValue : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}
internal interface IStructuralNode
{
    bool IsRoot { get; }

    IStructuralNode GetParent();
}
#if WELRITEC_3_LEVELKIND_COPY // LevelKind is built in ICharacterFormatOwner.cs (the level enum the built files use)
internal enum LevelKind : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9
}
#endif
/// <summary>
/// The numbers do not follow table reading order (WholeTable is 6, LastRow 7, FirstRow 9), so
/// compare by name rather than relying on ascending values.
/// </summary>
internal enum BuiltinStyleIds : int
{
    TopLeftCell = 0,
    TopRightCell = 1,
    BottomLeftCell = 2,
    BottomRightCell = 3,
    OddColumnBanding = 4,
    FirstColumn = 5,
    WholeTable = 6,
    LastRow = 7,
    HeaderRow = 8,
    FirstRow = 9,
    OddRowBanding = 10,
    EvenRowBanding = 11,
    LastColumn = 12,
    EvenColumnBanding = 13
}
internal enum TriOption : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}
internal enum ItemKind6 : int
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5
}
