using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;

internal class ImageUtils
{
    public const int NoneValue = 0;
    public const int TwelveValue = 12;
    public const int FourValue = 4;
    public const int FourValueAlt = 4;
    public const int TwoValue = 2;
    public const string OnState = "ON";
    public const string OffState = "OFF";
    public const string BaseStateKey = "BaseState";
    public const string OcPropertiesKey = "OCProperties";
    public const string OcgsKey = "OCGs";
    public const string ActualTextKey = "ActualText";
    public const string AnKey = "AN";
    public const string Type1FontName = "Type1";
    public const string Type3FontName = "Type3";
    public const string MmType1FontName = "MMType1";
    public const string Type1CFontName = "Type1C";
    public const string AaKey = "AA";
    public const string AcKey = "AC";
    public const string Aesv2Method = "AESV2";
    public const string Aesv3Method = "AESV3";
    public const string AisKey = "AIS";
    public const string ApKey = "AP";
    public const string AsKey = "AS";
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
    public const string BcKey = "BC";
    public const string BeKey = "BE";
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
    public const string BmKey = "BM";
    public const string BsKey = "BS";
    public const string BorderKey = "Border";
    public const string BoundsKey = "Bounds";
    public const string BoxKey = "Box";
    public const string BoxColorInfoKey = "BoxColorInfo";
    public const string BtnKey = "Btn";
    public const string ByteRangeKey = "ByteRange";
    public const string BytesKey = "bytes";
    public const string C0Key = "C0";
    public const string C1Key = "C1";
    public const string CaLowerKey = "ca";
    public const string CaKey = "CA";
    public const string CaretKey = "Caret";
    public const string CapHeightKey = "CapHeight";
    public const string CaptionKey = "Caption";
    public const char CarriageReturnChar = '\r';
    public const string CatalogKey = "Catalog";
    public const string CertKey = "Cert";
    public const string CgatsProfileName = "CGATS TR001";
    public const string ClauseKey = "Clause";
    public const string Clause612 = "6.1.2";
    public const string Clause613 = "6.1.3";
    public const string Clause617 = "6.1.7";
    public const string Clause618 = "6.1.8";
    public const string Clause6110 = "6.1.10";
    public const string Clause623 = "6.2.3";
    public const string Clause624 = "6.2.4";
    public const string Clause625 = "6.2.5";
    public const string Clause626 = "6.2.6";
    public const string Clause628 = "6.2.8";
    public const string Clause63332 = "6.3.3.2";
    public const string Clause63333 = "6.3.3.3";
    public const string Clause634 = "6.3.4";
    public const string Clause635 = "6.3.5";
    public const string Clause637 = "6.3.7";
    public const string Clause64 = "6.4";
    public const string Clause652 = "6.5.2";
    public const string Clause653 = "6.5.3";
    public const string Clause661 = "6.6.1";
    public const string Clause662 = "6.6.2";
    public const string Clause672 = "6.7.2";
    public const string Clause673 = "6.7.3";
    public const string Clause675 = "6.7.5";
    public const string Clause677 = "6.7.7";
    public const string Clause6711 = "6.7.11";
    public const string Clause68223 = "6.8.2.2";
    public const string Clause68333 = "6.8.3.3";
    public const string ClearOperator = "clear";
    public const string CmOperator = "cm";
    public const string CircleKey = "Circle";
    public const string ColonString = ":";
    public const string ColorOrgUrl = "http://www.color.org";
    public const string ConformanceKey = "conformance";
    public const string ComplianceKey = "Compliance";
    public const string CfKey = "CF";
    public const string CfmKey = "CFM";
    public const string CharSetKey = "CharSet";
    public const string CheckSumKey = "CheckSum";
    public const string CidFontType2Name = "CIDFontType2";
    public const string CidFontType0Name = "CIDFontType0";
    public const string CidFontType0CName = "CIDFontType0C";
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
    public const string CopyrightKey = "copyright";
    public const string CountKey = "Count";
    public const string CreationDateKey = "CreationDate";
    public const string NewLineCrLf = "\r\n";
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
    public const string DeviceGrayName = "DeviceGray";
    public const string DeviceRgbName = "DeviceRGB";
    public const string DirectionKey = "Direction";
    public const string DissolveKey = "Dissolve";
    public const string DocOpenKey = "DocOpen";
    public const string DomainKey = "Domain";
    public const string DotGainKey = "DotGain";
    public const string DictEndToken = ">>";
    public const string DictStartToken = "<<";
    public const string DurKey = "Dur";
    public const string DwKey = "DW";
    public const string Dw2Key = "DW2";
    public const string EKey = "E";
    public const string EccKey = "ECC";
    public const string EfKey = "EF";
    public const string EmptyString = "";
    public const string EncodeKey = "Encode";
    public const string EncodingLower = "encoding";
    public const string EncodingKey = "Encoding";
    public const string EncryptKey = "Encrypt";
    public const string EncryptMetadataKey = "EncryptMetadata";
    public const string EndObjToken = "endobj";
    public const string EndStreamToken = "endstream";
    public const string EofMarker = "%%EOF";
    public const string FdKey = "FD";
    public const string FDecodeParamsKey = "FDecodeParams";
    public const string FileAttachmentKey = "FileAttachment";
    public const string FilespecKey = "Filespec";
    public const string FilterKey = "Filter";
    public const string FFilterKey = "FFilter";
    public const string FirstCharKey = "FirstChar";
    public const string FirstPageKey = "FirstPage";
    public const string FitKey = "Fit";
    public const string XyzFitKey = "XYZ";
    public const string FlKey = "FL";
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
    public const string FreeTextKey = "FreeText";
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
    public const string GLowerKey = "g";
    public const string ScLowerKey = "sc";
    public const string ScKey = "SC";
    public const string GammaKey = "Gamma";
    public const string GenericRgbProfile = "Generic RGB Profile";
    public const string GlitterKey = "Glitter";
    public const string GoToKey = "GoTo";
    public const string GoToRKey = "GoToR";
    public const char GreaterThanChar = '>';
    public const string GroupKey = "Group";
    public const string GtsPdfa1Name = "GTS_PDFA1";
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
    public const string InchUnit = "inch";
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
    public const string ModDateKey = "ModDate";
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
    public const string FirstSharedObjectLocation = "FirstSharedObjectLocation";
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
    public const string ModificationDateKey = "ModDate";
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
    public const string NullToken = "null";
    public const char DotChar = '.';
    public const char HashChar = '#';
    public const string NumsKey = "Nums";
    public const string OKey = "O";
    public const string OeKey = "OE";
    public const string ObjToken = "obj";
    public const string ObjectIdKey = "ObjectID";
    public const string ObjectsKey = "objects";
    public const string OffKey = "Off";
    public const string OpenTypeName = "OpenType";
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
    public const string PdfName = "PDF";
    public const string PdfaOneName = "PDF/A-1";
    public const string PmdKey = "PMD";
    public const string PdfaIdKey = "pdfaid";
    public const string PdfKeywordsKey = "pdf:Keywords";
    public const string PdfProducerKey = "pdf:Producer";
    public const string PieceInfoKey = "PieceInfo";
    public const char PercentChar = '%';
    public const string PermsKey = "Perms";
    public const string PcKey = "PC";
    public const string AiimPdfaNamespace = "http://www.aiim.org/pdfa/ns/id/";
    public const string PiKey = "PI";
    public const string PlusString = "+";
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
    public const string RgLowerOp = "rg";
    public const string RgKey = "RG";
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
    public const string SetLower = "set";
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
    public const string SoliditiesKey = "Solidities";
    public const char SlashChar = '/';
    public const char SpaceChar = ' ';
    public const string SoundKey = "Sound";
    public const string SplitKey = "Split";
    public const string StampKey = "Stamp";
    public const string StandardKey = "Standard";
    public const string StartRefKeyword = "startref";
    public const string StartXRefKeyword = "startxref";
    public const string StateKey = "State";
    public const string StateModelKey = "StateModel";
    public const string StdCfKey = "StdCF";
    public const string StmFKey = "StmF";
    public const string StrFKey = "StrF";
    public const string StemHKey = "StemH";
    public const string StemVKey = "StemV";
    public const string StreamToken = "stream";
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
    public const string TrailerToken = "trailer";
    public const string TransKey = "Trans";
    public const string TransparencyKey = "Transparency";
    public const string TrimBoxKey = "TrimBox";
    public const string TrueToken = "true";
    public const string TrueTypeName = "TrueType";
    public const string TypeKey = "Type";
    public const string Type0Name = "Type0";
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
    public const string WhitespaceChars = "\n\r\b \t\f";
    public const string WidthsKey = "Widths";
    public const string WidgetKey = "Widget";
    public const string WrongObjectFormatMessage = "Wrong object format.";
    public const string XKey = "X";
    public const string XfaKey = "XFA";
    public const string XSymHeightKey = "XSymHeight";
    public const string XSymWidthKey = "XSymWidth";
    public const string XapKey = "xap";
    public const string XHeightKey = "XHeight";
    public const string XmpKey = "xmp";
    public const string XmpCreateDateKey = "xmp:CreateDate";
    public const string XmpCreatorToolKey = "xmp:CreatorTool";
    public const string XmpModifyDateKey = "xmp:ModifyDate";
    public const string XmpNamespaceUri = "http://ns.adobe.com/xap/1.0/";
    public const string XmpInstanceIdKey = "xmpMM:InstanceID";
    public const string XObjectKey = "XObject";
    public const string XObjectsKey = "xObjects";
    public const string XrefKey = "xref";
    public const string XRefKey = "XRef";
    public const string XRefStmKey = "XRefStm";
    public const string XStepKey = "XStep";
    public const string YStepKey = "YStep";
    public const string UnknownPdfFormatMessage = "Unknown pdf format {0}";
    public const string Level1Key = "Level1";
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
    public const string FlLowerKey = "Fl";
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

