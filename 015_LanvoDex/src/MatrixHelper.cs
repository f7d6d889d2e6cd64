using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WinColor = System.Windows.Media.Color;

internal partial class MatrixHelper
{
	#region Constants

	public const int ZeroValue = 0;

	public const int TwelveValue = 12;

	public const int FourValue = 4;

	public const int FourValueAlt = 4;

	public const int TwoValue = 2;
	public const string OnState = "ON";

	public const string OffState = "OFF";

	public const string BaseState = "BaseState";

	public const string OcPropertiesKey = "OCProperties";

	public const string OcGroupsKey = "OCGs";

	public const string ActualTextKey = "ActualText";
	public const string AnKey = "AN";

	public const string Type1FontName = "Type1";
	public const string Type3FontName = "Type3";

	public const string MmType1FontName = "MMType1";

	public const string Type1CFontName = "Type1C";

	public const string AdditionalActionsKey = "AA";

	public const string AcKey = "AC";

	public const string Aesv2Method = "AESV2";
	public const string Aesv3Method = "AESV3";

	public const string AisKey = "AIS";
	public const string AppearanceKey = "AP";
	public const string AppearanceStateKey = "AS";
	public const string AlternateKey = "Alternate";

	public const string AltKey = "Alt";
	public const string AnnexKey = "Annex";

	public const string AnnotsKey = "Annots";
	public const string AnnotationsKey = "Annotations";

	public const string AntiAliasKey = "AntiAlias";

	public const string ArtBoxKey = "ArtBox";

	public const string ArtifactKey = "Artifact";

	public const string AscentKey = "Ascent";

	public const string AuthorKey = "Author";

	public const string AvgWidthKey = "AvgWidth";

	public const string AuthEventKey = "AuthEvent";
	public const string BKey = "B";
	public const string BackgroundKey = "Background";

	public const string BaseFontKey = "BaseFont";

	public const string BBoxKey = "BBox";

	public const string BorderColorKey = "BC";
	public const string BorderEffectKey = "BE";
	public const string BgKey = "BG";

	public const string Bg2Key = "BG2";

	public const string BitsPerComponentKey = "BitsPerComponent";
	public const string BitsPerCoordinateKey = "BitsPerCoordinate";

	public const string BitsPerFlagKey = "BitsPerFlag";
	public const string BitsPerSampleKey = "BitsPerSample";

	public const string BlackPointKey = "BlackPoint";

	public const string BleedBoxKey = "BleedBox";

	public const string BlindsKey = "Blinds";

	public const string BlKey = "Bl";

	public const string BlendModeKey = "BM";

	public const string BorderStyleKey = "BS";

	public const string BorderKey = "Border";

	public const string BoundsKey = "Bounds";

	public const string BoxKey = "Box";

	public const string BoxColorInfoKey = "BoxColorInfo";

	public const string ButtonFieldType = "Btn";

	public const string ByteRangeKey = "ByteRange";
	public const string BytesKey = "bytes";
	public const string C0Key = "C0";

	public const string C1Key = "C1";
	public const string FillOpacityKey = "ca";
	public const string StrokeOpacityKey = "CA";

	public const string CaretKey = "Caret";

	public const string CapHeightKey = "CapHeight";

	public const string CaptionKey = "Caption";

	public const char CarriageReturnChar = '\r';
	public const string CatalogKey = "Catalog";

	public const string CertKey = "Cert";
	public const string CgatsTr001Identifier = "CGATS TR001";

	public const string ClauseKey = "Clause";

	public const string ClauseNumber612 = "6.1.2";

	public const string ClauseNumber613 = "6.1.3";

	public const string ClauseNumber617 = "6.1.7";

	public const string ClauseNumber618 = "6.1.8";

	public const string ClauseNumber6110 = "6.1.10";

	public const string ClauseNumber623 = "6.2.3";

	public const string ClauseNumber624 = "6.2.4";

	public const string ClauseNumber625 = "6.2.5";

	public const string ClauseNumber626 = "6.2.6";

	public const string ClauseNumber628 = "6.2.8";

	public const string ClauseNumber6332 = "6.3.3.2";

	public const string ClauseNumber6333 = "6.3.3.3";

	public const string ClauseNumber634 = "6.3.4";

	public const string ClauseNumber635 = "6.3.5";

	public const string ClauseNumber637 = "6.3.7";

	public const string ClauseNumber64 = "6.4";

	public const string ClauseNumber652 = "6.5.2";

	public const string ClauseNumber653 = "6.5.3";

	public const string ClauseNumber661 = "6.6.1";

	public const string ClauseNumber662 = "6.6.2";

	public const string ClauseNumber672 = "6.7.2";

	public const string ClauseNumber673 = "6.7.3";

	public const string ClauseNumber675 = "6.7.5";

	public const string ClauseNumber677 = "6.7.7";

	public const string ClauseNumber6711 = "6.7.11";

	public const string ClauseNumber6822 = "6.8.2.2";

	public const string ClauseNumber6833 = "6.8.3.3";

	public const string ClearValue = "clear";

	public const string CmValue = "cm";
	public const string CircleKey = "Circle";
	public const string ColonValue = ":";

	public const string ColorOrgUrl = "http://www.color.org";

	public const string ConformanceValue = "conformance";

	public const string ComplianceKey = "Compliance";
	public const string CfKey = "CF";

	public const string CfmKey = "CFM";
	public const string CharSetKey = "CharSet";

	public const string CheckSumKey = "CheckSum";
	public const string CidFontType2Subtype = "CIDFontType2";

	public const string CidFontType0Subtype = "CIDFontType0";
	public const string CidFontType0CSubtype = "CIDFontType0C";
	public const string CidSetKey = "CIDSet";

	public const string CidSystemInfoKey = "CIDSystemInfo";
	public const string CidToGidMapKey = "CIDToGIDMap";

	public const string CoKey = "CO";

	public const string CpKey = "CP";

	public const string CapKey = "Cap";
	public const string ChKey = "Ch";

	public const string CollectionKey = "Collection";
	public const string ColorantsKey = "Colorants";

	public const string ColorSpaceKey = "ColorSpace";

	public const string ComponentsKey = "Components";

	public const string CompatibleKey = "Compatible";

	public const string ContactInfoKey = "ContactInfo";

	public const string ContentsKey = "Contents";

	public const string ConversionKey = "Conversion";

	public const string ConvertableKey = "Convertable";

	public const string CoordsKey = "Coords";

	public const string CopyrightValue = "copyright";

	public const string CountKey = "Count";

	public const string CreationDateKey = "CreationDate";
	public const string NewLineString = "\r\n";

	public const char CarriageReturnCharAlt = '\r';
	public const char LineFeedChar = '\n';
	public const string CropBoxKey = "CropBox";

	public const string CtKey = "CT";

	public const string CrossReferenceNotFoundMessage = "Cross reference table or cross reference stream not found";
	public const string DKey = "D";
	public const string DaKey = "DA";

	public const string DateKey = "Date";
	public const string DctDecodeFilter = "DCTDecode";

	public const string DcCreatorKey = "dc:creator";

	public const string DcSubjectKey = "dc:subject";

	public const string DcTitleKey = "dc:title";

	public const string DestOutputProfileKey = "DestOutputProfile";
	public const string DotString = ".";
	public const string DsKey = "DS";

	public const string DrKey = "DR";

