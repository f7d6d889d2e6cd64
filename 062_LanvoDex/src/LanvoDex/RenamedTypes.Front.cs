// Type joins (one class under several names in 062/015/024).
// 015's PdfWriter2 is the PDF writer interface of 062's IPdfWriter (position, seek, length, document,
// write primitive/number/name/chars/bytes); 015 PdfContentWriter (a copy of the file writer) implements it.
global using PdfWriter2 = global::IPdfWriter;
// 024's NumericPrimitive is 062's PdfNumber slot for slot (IntValue=GetStatus, Priority(int)=SetIndex, Priority()=GetIndex,
// FloatValue(float)=AsFloat, IsSaved=IsIndirect, Index=ObjectNumber, FormatFloat, Attach=Accept); the file parser builds PdfNumber.
global using NumericPrimitive = global::PdfNumber;
// 062's sprỘ is the PDF writer interface the primitives save through (PdfNumber/PdfName/PdfString.Accept, ContentStream.WriteTo:
// WriteName/WriteBytes/Document), the parameter of PdfObject.Accept; the file writer (PdfWriter) and the content writer (PdfContentWriter) both implement it.
global using sprỘ = global::IPdfWriter;
// 024's OptionalContentMembership is the object reference (number, generation) of 062's IndirectReference: same fields,
// ctors (long,int)/(string,string), ToString "n g", Equals/GetHashCode; the shared alias ObjectKey names IndirectReference.
global using OptionalContentMembership = global::IndirectReference;
// 062's PdfDocumentWriter2 is the cross table of 024's PdfCrossTable member for member (Save=Write, AddXrefEntry=AddEntry,
// AddObjectStreamEntry=AddPackedEntry, GetObjectId=GetReference, ResolveObjectId=LookupReference, LoadRoot=PageTree, ...);
// the new-document save path, the file parser and the loaded document use PdfCrossTable.
global using PdfDocumentWriter2 = global::PdfCrossTable;
// 024's sprỴ (PdfCrossTable.DecryptString: ᜁ() already done, ᜀ(encryptor, object number)) is 062's IBoolLong
// (PdfDocumentWriter2.EncryptObject: IsModified(), Write(handler, number); PdfString/ContentStream implement it).
global using sprỴ = global::IBoolLong;
// 062's PrimitiveState is the PDF null object of 024's PdfNullValue (status/flag/index slots, writes the null keyword);
// its callers only test `is PrimitiveState` and make `new PrimitiveState()`.
global using PrimitiveState = global::PdfNullValue;
// 062's PdfReferenceHolder is the reference holder of 024's PdfReference (held object or object reference + cross table,
// GetObject = Target, AreEqual/AreDifferent, Accept writes "n g R" through the cross table's reference = Save); the cross
// table resolves and writes only PdfReference.
global using PdfReferenceHolder = global::PdfReference;
// 024's IPdfEncryptor is the standard security handler of 062's EncryptionHandler member for member (ResolveArray =
// EncryptionDictionary, HandlerName = FilterName, EncryptionKeySize = KeySize, Revision = GetRevision, OwnerKey = OwnerHash,
// Clone3 = Clone6, ReadEncryptionDictionary = LoadFromDictionary, TryAuthenticate = TryLoadIdentity, ComputeObjectKey,
// WriteEncryptionEntries = WriteToDictionary); PdfSecurity.Encryptor and the loaded document make EncryptionHandler.
global using IPdfEncryptor = global::EncryptionHandler;
// 062's spr᳸ is the reference holder (x is spr᳸ -> ((spr᳸)x).ᜅ() resolves it; spr᳸.ᜀ(r, null) = AreDifferent) = PdfReference.
global using spr᳸ = global::PdfReference;
// 015's PdfStreamContent (015 Program.cs) is the PDF stream object of 062's ContentStream member for member (GetContentStream =
// GetBuffer, Get/SetContentBytes = ToBytes/SetBytes, Get/SetIsNewContent = IsEmpty/SetEmpty, AppendChar/AppendString/AppendBytes
// = WriteChar/WriteString/WriteBytes, SkipEncryption = MarkFlushed, ResetContent = Reset, SetEncryptedContent = LoadFrom, same
// filters and save path); 015 PdfStream is already ContentStream (RenamedTypes.PdfCore.cs). 015 names in ContentStream.PdfStreamContentNames.cs.
global using PdfStreamContent = global::ContentStream;
// 062's content-stream writer PdfStreamWriter (operators from hidden strings) is 015's PdfContentWriter (PdfContentWriter.3.cs,
// operators readable) slot for slot; 062 member names forwarded in PdfContentWriter.CallerNames.cs.
global using PdfStreamWriter = global::PdfContentWriter;
// 062's sprἦ is the stream filter interface ICompressor (062 InternalInterfaces.2: Level, Name, Compress, CompressText,
// CompressStream, DecompressText, Decompress): Ascii85Encoder implements it under that name (`CompressionType sprἦ.Level`),
// and ContentStream/Pdf3DStream's GetDecoder/GetFilter return PdfStreamCompressor (: ICompressor) as sprἦ.
global using sprἦ = global::ICompressor;
// 062's PageContentSink is the cross table: PdfPageBase's field PageContent is set from the ctor's PdfDocumentWriter2 (= PdfCrossTable)
// crossTable and resolves through ResolveObject; PdfPageWidget(document, PageContentSink crossTable, dict); PageContentSink.Dereference.
global using PageContentSink = global::PdfCrossTable;
// 062's PdfResourceElement (PdfPageBase.FindTextResources text extraction of a form XObject: ParseObject(), Dictionary) is 062's
// XObject wrapper PdfResourceObject (ctor (PdfDictionary, name)); 024 ResourceResolver builds it for the XObjects.
global using PdfResourceElement = global::PdfResourceObject;
// 062's PdfDrawingContext (PdfPageBase.ExtractText/.FindText/.FindTextResources: GetInstance(), the page's resources for text extraction) is 024's
// ResourceResolver (its 062 names in ResourceResolver.CallerNames.cs).
global using PdfDrawingContext = global::ResourceResolver;
// 024 ResourceResolver's font entry ResourceValue(PdfObject) is the text-extraction font 062 FontResolver(PdfObject)
// (062 PdfPageBase.TextState/.PageContent read the page's fonts `as FontResolver`; 015's copy PdfFontDecoder, DecodeFontName = DecodeText).
global using ResourceValue = global::FontResolver;
// 024's BinaryInput (FontFileReader, HeaderTable, TrueTypeFontParser, GlyphLoader) is the big-endian font reader 062
// BigEndianReader2: 024 GlyphLoader(BinaryInput, bool) = 062 GlyphLoader(BigEndianReader2, bool), 024 TableRecord.ReadFrom
// (BinaryInput) = 062 TableRecord.Read(BigEndianReader2); 024 member names in BinaryInputNames.cs.
global using BinaryInput = global::BigEndianReader2;
// 015's BigEndianReader3 (CMapSubtable.2, CharacterMap, EncodedTable, GlyphData, TiffDecoder, ImageFileHelper, FontWriter, ...)
// is the same big-endian stream reader as 062 BigEndianReader2 (same fields and bodies; 015 names ReadBigEndianUInt16 etc.
// = ReadUInt16 etc., forwarders in BigEndianReader3Names.cs). 062's other class of that name, a JBIG2 bit
// helper (Jbig2Document/PlaneBitmap), is named Jbig2BitOps.
global using BigEndianReader3 = global::BigEndianReader2;
// 024's LicenseResolver (PdfDocumentBase: GetLicenseType(License) in CheckLicense, the InternalLicense test in WriteWarning)
// is 062's LicenseValidator (GetLicenseType(License), IsLicenseValid(InternalLicense); 015 holds three more copies). It reads
// the licence the Spire.License stand-in hands out, which is none: GetLicenseType answers 0 (no licence), the test false.
global using LicenseResolver = global::LicenseValidator;
// 015's PdfLayerReference (Graphics/Layer: new PdfLayerReference(((IPdfWrapper)layer).Element) into the /OCGs and /Order arrays)
// is the object reference 024's copy of the same code builds there: new PdfReference(((...)item).Element).
global using PdfLayerReference = global::PdfReference;
// 024 FontFactory2 (the process-wide font cache TextOperandParser falls back to when the document has none) and 062 FontRegistry
// (the font cache 062 TextRun carries) are copies of the font cache 024 FontCache.2.cs (PdfFontCache), member for member (A.props).
global using FontFactory2 = global::PdfFontCache;
global using FontRegistry = global::PdfFontCache;
// 062's FontMetrics (the TrueType face: 062 FontFactory.CreateFace, ScaledFont, DeflateWriter.CreateMetrics) is 024's FontInfo
// (PdfFontCache.ResolveFont, TrueTypeFontParser.CreateFontInfo) member for member; slot names differ (A.props), 062 names in FontInfo.CallerNames.cs.
global using FontMetrics = global::FontInfo;
// 062's DeflateWriter (062 DictionaryWriter, GlyphRun, LanvoDex.Asp.7: the TrueType font reader/subsetter over FontMetrics) is
// 024's TrueTypeFontParser method for method (A.props). 024 FlateCompressor names a deflate stream DeflateWriter (another class, held nowhere).
global using DeflateWriter = global::TrueTypeFontParser;
// 015 Graphics/Layer (PdfLayer, PdfLayerCollection): dictionary.AddChanging(new PrimitiveChangeHandler(h)), h(object sender,
// ChangeEventArgs e): the dictionary's BeginSave delegate and its arguments, as B's aliases CanvasRestoreCallback/PdfChangeHandler
// and CanvasRestoreArgs name them (RenamedTypes.PdfCore.cs); 024's copy of the layer code names the pair DocumentEventHandler/DocumentEventArgs.
global using PrimitiveChangeHandler = global::ChangeHandler;
global using ChangeEventArgs = global::ResourceEventArgs;
// 062 PdfPageBase.ReplaceImage ReplaceImage: new PdfReferenceHolder((PdfPageT)image), where 015's copy makes the reference over the image
// itself (its wrapper form): PdfPageT is the element-wrapper interface PdfImage implements (IPdfWrapper, PdfReference(IPdfWrapper)).
global using PdfPageT = global::IPdfWrapper;
// 024's DocumentEventArgs/DocumentEventHandler (024 Pdf3DStreamObject's begin/end save events, 024 OptionalContentLayer =
// LayerOutlineRoot's dictionary handler) are 062's ResourceEventArgs (ctor(writer), Resource() = Document) and ChangeHandler.
global using DocumentEventArgs = global::ResourceEventArgs;
global using DocumentEventHandler = global::ChangeHandler;
// 024's IAutomaticFieldCollection (new PdfReference((IAutomaticFieldCollection)x), `PdfObject IAutomaticFieldCollection.Element`)
// is the element-wrapper interface 015/062 name IPdfWrapper (Element; PdfReference(IPdfWrapper)).
global using IAutomaticFieldCollection = global::IPdfWrapper;
// The font data source (a file or a byte array the TrueType parser opens): 015 names it ContentPart
// (FontFinder/ContentProvider.GetSources, ByteStreamSource2, FontSpecification), 024 ContentElement
// (StreamSource2, ByteArraySource2; that name is compiled for other classes, so 024's sites are retyped),
// 062 StreamSource (ByteArraySource, FileSource, FileStreamSource; OpenStream/IsAvailable/Length).
global using ContentPart = global::StreamSource;
// 024's AttributeList (CidFont's char/glyph maps, TrueTypeFontParser/GlyphLoader's subset glyph sets, CmapSubtable's code -> glyph
// table, SmoothingKernel's cache) is the int-keyed sorted list 015 IntKeyedSortedList: 015 StyledFont (= 024 CidFont) and 015
// TrueTypeFontReader (= 024 TrueTypeFontParser) hold IntKeyedSortedList at the same spots; 062 names it GlyphSubset/CharMapDictionary/
// GlyphIdMap. 024 member names in IntKeyedSortedListNames.cs.
global using AttributeList = global::IntKeyedSortedList;
// 062's GlyphSubset (PostTable.ReadTable, CffFont.ReadItems, 062 DeflateWriter.WriteSubset: the subset's old -> new glyph ids,
// GetSourceGlyph(i)/GetTargetGlyph(i)) is the same int-keyed sorted list (= 024 AttributeList at the same spots of TrueTypeFontParser).
global using GlyphSubset = global::IntKeyedSortedList;
// 024's FontExtrasTable (TrueTypeFontParser: the optional 'kern' table, its pairs for FontInfo.GlyphCache) is the kerning table
// 062 KerningTable (= 062 DeflateWriter's KernTable at the same spot; the compiled KernTable is a FontTable3 model class).
global using FontExtrasTable = global::KerningTable;
// 062 PdfStreamCompressor.DecompressStream's InflateInputStream(stream) + Read is the zlib reader 062 InflateStream (ctor(Stream),
// Read; 024 FlateCompressor, the twin, builds InflateStream at the same spot).
global using InflateInputStream = global::InflateStream;
// 024's Margin2 (the glyph-map entry: code, glyph id, advance, bearing; CidFont/SymbolFont/FontInfo read .Left/.Top/.Right) is
// 015's Spacing2 (same ctor (left, top, right, bottom), properties); 024's copy in LanvoDex.4.cs is under #if.
global using Margin2 = global::Spacing2;
// The callers' Utilities (062 GlyphLoader ByteToBits/IsOdd, ImageElement, ChartSeriesValues, DataExporterBase, ContentRecord,
// ScaledFont, 024 ActionWriter2: IsSameText, IsNotNullOrEmpty, ReadAllStreamBytes, GetResourceBytes, CopyStream, ...) is the
// general helper 062 CommonHelper, which declares those members; the other class of that name, 024 Utilities.cs's
// drawing helpers, which nothing calls, is named DrawingUtilities. 024 names in CommonHelper.CallerNames.cs.
global using Utilities = global::CommonHelper;
// The color spaces' cache interface IPdfCache (062 PdfLabColorSpace/PdfCalGrayColorSpace cast `this` to it, call
// GetInternals()/SetInternals(primitive) and hand it to PdfNewDocument.Cache.Search) is the internals holder the color spaces
// implement: PdfColorSpaces : IPdfInternalsHolder (IsEqual, GetInternals, SetInternals).
global using IPdfCache = global::IPdfInternalsHolder;
// The archive of predefined CMaps 015 CMap opens (LoadCollection/OpenResource: new CMapCollection(), Load(stream, false),
// GetFiles()[name]; CompressingCrcStream takes a CMapCollection.StreamFactory) is the zip archive 062 ZipArchive
// (ReadFrom(stream, false), EntryMap(), nested StreamFactory; 062 CidMap, the 062 copy of CMap, opens it as ZipArchive).
global using CMapCollection = global::ZipArchive;
// The glyph-name list singleton 062 callers name SingletonHost (TTFFont GetCode(name), PageFontBase/XGraphics GetNames(code))
// is 015 SharedInstanceHolder (: GlyphEncoding, the same singleton; 062 SingletonHost.cs out, A.props).
global using SingletonHost = global::SharedInstanceHolder;
// 062 DocumentIdGenerator's MD5 state MD5Context is 062 Md5Context.cs (Count/State/Buffer/Digest; included in A.props).
global using MD5Context = global::Md5Context;
// 062's sprᩨ (GlyphRun, ObjectFactory2) and 024's sprᜳ (PdfToImageConverter, TextOperandParser.RenderFonts) are the OpenType face 015
// TrueTypeFont2.cs holds readable, class named OpenTypeFace (A.props; 062 spr_.3.cs and 024 spr_.6.cs out).
global using sprᩨ = global::OpenTypeFace;
global using sprᜳ = global::OpenTypeFace;
// 062 ObjectFactory2's 'cvt ', 'prep' and 'fpgm' tables of a derived OpenType face are 015's tables of that face's table set
// (062 ImageStreamWriter.cs, PrepTable.cs, FontProgramTable.cs are their copies on FontTable3, out: A.props).
global using ImageStreamWriter = global::CvtTableLoader;
global using PrepTable = global::PrepProgram;
global using FontProgramTable = global::FpgmTableReader;
// 062 ServiceRegistry's sprᴫ (Factory(): new ObjectFactory2(), IServiceRegistry.Instance()) is the font-face factory interface
// IFontFaceFactory, whose six members ObjectFactory2 implements (015's copies: ServiceLocator2.Converter() IConverter, ObjectConverter);
// its spr᷄ (Catalog(): new FinderFactory(); ObjectFactory2.CreateFromSource: Catalog() find by criteria -> font data) is the font data
// finder IFontDataFinder (Find(criteria), Find(locators, criteria); 015's copy IConverter2 Convert(value)/Convert(items, value)).
// IServiceRegistry's FontFactory/FontCatalog slots (the compiled classes of those names are the font cache base and the GDI
// installed-family list) are retyped to these two in InternalInterfaces.cs.
global using sprᴫ = global::IFontFaceFactory;
global using spr᷄ = global::IFontDataFinder;
// 062 Sprire.cs's FinderFactory (ServiceRegistry.Catalog()'s finder: Find(criteria), Find(formats, criteria)) derives from that interface.
global using FinderFactoryBase = global::IFontDataFinder;
// 062 FontBase's and 024 FontProgram's GlyphKey (ResolveGlyph/GetGlyph(key), GlyphKeys()/GetGlyphs(): the key is a glyph id
// (GlyphIdKey) or a glyph name (GlyphNameKey)) is the glyph key EquatableKey (glyph id IntBox, glyph name StringKey), which
// FontBase's subclass FontBase2 names in the same slots (GetGlyph(EquatableKey), GlyphNames()).
global using GlyphKey = global::EquatableKey;
// 024's FontInstance (Type1/CFF font: FontFace.PrimaryInstance/SecondaryInstance, FontProgram.GetGlyph/FindFont/LoadFont, TextOperandParser.ApplyText)
// is 062's FontBase slot for slot (both make their charstring interpreter for a glyph with `this`: 024 PdfPageProcessor = 062
// PdfContentProcessor); 024 FontInstance.cs and PdfPageProcessor.cs are out (A.props). 062 FontBase is itself 015 PdfFont2 slot for slot and
// nothing compiled makes it; the one compiled user of the name, 024 TextOperandParser.ApplyText (`CurrentFont is FontInstance`, CurrentFont an
// ITextRun face), tests for the built CFF face, which is PdfFont2.
global using FontInstance = global::PdfFont2;
// 062's FontLocator (IFontFaceFactory.CreateFromFile/CreateFromPath/CreateDerived, IFontDataFinder.Find(locators, criteria)) is the
// font-format key KeyedItem its implementer ObjectFactory2 takes at those spots (objectType == SharedRegistry.Context()) and
// PageFontBase returns as IFontFace.Name; 015 renders it as NamedItem, the one built (KeyedItem = NamedItem below).
global using FontLocator = global::NamedItem;
// 062 FontBase's FontFace (PrimaryFont/SecondaryFont: `new FontFace(FontName())`, the IFont slot IFontFace names Ascent/Descent:
// CultureNameTable) is the localized name table CultureNameTable, which 015's copy DocumentFont builds at the same spot
// (`new CultureNameTable(Name())`); the other class of that name is 024 FontFace.cs, a copy of FontBase itself (out, A.props).
global using FontFace = global::CultureNameTable;
// 062's PageFontBase (the font face ContentInterpreter interprets glyphs for) is 015's DocumentFont slot for slot; 062 PageFontBase.cs,
// OpenTypeFont.cs (= 015 ReadOnlyFont) and their program-size views are out (A.props).
global using PageFontBase = global::DocumentFont;
// The glyph run's glyph sequence IGlyphSequence (062 TextRun IGlyphNode.Style(): RunEnumerable; 024 TextRun.Glyphs: GlyphSequence) is held
// by no file; both implementers give it only GetEnumerator() over the run's glyph cursors, which is System.Collections.IEnumerable.
global using IGlyphSequence = System.Collections.IEnumerable;
// 062 FontBase's per-font-dict run PageStateSource (Entries()/Descriptor(), handed to PdfContentProcessor) is held by no file; it is the
// slot 015's copies fill with TableBuildContext (PdfFont2 GetRuns()/GetCurrentRun(), ContentStreamProcessor's context): Defaults/Metrics =
// Table() (nominal width, scale), SubroutineIndex = Block(), SubroutineInfo = Position() (bias), Resources = Sink() (private dict values).
global using PageStateSource = global::TableBuildContext;
// 062's font-face interface IFontFace (Interfaces.cs, under #if there) is 015's face interface ITextRun slot for slot (ITextRun.cs);
// its implementers are the 062 copies of the 015 faces (PageFontBase, OpenTypeFont, XGraphics FontBase2/SubsetFont, all out) and its
// callers receive 015 faces (ObjectFactory2 makes OpenTypeFace). TrueTypeRenderFont and spr᜴ (RenamedTypes.cs) name ITextRun directly.
global using IFontFace = global::ITextRun;
// The sfnt readers' ParserSettings (015 FontTable/NameTable3/NameTableReader: Instance()/Current, Strictness vs ParsingStrictness.Tolerant,
// the name-record platform id) is 015 ParsingOptions (Instance(), Strictness(), Version() = 3, the Windows platform id); the scrambled
// calls are renamed to those members.
global using ParserSettings = global::ParsingOptions;
// 062's OrderedMap (OrderedMap.cs/.2.cs, out in A.props: a key-sorted list by binary search over its key array, with comparer, version,
// synchronized wrapper and key/value list views, whose fields no half declares) is the framework's System.Collections.SortedList; its
// one user 062 PdfFileWriter calls only SortedList members (ctor(capacity), Add, Count, IndexOfValue, GetKeyList, IDictionary indexer).
global using OrderedMap = System.Collections.SortedList;
// 024's FontDataReader2 in its callers' sense (024 PdfStreamObject: ctor(Stream), GetStream(), ReadBytes(n) over an sfnt file; 024 Form1
// DataCodec.Decode: ReadByte/ReadInt16 of TrueType PUSHB/PUSHW operands, big-endian) is the big-endian font reader 062 BigEndianReader2;
// the other class of that name, 024 FontDataReader2.2.cs, is a debug painter of layout blocks nothing calls (out, A.props).
global using FontDataReader2 = global::BigEndianReader2;
// 024's FontProgram is 015 PdfFont2 slot for slot (char map, per-font-dict runs and current run, pending callbacks, base/font/family names,
// primary/secondary name tables, style, glyph by key, FindFont = glyph index by name, LoadFont = the glyph's charstring run, GlyphIdType,
// MeasureString); nothing compiled makes it (024 FontProgram.cs, with its glyph table FontTableLoader.cs and charstring block
// BlockDescriptor.cs made only by it, out, A.props). The name's compiled users (062 FontBase/IFont.Program(), FontTable3, 024
// TextOperandParser.ApplyText casts of a page font) mean that face.
global using FontProgram = global::PdfFont2;
// IPath, Graphics2: the 062 factory's (RenderObjectFactory.CreatePath) and 015's (LayerFactory.CreateBrushLayer, PathElement,
// ItemStack) names of the view-layer path interface 062 Interfaces.cs IPathGeometry, whose member names (Transform, AddPath,
// Clone, GetPath, CloseFigure, FillMode) most compiled callers use (RenderLayer, PageRenderer4, RenderContext, GraphicsStateLayer);
// Gaps/D/IPath.cs is out (A.props) and 015 InternalTypes' Graphics2 stands under #if.
global using IPath = global::IPathGeometry;
global using Graphics2 = global::IPathGeometry;
// PathBuilder7: 015 LayerFactory's name (CreateBrushLayer: new PathBuilder7() for LayerType.PS) of the PostScript layer's path,
// built once as 062 PathBuilder (PathBuilder.2.cs, which 062 RenderObjectFactory.CreatePath makes for LayerType.PS); 015
// spr.PdfTransformations' PathBuilder7, the same class whose fields stand nowhere, is under #if.
global using PathBuilder7 = global::PathBuilder;
// 015's ContentSource2 (FileEntry.Source, NameTableReader, CffTable, MemoryStreamSource) is the font data source 062 StreamSource:
// OpenStream, GetContentBytes = Clone (MemoryStreamSource returns a copy of itself), CanSeek = IsAvailable (true); its Position is
// in StreamSource.CallerNames.cs. 015 FileEntry(FileInfo) already makes the 062 FileSource : StreamSource, and 015's BigEndianReader over a
// ContentSource2 is the 062 reader over a StreamSource.
global using ContentSource2 = global::StreamSource;
// 024 TextOperandParser's CustomEncoding (the simple-font encoding for EncodingType.ZapfDingbatsEncoding; `is CustomEncoding` maps the
// glyph names through the glyph list) is 062's ZapfDingbats encoding table CustomEncodingTable (062 LanvoDex.Asp.3 makes it for the same type).
global using CustomEncoding = global::CustomEncodingTable;
// 024 TextOperandParser.RenderFonts's XpselneTraHost (ᜀ() the instance, ᜃ() the font-face factory, ᜀ(source) a face of a font source) is the
// font service registry 062 ServiceRegistry (Instance(), Factory(), IFontFaceFactory.Create); names in ServiceRegistry.CallerNames.cs.
global using XpselneTraHost = global::ServiceRegistry;
// 062's ResourceFile (a font file entry: name, extension, source, length; FontSource's files, ChainLink's node, GlyphRun, ObjectFactory2)
// is 015's FileEntry member for member (its getters as properties; same constructors); one copy built (062 ResourceFile.cs out, A.props).
global using ResourceFile = global::FileEntry;
// 024's XpsByteSource (TextOperandParser.RenderFonts SerializeFont, GlyphsRenderer.8, 024 TTFFont: new XpsByteSource(bytes) handed to the face
// factory as the font program's source) is 062's byte-array stream source ByteArraySource; no folder holds a class of that name.
global using XpsByteSource = global::ByteArraySource;
// 024's SourceFile (TextOperandParser.RenderFonts CreateRenderFont, StreamDocument: a font file entry of name, extension, source, length) is a third
// copy of 015's FileEntry (same constructors; 024 SourceFile.cs out, A.props).
global using SourceFile = global::FileEntry;
// The font-format kinds: 024/062's key base KeyedItem (abstract Key(); Equals/GetHashCode by key) is 015's NamedItem (abstract Name; the
// same Equals/GetHashCode), and 062's registry of the three shared kinds SharedRegistry (Options(), Context(), Config()) is 015's
// SharedServices (ActionKeys, FontActions, Entry; forwarders in SharedServices.CallerNames.cs), kind for kind: 062 ActionNames (four key
// names) = NamedActionKeys, RegistryContext (held by no file: the TrueType kind, whose three extensions 062 FontTableParser asks for)
// = TrueTypeActions (three names), StandardNameProvider (the key alone; 062 TTFFont's kind for a FontFile3 program) = NamedEntry.
// One copy built (024 KeyedItem.2.cs, 062 SharedRegistry.cs, ActionNames.cs, StandardNameProvider.cs out, A.props), so the kinds the
// 062 face factory compares (objectType == SharedRegistry.Context()) are the ones the 015 fonts report.
global using KeyedItem = global::NamedItem;
global using SharedRegistry = global::SharedServices;
global using ActionNames = global::NamedActionKeys;
global using RegistryContext = global::TrueTypeActions;
global using StandardNameProvider = global::NamedEntry;
// 062's FontSource (the face factory's input: IFontFaceFactory/IFontLoader/IFontDataFinder, 024 StreamDocument/TextOperandParser.RenderFonts) is
// 015's NamePair2 (a font's names, kind and file entries; its kind FontLocator = NamedItem and files ResourceFile = FileEntry already
// joined above); one copy built (062 FontSource.cs out, A.props).
global using FontSource = global::NamePair2;
// 062 ServiceRegistry's sprᜲ (Resolver(): the registry's IServiceRegistry.Parser() slot, asked by ObjectFactory2 for the loader of a font
// kind) is the interface FontPathResolver (InternalInterfaces.cs); 015's copy of the slot is ServiceLocator2.Font() (IResolver, made as
// ProviderFactory: Type1 kind -> Type1FontLoader, TrueType kind -> TrueTypeParser, rendered kind -> TextRenderer; none of them built yet).
global using sprᜲ = global::FontPathResolver;
// LayerContext: 015's name (spr.PdfTransformations LayerStyle's context; 015 LayerFactory.CreatePostScriptLayer's result, out; base
// of 015 BrushLayer, whose PostScriptLayer is 062 PageRenderer4) of the view layer's page canvas base, compiled as 062 RenderLayer.
global using LayerContext = global::RenderLayer;
// TextRenderingMode: the PDF text rendering mode (Tr 0..7) LanvoDex.Graphics.TextRenderingMode (015 PdfLayoutType.cs), named without
// its namespace by the global-namespace text-state and writer files (024 LanvoDex.2.3 ITextState, LayerPropertyProxy; 062 CanvasLayer,
// InternalInterfaces, PageContentWriter), as 024 PageRenderer.9.2 names it through a file alias.
global using TextRenderingMode = global::LanvoDex.Graphics.TextRenderingMode;
// 062 EquatableKey's StringKey (the glyph-name key beside the glyph-id key IntBox) is 062 ArtifactName (EquatableKey over a name: Value,
// Equals/GetHashCode by it; named by nothing else).
global using StringKey = global::ArtifactName;