    public const int MaxStreamBytes = 1024 * 1024 * 50;

    public static char[] WhitespaceCharArray = { '\n', '\r', '\b', ' ', '\t', '\f' };

    public static float[] RgbToXyz(float[] rgb)
    {
        float red = rgb[0],
        green = rgb[1],
        blue = rgb[2];
        double r = red / 255d,
        g = green / 255d,
        b = blue / 255d;
        double linearR = r > 0.04045 ? Math.Pow((r + 0.055) / 1.055, 2.2) : r / 12.92;
        double linearG = g > 0.04045 ? Math.Pow((g + 0.055) / 1.055, 2.2) : g / 12.92;
        double linearB = b > 0.04045 ? Math.Pow((b + 0.055) / 1.055, 2.2) : b / 12.92;
        return new float[] { (float)(linearR * 0.4124 + linearG * 0.3576 + linearB * 0.1805), (float)(linearR * 0.2126 + linearG * 0.7152 + linearB * 0.0722), (float)(linearR * 0.0193 + linearG * 0.1192 + linearB * 0.9505) };
    }

    internal static float[] XyzToRgb(float[] xyz)
    {
        float x = xyz[0];
        float y = xyz[1];
        float z = xyz[2];
        double red = 3.240479 * x - 1.53715 * y - 0.498535 * z;
        double green = -0.969256 * x + 1.875991 * y + 0.041556 * z;
        double blue = 0.055648 * x - 0.204043 * y + 1.057311 * z;
        return new float[] { CompandChannel(red), CompandChannel(green), CompandChannel(blue) };
    }