	public const string DpKey = "DP";

	public const string DecodeKey = "Decode";

	public const string DefaultKey = "Default";

	public const string DescendantFontsKey = "DescendantFonts";

	public const string DescKey = "Desc";

	public const string DescentKey = "Descent";

	public const string DeviceGrayColorSpace = "DeviceGray";

	public const string DeviceRgbColorSpace = "DeviceRGB";

	public const string DirectionKey = "Direction";

	public const string DissolveKey = "Dissolve";

	public const string DocOpenKey = "DocOpen";

	public const string DomainKey = "Domain";

	public const string DotGainKey = "DotGain";

	public const string DictionaryEndToken = ">>";

	public const string DictionaryStartToken = "<<";
	public const string DurKey = "Dur";

	public const string DwKey = "DW";

	public const string Dw2Key = "DW2";

	public const string EKey = "E";

	public const string EccKey = "ECC";

	public const string EfKey = "EF";

	public const string EmptyString = "";

	public const string EncodeKey = "Encode";

	public const string EncodingValue = "encoding";

	public const string EncodingKey = "Encoding";

	public const string EncryptKey = "Encrypt";

	public const string EncryptMetadataKey = "EncryptMetadata";
	public const string EndObjKeyword = "endobj";

	public const string EndStreamKeyword = "endstream";
	public const string EofMarker = "%%EOF";

	public const string FdKey = "FD";

	public const string FDecodeParamsKey = "FDecodeParams";

	public const string FileAttachmentSubtype = "FileAttachment";

	public const string FilespecKey = "Filespec";

	public const string FilterKey = "Filter";

	public const string FFilterKey = "FFilter";

	public const string FirstCharKey = "FirstChar";

	public const string FirstPageKey = "FirstPage";

	public const string FitKey = "Fit";

	public const string XyzValue = "XYZ";

	public const string FlUpperKey = "FL";

	public const string FlagsKey = "Flags";

	public const string FlateDecodeFilter = "FlateDecode";

	public const string FoKey = "Fo";

	public const string FontKey = "Font";

	public const string FontsKey = "Fonts";

	public const string FontBBoxKey = "FontBBox";

	public const string FontDescriptorKey = "FontDescriptor";

	public const string FontFamilyKey = "FontFamily";

	public const string FontFileKey = "FontFile";

	public const string FontFile2Key = "FontFile2";

	public const string FontFile3Key = "FontFile3";

	public const string FontNameKey = "FontName";

	public const string FontStretchKey = "FontStretch";

	public const string FontWeightKey = "FontWeight";

	public const string FreeTextSubtype = "FreeText";

	public const string FbKey = "FB";

	public const string FsKey = "FS";

	public const string FtKey = "FT";

	public const string FfKey = "Ff";

	public const string FieldKey = "Field";

	public const string FigureKey = "Figure";

	public const string FieldsKey = "Fields";

	public const string FormKey = "Form";

	public const string FromKey = "From";

	public const string FunctionKey = "Function";

	public const string FunctionsKey = "Functions";

	public const string FunctionTypeKey = "FunctionType";
	public const string GValue = "g";

	public const string ScOperatorValue = "sc";

	public const string ScUpperKey = "SC";

	public const string GammaKey = "Gamma";

	public const string GenericRgbProfileName = "Generic RGB Profile";

	public const string GlitterKey = "Glitter";

	public const string GoToKey = "GoTo";

	public const string GoToRKey = "GoToR";

	public const char GreaterThanChar = '>';
	public const string GroupKey = "Group";

	public const string GtsPdfA1Identifier = "GTS_PDFA1";

	public const string HKey = "H";

	public const string HeaderKey = "Header";

	public const string HighlightKey = "Highlight";

	public const string HtKey = "HT";

	public const string HttpScheme = "http";
	public const string IsMapKey = "IsMap";

	public const string IcKey = "IC";

	public const string IdKey = "ID";

	public const string IfKey = "IF";

	public const string IrtKey = "IRT";

	public const string ItKey = "IT";

	public const string IxKey = "IX";

	public const string InchValue = "inch";

	public const string InkKey = "Ink";

	public const string InkListKey = "InkList";

	public const string InfoKey = "Info";

	public const string IssuesKey = "Issues";
	public const string ItalicAngleKey = "ItalicAngle";

	public const string Jbig2DecodeFilter = "JBIG2Decode";

	public const string JpxDecodeFilter = "JPXDecode";

	public const string KeywordsKey = "Keywords";

	public const string KidsKey = "Kids";
	public const string LKey = "L";

	public const string LangKey = "Lang";

	public const string LastCharKey = "LastChar";

	public const string ModDateEntryKey = "ModDate";

	public const string McidKey = "MCID";

	public const string LastPageKey = "LastPage";

	public const string LaunchKey = "Launch";

	public const string LcKey = "LC";

	public const string LeKey = "LE";

	public const string LlKey = "LL";

	public const string LleKey = "LLE";

	public const string LloKey = "LLO";

	public const string LeadingKey = "Leading";

	public const char OpenParenChar = '(';

	public const char OpenBracketChar = '[';

	public const string LengthKey = "Length";

	public const string Length1Key = "Length1";

	public const char LessThanChar = '<';

	public const string LimitsKey = "Limits";

	public const string LinearizedKey = "Linearized";

	public const char LineFeedCharAlt = '\n';

	public const string LineKey = "Line";

	public const string LinkKey = "Link";
	public const string LjKey = "LJ";

	public const string FirstSharedObjectLocationKey = "FirstSharedObjectLocation";

	public const string LogKey = "Log";

	public const string LwKey = "LW";

	public const string LzwDecodeFilter = "LZWDecode";

	public const string MKey = "M";

	public const string MarkedKey = "Marked";

	public const string MarkInfoKey = "MarkInfo";

	public const string MatrixKey = "Matrix";

	public const string MaxLenKey = "MaxLen";

	public const string MaxWidthKey = "MaxWidth";

	public const string McdKey = "MCD";

	public const string MediaBoxKey = "MediaBox";

	public const string MetadataKey = "Metadata";

	public const string MissingWidthKey = "MissingWidth";

	public const string MixingHintsKey = "MixingHints";

	public const string MkKey = "MK";

	public const string MlKey = "ML";

	public const string MrKey = "MR";

	public const string ModDateKey = "ModDate";

	public const string MovieKey = "Movie";
	public const string NKey = "N";

	public const string NameKey = "Name";

	public const string NamedKey = "Named";

	public const string NamesKey = "Names";

	public const string NativeFunctionsKey = "nativeFunctions";

	public const string NextPageKey = "NextPage";

	public const string NmKey = "NM";

	public const string NewWindowKey = "NewWindow";

	public const string NonFullScreenPageModeKey = "NonFullScreenPageMode";
	public const string NormalKey = "Normal";

	public const string NullValue = "null";

	public const char DotChar = '.';

	public const char HashChar = '#';

	public const string NumsKey = "Nums";

	public const string OKey = "O";

	public const string OeKey = "OE";

	public const string ObjKeyword = "obj";

	public const string ObjectIdKey = "ObjectID";

	public const string ObjectsKey = "objects";

	public const string OffKey = "Off";

	public const string OpenTypeKey = "OpenType";

	public const string OpKey = "OP";

	public const string OpmKey = "OPM";

	public const string OpenKey = "Open";

