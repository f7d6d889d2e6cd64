// Type name joins of the PDF core from 015: each pair lined up across the copies.
// 015 PdfDictionary raises BeginSave/EndSave with (sender, SavePdfPrimitiveEventArgs = ItemEventArgs): 062's ItemEventHandler.
global using ChangedEventHandler = global::ItemEventHandler;
// The PDF null primitive: 015 names it PdfNull, 024 PdfNullValue.
global using PdfNull = global::PdfNullValue;
// The record field helper: 024 DataRecord calls ActionIo.hne/hnd/hnc exactly where its copies SaveState and
// ClipData call BinaryHelper.ReadUInt16/ReadUInt32/Write (hyo/hyn/hym), field for field.
global using ActionIo = global::BinaryHelper;
// The loaded document: 015 holds it as LoadedDocument (what PdfDocument.LoadFrom* creates), EditablePdfDocument,
// LoadedPdfDocument and PdfFileDocument: the same class (base PdfDocumentBase, IDisposable; the same six
// constructors filename/bytes/stream with and without password). One copy is compiled (LanvoDex.PdfCore.props).
global using EditablePdfDocument = global::LoadedDocument;
global using LoadedPdfDocument = global::LoadedDocument;
global using PdfFileDocument = global::LoadedDocument;
// 062 PdfSignature.Certificate reads a signature's contents from the loaded document under the name LoadedNorvoTor.
global using LoadedNorvoTor = global::LoadedDocument;
// 062 XFAForm(sprἠ document, PdfDictionary) is 015 XFAForm(EditablePdfDocument document, PdfObjectDictionary).
global using sprἠ = global::LoadedDocument;
// The char-string reader's parts: 015 IDocumentParts (Pages/Resources/Fonts/Images/Annotations/Links/Outlines,
// Attach) is 015 IObjectModel (StringPool/Children/Bounds/Style/Geometry/Log/Transform, LoadObject): the same
// seven getters in the same order (4th = PostScriptStack operand stack in both) and the load call.
global using IDocumentParts = global::IObjectModel;
// The char-string operand stack: 015 PostScriptStack is 062 OperandStack (same typed arrays reals/ints/names,
// PushReal/PeekType/PeekTypeAt/PopInt/PopReal/PopName/Reset/Count; PopNumeric = PopNumber). 062 copy compiled.
global using PostScriptStack = global::OperandStack;
// The document exception: 015 declared a global copy (same four constructors) on a base class no folder holds;
// the library throws and the programs catch LanvoDex.Exceptions.PdfDocumentException.
global using PdfDocumentException = global::LanvoDex.Exceptions.PdfDocumentException;
// The catalog's /Names wrapper: 062 PdfCatalog names it DocumentNames (new DocumentNames(), (namesDictionary),
// referenced as a wrapper; the document copies call GetNames().SetEmbeddedFiles/SetAttachment(attachments)):
// the class 015/024 hold as AttachmentNameTree (ctor(), ctor(names dictionary), Get/SetAttachments, wrapper).
global using DocumentNames = global::AttachmentNameTree;
// The 015 copy of the PDF object model is the compiled one: PdfObjectDictionary is PdfDictionary and PdfArray2 is
// PdfArray (same fields, constructors and members in the same order; member names forwarded in 062
// PdfDictionary.B2.cs, PdfArray.B2.cs); IEnabledState is the object interface they implement (PdfObject).
global using PdfObjectDictionary = global::PdfDictionary;
global using PdfArray2 = global::PdfArray;
global using IEnabledState = global::PdfObject;
// IndirectObjectEntry (015) is the reference holder PdfReference (constructors IProvider2=IDestination / object /
// reference + cross table, GetOrCreateObject, AreEqual); PrimitiveStateHolder (015) is the null object PdfNullValue
// (the parser makes PdfNullValue; the 015 callers test `is PrimitiveStateHolder`).
global using IndirectObjectEntry = global::PdfReference;
global using PrimitiveStateHolder = global::PdfNullValue;
// The loaded document under its other two compiled names: 062 PdfLoadedDocument (LanvoDex.Asp.10.cs) and 062
// PdfNorvoTor are 015 LoadedDocument method for method (LanvoDex.PdfCore.props keeps one copy). The page, bookmark,
// booklet and writer code casts the page's document to those names.
global using PdfLoadedDocument = global::LoadedDocument;
global using PdfNorvoTor = global::LoadedDocument;
// The dictionary save-event handler and its arguments as the 015 page and section code name them
// (Dictionary.AddChanging(new CanvasRestoreCallback(h)), h(object sender, CanvasRestoreArgs e), e.Payload = the
// writer): the dictionary's BeginSave/EndSave delegate, 062 ChangeHandler(sender, ResourceEventArgs), whose
// arguments carry the PDF writer (ResourceEventArgs(writer), Resource()) as 062 ContentStream raises them.
global using CanvasRestoreCallback = global::ChangeHandler;
global using CanvasRestoreArgs = global::ResourceEventArgs;
// The same save-event pair under 062's other names for it (PdfNewPage, PdfSectionCollection, LanvoDex.Asp.35 subscribe
// `new PdfChangeHandler(h)` to the dictionary's BeginSave/EndSave, h(object sender, IPageSettingsSource e) reading
// the writer from e): ChangeHandler and ResourceEventArgs. Neither name stands for anything else in any folder.
global using PdfChangeHandler = global::ChangeHandler;
global using IPageSettingsSource = global::ResourceEventArgs;
// The PDF stream object: 015 PdfStream is 062 ContentStream member for member (buffer, Bytes=ToBytes/SetBytes,
// IsDirty=IsEmpty/SetEmpty, ReadStreamBytes=ReadAllBytes, WriteReferencedObjects=WriteObjectTree, rif=WriteTo,
// EncryptContent=Write(handler, number), EncryptBytes=EncodeFilter, same filters/predictor/compression); the file
// parser builds ContentStream, so the 015 `is PdfStream` tests need the one class. 062 copy compiled (LanvoDex.PdfCore.props).
global using PdfStream = global::ContentStream;
// The XMP layer (062 XmpMetadata/XmpSchema/XmpType/XmpStructure/XmpSimpleProperty): the compiled copies name its
// classes differently. XmpArray (062 DublinCoreSchema, PagedTextSchema, 015 schemas) is the array property 062
// XmpArrayProperty (rdf:Bag/Seq/Alt of rdf:li; the readable copies read Creator.Items from it); the language
// alternative XmpLanguageAlternative (DublinCoreSchema Title/Description/Rights) is 024 XmpSimpleValue (Alt of
// xml:lang items, default language); XmpNode, its base in that copy, is 062 XmpNodeBase (same constructor, array type,
// container element); the simple property is named sprᦰ (015 BasicXmpSchema), spr᷁ (062 PagedTextSchema,
// XmpMeasureStructure) and XmpSimpleField (062 PdfXmpSchema); spr5265 is the value writer XmpXmlHelper.
global using XmpArray = global::XmpArrayProperty;
global using XmpLanguageAlternative = global::XmpSimpleValue;
global using XmpNode = global::XmpNodeBase;
global using sprᦰ = global::LanvoDex.Xmp.XmpSimpleProperty;
global using spr᷁ = global::LanvoDex.Xmp.XmpSimpleProperty;
global using XmpSimpleField = global::LanvoDex.Xmp.XmpSimpleProperty;
global using spr5265 = global::XmpXmlHelper;
// The reference holder: 015 ReferenceHolder (ReferenceHolder.2.cs) is 024 PdfReference member for member (see
// LanvoDex.PdfCore.props); 062 ContentStreamRenderer tests annotation entries with `is ReferenceHolder` / GetObject().
// (015 ReferenceHolder.cs, a colour-scheme reference that PdfActionParser builds, is another class, not compiled.)
global using ReferenceHolder = global::PdfReference;
// 015 PdfDictionary2 is another copy of the PDF dictionary 015 PdfDictionary (same fields and members in the same
// order: indexers, Count/EntryCount, ContainsKey2/3, RemoveKey, ResolveEntry = GetValue(crossTable, key, parentKey),
// WriteEntries = SaveItems, SetEntry/SetEntryFrom = SetProperty, SetBool/SetInt/SetFloat, HasChanges = Changed2,
// ResetChanged = FreezeChanges); the parser builds PdfDictionary, so `as PdfDictionary2` never held (LanvoDex.PdfCore.props).
global using PdfDictionary2 = global::PdfDictionary;
// The icon of a loaded text annotation (024 PdfTextAnnotationWidget.IconNmae: Comment, Key, Note, Help, NewParagraph,
// Paragraph, Insert read from /Name) is the icon enum of the new text (pop-up) annotation, 062 PdfPopupIcon: the same
// seven names of the /Name entry of a text annotation.
global using PdfTextAnnotationIcon = global::LanvoDex.Annotations.PdfPopupIcon;
// The PDF boolean: 015 PdfActionState (Enabled, Status, Index; ctor(bool)) is PdfBoolean (Value; the parser builds
// PdfBoolean, so the gradient /Extend and layer /Visible reads through `as PdfActionState` would be null). The 015 copy in
// PdfPrintControlHelper.cs stays out (#if); Enabled is forwarded in PdfBoolean.cs.
global using PdfActionState = global::PdfBoolean;
// The second parameter of the render font factory (015 PDFFontViewer.CreateFont(dict, options); Type3Font casts it to
// PdfDictionary and reads its /Font entries into the key map) is the page's resources: 062 FontTool passes
// page.GetResources() (PdfResources), 024 TextOperandParser the same resources field.
global using PdfFontOptions = global::PdfResources;
// The tag-sorted table list of the TrueType table-directory writer: 015 PackageWriter's EntryDictionary(true) is 024
// ObjectTableWriter's SortedNameList(true) (same place, same Add(tag, bytes) / Count / DictionaryEntry walk).
global using EntryDictionary = global::SortedNameList;
// 015 SortedListWithDefaults is another copy of 024 SortedNameList (a SortedList whose default ctor calls (true); the
// (bool) ctor its callers use - NamedDestinationCollection, EntryList, ResourceStore - is SortedNameList's, 062).
global using SortedListWithDefaults = global::SortedNameList;
// The Type 3 glyph painter of the GDI renderer (024 Type3Font.painter, 024 TextOperandParser.GlyphSource): 024
// LanvoDex.9.cs Type3GlyphFactory (glyph procedure, font resources, System.Drawing Matrix, cached Type3FontGraphics,
// ref width -> Type3FontGraphics; the shape of 024 GraphicsRenderer.TextRendering DrawGlyph). 015's WPF twin is FontResources.
global using spr᩵ = global::Type3GlyphFactory;
// The CSS engine aliases below name classes that are out with the CSS engine group (LanvoDex.Layout.props): off with it.
#if LANVODEX_CSS_ENGINE
// The CSS keyword converter registry: 015 CssEnumRegistry is 015 CssConverterRegistry (the same static GetConverter<T>,
// ParseEnum, FormatEnum over a lazily built type -> converter table holding the same entries; its CssEnumMapper<T> /
// IObjectConverter are the IEnumConverter<T> / ICssConverter of the compiled converters). CssEnumRegistry.cs is out
// (LanvoDex.PdfCore.props); callers' GetHandler<T>/ToText/ToCssString/GetName/ᜈ are mended to GetConverter<T>/Format.
global using CssEnumRegistry = global::CssConverterRegistry;
// CSS keyword strings: the readable converters name the one table Keywords, CssKeywords (Orientation/OverflowWrap/
// TextCombineHorizontalType parsers) or CssConstant (VoiceBalanceConverter); written once in Gaps/B/Keywords.cs.
global using CssKeywords = global::Keywords;
global using CssConstant = global::Keywords;
// CSS selector condition base: 015 ClassNameMatcher/AttributeMatcher/CompositeCondition/... name it ActionFilterBase
// (ctor(Token), abstract Matches(MatchContext), static HasAttribute/GetAttribute/AttributeEquals on the element):
// the compiled 015 AttributeSequence, the base the other condition classes derive from.
global using ActionFilterBase = global::AttributeSequence;
#endif
// 015 SortedIntObjectList.cs is 015 COMCore.cs's IntKeyedSortedList member for member (ByIndex names = At names); users 015 FenteRa.4 / PackedTable.2.
global using SortedIntObjectList = global::IntKeyedSortedList;
// The parameterless TrueType parser the font caches build (015 FontCache3, ObjectTableWriter, TextElement4: new TrueTypeFontReader(),
// Load(source, name), ReadFonts(source), SaveSubsetWithNames(...)) is 015 TrueTypeFontReader.cs = 024 TrueTypeFontParser (compiled;
// ReadFonts = ReadFontEntries). 015 TrueTypeFontReader.2.cs under that name is a copy of 062 TrueTypeFont2 (out).
global using TrueTypeFontReader = global::TrueTypeFontParser;
// The dictionary save-event arguments: 015 PayloadEventArgs (ctor(IStreamSource writer), Payload()) is 062 ResourceEventArgs
// (ctor(sprỘ writer), Resource()): every raiser (015 PdfDictionary BeginSave/EndSave, 062 ContentStream, Pdf3DStream) builds
// ResourceEventArgs, so 015 InternalTypes' ChangeHandler(sender, PayloadEventArgs) takes it; no compiled handler reads Payload().
global using PayloadEventArgs = global::ResourceEventArgs;
// No alias HeaderedRecord (= 015 CompositeRecord, the 0xF122 property table): its one user 015 TaggedObjectList
// is out with ListContainer and CompositeRecord (LanvoDex.PdfCore.props); both HeaderedRecord copies (protected.cs, ke.cs) are under #if.
// The parsed content operations list: 015 OperatorCollection (Texts.cs: same List<ContentOperation>, Add, GetEnumerator;
// its users assign 062 ContentStreamParser.Parse() to it) is 062 OperationCollection; the 015 name's GetCount()/ParseOperations
// are Count()/Parse(), its ToContentString in OperationCollection.ContentString.cs.
global using OperatorCollection = global::OperationCollection;
// The rendering PDF writer's security settings and the /P permission bits stand in the namespaces their qualified
// callers name (024 PdfEncryptionHandler, PdfWriterOptions, 015 PdfDocumentWriter.3); the global-namespace callers
// (062 PdfRc4SecurityHandler, PdfWriterSettings, PdfDocument2, 062) name them bare.
global using PdfSecurityOptions = global::LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity.PdfSecurityOptions;
global using PdfUserAccessPermission = global::LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfSecurity.PdfUserAccessPermission;
// The three observers of 062 ObservableItemList (ItemListObservers.cs) under the other names its collections and
// listeners give them: 062 HandlerCollection (its Listeners) holds IItemHandler = IItemAddedListener; 015 ObserverCollection
// (its Observers) holds IFontCache = IItemRemovedObserver; 062 XGraphics SubsetFont reports removals as IItemRemovedListener.
global using IItemHandler = global::IItemAddedListener;
global using IFontCache = global::IItemRemovedObserver;
global using IItemRemovedListener = global::IItemRemovedObserver;
// The shape placement and its shapes under their 015 names (015 ShapeTransform.cs / TransformableShape.cs are copies, out in
// LanvoDex.PdfCore.props): ShapeTransform = 062 Placement, TransformableShape = 062 Sprite, their base AnnotationActionTarget = 062 Transformable.
global using ShapeTransform = global::Placement;
global using TransformableShape = global::Sprite;
global using AnnotationActionTarget = global::Transformable;
// 015 FontCore (FontWrapper.cs, out in LanvoDex.PdfCore.props) is a copy of 062 FontBase, itself a copy of 015 PdfFont2 (062 FontBase.cs out,
// LanvoDex.Front.props); 024 TextOperandParser.ApplyText tests the render font against the name: the built CFF/Type1 face PdfFont2.
global using FontCore = global::PdfFont2;
// The shared font cache: 015 NamedActionCache is 024 PdfFontCache (the same fields substitutions/entries/syncRoot/default name/
// sources/fonts/name index and the same methods in the same order: Set/Get/ResetSources = SetFonts/GetFonts/ResetFonts,
// ResolveFontWithFallback = ResolveFont, ResolveFontByName = LookupFont, ResolveDefaultFont, FindFirstFont, GroupByStyle,
// SelectPreferred = PickPreferred, AddEntry/AddAlias/GetValue/SetData/RefreshEntries = RegisterFontObject/RegisterFontAlias/
// GetFontTag/RegisterFontData/EmitFontResources; its Document4 = FontInfo, CacheEntry = FontResource, ActionCacheBase = FontFactory).
global using NamedActionCache = global::PdfFontCache;
// 015 FontCache3 (FontCache3.cs, out in LanvoDex.PdfCore.props) is another copy of the font cache: fields aliases/entries/syncRoot/default
// name/sources/fonts/name map and ReplaceFonts/GetFonts/LoadDefaultFonts/ResolveFont/GetDefaultFont/FindAnyFont in the order of
// SetFonts/GetFonts/ResetFonts/LookupFont/ResolveDefaultFont/FindFirstFont; the metafile image and the text layers carry it.
global using FontCache3 = global::PdfFontCache;
// The resource dictionary 015 PdfLayer.CreateGraphics asks the canvas for: 015 ResourceRegistry.cs (not built) is 062 PdfResources
// method for method (ResolveName = GetResourceName, RegisterName, RegisterFont = AddFont, RegisterReference = AddReference, ...).
global using ResourceRegistry = global::PdfResources;
// The case-insensitive table helper: 015 CaseInsensitiveTables.2.cs (out) is 024 HashtableFactory (a private ctor and
// CreateCaseInsensitiveTable over CollectionsUtil.CreateCaseInsensitiveHashtable); 015 XmlContentWriter names it so.
global using CaseInsensitiveTables = global::HashtableFactory;
// The scaled font: 015 FontMetrics2 is 062 ScaledFont (same ctor (size, style, face), Scale, Bold/Italic and synthetic flags, ascent/
// descent/line gap and their rounded forms, glyph/text widths, kerning); the 015 names are forwarded in ScaledFont.CallerNames.cs.
global using FontMetrics2 = global::ScaledFont;
// The message table: 062 PdfListWidgetItemCollection reads StringsResource.index_out_of_range where 015 TableRowSource reads
// SR.index_out_of_range (the same index check); no folder holds a StringsResource, SR is the table (SR.cs).
global using StringsResource = global::SR;
// The hint-range entry of a glyph outline: 062 TokenRuleCollection/IRangeMapper name it Entry2, 015 IRangeChecker and the path hint collection
// (015 ElementCollection.cs, a copy of TokenRuleCollection, out in LanvoDex.PdfCore.props) CurveItem (CurveItem.cs).
global using Entry2 = global::CurveItem;
// One glyph outline element model (LanvoDex.PdfCore.props): 062's names for the 015 elements its copy DrawingContext and
// 062 Glyph's outline walks use: the element interface, its store, move (MovablePoint, DrawingContext.AddMarker), curve
// (BezierSink, AddCurve), and the close element (015 PathDrawer.AddMarker builds LineSegment4 where DrawingContext.AddText
// builds SegmentPoint; 062 Glyph's walks test the same element as ControlPoint).
global using ICloneableSink = global::EntryItem;
global using SinkCollection = global::PathEntryCollection;
global using MovablePoint = global::Point2D;
global using BezierSink = global::TrianglePoints;
global using SegmentPoint = global::LineSegment4;
global using ControlPoint = global::LineSegment4;
// A glyph's list of hint sets: 015 GlyphPage's ElementGroupCollection (out) is 062 TokenRuleCollectionList.
global using ElementGroupCollection = global::TokenRuleCollectionList;
// 062 Glyph (spr_.4.cs, under #if) is another copy of the glyph outline 015 GlyphPage, which the compiled fonts build (GlyfTable,
// DocumentFont, PdfFont2, TrueTypeFont2); 062 member names (MinX/MinY/Advance/Ascent/Flags/Metrics/Contours) in GlyphPage.CallerNames.cs.
global using Glyph = global::GlyphPage;
// 062 SignatureHandler (the signature dictionary writer) implements `PdfObject IPdfSignatureBuilder.Element`, and 062 PdfSignature
// hands it on as a wrapper (GetElement(), new PdfReferenceHolder(handler)): the wrapper interface IPdfWrapper.
global using IPdfSignatureBuilder = global::IPdfWrapper;
// 062 Frame's extent (new RecordEntry(), = MatchCriteria.BuildEntry(), Load/Level/Offset/Save) is the drawing record header
// 062 RecordHeader; 015 StreamHeader2's RecordEntry under the name is an AttributeRecord copy, not built.
// (062 Frame.cs is out, LanvoDex.PdfCore.props; the alias stays for the name.)
global using RecordEntry = global::RecordHeader;
// PathFigure2: the 062 name of the path figure 015 PathBuilder4 (062 PathFigure2.cs, the same class in the 062 element tree, is out).
global using PathFigure2 = global::PathBuilder4;
// Bounds3: what most compiled callers mean by it (024 PdfToImageConverter, BoundsRenderer, EmfPagePlayer, 062 PdfDocumentBase:
// new Bounds3(stream), played by the metafile renderer) is the metafile image; 024 Bounds3.cs is a copy of the compiled 015
// MetafileImage (same members under other names), not built. The float interval 015 Bounds3.cs is renamed FloatInterval.
global using Bounds3 = global::MetafileImage;
// NativeGdi: 015 DeviceContext's name for the gdi32 device-context calls (MoveToEx, Get/SetArcDirection, text align/colour,
// background colour, fill mode) that 062 GdiNative stands in for (same members).
global using NativeGdi = global::GdiNative;
// DataReader: 015's name for the big-endian font-data reader (015 OffsetReader, CmapTable2), the same reader as 062 BigEndianReader2
// (015 ImageWrapper already reads through it); its short names are in DataReaderNames.cs.
global using DataReader = global::BigEndianReader2;
// 015 PdfFont2's glyph-name encoding (new FontEncoding3(this), the name -> code Hashtable of Glyph()) is the one its twin
// DocumentFont builds the same way: 015 GlyphEncoding2 (GetNameTable).
global using FontEncoding3 = global::GlyphEncoding2;
// 062 XPSRenderer registers an XPS named element as a named destination: new spr᳸((sprᷦ)destination), i.e.
// PdfReference(IPdfWrapper) over the PdfDestination, which implements the wrapper interface IPdfWrapper.
global using sprᷦ = global::IPdfWrapper;