    internal static byte ChromaKeyAlpha(byte red, byte green, byte blue, byte[] colorRange)
    {
        return (colorRange == null || red < colorRange[0] || red > colorRange[1] || green < colorRange[2] || green > colorRange[3] || blue < colorRange[4] || blue > colorRange[5]) ? (byte)255 : (byte)0;
    }

    private static float CompandChannel(double value)
    {
        return (float)(value > 0.0031308 ? Clamp(1.055 * Math.Pow(value, 1.0 / 2.4) - 0.055) : Clamp(value * 12.92));
    }

    private static double Clamp(double value)
    {
        return value > 1.0 ? 1.0 : value < 0.0 ? 0.0 : value;
    }

    public static double DegreesToRadians(double degrees)
    {
        double factor = Math.PI / 180;
        return degrees * factor;
    }

    public static double RadiansToDegrees(double radians)
    {
        double factor = 180 / Math.PI;
        return radians * factor;
    }

    internal static Array CreateJaggedArray(Type elementType, int rows, int columns)
    {
        Array result = Array.CreateInstance(Array.CreateInstance(elementType, 1).GetType(), rows);
        for (int row = 0; row < rows; row++)
            result.SetValue(Array.CreateInstance(elementType, columns), row);
        return result;
    }

    public static byte[] StringToBytes(string text)
    {
        if (text == null) return null;
        int length = text.Length;
        byte[] bytes = new byte[length];
        for (int index = 0; index < length; index++)
            bytes[index] = (byte)text[index];
        return bytes;
    }

    public static System.Windows.Media.Color ColorFromArgb(int argb)
    {
        byte[] bytes = BitConverter.GetBytes(argb);
        return System.Windows.Media.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
    }

    public static int ColorToArgb(System.Windows.Media.Color color)
    {
        int argb = color.A << 24;
        argb += (color.R << 16);
        argb += (color.G << 8);
        argb += color.B;
        return argb;
    }