	public const string OperationKey = "Operation";

	public const string OptKey = "Opt";

	public const string OrderKey = "Order";

	public const string OrderingKey = "Ordering";

	public const string OutlinesKey = "Outlines";

	public const string OutputConditionIdentifierKey = "OutputConditionIdentifier";

	public const string OutputIntentKey = "OutputIntent";

	public const string OutputIntentsKey = "OutputIntents";
	public const string PKey = "P";

	public const string PageKey = "Page";

	public const string PageLayoutKey = "PageLayout";

	public const string PagesKey = "Pages";

	public const string PaginationKey = "Pagination";

	public const string PaintTypeKey = "PaintType";

	public const string ParamsKey = "Params";

	public const string ParentKey = "Parent";

	public const string ParentTreeKey = "ParentTree";

	public const string PartKey = "part";

	public const string PatternKey = "Pattern";

	public const string PatternTypeKey = "PatternType";
	public const string PdfValue = "PDF";

	public const string PdfA1Identifier = "PDF/A-1";

	public const string PmdKey = "PMD";

	public const string PdfaIdKey = "pdfaid";

	public const string PdfKeywordsKey = "pdf:Keywords";

	public const string PdfProducerKey = "pdf:Producer";

	public const string PieceInfoKey = "PieceInfo";

	public const char PercentChar = '%';

	public const string PermsKey = "Perms";

	public const string PcKey = "PC";

	public const string AiimPdfaNamespaceUri = "http://www.aiim.org/pdfa/ns/id/";

	public const string PiKey = "PI";

	public const string PlusValue = "+";
	public const string PoKey = "PO";

	public const string PrevPageKey = "PrevPage";
	public const string PsKey = "PS";

	public const string PvKey = "PV";

	public const string PolygonKey = "Polygon";

	public const string PolyLineKey = "PolyLine";

	public const string PopupKey = "Popup";

	public const string PresStepsKey = "PresSteps";

	public const string PrevKey = "Prev";

	public const string PrintingOrderKey = "PrintingOrder";
	public const string ProblemKey = "Problem";

	public const string ProcessKey = "Process";

	public const string ProcSetKey = "ProcSet";

	public const string ProducerKey = "Producer";

	public const string PropertiesKey = "Properties";

	public const string AdobePubSecFilter = "Adobe.PubSec";

	public const string QKey = "Q";
	public const string PzKey = "PZ";

	public const string RKey = "R";

	public const string RcKey = "RC";

	public const string RdKey = "RD";

	public const string RangeKey = "Range";

	public const string ReasonKey = "Reason";

	public const string RectKey = "Rect";

	public const string RefKey = "Ref";

	public const char RChar = 'R';
	public const string RegistryKey = "Registry";

	public const string RegistryNameKey = "RegistryName";

	public const string ResetFormKey = "ResetForm";

	public const string ResourcesKey = "Resources";

	public const string ResolutionKey = "Resolution";

	public const char BackslashChar = '\\';
	public const string RgOperatorValue = "rg";

	public const string RgUpperKey = "RG";

	public const string RiKey = "RI";

	public const string RtKey = "RT";

	public const string RvKey = "RV";

	public const char CloseParenChar = ')';

	public const char CloseBracketChar = ']';
	public const string RootKey = "Root";

	public const string RotateKey = "Rotate";

	public const string SaKey = "SA";

	public const string SwKey = "SW";

	public const string ScreenKey = "Screen";

	public const string TwoString = "2";

	public const string SeparationInfoKey = "SeparationInfo";
	public const string SetValue = "set";

	public const string SetStateKey = "SetState";

	public const string SeverityKey = "Severity";

	public const string ShadingKey = "Shading";

	public const string ShadingTypeKey = "ShadingType";

	public const string SigKey = "Sig";

	public const string SigFlagsKey = "SigFlags";

	public const string SizeKey = "Size";

	public const string SmKey = "SM";

	public const string SMaskKey = "SMask";

	public const string MatteKey = "Matte";

	public const string SolidatiesKey = "Solidities";

	public const char SlashChar = '/';

	public const char SpaceChar = ' ';

	public const string SoundKey = "Sound";

	public const string SplitKey = "Split";

	public const string StampKey = "Stamp";

	public const string StandardKey = "Standard";

	public const string StartRefKeyword = "startref";
	public const string StartXrefKeyword = "startxref";

	public const string StateKey = "State";

	public const string StateModelKey = "StateModel";

	public const string StdCfKey = "StdCF";

	public const string StmFKey = "StmF";

	public const string StrFKey = "StrF";
	public const string StemHKey = "StemH";

	public const string StemVKey = "StemV";

	public const string StreamKeyword = "stream";

	public const string StrikeOutKey = "StrikeOut";

	public const string StructParentsKey = "StructParents";

	public const string StyleKey = "Style";

	public const string SquareKey = "Square";

	public const string SquigglyKey = "Squiggly";

	public const string SubmitFormKey = "SubmitForm";

	public const string SubFilterKey = "SubFilter";

	public const string SubjKey = "Subj";

	public const string SubjectKey = "Subject";

	public const string SubtypeKey = "Subtype";

	public const string Subtype2Key = "Subtype2";

	public const string SupplementKey = "Supplement";

	public const string SyKey = "Sy";

	public const string SymbologyKey = "Symbology";

	public const string TKey = "T";

	public const string TmKey = "TM";

	public const string TpKey = "TP";

	public const string TuKey = "TU";

	public const string TabsKey = "Tabs";

	public const string TargetKey = "Target";

	public const string TemplateInstantiatedKey = "TemplateInstantiated";

	public const string ThumbKey = "Thumb";

	public const string TilingTypeKey = "TilingType";

	public const string TitleKey = "Title";

	public const string TfKey = "TF";

	public const string TkKey = "TK";

	public const string TiKey = "TI";

	public const string ToKey = "To";

	public const string ToUnicodeKey = "ToUnicode";

	public const string TrKey = "TR";

	public const string Tr2Key = "TR2";

	public const string TrailerKeyword = "trailer";

	public const string TransKey = "Trans";

	public const string TransparencyKey = "Transparency";

	public const string TrimBoxKey = "TrimBox";

	public const string TrueValue = "true";

	public const string TrueTypeSubtype = "TrueType";

	public const string TypeKey = "Type";

	public const string Type0Key = "Type0";

	public const string TxKey = "Tx";

	public const string QuadPointsKey = "QuadPoints";
	public const string UKey = "U";

	public const string UeKey = "UE";

	public const string UfKey = "UF";

	public const string UcrKey = "UCR";

	public const string Ucr2Key = "UCR2";

	public const string UnderlineKey = "Underline";

	public const string UriKey = "URI";

	public const string UrlKey = "URL";

	public const string UserUnitKey = "UserUnit";

	public const string VKey = "V";

	public const string V2Key = "V2";

	public const string VersionKey = "Version";

	public const string VerticesKey = "Vertices";

	public const string VerticesPerRowKey = "VerticesPerRow";

	public const string WinKey = "Win";

	public const string YesValue = "Yes";

	public const string ValidationKey = "Validation";

	public const string VpKey = "VP";
	public const string WKey = "W";

	public const string W2Key = "W2";

	public const string WarningKey = "Warning";

	public const string WatermarkKey = "Watermark";

	public const string WcKey = "WC";

	public const string WpKey = "WP";

	public const string WsKey = "WS";

	public const string WhitePointKey = "WhitePoint";

	public const string WhitespaceSet = "\n\r\u0008 \t\u000C";

	public const string WidthsKey = "Widths";

	public const string WidgetKey = "Widget";

	public const string WrongObjectFormatMessage = "Wrong object format.";

	public const string XKey = "X";

	public const string XfaKey = "XFA";

	public const string XSymHeightKey = "XSymHeight";

	public const string XSymWidthKey = "XSymWidth";

	public const string XapValue = "xap";

	public const string XHeightKey = "XHeight";

	public const string XmpValue = "xmp";

	public const string XmpCreateDateKey = "xmp:CreateDate";

	public const string XmpCreatorToolKey = "xmp:CreatorTool";

	public const string XmpModifyDateKey = "xmp:ModifyDate";

	public const string XapNamespaceUri = "http://ns.adobe.com/xap/1.0/";

	public const string XmpMmInstanceIdKey = "xmpMM:InstanceID";

	public const string XObjectKey = "XObject";

	public const string XObjectsKey = "xObjects";

	public const string XrefKeyword = "xref";

	public const string XRefKey = "XRef";

	public const string XRefStmKey = "XRefStm";

	public const string XStepKey = "XStep";

	public const string YStepKey = "YStep";

	public const string UnknownPdfFormatMessage = "Unknown pdf format {0}";

	public const string Level1Value = "Level1";

	public const string HeightKey = "Height";

	public const string IntentKey = "Intent";

	public const string ImageMaskKey = "ImageMask";

	public const string MaskKey = "Mask";

	public const string InterpolateKey = "Interpolate";

	public const string AlternatesKey = "Alternates";

	public const string SMaskInDataKey = "SMaskInData";

	public const string StructParentKey = "StructParent";

	public const string OpiKey = "OPI";

	public const string OcKey = "OC";

	public const string ImageKey = "Image";

	public const string ImageIKey = "ImageI";

	public const string ImageBKey = "ImageB";

	public const string ImageCKey = "ImageC";

	public const string ImportDataKey = "ImportData";

	public const string TextKey = "Text";

	public const string WidthKey = "Width";

	public const string WipeKey = "Wipe";

	public const string CsKey = "CS";

	public const string BpcKey = "BPC";

	public const string GKey = "G";

	public const string RgbKey = "RGB";

	public const string CmykKey = "CMYK";

	public const string FKey = "F";

	public const string FlKey = "Fl";

	public const string CMapKey = "CMap";

	public const string CMapNameKey = "CMapName";

	public const string WModeKey = "WMode";

	public const string PageModeKey = "PageMode";

	public const string ViewerPreferencesKey = "ViewerPreferences";

	public const string ThreadsKey = "Threads";

	public const string OpenActionKey = "OpenAction";

	public const string AcroFormKey = "AcroForm";

	public const string CreatorKey = "Creator";

	public const string SKey = "S";

	public const string DmKey = "Dm";

	public const string DiKey = "Di";

	public const string SsKey = "SS";

	public const string ActionKey = "Action";

	public const string ActionsKey = "actions";

	public const string NextKey = "Next";

	public const string JsKey = "JS";

	public const string JavaScriptKey = "JavaScript";

	public const string FirstKey = "First";

	public const string OneString = "1";

	public const string LastKey = "Last";

	public const string DestKey = "Dest";

	public const string AKey = "A";

	public const string SeKey = "SE";

	public const string CKey = "C";

	public const string DestsKey = "Dests";

	public const string IKey = "I";

	public const string StructTreeRootKey = "StructTreeRoot";

	public const string RenditionKey = "Rendition";

	public const string RenditionsKey = "Renditions";

	public const string EmbeddedFilesKey = "EmbeddedFiles";

	public const string ThreadKey = "Thread";

	public const string BeadKey = "Bead";

	public const string AnnotKey = "Annot";

	public const string PageLabelsKey = "PageLabels";

	public const string EmbeddedFileKey = "EmbeddedFile";

	public const string DifferencesKey = "Differences";

	public const string BaseEncodingKey = "BaseEncoding";

	public const string KKey = "K";

	public const string ReversedCharsKey = "ReversedChars";

	public const string PgKey = "Pg";

	public const string StmKey = "Stm";

	public const string SpanKey = "Span";

	public const string QuoteKey = "Quote";

	public const string NoteKey = "Note";

	public const string ReferenceKey = "Reference";

	public const string BibEntryKey = "BibEntry";

	public const string CodeKey = "Code";

	public const string RubyKey = "Ruby";

	public const string WarichuKey = "Warichu";

	public const string RoleMapKey = "RoleMap";

	public const int MaxBufferSize = 52428800;

	public static char[] WhitespaceChars;

	static MatrixHelper()
	{
		WhitespaceChars = new char[] { '\n', '\r', '\u0008', ' ', '\t', '\u000C' };
	}
	#endregion

	#region Static methods

	public static float[] RgbToXyz(float[] rgb)
    {
        double rr;
        double gg;
        double bb;
        float r = rgb[0];
        float g = rgb[1];
        float b = rgb[2];
        double dR_Im = r / 255.0;
        double dG_Im = g / 255.0;
        double dB_Im = b / 255.0;
        if (dR_Im > 0.04045)
        {
            rr = Math.Pow((dR_Im + 0.055) / 1.055, 2.2);
        }
        else
        {
            rr = dR_Im / 12.92;
        }

        if (dG_Im > 0.04045)
        {
            gg = Math.Pow((dG_Im + 0.055) / 1.055, 2.2);
        }
        else
        {
            gg = dG_Im / 12.92;
        }

        if (dB_Im > 0.04045)
        {
            bb = Math.Pow((dB_Im + 0.055) / 1.055, 2.2);
        }
        else
        {
            bb = dB_Im / 12.92;
        }

        return new float[] { (float)(rr * 0.4124 + gg * 0.3576 + bb * 0.1805), (float)(rr * 0.2126 + gg * 0.7152 + bb * 0.0722), (float)(rr * 0.0193 + gg * 0.1192 + bb * 0.9505)};
    }

    internal static float[] XyzToRgb(float[] xyz)
    {
        float X = xyz[0];
        float Y = xyz[1];
        float Z = xyz[2];

        double r = 3.240479 * X - 1.53715 * Y - 0.498535 * Z;
        double g = -0.969256 * X + 1.875991 * Y + 0.041556 * Z;
        double b = 0.055648 * X - 0.204043 * Y + 1.057311 * Z;

        return new float[] { CheckRGB(r), CheckRGB(g), CheckRGB(b) };
    }

	internal static byte IsInColorKeyRange(byte red, byte green, byte blue, byte[] range)
	{
		if (range == null)
			return 255;
		if (red < range[0] || red > range[1])
			return 255;
		if (green < range[2] || green > range[3])
			return 255;
		if (blue < range[4] || blue > range[5])
			return 255;
		return 0;
	}

    private static float CheckRGB(double val)
    {
        if (val <= 0.0031308)
            return (float)(NormalizeRGB(val * 12.92));
        else
            return (float)(NormalizeRGB(1.055 * Math.Pow(val, 1 / 2.4) - 0.055));
    }

    private static double NormalizeRGB(double val)
    {
        if (val > 1)
            return 1;
        if (val < 0)
            return 0;
        return val;
    }