    internal static BitmapSource CopyAlphaChannel(BitmapSource source)
    {
        int width = source.PixelWidth, height = source.PixelHeight;
        WriteableBitmap sourceBitmap = new WriteableBitmap(source);
        WriteableBitmap alphaBitmap = new WriteableBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Indexed8, null);
        sourceBitmap.Lock();
        alphaBitmap.Lock();
        IntPtr alphaBuffer = alphaBitmap.BackBuffer;
        IntPtr sourceBuffer = sourceBitmap.BackBuffer;
        int alphaIndex = 0;
        int alphaStride = alphaBitmap.BackBufferStride;
        int sourceStride = sourceBitmap.BackBufferStride;
        int padding = alphaStride - alphaBitmap.PixelWidth;
        int rowOffset = 0;
        for (int row = 0; row < height; row++, rowOffset += sourceStride)
        {
            for (int x = 0, end = width * 4; x < end; alphaIndex++, x += 4)
            {
                byte alpha = System.Runtime.InteropServices.Marshal.ReadByte(sourceBuffer, rowOffset + x + 3);
                if (alpha != 0)
                {
                    System.Runtime.InteropServices.Marshal.WriteByte(alphaBuffer, alphaIndex, alpha);
                }
            }
            alphaIndex += padding;
        }
        alphaBitmap.Unlock();
        sourceBitmap.Unlock();
        return alphaBitmap;
    }

    public static BitmapSource ApplyOpacity(BitmapSource source, float opacity)
    {
        int width = source.PixelWidth, height = source.PixelHeight;
        WriteableBitmap bitmap = new WriteableBitmap(source);
        bitmap.Lock();
        IntPtr buffer = bitmap.BackBuffer;
        int stride = bitmap.BackBufferStride;
        int rowOffset = 0;
        for (int row = 0; row < height; row++, rowOffset += stride)
        {
            for (int x = 0, end = width * 4; x < end; x += 4)
            {
                byte alpha = System.Runtime.InteropServices.Marshal.ReadByte(buffer, rowOffset + x + 3);
                alpha = (byte)(alpha * opacity);
                if (alpha != 0)
                {
                    System.Runtime.InteropServices.Marshal.WriteByte(buffer, rowOffset + x + 3, alpha);
                }
            }
        }
        bitmap.Unlock();
        return bitmap;
    }

    public static byte[] SerializePixels(BitmapSource source, bool withHeader)
    {
        if (withHeader)
        {
            int height = source.PixelHeight;
            int width = source.PixelWidth;
            int stride = width * ((source.Format.BitsPerPixel + 7) / 8);
            byte[] data = new byte[height * stride + 12];
            source.CopyPixels(data, stride, 0);
            data[data.Length - 12] = (byte)(width >> 24);
            data[data.Length - 11] = (byte)(((width << 8) >> 24));
            data[data.Length - 10] = (byte)(((width << 16) >> 24));
            data[data.Length - 9] = (byte)(width & 0xFF);
            data[data.Length - 8] = (byte)(height >> 24);
            data[data.Length - 7] = (byte)(((height << 8) >> 24));
            data[data.Length - 6] = (byte)(((height << 16) >> 24));
            data[data.Length - 5] = (byte)(height & 0xFF);
            data[data.Length - 4] = (byte)(stride >> 24);
            data[data.Length - 3] = (byte)(((stride << 8) >> 24));
            data[data.Length - 2] = (byte)(((stride << 16) >> 24));
            data[data.Length - 1] = (byte)(stride & 0xFF);
            return data;
        }
        else
        {
            int height = source.PixelHeight;
            int width = source.PixelWidth;
            int stride = width * ((source.Format.BitsPerPixel + 7) / 8);
            byte[] data = new byte[height * stride + 3];
            source.CopyPixels(data, stride, 0);
            data[data.Length - 3] = (byte)width;
            data[data.Length - 2] = (byte)width;
            data[data.Length - 1] = (byte)width;
            return data;
        }
    }

    public static BitmapSource DeserializePixels(byte[] data, bool withHeader)
    {
        if (withHeader)
        {
            System.Windows.Media.PixelFormat format = System.Windows.Media.PixelFormats.Bgra32;
            int width = (data[data.Length - 12] << 24) + (data[data.Length - 11] << 16) + (data[data.Length - 10] << 8)
                  + data[data.Length - 9];
            int height = (data[data.Length - 8] << 24) + (data[data.Length - 7] << 16) + (data[data.Length - 6] << 8)
                  + data[data.Length - 5];
            int stride = (data[data.Length - 4] << 24) + (data[data.Length - 3] << 16) + (data[data.Length - 2] << 8)
                  + data[data.Length - 1];
            System.Collections.Generic.List<byte> pixels = new System.Collections.Generic.List<byte>();
            pixels.AddRange(data);
            pixels.RemoveRange(data.Length - 12, 12);
            data = pixels.ToArray();
            BitmapSource bitmap = BitmapSource.Create(width, height, 96, 96, format, null, data, stride);
            return bitmap;
        }
        else
        {
            System.Windows.Media.PixelFormat format = System.Windows.Media.PixelFormats.Bgra32;
            int width = data[data.Length - 3];
            int height = data[data.Length - 2];
            int stride = data[data.Length - 1];
            System.Collections.Generic.List<byte> pixels = new System.Collections.Generic.List<byte>();
            pixels.AddRange(data);
            pixels.RemoveRange(data.Length - 3, 3);
            data = pixels.ToArray();
            BitmapSource bitmap = BitmapSource.Create(width, height, 96, 96, format, null, data, stride);
            return bitmap;
        }
    }

    public static BitmapSource CreateBitmapFromPixels(int[] pixels, int width, int height, int stride)
    {
        System.Windows.Media.PixelFormat format = System.Windows.Media.PixelFormats.Bgra32;
        BitmapSource bitmap = BitmapSource.Create(width, height, 96, 96, format, null, pixels, stride);
        return bitmap;
    }

    internal static BitmapSource ToMonochrome(BitmapSource source)
    {
        int width = (int)source.Width, height = (int)source.Height;
        WriteableBitmap bitmap = new WriteableBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Indexed1, null);
        byte[] data = SerializePixels(source, true);
        bitmap.Lock();
        bitmap.CopyPixels(new Int32Rect(0, 0, width, height), data, data.Length, bitmap.BackBufferStride);
        bitmap.Unlock();
        return bitmap;
    }

    public static byte[] ReadAllBytes(Stream stream)
    {
        byte[] result = null;
        using (MemoryStream output = new MemoryStream())
        {
            byte[] buffer;
            int read;
            buffer = new byte[stream.Length];
            stream.Position = 0;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                output.Write(buffer, 0, read);
            result = output.ToArray();
        }

        return result;
    }

    public static BitmapSource LoadBitmap(Stream stream)
    {
        return LoadBitmapFromStream(stream, false);
    }

    public static BitmapSource LoadBitmapFromStream(Stream stream, bool monochrome)
    {
        try
        {
            BitmapSource result = null;
            System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
            System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
            if (monochrome)
            {
                System.Drawing.Imaging.ColorPalette palette = image.Palette;
                palette.Entries[0] = System.Drawing.Color.White;
                palette.Entries[1] = System.Drawing.Color.Black;
                image.Palette = palette;
            }
            if (image is System.Drawing.Bitmap)
            {
                result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(((System.Drawing.Bitmap)image).GetHbitmap(),
                    IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                return result;
            }
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = stream;
            bitmapImage.EndInit();
            bitmapImage.Freeze();
            result = bitmapImage;
            return result;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static void SaveStreamToLogFile(Stream stream)
    {
        try
        {
            if (stream == null) return;
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, (int)stream.Length);
            DateTime date;
            date = DateTime.Now;
            string dateText = date.ToShortDateString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 18), "")
                    .Replace(LanvoDex.Actions.PdfNamedAction.b("", 18), "")
                        .Replace(LanvoDex.Actions.PdfNamedAction.b("", 18), ""), baseDirectory = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName),
                directory = baseDirectory + LanvoDex.Actions.PdfNamedAction.b("", 18) + dateText + LanvoDex.Actions.PdfNamedAction.b("", 18);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            DateTime time;
            time = DateTime.Now;
            string timeText = time.ToLongTimeString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 18), "");
            FileStream file = new FileStream(directory + LanvoDex.Actions.PdfNamedAction.b("", 18) + timeText + LanvoDex.Actions.PdfNamedAction.b("", 18), FileMode.Create);
            file.Write(buffer, 0, buffer.Length);
            file.Close();
        }
        catch (Exception) { }
    }

    public static void SaveBitmapToLogFile(BitmapSource bitmap)
    {
        try
        {
            if (bitmap == null) return;
            DateTime date;
            date = DateTime.Now;
            string dateText = date.ToShortDateString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 3), "")
                    .Replace(LanvoDex.Actions.PdfNamedAction.b("", 3), "")
                        .Replace(LanvoDex.Actions.PdfNamedAction.b("", 3), ""), baseDirectory = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName),
                directory = baseDirectory + LanvoDex.Actions.PdfNamedAction.b("", 3) + dateText + LanvoDex.Actions.PdfNamedAction.b("", 3);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            DateTime time;
            time = DateTime.Now;
            string timeText = time.ToLongTimeString().Replace(LanvoDex.Actions.PdfNamedAction.b("", 3), "");
            System.IO.FileStream file = new System.IO.FileStream(directory + LanvoDex.Actions.PdfNamedAction.b("", 3) + dateText + timeText + LanvoDex.Actions.PdfNamedAction.b("", 3), System.IO.FileMode.Create);
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(file);
            file.Close();
        }
        catch (Exception) { }
    }

    public static System.Windows.Media.Matrix MultiplyMatrices(System.Windows.Media.Matrix first, System.Windows.Media.Matrix second)
    {
        return new System.Windows.Media.Matrix(first.M11 * second.M11 + first.M12 * second.M21, first.M11 * second.M12 + first.M12 * second.M22, first.M21 * second.M11 + first.M22 * second.M21, first.M21 * second.M12 + first.M22 * second.M22
, first.OffsetX * second.M11 + first.OffsetY * second.M21 + second.OffsetX, first.OffsetX * second.M12 + first.OffsetY * second.M22 + second.OffsetY);
    }

    public static System.Windows.Media.Matrix MultiplyMatrixOffsets(System.Windows.Media.Matrix first, System.Windows.Media.Matrix second)
    {
        return new System.Windows.Media.Matrix(first.M11 * second.M11 + first.M12 * second.M21, first.M11 * second.M12 + first.M12 * second.M22, first.M21 * second.M11 + first.M22 * second.M21, first.M21 * second.M12 + first.M22 * second.M22
, second.OffsetX * first.M11 + second.OffsetY * first.M21 + first.OffsetX, first.OffsetY);
    }

    public static System.Windows.Media.Matrix ComposeMatrices(System.Windows.Media.Matrix first, System.Windows.Media.Matrix second)
    {
        double negatedM12 = first.M12 != 0 ? -first.M12 : first.M12;
        double negatedM21 = first.M21 != 0 ? -first.M21 : first.M21;
        double secondM12 = second.M12;
        double secondM21 = second.M21;
        return new System.Windows.Media.Matrix(first.M11 * second.M11 + negatedM12 * secondM21, first.M11 * secondM12 + negatedM12 * second.M22, negatedM21 * second.M11 + first.M22 * secondM21, negatedM21 * secondM12 + first.M22 * second.M22
, first.OffsetX * second.M11 + first.OffsetY * secondM21 + second.OffsetX, first.OffsetX * secondM12 + first.OffsetY * second.M22 + second.OffsetY);
    }

    public static System.Windows.Media.Matrix InvertMatrix(System.Windows.Media.Matrix matrix)
    {
        double determinant = matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21;
        double factor = 1 / determinant;
        return new System.Windows.Media.Matrix(matrix.M22 * factor, -matrix.M12 * factor, -matrix.M21 * factor, matrix.M11 * factor,
            (matrix.M21 * matrix.OffsetY - matrix.OffsetX * matrix.M22) * factor, (matrix.OffsetX * matrix.M12 - matrix.M11 * matrix.OffsetY) * factor);
    }

    public static System.Windows.Media.Imaging.BitmapSource ApplyColorTransform(System.Windows.Media.Imaging.BitmapSource source, RasterImage colorSource)
    {
        try
        {
            int width = source.PixelWidth, height = source.PixelHeight;
            int[] pixels = new int[width * height];
            System.Windows.Media.PixelFormat format = source.Format;
            int stride = ((format.BitsPerPixel / 8) * width);
            if (stride % 4 != 0)
            {
                stride = stride + 4 - stride % 4;
            }
            source.CopyPixels(pixels, stride, 0);
            uint alphaMask = 0xFF000000;
            for (int index = 0; index < pixels.Length; index++)
            {
                int pixel = pixels[index];
                int x = index % width;
                int y = (index / width);
                System.Drawing.Color color = System.Drawing.Color.FromArgb(colorSource.GetPixelArgb(x, y));
                int argb = color.ToArgb();
                long combined = (uint)argb & 0xFF000000 | ((uint)pixel & ~alphaMask);
                pixels[index] = (int)combined;
            }
            BitmapSource result = System.Windows.Media.Imaging.BitmapSource.Create(width, height, 96, 96, System.Windows.Media.PixelFormats.Bgra32, null, pixels, stride);
            return result;
        }
        catch (Exception)
        {
            return null;
        }
    }

    internal static MemoryStream TransformDeflate(Stream input, System.IO.Compression.CompressionMode mode)
    {
        int read = 0;
        System.IO.Compression.DeflateStream deflate = new System.IO.Compression.DeflateStream(input, mode, true);
        byte[] buffer = new byte[1024 * 4];
        MemoryStream output = new MemoryStream();
        while ((read = deflate.Read(buffer, 0, 1024 * 4)) > 0)
        {
            output.Write(buffer, 0, read);
        }
        deflate.Close();
        output.Flush();
        if (output.Length > 0)
        {
            output.Capacity = (int)output.Length;
        }

        return output;
    }

    public static bool IsEmpty(string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public static bool ContainsValue(string text, string value)
    {
        if (IsEmpty(text) || IsEmpty(value)) return false;
        return text.IndexOf(value, StringComparison.Ordinal) >= 0;
    }

    public static bool ContainsLast(string text, string value)
    {
        if (IsEmpty(text) || IsEmpty(value)) return false;
        return text.LastIndexOf(value, StringComparison.Ordinal) >= 0;
    }

    internal static MemoryStream DecompressBytes(byte[] data)
    {
        int read = 0;
        MemoryStream input = new MemoryStream(data);
        MemoryStream output = new MemoryStream();
        System.IO.Compression.DeflateStream deflate = new System.IO.Compression.DeflateStream(input, System.IO.Compression.CompressionMode.Decompress, true);
        byte[] buffer = new byte[32768];
        while ((read = deflate.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, read);
        }
        deflate.Close();
        output.Flush();
        output.Capacity = (int)output.Length;
        return output;
    }

#if LANVODEX_015_UNNAMED_COPIES // TryParsePath (is a path-data string a straight line): no built caller; its tokenizer DashArrayConverter is held nowhere
    internal static bool TryParsePath(string data)
    {
        data = data.Trim();
        DashArrayConverter parser = new DashArrayConverter(data);
        parser.lfl(0);
        System.Drawing.PointF current = System.Drawing.PointF.Empty, start = System.Drawing.PointF.Empty, point;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        char command;
        bool supported = true;
        while ((command = parser.lfm()) != 0 && supported)
        {
            switch (command)
            {
                case 'M':
                case 'm':
                    if (parser.lfl(out point))
                    {
                        path.StartFigure();
                        point = PixelsToPoints(point);
                        if (command == 'm')
                            point = new System.Drawing.PointF(current.X + point.X, current.Y + point.Y);
                        start = current = point;
                    }
                    break;
                case 'L':
                case 'l':
                    while (parser.lfl(out point))
                    {
                        point = PixelsToPoints(point);
                        if (command == 'l')
                            point = new System.Drawing.PointF(current.X + point.X, current.Y + point.Y);
                        path.AddLine(current, point);
                        current = point;
                    }
                    break;
                case 'Z':
                case 'z':
                    if (parser.lfi())
                    {
                        path.CloseAllFigures();
                    }
                    else
                    {
                        path.CloseFigure();
                        current = start;
                    }
                    break;
                case 'A':
                case 'a':
                case 'C':
                case 'c':
                case 'F':
                case 'H':
                case 'S':
                case 's':
                case 'V':
                    supported = false;
                    break;
            }
        }
        if (!supported)
        {
            path.Dispose();
            return false;
        }
        System.Drawing.PointF[] points = path.PathPoints;
        path.Dispose();
        bool vertical = true, horizontal = true;
        for (int index = 0; index < points.Length; index++)
        {
            if (points[0].X != points[index].X)
            {
                vertical = false;
                break;
            }
        }
        for (int index = 0; index < points.Length; index++)
        {
            if (points[0].Y != points[index].Y)
            {
                horizontal = false;
                break;
            }
        }
        return vertical || horizontal;
    }
#endif

    private static System.Drawing.PointF PixelsToPoints(System.Drawing.PointF point)
    {
        return new System.Drawing.PointF(PixelsToPoints(point.X), PixelsToPoints(point.Y));
    }

    private static float PixelsToPoints(double value)
    {
        return (float)value * 72f / 96f;
    }

    public static bool IsDelimiter(int value)
    {
        switch (value)
        {
            case '%':
            case '(':
            case ')':
            case '/':
            case '<':
            case '>':
            case '[':
            case ']':
            case '{':
            case '}':
                return true;
            default:
                return false;
        }
    }

    public static bool IsRegularChar(int value)
    {
        return !IsWhiteSpace(value) && !IsDelimiter(value);
    }

    public static bool IsWhiteSpace(int value)
    {
        switch (value)
        {
            case 0:
                return true;
            case 9:
            case 10:
            case 12:
            case 13:
            case 32:
                return true;
            case 11:
                return false;
            default:
                return false;
        }
    }

    internal static byte[] TrimBytes(byte[] data)
    {
        int length = data.Length;
        int count = 0, index = 0;
        for (; index < length; index++, count++)
        {
            byte value = data[index];
            if (IsWhiteSpace(value))
                count--;
            else if (index != count)
                data[count] = data[index];
        }
        if (count < length)
        {
            byte[] source = data;
            data = new byte[count];
            for (int position = 0; position < count; position++)
            {
                data[position] = source[position];
            }
        }
        return data;
    }

    public static void ResetIndex(ref int index)
    {
        index = 0;
    }

    public static byte ReadNextByte(byte[] data, ref int index)
    {
        if (data.Length == 0 || index == data.Length)
            return 255;
        else
            return data[index++];
    }

    public static bool HasMoreBytes(byte[] data, int index)
    {
        return !(data.Length == 0 || index == data.Length);
    }

    internal static void CmykToRgbLinear(double cyan, double magenta, double yellow, double black, out double red, out double green, out double blue)
    {
        if (cyan == 0 && magenta == 0 && yellow == 0 && black == 1)
        {
            blue = 0;
            green = 0;
            red = 0;
        }
        else
        {
            double c = 1 - cyan;
            double m = 1 - magenta;
            double y = 1 - yellow;
            double k = 1 - black;
            double weight = c * m * y * k;
            blue = weight;
            green = weight;
            red = weight;
            weight = c * m * y * black;
            red = red + 0.1373 * weight;
            green = green + 0.1216 * weight;
            blue = blue + 0.1255 * weight;
            weight = c * m * yellow * k;
            red = red + weight;
            green = green + 0.949 * weight;
            weight = c * m * yellow * black;
            red = red + 0.1098 * weight;
            green = green + 0.102 * weight;
            weight = c * magenta * y * k;
            red = red + 0.9255 * weight;
            blue = blue + 0.549 * weight;
            weight = c * magenta * y * black;
            red = red + 0.1412 * weight;
            weight = c * magenta * yellow * k;
            red = red + 0.9294 * weight;
            green = green + 0.1098 * weight;
            blue = blue + 0.1412 * weight;
            weight = c * magenta * yellow * black;
            red = red + 0.1333 * weight;
            weight = cyan * m * y * k;
            green = green + 0.6784 * weight;
            blue = blue + 0.9373 * weight;
            weight = cyan * m * y * black;
            green = green + 0.0588 * weight;
            blue = blue + 0.1412 * weight;
            weight = cyan * m * yellow * k;
            green = green + 0.651 * weight;
            blue = blue + 0.3137 * weight;
            weight = cyan * m * yellow * black;
            green = green + 0.0745 * weight;
            weight = cyan * magenta * y * k;
            red = red + 0.1804 * weight;
            green = green + 0.1922 * weight;
            blue = blue + 0.5725 * weight;
            weight = cyan * magenta * y * black;
            blue = blue + 0.0078 * weight;
            weight = cyan * magenta * yellow * k;
            red = red + 0.2118 * weight;
            green = green + 0.2119 * weight;
            blue = blue + 0.2235 * weight;
        }
    }

    internal static bool IsPdfaLevel(LanvoDex.PdfConformanceLevel level)
    {
        bool result = false;
        switch (level)
        {
            case LanvoDex.PdfConformanceLevel.Pdf_A1B:
            case LanvoDex.PdfConformanceLevel.Pdf_A1A:
                result = true;
                break;
        }
        return result;
    }

    internal static void CmykToRgbPolynomial(double cyan, double magenta, double yellow, double black, out double red, out double green, out double blue)
    {
        red = cyan * (-4.387332384609988 * cyan + 54.48615194189176 * magenta + 18.82290502165302 * yellow + 212.25662451639585 * black - 285.2331026137004)
            + magenta * (1.7149763477362134 * magenta - 5.6096736904047315 * yellow - 17.873870861415444 * black - 5.497006427196366)
            + yellow * (-2.5217340131683033 * yellow - 21.248923337353073 * black + 17.5119270841813)
            + black * (-21.86122147463605 * black - 189.48180835922747) + 255;
        green = cyan * (8.841041422036149 * cyan + 60.118027045597366 * magenta + 6.871425592049007 * yellow + 31.159100130055922 * black - 79.2970844816548)
            + magenta * (-15.310361306967817 * magenta + 17.575251261109482 * yellow + 131.35250912493976 * black - 190.9453302588951)
            + yellow * (4.444339102852739 * yellow + 9.8632861493405 * black - 24.86741582555878)
            + black * (-20.737325471181034 * black - 187.80453709719578) + 255;
        blue = cyan * (0.8842522430003296 * cyan + 8.078677503112928 * magenta + 30.89978309703729 * yellow - 0.23883238689178934 * black - 14.183576799673286)
            + magenta * (10.49593273432072 * magenta + 63.02378494754052 * yellow + 50.606957656360734 * black - 112.23884253719248)
            + yellow * (0.03296041114873217 * yellow + 115.60384449646641 * black - 193.58209356861505)
            + black * (-22.33816807309886 * black - 180.12613974708367) + 255;
        red = red > 255 ? 255 : red < 0 ? 0 : red;
        green = green > 255 ? 255 : green < 0 ? 0 : green;
        blue = blue > 255 ? 255 : blue < 0 ? 0 : blue;
    }
}