	public static double DegreesToRadians(double deg)
	{
		return deg * (Math.PI / 180);
	}

	public static double RadiansToDegrees(double rad)
	{
		return rad * (180 / Math.PI);
	}

    internal static Array CreateJaggedArray(Type elementType, int x, int y)
    {
        Array array = Array.CreateInstance(Array.CreateInstance(elementType, 1).GetType(), x);
        for (int i = 0; i < x; i++)
        {
            array.SetValue(Array.CreateInstance(elementType, y), i);
        }
        return array;
    }
	public static byte[] StringToBytes(string sourcestr)
	{
		if (sourcestr == null)
			return null;
		int size = sourcestr.Length;
		byte[] b = new byte[size];
		for (int i = 0; i < size; i++)
		{
			b[i] = (byte)sourcestr[i];
		}
		return b;
	}
    public static System.Windows.Media.Color ArgbToColor(int color)
    {
		byte[] bytes = BitConverter.GetBytes(color);
		return System.Windows.Media.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
    }

	public static int ColorToArgb(WinColor color)
    {
        int abc = color.A << 24;
        abc += color.R << 16;
        abc += color.G << 8;
        abc += color.B;
        return abc;
    }

	internal static BitmapSource CopyAlphaChannel(BitmapSource bitmap)
	{
		int width = bitmap.PixelWidth;
		int height = bitmap.PixelHeight;
		WriteableBitmap tempBitmap = new WriteableBitmap(bitmap);
		WriteableBitmap remBitmap = new WriteableBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Indexed8, null);

		tempBitmap.Lock();
		remBitmap.Lock();

		IntPtr dstStart = remBitmap.BackBuffer;
		IntPtr srcStart = tempBitmap.BackBuffer;
		int dstPos = 0;
		int dstStride = remBitmap.BackBufferStride;
		int srcStride = tempBitmap.BackBufferStride;

		int step = dstStride - remBitmap.PixelWidth;
		int srcPos = 0;
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width * 4; x += 4)
			{
				byte alpha = Marshal.ReadByte(srcStart, srcPos + x + 3);
				if (alpha != 0)
					Marshal.WriteByte(dstStart, dstPos, alpha);
				dstPos++;
			}
			if (dstStride != width)
				dstPos += step;
			srcPos += srcStride;
		}
		remBitmap.Unlock();
		tempBitmap.Unlock();
		return remBitmap;
	}
	public static BitmapSource ScaleAlphaChannel(BitmapSource bitmap, float alphavalue)
	{
		int width = bitmap.PixelWidth;
		int height = bitmap.PixelHeight;
		WriteableBitmap tempBitmap = new WriteableBitmap(bitmap);

		tempBitmap.Lock();

		IntPtr tempStart = tempBitmap.BackBuffer;
		int tempStride = tempBitmap.BackBufferStride;
		int newInStride = 0;

		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width * 4; x += 4)
			{
				byte alphaByte = Marshal.ReadByte(tempStart, newInStride + x + 3);
				alphaByte = (byte)(alphaByte * alphavalue);
				if (alphaByte != 0)
					Marshal.WriteByte(tempStart, newInStride + x + 3, alphaByte);
			}
			newInStride += tempStride;
		}

		tempBitmap.Unlock();
		return tempBitmap;
	}

	private byte[] BitmapSourceToArray(BitmapSource bitmapSource)
    {
        // Stride = (width) x (bytes per pixel)
        int width = bitmapSource.PixelWidth;
        int stride = width * ((bitmapSource.Format.BitsPerPixel + 7) / 8);
        int height = bitmapSource.PixelHeight;

        byte[] pixels = new byte[height * stride + 12];
        bitmapSource.CopyPixels(pixels, stride, 0);

        pixels[pixels.Length - 12] = ((byte)(width >> 0x18));
        pixels[pixels.Length - 11] = ((byte)((width << 8) >> 0x18));
        pixels[pixels.Length - 10] = ((byte)((width << 0x10) >> 0x18));
        pixels[pixels.Length - 9] = ((byte)((width << 0x18) >> 0x18));

        pixels[pixels.Length - 8] = ((byte)(height >> 0x18));
        pixels[pixels.Length - 7] = ((byte)((height << 8) >> 0x18));
        pixels[pixels.Length - 6] = ((byte)((height << 0x10) >> 0x18));
        pixels[pixels.Length - 5] = ((byte)((height << 0x18) >> 0x18));

        pixels[pixels.Length - 4] = ((byte)(stride >> 0x18));
        pixels[pixels.Length - 3] = ((byte)((stride << 8) >> 0x18));
        pixels[pixels.Length - 2] = ((byte)((stride << 0x10) >> 0x18));
        pixels[pixels.Length - 1] = ((byte)((stride << 0x18) >> 0x18));

        return pixels;
    }

	public static byte[] GetPixelBytes(BitmapSource bitmapSource, bool hasAlpha)
	{
		if (hasAlpha == true)
		{
			// Stride = (width) x (bytes per pixel)
			int width = bitmapSource.PixelWidth;
			int stride = width * ((bitmapSource.Format.BitsPerPixel + 7) / 8);
			int height = bitmapSource.PixelHeight;

			byte[] pixels = new byte[height * stride + 12];
			bitmapSource.CopyPixels(pixels, stride, 0);

			pixels[pixels.Length - 12] = ((byte)(width >> 0x18));
			pixels[pixels.Length - 11] = ((byte)((width << 8) >> 0x18));
			pixels[pixels.Length - 10] = ((byte)((width << 0x10) >> 0x18));
			pixels[pixels.Length - 9] = ((byte)((width << 0x18) >> 0x18));

			pixels[pixels.Length - 8] = ((byte)(height >> 0x18));
			pixels[pixels.Length - 7] = ((byte)((height << 8) >> 0x18));
			pixels[pixels.Length - 6] = ((byte)((height << 0x10) >> 0x18));
			pixels[pixels.Length - 5] = ((byte)((height << 0x18) >> 0x18));

			pixels[pixels.Length - 4] = ((byte)(stride >> 0x18));
			pixels[pixels.Length - 3] = ((byte)((stride << 8) >> 0x18));
			pixels[pixels.Length - 2] = ((byte)((stride << 0x10) >> 0x18));
			pixels[pixels.Length - 1] = ((byte)((stride << 0x18) >> 0x18));

			return pixels;
		}
		else
		{
			int width = bitmapSource.PixelWidth;
			int stride = width * ((bitmapSource.Format.BitsPerPixel + 7) / 8);
			int height = bitmapSource.PixelHeight;

			byte[] pixels = new byte[height * stride + 3];
			bitmapSource.CopyPixels(pixels, stride, 0);

			pixels[pixels.Length - 3] = (byte)width;
			pixels[pixels.Length - 2] = (byte)width;
			pixels[pixels.Length - 1] = (byte)width;

			return pixels;
		}
	}

	public static BitmapSource CreateBitmapFromBytes(byte[] pixels, bool hasAlpha)
	{
		if (hasAlpha == true)
		{

			PixelFormat format = PixelFormats.Bgra32;
			int width = (pixels[pixels.Length - 12] << 24) + (pixels[pixels.Length - 11] << 16) + (pixels[pixels.Length - 10] << 8) + pixels[pixels.Length - 9];
			int height = (pixels[pixels.Length - 8] << 24) + (pixels[pixels.Length - 7] << 16) + (pixels[pixels.Length - 6] << 8) + pixels[pixels.Length - 5];
			int stride = (pixels[pixels.Length - 4] << 24) + (pixels[pixels.Length - 3] << 16) + (pixels[pixels.Length - 2] << 8) + pixels[pixels.Length - 1];

			List<byte> toList = new List<byte>();
			toList.AddRange(pixels);


			toList.RemoveRange(pixels.Length - 12, 12);
			pixels = toList.ToArray();

			BitmapSource image = BitmapSource.Create(width, height, 96, 96, format, null, pixels, stride);

			return image;
		}
		else
		{
			PixelFormat format = PixelFormats.Bgra32;
			int width = pixels[pixels.Length - 3];
			int height = pixels[pixels.Length - 2];
			int stride = pixels[pixels.Length - 1];

			List<byte> toList = new List<byte>();
			toList.AddRange(pixels);

			toList.RemoveRange(pixels.Length - 3, 3);
			pixels = toList.ToArray();


			BitmapSource image = BitmapSource.Create(width, height, 96, 96, format, null, pixels, stride);

			return image;
		}
	}

	public static BitmapSource CreateBitmapFromArgb(Int32[] pixels, int width, int height, int stride)
	{
		PixelFormat format = PixelFormats.Bgra32;

		BitmapSource image = BitmapSource.Create(width, height, 96, 96, format, null, pixels, stride);

		return image;

	}

    internal static BitmapSource ToIndexed1Bitmap(BitmapSource first)
    {
        int width = (int) first.Width;
        int height = (int) first.Height;
        WriteableBitmap wbnew = new WriteableBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Indexed1,  null);
        byte[] pixels = GetPixelBytes(first, true);

        wbnew.Lock();
        wbnew.CopyPixels(new Int32Rect(0, 0, width, height), pixels, pixels.Length, wbnew.BackBufferStride);
        wbnew.Unlock();

        return wbnew;
    }

	public static byte[] ReadStreamToEnd(Stream stream)
	{
		using (MemoryStream output = new MemoryStream())
		{
			byte[] buffer = new byte[stream.Length];
			int read;
			stream.Position = 0;
			while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
			{
				output.Write(buffer, 0, read);
			}
			return output.ToArray();
		}
	}

	public static BitmapSource LoadBitmapSource(Stream stream)
	{
		return LoadBitmapFromStream(stream, false);
	}

	public static BitmapSource LoadBitmapFromStream(Stream stream, bool blackAndWhite)
	{
		BitmapSource result;
		try
		{
			System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
			System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
			if (blackAndWhite)
			{
				System.Drawing.Imaging.ColorPalette palette = image.Palette;
				palette.Entries[0] = System.Drawing.Color.White;
				palette.Entries[1] = System.Drawing.Color.Black;
				image.Palette = palette;
			}

			if (image is System.Drawing.Bitmap)
			{
				result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(((System.Drawing.Bitmap)image).GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
			else
			{
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = stream;
				bitmapImage.EndInit();
				bitmapImage.Freeze();
				result = bitmapImage;
			}
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	public static void SaveStreamToTempFile(System.IO.Stream stream)
	{

		byte[] pixels;

		try
		{
			if (stream == null)
				return;

			pixels = new byte[stream.Length];

			stream.Read(pixels, 0, (int)stream.Length);

			string strDateOnly = DateTime.Now.ToShortDateString().Replace("", "").Replace("", "").Replace("", "");

			string strDirPath = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);



			string filePath = strDirPath + "/" + strDateOnly + "/";

			if (System.IO.Directory.Exists(filePath) == false)
			{
				System.IO.Directory.CreateDirectory(filePath);
			}

			string strTimeOnly = DateTime.Now.ToLongTimeString().Replace("", "");

			FileStream fs = new FileStream(filePath + "" + strTimeOnly + "/", FileMode.Create);
			fs.Write(pixels, 0, pixels.Length);
			fs.Close();
		}
		catch (Exception)
		{

		}

	}

	public static void SaveBitmapToTempFile(BitmapSource image)
	{

		try
		{
			if (image == null)
				return;

			string strDateOnly = DateTime.Now.ToShortDateString().Replace("", "").Replace("", "").Replace("", "");

			string strDirPath = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);



			string filePath = strDirPath + "/" + strDateOnly + "/";

			if (System.IO.Directory.Exists(filePath) == false)
			{
				System.IO.Directory.CreateDirectory(filePath);
			}

			string strTimeOnly = DateTime.Now.ToLongTimeString().Replace("", "");

			FileStream fs = new FileStream(filePath + "" + strDateOnly + strTimeOnly + "/", FileMode.Create);

			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(image));
			encoder.Save(fs);


			fs.Close();
		}
		catch (Exception)
		{

		}

	}

	public static System.Windows.Media.Matrix MultiplyMatrices(System.Windows.Media.Matrix matrix1, System.Windows.Media.Matrix matrix2)
	{
		return new System.Windows.Media.Matrix(matrix1.M11 * matrix2.M11 + matrix1.M12 * matrix2.M21, matrix1.M11 * matrix2.M12 + matrix1.M12 * matrix2.M22, matrix1.M21 * matrix2.M11 + matrix1.M22 * matrix2.M21, matrix1.M21 * matrix2.M12 + matrix1.M22 * matrix2.M22, matrix1.OffsetX * matrix2.M11 + matrix1.OffsetY * matrix2.M21 + matrix2.OffsetX, matrix1.OffsetX * matrix2.M12 + matrix1.OffsetY * matrix2.M22 + matrix2.OffsetY);
	}

	public static System.Windows.Media.Matrix MultiplyMatricesWithOffset(System.Windows.Media.Matrix m1, System.Windows.Media.Matrix m2)
	{
		return new System.Windows.Media.Matrix(m1.M11 * m2.M11 + m1.M12 * m2.M21, m1.M11 * m2.M12 + m1.M12 * m2.M22, m1.M21 * m2.M11 + m1.M22 * m2.M21, m1.M21 * m2.M12 + m1.M22 * m2.M22, (m2.OffsetX * m1.M11) + (m2.OffsetY * m1.M21) + m1.OffsetX, m1.OffsetY);
    }

	public static System.Windows.Media.Matrix ConcatenateMatrices(System.Windows.Media.Matrix first, System.Windows.Media.Matrix second)
	{
		double da;
		double db;
		if (first.M12 == 0.0)
		{
			da = first.M12;
		}
		else
		{
			da = -first.M12;
		}

		if (first.M21 == 0.0)
		{
			db = first.M21;
		}
		else
		{
			db = -first.M21;
		}

		double dc = second.M12;

		double dd = second.M21;

		return new System.Windows.Media.Matrix(first.M11 * second.M11 + da * dd, first.M11 * dc + da * second.M22, db * second.M11 + first.M22 * dd, db * dc + first.M22 * second.M22, first.OffsetX * second.M11 + first.OffsetY * dd + second.OffsetX, first.OffsetX * dc + first.OffsetY * second.M22 + second.OffsetY);
	}

	public static System.Windows.Media.Matrix InvertMatrix(System.Windows.Media.Matrix M)
	{
		double det = M.M11 * M.M22 - M.M12 * M.M21;
		double iDet = 1 / det;
		return new System.Windows.Media.Matrix(M.M22 * iDet, -M.M12 * iDet, -M.M21 * iDet, M.M11 * iDet, (M.M21 * M.OffsetY - M.OffsetX * M.M22) * iDet, (M.OffsetX * M.M12 - M.M11 * M.OffsetY) * iDet);
	}

	public static BitmapSource ApplyColorMapping(System.Windows.Media.Imaging.BitmapSource img, BitmapCanvas canvas)
	{
		try
		{

			int w, h;
			int[] pixels;
			int depthByte;
			uint unsetAlphaMask = 0xFF000000;
			w = img.PixelWidth;
			h = img.PixelHeight;
			pixels = new Int32[w * h];
			PixelFormat pixelFormat = img.Format;

			// The pixel size depends on the current PixelFormat in Bytes per Pixel:
			// Indexed1 1/8 Bpp, Indexed4 4/8 Bpp, Indexed8, Gray8 1 Bpp, Gray16,
			// Bgr24 3 Bpp, Bgr32 4 Bpp
			depthByte = pixelFormat.BitsPerPixel / 8 * w;

			if ((depthByte % 4) != 0)
				depthByte = depthByte + 4 - depthByte % 4;

			img.CopyPixels(pixels, depthByte, 0);

			for (int i = 0; i < pixels.Length; i++)
			{
				int oldValue = pixels[i];

				// x coordinate of the pixel: i mod Width
				int x = i % w;

				// y coordinate of the pixel: i / Width
				int y = i / w;

				System.Drawing.Color color = canvas.GetPixel(x, y);
				int newValue = color.ToArgb();

				long newPixelValue = ((uint)newValue & unsetAlphaMask) | ((uint)oldValue & ~unsetAlphaMask);
				pixels[i] = (int)newPixelValue;

			}

			return BitmapSource.Create(w, h, 96, 96, PixelFormats.Bgra32, null, pixels, depthByte);
		}
		catch (Exception)
		{
			return null;
		}
	}

	internal static MemoryStream CompressStream(Stream stream, CompressionMode mode)
	{
		DeflateStream zipStream = new DeflateStream(stream, mode, true);
		byte[] buffer = new byte[4096];
		MemoryStream stmOutput = new MemoryStream();
		int nRead;
		while ((nRead = zipStream.Read(buffer, 0, 4096)) > 0)
		{
			stmOutput.Write(buffer, 0, nRead);
		}
		zipStream.Close();
		stmOutput.Flush();
		if (stmOutput.Length > 0)
			stmOutput.Capacity = (int)stmOutput.Length;

		return stmOutput;
	}



	public static bool IsNullOrEmptyString(string value)
	{
		return string.IsNullOrEmpty(value);
	}

	public static bool ContainsOrdinal(string value, string paramName)
	{
		if (IsNullOrEmptyString(paramName) == true)
			return false;

		if (IsNullOrEmptyString(value) == true)
			return false;

		return (value.IndexOf(paramName, StringComparison.Ordinal) >= 0);
	}

	public static bool EndsWithOrdinal(string value, string paramName)
	{
		if (IsNullOrEmptyString(paramName) == true)
			return false;

		if (IsNullOrEmptyString(value) == true)
			return false;

		return (value.LastIndexOf(paramName, StringComparison.Ordinal) >= 0);
	}

	internal static MemoryStream InflateBytes(byte[] decompressedData)
	{
		MemoryStream memoryReader = new MemoryStream(decompressedData);

		MemoryStream m_stmOutput = new MemoryStream();
		DeflateStream m_stmInflater = new DeflateStream(memoryReader, CompressionMode.Decompress, true);

		byte[] buffer = new byte[32768];
		int m_cbInflated;
		while ((m_cbInflated = m_stmInflater.Read(buffer, 0, buffer.Length)) > 0)
		{
			m_stmOutput.Write(buffer, 0, m_cbInflated);
		}
		m_stmInflater.Close();
		m_stmOutput.Flush();
		if (m_stmOutput.Length > 0)
			m_stmOutput.Capacity = (int)m_stmOutput.Length;

		return m_stmOutput;
	}

#if LANVODEX_015_UNNAMED_COPIES // ParsePathData: called by no file (the 015 PathDataParser2 copies call their own ParsePathData); its path-data reader DashArrayParser is held nowhere
	internal static bool ParsePathData(string value)
	{
		value = value.Trim();
		DashArrayParser buffer = new DashArrayParser(value);

		buffer.lfn(0);
		System.Drawing.PointF pfCurPoint = System.Drawing.PointF.Empty;
		System.Drawing.PointF pfStartPoint = System.Drawing.PointF.Empty;
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF pf;
		char ch;

		while ((ch = buffer.lfo()) != 0)
		{
			switch (ch)
			{
				case 'A':
				case 'a':
				case 'C':
				case 'c':
				case 'F':
				case 'H':
				case 'S':
				case 's':
				case 'V':
					{
						path.Dispose();
						return false;
					}
				case 'M':
				case 'm':
					{
						if (buffer.lfn(out pf) == false)
						{
							break;
						}

						path.StartFigure();
						pf = PointToInch(pf);
						if (ch == 'm')
						{
							pf = new System.Drawing.PointF(pfCurPoint.X + pf.X, pfCurPoint.Y + pf.Y);
						}
						pfCurPoint = pfStartPoint = pf;
						break;
					}
				case 'L':
				case 'l':
					{
						while (buffer.lfn(out pf))
						{
							pf = PointToInch(pf);
							if (ch == 'l')
							{
								pf = new System.Drawing.PointF(pfCurPoint.X + pf.X, pfCurPoint.Y + pf.Y);
							}
							path.AddLine(pfCurPoint, pf);
							pfCurPoint = pf;
						}
						break;
					}
				case 'z':
				case 'Z':
					{
						if (buffer.lfk())
						{
							path.CloseAllFigures();
						}
						else
						{
							path.CloseFigure();
							pfCurPoint = pfStartPoint;
						}
						break;
					}
			}
		}

		System.Drawing.PointF[] points = path.PathPoints;
		path.Dispose();

		bool sameX = true;
		bool sameY = true;
		for (int i = 0; i < points.Length; i++)
		{
			if (points[0].X != points[i].X)
			{
				sameX = false;
				break;
			}
		}
		for (int i = 0; i < points.Length; i++)
		{
			if (points[0].Y != points[i].Y)
			{
				sameY = false;
				break;
			}
		}

		if (sameX)
			return true;

		return sameY;
	}
#endif

    private static System.Drawing.PointF PointToInch(System.Drawing.PointF pt)
    {
			return new System.Drawing.PointF(PixelToInch(pt.X), PixelToInch(pt.Y));
    }

    private static float PixelToInch(double pixelValue)
	{
		return (float)pixelValue * 72f / 96;
	}

	internal static IEnabledState ResolveObjectEntry(IEnabledState entry, String key)
	{
		PdfObjectDictionary dic = entry as PdfObjectDictionary;
		if (dic == null)
		{
			IndirectObjectEntry reference = entry as IndirectObjectEntry;
			if (reference != null)
			{
				dic = reference.GetOrCreateObject() as PdfObjectDictionary;
			}
		}
		if (dic != null && dic.ContainsName(key))
		{
			return dic.izy(key);
		}

		PdfArray2 array = entry as PdfArray2;
		if (array == null)
		{
			return null;
		}

		PdfObjectDictionary first = array.akro(0) as PdfObjectDictionary;
		if (first == null)
		{
			IndirectObjectEntry firstReference = array.akro(0) as IndirectObjectEntry;
			if (firstReference != null)
			{
				first = firstReference.GetOrCreateObject() as PdfObjectDictionary;
			}
		}
		if (first == null || !first.GetEntries().ContainsKey(new PdfName(key)))
		{
			return null;
		}
		return first.GetEntries()[new PdfName(key)];
	}

	internal static String ReadStringEntry(IEnabledState entry, String key)
	{
		PdfObjectDictionary dic = entry as PdfObjectDictionary;
		if (dic == null)
		{
			dic = (entry as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
		}
		if (dic.ContainsName(key))
		{
			IEnabledState obj = dic.izy(key);
			if (obj is PdfString)
			{
				return ((PdfString)obj).GetText();
			}
			else if (obj is PdfName)
			{
				return ((PdfName)obj).Encoded;
			}
		}
		return null;
	}

	internal static void CmykToRgbInterpolated(double c, double m, double y, double k, out double r, out double g, out double b)
	{
		if (c == 0 && m == 0 && y == 0 && k == 1)
		{
			r = g = b = 0;
			return;
		}

		double c1 = 1 - c;
		double m1 = 1 - m;
		double y1 = 1 - y;
		double k1 = 1 - k;

		double x = c1 * m1 * y1 * k1;
		r = g = b = x;

		x = c1 * m1 * y1 * k;
		r += 0.1373 * x;
		g += 0.1216 * x;
		b += 0.1255 * x;

		x = c1 * m1 * y * k1;
		r += x;
		g += 0.949 * x;

		x = c1 * m1 * y * k;
		r += 0.1098 * x;
		g += 0.102 * x;

		x = c1 * m * y1 * k1;
		r += 0.9255 * x;
		b += 0.549 * x;

		x = c1 * m * y1 * k;
		r += 0.1412 * x;

		x = c1 * m * y * k1;
		r += 0.9294 * x;
		g += 0.1098 * x;
		b += 0.1412 * x;

		x = c1 * m * y * k;
		r += 0.1333 * x;

		x = c * m1 * y1 * k1;
		g += 0.6784 * x;
		b += 0.9373 * x;

		x = c * m1 * y1 * k;
		g += 0.0588 * x;
		b += 0.1412 * x;

		x = c * m1 * y * k1;
		g += 0.651 * x;
		b += 0.3137 * x;

		x = c * m1 * y * k;
		g += 0.0745 * x;

		x = c * m * y1 * k1;
		r += 0.1804 * x;
		g += 0.1922 * x;
		b += 0.5725 * x;

		x = c * m * y1 * k;
		b += 0.0078 * x;

		x = c * m * y * k1;
		r += 0.2118 * x;
		g += 0.2119 * x;
		b += 0.2235 * x;
	}

	internal static bool IsPdfALevel1(LanvoDex.PdfConformanceLevel level)
	{
		switch (level)
		{
			case LanvoDex.PdfConformanceLevel.Pdf_A1B:
			case LanvoDex.PdfConformanceLevel.Pdf_A1A:
				return true;
			default:
				return false;
		}
	}

	internal static void CmykToRgbPolynomial(double c, double m, double y, double k, out double r, out double g, out double b)
	{
		r = c * (-4.387332384609988 * c + 54.48615194189176 * m + 18.82290502165302 * y + 212.25662451639585 * k + -285.2331026137004) + m * (1.7149763477362134 * m - 5.6096736904047315 * y + -17.873870861415444 * k - 5.497006427196366) + y * (-2.5217340131683033 * y - 21.248923337353073 * k + 17.5119270841813) + k * (-21.86122147463605 * k - 189.48180835922747) + 255;
		g = c * (8.841041422036149 * c + 60.118027045597366 * m + 6.871425592049007 * y + 31.159100130055922 * k + -79.2970844816548) + m * (-15.310361306967817 * m + 17.575251261109482 * y + 131.35250912493976 * k - 190.9453302588951) + y * (4.444339102852739 * y + 9.8632861493405 * k - 24.86741582555878) + k * (-20.737325471181034 * k - 187.80453709719578) + 255;
		b = c * (0.8842522430003296 * c + 8.078677503112928 * m + 30.89978309703729 * y - 0.23883238689178934 * k + -14.183576799673286) + m * (10.49593273432072 * m + 63.02378494754052 * y + 50.606957656360734 * k - 112.23884253719248) + y * (0.03296041114873217 * y + 115.60384449646641 * k + -193.58209356861505) + k * (-22.33816807309886 * k - 180.12613974708367) + 255;

		r = r > 255 ? 255 : r < 0 ? 0 : r;
		g = g > 255 ? 255 : g < 0 ? 0 : g;
		b = b > 255 ? 255 : b < 0 ? 0 : b;
	}

	public static string SumNumericTokens(string value)
	{
		if (string.IsNullOrEmpty(value))
			return string.Empty;

		value = value.Trim();
		double number = 0;
		double sum = 0;
		string[] tokens = value.Split(new char[] { ' ' });
		for (int i = 0; i < tokens.Length; i++)
		{
			if (string.IsNullOrEmpty(tokens[i]))
				continue;

			double.TryParse(tokens[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			sum += number;
		}
		return sum.ToString();
	}

	#endregion

	#region Character Functions

	public static bool IsDelimiter(int ch)
	{
		return (ch == '(' || ch == ')' || ch == '<' || ch == '>' || ch == '[' || ch == ']' || ch == '{' ||
			ch == '}' || ch == '/' || ch == '%');
	}

	public static bool IsRegularCharacter(int ch)
	{
		return (!IsWhiteSpace(ch) && !IsDelimiter(ch));
	}

	public static bool IsWhiteSpace(int ch)
	{
		return (ch == ' ' || ch == '\r' || ch == '\n' || ch == '\t' || ch == '\f' || ch == '\0');
	}

	internal static byte[] RemoveWhitespace(byte[] byteArray)
	{
		int totalLength = byteArray.Length;
		int writeIndex = 0;

		for (int index = 0; index < totalLength; index++, writeIndex++)
		{
			byte item = byteArray[index];
			if (IsWhiteSpace(item))
			{
				writeIndex--;
			}
			else if (index != writeIndex)
			{
				byteArray[writeIndex] = byteArray[index];
			}
		}

		if (writeIndex < totalLength)
		{
			byte[] source = byteArray;
			byteArray = new byte[writeIndex];
			for (int i = 0; i < writeIndex; i++)
			{
				byteArray[i] = source[i];
			}
		}

		return byteArray;
	}

	public static void ResetPosition(ref int next)
	{
		next = 0;
	}

	public static byte ReadNextByte(byte[] bytes, ref int next)
	{
		//If buffer is empty or fully read return 255 else return the next value.
		if (bytes.Length == 0)
			return 0xFF;

		return next == bytes.Length ? (byte)0xFF : bytes[next++];
	}

	public static bool HasNextByte(byte[] bytes, int next)
	{
		//  Returns False if the buffer is empty or fully read.
		bool retVal = true;
		if (bytes.Length == 0)
			retVal = false;

		if (next == bytes.Length)
			retVal = false;

		return retVal;
	}

	#endregion
}
