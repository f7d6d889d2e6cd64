/*
 * Gathers shared helpers for PDF handling and WPF imaging in one static class: string constants
 * for PDF dictionary keys, names, keywords and messages; colour conversions between RGB, XYZ and
 * CMYK; bitmap helpers that copy or scale alpha, pack pixels into byte arrays with a trailing size
 * header and load images from streams; affine matrix arithmetic; deflate decompression; and
 * byte-level tests and cursor helpers for PDF tokens. Most methods stand alone and keep no state
 * between calls; the only shared static state is the public WhitespaceChars array.
 * EncodeBitmapBytes and DecodeBitmapSource form a pair that must be called with the same size
 * flag. NextByte, HasMoreBytes and ResetPosition share an index that the caller holds.
 * ResolveObject and ResolveStringValue look keys up through references, and ResolveObject also
 * looks through the first entry of an array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

internal class PdfHelper
{
    #region Constants

    /// <summary>
    /// These are plain integers; FourValue and FourSize hold the same number under two names, so
    /// either can be used where four is meant.
    /// </summary>
    public const int ZeroValue = 0;
    public const int TwelveValue = 12;
    public const int FourValue = 4;
    public const int FourSize = 4;
    public const int TwoValue = 2;
    public const string OnValue = "ON";
    public const string OffValue = "OFF";
    public const string BaseState = "BaseState";
    public const string OcProperties = "OCProperties";
    public const string Ocgs = "OCGs";
    public const string ActualText = "ActualText";
    public const string AnKey = "AN";
    public const string Type1 = "Type1";
    public const string Type3 = "Type3";
    public const string MmType1 = "MMType1";
    public const string Type1C = "Type1C";
    public const string AaKey = "AA";
    public const string AcKey = "AC";
    public const string Aesv2 = "AESV2";
    public const string Aesv3 = "AESV3";
    public const string AisKey = "AIS";
    public const string ApKey = "AP";
    public const string AsKey = "AS";
    public const string Alternate = "Alternate";
    public const string AltKey = "Alt";
    public const string Annex = "Annex";
    public const string Annots = "Annots";
    public const string Annotations = "Annotations";
    public const string AntiAlias = "AntiAlias";
    public const string ArtBox = "ArtBox";
    public const string Artifact = "Artifact";
    public const string Ascent = "Ascent";
    public const string Author = "Author";
    public const string AvgWidth = "AvgWidth";
    public const string AuthEvent = "AuthEvent";
    public const string BLetter = "B";
    public const string Background = "Background";
    public const string BaseFont = "BaseFont";
    public const string BBox = "BBox";
    public const string BcKey = "BC";
    public const string BeKey = "BE";
    public const string BgKey = "BG";
    public const string Bg2Key = "BG2";
    public const string BitsPerComponent = "BitsPerComponent";
    public const string BitsPerCoordinate = "BitsPerCoordinate";
    public const string BitsPerFlag = "BitsPerFlag";
    public const string BitsPerSample = "BitsPerSample";
    public const string BlackPoint = "BlackPoint";
    public const string BleedBox = "BleedBox";
    public const string Blinds = "Blinds";
    public const string BlKey = "Bl";
    public const string BmKey = "BM";
    public const string BsKey = "BS";
    public const string Border = "Border";
    public const string Bounds = "Bounds";
    public const string Box = "Box";
    public const string BoxColorInfo = "BoxColorInfo";
    public const string Btn = "Btn";
    public const string ByteRange = "ByteRange";
    public const string Bytes = "bytes";
    public const string C0 = "C0";
    public const string C1 = "C1";
    public const string CaLower = "ca";
    public const string CaUpper = "CA";
    public const string Caret = "Caret";
    public const string CapHeight = "CapHeight";
    public const string Caption = "Caption";
    public const char CarriageReturnChar = '\r';
    public const string Catalog = "Catalog";
    public const string Cert = "Cert";
    public const string CgatsTr001 = "CGATS TR001";
    public const string Clause = "Clause";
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
    public const string Clause6332 = "6.3.3.2";
    public const string Clause6333 = "6.3.3.3";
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
    public const string Clause6822 = "6.8.2.2";
    public const string Clause6833 = "6.8.3.3";
    public const string ClearValue = "clear";
    public const string CmOperator = "cm";
    public const string Circle = "Circle";
    public const string ColonSign = ":";
    public const string ColorOrgUrl = "http://www.color.org";
    public const string Conformance = "conformance";
    public const string Compliance = "Compliance";
    public const string CfKey = "CF";
    public const string CfmKey = "CFM";
    public const string CharSet = "CharSet";
    public const string CheckSum = "CheckSum";
    public const string CidFontType2 = "CIDFontType2";
    public const string CidFontType0 = "CIDFontType0";
    public const string CidFontType0C = "CIDFontType0C";
    public const string CidSet = "CIDSet";
    public const string CidSystemInfo = "CIDSystemInfo";
    public const string CidToGidMap = "CIDToGIDMap";
    public const string CoKey = "CO";
    public const string CpKey = "CP";
    public const string Cap = "Cap";
    public const string ChKey = "Ch";
    public const string Collection = "Collection";
    public const string Colorants = "Colorants";
    public const string ColorSpace = "ColorSpace";
    public const string Components = "Components";
    public const string Compatible = "Compatible";
    public const string ContactInfo = "ContactInfo";
    public const string Contents = "Contents";
    public const string Conversion = "Conversion";
    public const string Convertable = "Convertable";
    public const string Coords = "Coords";
    public const string Copyright = "copyright";
    public const string Count = "Count";
    public const string CreationDate = "CreationDate";
    /// <summary>
    /// CrLf joins the carriage return and line feed that CarriageReturnChar and LineFeedChar hold
    /// singly; CarriageReturnAltChar and LineFeedAltChar below repeat those same two characters
    /// under other names.
    /// </summary>
    public const string CrLf = "\r\n";
    public const char CarriageReturnAltChar = '\r';
    public const char LineFeedChar = '\n';
    public const string CropBox = "CropBox";
    public const string CtKey = "CT";
    /// <summary>
    /// A ready error text with no placeholders, unlike UnknownPdfFormatMessage further down.
    /// </summary>
    public const string XrefNotFoundMessage = "Cross reference table or cross reference stream not found";
    public const string DLetter = "D";
    public const string DaKey = "DA";
    public const string Date = "Date";
    public const string DctDecode = "DCTDecode";
    public const string DcCreator = "dc:creator";
    public const string DcSubject = "dc:subject";
    public const string DcTitle = "dc:title";
    public const string DestOutputProfile = "DestOutputProfile";
    public const string DotString = ".";
    public const string DsKey = "DS";
    public const string DrKey = "DR";
    public const string DpKey = "DP";
    public const string Decode = "Decode";
    public const string Default = "Default";
    public const string DescendantFonts = "DescendantFonts";
    public const string Desc = "Desc";
    public const string Descent = "Descent";
    public const string DeviceGray = "DeviceGray";
    public const string DeviceRgb = "DeviceRGB";
    public const string Direction = "Direction";
    public const string Dissolve = "Dissolve";
    public const string DocOpen = "DocOpen";
    public const string Domain = "Domain";
    public const string DotGain = "DotGain";
    public const string DictEndToken = ">>";
    public const string DictStartToken = "<<";
    public const string Dur = "Dur";
    public const string DwKey = "DW";
    public const string Dw2Key = "DW2";
    public const string ELetter = "E";
    public const string Ecc = "ECC";
    public const string EfKey = "EF";
    public const string EmptyString = "";
    public const string Encode = "Encode";
    public const string EncodingLower = "encoding";
    public const string Encoding = "Encoding";
    public const string Encrypt = "Encrypt";
    public const string EncryptMetadata = "EncryptMetadata";
    public const string EndObjKeyword = "endobj";
    public const string EndStreamKeyword = "endstream";
    public const string EofMarker = "%%EOF";
    public const string FdKey = "FD";
    public const string FDecodeParams = "FDecodeParams";
    public const string FileAttachment = "FileAttachment";
    public const string Filespec = "Filespec";
    public const string Filter = "Filter";
    public const string FFilter = "FFilter";
    public const string FirstChar = "FirstChar";
    public const string FirstPage = "FirstPage";
    public const string Fit = "Fit";
    public const string Xyz = "XYZ";
    public const string FlKey = "FL";
    public const string Flags = "Flags";
    public const string FlateDecode = "FlateDecode";
    public const string FoKey = "Fo";
    public const string Font = "Font";
    public const string Fonts = "Fonts";
    public const string FontBBox = "FontBBox";
    public const string FontDescriptor = "FontDescriptor";
    public const string FontFamily = "FontFamily";
    public const string FontFile = "FontFile";
    public const string FontFile2 = "FontFile2";
    public const string FontFile3 = "FontFile3";
    public const string FontName = "FontName";
    public const string FontStretch = "FontStretch";
    public const string FontWeight = "FontWeight";
    public const string FreeText = "FreeText";
    public const string FbKey = "FB";
    public const string FsKey = "FS";
    public const string FtKey = "FT";
    public const string FfKey = "Ff";
    public const string Field = "Field";
    public const string Figure = "Figure";
    public const string Fields = "Fields";
    public const string Form = "Form";
    public const string From = "From";
    public const string Function = "Function";
    public const string Functions = "Functions";
    public const string FunctionType = "FunctionType";
    public const string GLower = "g";
    public const string ScLower = "sc";
    public const string ScUpper = "SC";
    public const string Gamma = "Gamma";
    public const string GenericRgbProfile = "Generic RGB Profile";
    public const string Glitter = "Glitter";
    public const string GoTo = "GoTo";
    public const string GoToR = "GoToR";
    public const char CloseAngleChar = '>';
    public const string Group = "Group";
    public const string GtsPdfA1 = "GTS_PDFA1";
    public const string HLetter = "H";
    public const string Header = "Header";
    public const string Highlight = "Highlight";
    public const string HtKey = "HT";
    public const string HttpScheme = "http";
    public const string IsMap = "IsMap";
    public const string IcKey = "IC";
    public const string IdKey = "ID";
    public const string IfKey = "IF";
    public const string Irt = "IRT";
    public const string ItKey = "IT";
    public const string IxKey = "IX";
    public const string InchUnit = "inch";
    public const string Ink = "Ink";
    public const string InkList = "InkList";
    public const string Info = "Info";
    public const string Issues = "Issues";
    public const string ItalicAngle = "ItalicAngle";
    public const string Jbig2Decode = "JBIG2Decode";
    public const string JpxDecode = "JPXDecode";
    public const string Keywords = "Keywords";
    public const string Kids = "Kids";
    public const string LLetter = "L";
    public const string Lang = "Lang";
    public const string LastChar = "LastChar";
    public const string ModDate = "ModDate";
    public const string Mcid = "MCID";
    public const string LastPage = "LastPage";
    public const string Launch = "Launch";
    public const string LcKey = "LC";
    public const string LeKey = "LE";
    public const string LlKey = "LL";
    public const string LleKey = "LLE";
    public const string LloKey = "LLO";
    public const string Leading = "Leading";
    public const char OpenParenChar = '(';
    public const char OpenBracketChar = '[';
    public const string Length = "Length";
    public const string Length1 = "Length1";
    public const char OpenAngleChar = '<';
    public const string Limits = "Limits";
    public const string Linearized = "Linearized";
    public const char LineFeedAltChar = '\n';
    public const string Line = "Line";
    public const string Link = "Link";
    public const string LjKey = "LJ";
    public const string FirstSharedObjectLocation = "FirstSharedObjectLocation";
    public const string Log = "Log";
    public const string LwKey = "LW";
    public const string LzwDecode = "LZWDecode";
    public const string MLetter = "M";
    public const string Marked = "Marked";
    public const string MarkInfo = "MarkInfo";
    public const string Matrix = "Matrix";
    public const string MaxLen = "MaxLen";
    public const string MaxWidth = "MaxWidth";
    public const string McdKey = "MCD";
    public const string MediaBox = "MediaBox";
    public const string Metadata = "Metadata";
    public const string MissingWidth = "MissingWidth";
    public const string MixingHints = "MixingHints";
    public const string MkKey = "MK";
    public const string MlKey = "ML";
    public const string MrKey = "MR";
    /// <summary>
    /// ModDateAlt carries exactly the same text as ModDate, so both compare equal to the same key.
    /// </summary>
    public const string ModDateAlt = "ModDate";
    public const string Movie = "Movie";
    public const string NLetter = "N";
    public const string Name = "Name";
    public const string Named = "Named";
    public const string Names = "Names";
    public const string NativeFunctions = "nativeFunctions";
    public const string NextPage = "NextPage";
    public const string NmKey = "NM";
    public const string NewWindow = "NewWindow";
    public const string NonFullScreenPageMode = "NonFullScreenPageMode";
    public const string Normal = "Normal";
    public const string NullToken = "null";
    public const char DotChar = '.';
    public const char HashChar = '#';
    public const string Nums = "Nums";
    public const string OLetter = "O";
    public const string OeKey = "OE";
    public const string ObjKeyword = "obj";
    public const string ObjectId = "ObjectID";
    public const string Objects = "objects";
    public const string Off = "Off";
    public const string OpenType = "OpenType";
    public const string OpKey = "OP";
    public const string OpmKey = "OPM";
    public const string Open = "Open";
    public const string Operation = "Operation";
    public const string Opt = "Opt";
    public const string Order = "Order";
    public const string Ordering = "Ordering";
    public const string Outlines = "Outlines";
    public const string OutputConditionIdentifier = "OutputConditionIdentifier";
    public const string OutputIntent = "OutputIntent";
    public const string OutputIntents = "OutputIntents";
    public const string PLetter = "P";
    public const string Page = "Page";
    public const string PageLayout = "PageLayout";
    public const string Pages = "Pages";
    public const string Pagination = "Pagination";
    public const string PaintType = "PaintType";
    public const string Params = "Params";
    public const string Parent = "Parent";
    public const string ParentTree = "ParentTree";
    public const string Part = "part";
    public const string Pattern = "Pattern";
    public const string PatternType = "PatternType";
    public const string Pdf = "PDF";
    public const string PdfA1 = "PDF/A-1";
    public const string PmdKey = "PMD";
    public const string PdfaId = "pdfaid";
    public const string PdfKeywords = "pdf:Keywords";
    public const string PdfProducer = "pdf:Producer";
    public const string PieceInfo = "PieceInfo";
    public const char PercentChar = '%';
    public const string Perms = "Perms";
    public const string PcKey = "PC";
    public const string AiimPdfaIdNamespace = "http://www.aiim.org/pdfa/ns/id/";
    public const string PiKey = "PI";
    public const string PlusSign = "+";
    public const string PoKey = "PO";
    public const string PrevPage = "PrevPage";
    public const string PsKey = "PS";
    public const string PvKey = "PV";
    public const string Polygon = "Polygon";
    public const string PolyLine = "PolyLine";
    public const string Popup = "Popup";
    public const string PresSteps = "PresSteps";
    public const string Prev = "Prev";
    public const string PrintingOrder = "PrintingOrder";
    public const string Problem = "Problem";
    public const string Process = "Process";
    public const string ProcSet = "ProcSet";
    public const string Producer = "Producer";
    public const string Properties = "Properties";
    public const string AdobePubSec = "Adobe.PubSec";
    public const string QLetter = "Q";
    public const string PzKey = "PZ";
    public const string RLetter = "R";
    public const string RcKey = "RC";
    public const string RdKey = "RD";
    public const string Range = "Range";
    public const string Reason = "Reason";
    public const string Rect = "Rect";
    public const string Ref = "Ref";
    public const char RChar = 'R';
    public const string Registry = "Registry";
    public const string RegistryName = "RegistryName";
    public const string ResetForm = "ResetForm";
    public const string Resources = "Resources";
    public const string Resolution = "Resolution";
    public const char BackslashChar = '\\';
    public const string RgOperator = "rg";
    public const string RgUpper = "RG";
    public const string RiKey = "RI";
    public const string RtKey = "RT";
    public const string RvKey = "RV";
    public const char CloseParenChar = ')';
    public const char CloseBracketChar = ']';
    public const string Root = "Root";
    public const string Rotate = "Rotate";
    public const string SaKey = "SA";
    public const string SwKey = "SW";
    public const string Screen = "Screen";
    public const string TwoString = "2";
    public const string SeparationInfo = "SeparationInfo";
    public const string SetOperator = "set";
    public const string SetState = "SetState";
    public const string Severity = "Severity";
    public const string Shading = "Shading";
    public const string ShadingType = "ShadingType";
    public const string Sig = "Sig";
    public const string SigFlags = "SigFlags";
    public const string Size = "Size";
    public const string SmKey = "SM";
    public const string SMask = "SMask";
    public const string Matte = "Matte";
    public const string Solidities = "Solidities";
    public const char SlashChar = '/';
    public const char SpaceChar = ' ';
    public const string Sound = "Sound";
    public const string Split = "Split";
    public const string Stamp = "Stamp";
    public const string Standard = "Standard";
    public const string StartRef = "startref";
    public const string StartXref = "startxref";
    public const string State = "State";
    public const string StateModel = "StateModel";
    public const string StdCF = "StdCF";
    public const string StmF = "StmF";
    public const string StrF = "StrF";
    public const string StemH = "StemH";
    public const string StemV = "StemV";
    public const string StreamKeyword = "stream";
    public const string StrikeOut = "StrikeOut";
    public const string StructParents = "StructParents";
    public const string Style = "Style";
    public const string Square = "Square";
    public const string Squiggly = "Squiggly";
    public const string SubmitForm = "SubmitForm";
    public const string SubFilter = "SubFilter";
    public const string Subj = "Subj";
    public const string Subject = "Subject";
    public const string Subtype = "Subtype";
    public const string Subtype2 = "Subtype2";
    public const string Supplement = "Supplement";
    public const string SyKey = "Sy";
    public const string Symbology = "Symbology";
    public const string TLetter = "T";
    public const string TmKey = "TM";
    public const string TpKey = "TP";
    public const string TuKey = "TU";
    public const string Tabs = "Tabs";
    public const string Target = "Target";
    public const string TemplateInstantiated = "TemplateInstantiated";
    public const string Thumb = "Thumb";
    public const string TilingType = "TilingType";
    public const string Title = "Title";
    public const string TfKey = "TF";
    public const string TkKey = "TK";
    public const string TiKey = "TI";
    public const string To = "To";
    public const string ToUnicode = "ToUnicode";
    public const string TrKey = "TR";
    public const string Tr2Key = "TR2";
    public const string Trailer = "trailer";
    public const string Trans = "Trans";
    public const string Transparency = "Transparency";
    public const string TrimBox = "TrimBox";
    public const string TrueToken = "true";
    public const string TrueType = "TrueType";
    public const string Type = "Type";
    public const string Type0 = "Type0";
    public const string TxKey = "Tx";
    public const string QuadPoints = "QuadPoints";
    public const string ULetter = "U";
    public const string UeKey = "UE";
    public const string UfKey = "UF";
    public const string UcrKey = "UCR";
    public const string Ucr2Key = "UCR2";
    public const string Underline = "Underline";
    public const string Uri = "URI";
    public const string Url = "URL";
    public const string UserUnit = "UserUnit";
    public const string VLetter = "V";
    public const string V2Key = "V2";
    public const string Version = "Version";
    public const string Vertices = "Vertices";
    public const string VerticesPerRow = "VerticesPerRow";
    public const string Win = "Win";
    public const string Yes = "Yes";
    public const string Validation = "Validation";
    public const string VpKey = "VP";
    public const string WLetter = "W";
    public const string W2Key = "W2";
    public const string Warning = "Warning";
    public const string Watermark = "Watermark";
    public const string WcKey = "WC";
    public const string WpKey = "WP";
    public const string WsKey = "WS";
    public const string WhitePoint = "WhitePoint";
    /// <summary>
    /// Holds line feed, carriage return, backspace, space, tab and form feed in that order, the
    /// same six characters in the same order as WhitespaceChars; IsPdfWhiteSpace tests a different
    /// set that includes NUL and leaves out backspace.
    /// </summary>
    public const string WhitespaceString = "\n\r\u0008 \t\u000C";
    public const string Widths = "Widths";
    public const string Widget = "Widget";
    public const string WrongObjectFormatMessage = "Wrong object format.";
    public const string XLetter = "X";
    public const string Xfa = "XFA";
    public const string XSymHeight = "XSymHeight";
    public const string XSymWidth = "XSymWidth";
    public const string XapKey = "xap";
    public const string XHeight = "XHeight";
    public const string XmpKey = "xmp";
    public const string XmpCreateDate = "xmp:CreateDate";
    public const string XmpCreatorTool = "xmp:CreatorTool";
    public const string XmpModifyDate = "xmp:ModifyDate";
    public const string XapNamespace = "http://ns.adobe.com/xap/1.0/";
    public const string XmpMmInstanceId = "xmpMM:InstanceID";
    public const string XObject = "XObject";
    public const string XObjects = "xObjects";
    public const string XrefKeyword = "xref";
    public const string XRef = "XRef";
    public const string XRefStm = "XRefStm";
    public const string XStep = "XStep";
    public const string YStep = "YStep";
    /// <summary>
    /// The {0} slot must be filled through string.Format before the text is shown.
    /// </summary>
    public const string UnknownPdfFormatMessage = "Unknown pdf format {0}";
    public const string Level1 = "Level1";
    public const string Height = "Height";
    public const string Intent = "Intent";
    public const string ImageMask = "ImageMask";
    public const string Mask = "Mask";
    public const string Interpolate = "Interpolate";
    public const string Alternates = "Alternates";
    public const string SMaskInData = "SMaskInData";
    public const string StructParent = "StructParent";
    public const string OpiKey = "OPI";
    public const string OcKey = "OC";
    public const string Image = "Image";
    public const string ImageI = "ImageI";
    public const string ImageB = "ImageB";
    public const string ImageC = "ImageC";
    public const string ImportData = "ImportData";
    public const string Text = "Text";
    public const string Width = "Width";
    public const string Wipe = "Wipe";
    public const string CsKey = "CS";
    public const string BpcKey = "BPC";
    public const string GLetter = "G";
    public const string RgbKey = "RGB";
    public const string CmykKey = "CMYK";
    public const string FLetter = "F";
    public const string FlKey2 = "Fl";
    public const string CMap = "CMap";
    public const string CMapName = "CMapName";
    public const string WMode = "WMode";
    public const string PageMode = "PageMode";
    public const string ViewerPreferences = "ViewerPreferences";
    public const string Threads = "Threads";
    public const string OpenAction = "OpenAction";
    public const string AcroForm = "AcroForm";
    public const string Creator = "Creator";
    public const string SLetter = "S";
    public const string DmKey = "Dm";
    public const string DiKey = "Di";
    public const string SsKey = "SS";
    public const string Action = "Action";
    public const string Actions = "actions";
    public const string Next = "Next";
    public const string JsKey = "JS";
    public const string JavaScript = "JavaScript";
    public const string First = "First";
    public const string OneString = "1";
    public const string Last = "Last";
    public const string Dest = "Dest";
    public const string ALetter = "A";
    public const string SeKey = "SE";
    public const string CLetter = "C";
    public const string Dests = "Dests";
    public const string ILetter = "I";
    public const string StructTreeRoot = "StructTreeRoot";
    public const string Rendition = "Rendition";
    public const string Renditions = "Renditions";
    public const string EmbeddedFiles = "EmbeddedFiles";
    public const string Thread = "Thread";
    public const string Bead = "Bead";
    public const string Annot = "Annot";
    public const string PageLabels = "PageLabels";
    public const string EmbeddedFile = "EmbeddedFile";
    public const string Differences = "Differences";
    public const string BaseEncoding = "BaseEncoding";
    public const string KLetter = "K";
    public const string ReversedChars = "ReversedChars";
    public const string Pg = "Pg";
    public const string Stm = "Stm";
    public const string Span = "Span";
    public const string Quote = "Quote";
    public const string Note = "Note";
    public const string Reference = "Reference";
    public const string BibEntry = "BibEntry";
    public const string Code = "Code";
    public const string Ruby = "Ruby";
    public const string Warichu = "Warichu";
    public const string RoleMap = "RoleMap";

    public const int MaxBufferSize = 52428800;

    #endregion

    #region Static Methods

    /// <summary>
    /// Public, static and not readonly, so any caller can replace the array or change its elements
    /// and every other user sees the change; the set suits string.Trim and string.Split.
    /// </summary>
    public static char[] WhitespaceChars = new char[] { LineFeedAltChar, CarriageReturnAltChar, '\b', SpaceChar, '\t', '\f' };

    /// <summary>
    /// Takes channels on a 0 to 255 scale, divides each by 255, linearizes it with a two-part curve
    /// and applies a 3 by 3 matrix to give X, Y and Z. The array must hold at least three values,
    /// and any extra ones are ignored. White (255, 255, 255) linearizes to 1 in every channel and
    /// yields the row sums X 0.9505, Y 1.0, Z 1.089.
    /// </summary>
    public static float[] RgbToXyz(float[] color)
    {
        // g, h and i hold the linearized red, green and blue in turn.
        double g, h;
        double i;
        float r = color[0];
        float g2 = color[1];
        float b = color[2];
        // r is a float, so this is a floating-point division; 128 gives about 0.502.
        double R = r / 255;
        double G = g2 / 255;
        double B = b / 255;
        // At or below 0.04045 the value is only divided by 12.92. Above it, ((v + 0.055) / 1.055)
        // is raised to the power 2.2, so 0.5 becomes about 0.243.
        if (R > 0.04045)
            g = Math.Pow(((R + 0.055) / 1.055), 2.2);
        else
            g = R / 12.92;
        if (G > 0.04045)
            h = Math.Pow(((G + 0.055) / 1.055), 2.2);
        else
            h = G / 12.92;
        if (B > 0.04045)
            i = Math.Pow(((B + 0.055) / 1.055), 2.2);
        else
            i = B / 12.92;
        // The three rows give X, Y and Z; Y weights green highest at 0.7152.
        return new float[] {(float)(g * 0.4124 + h * 0.3576 + i * 0.1805),
            (float)(g * 0.2126 + h * 0.7152 + i * 0.0722),
            (float)(g * 0.0193 + h * 0.1192 + i * 0.9505)};
    }
    /// <summary>
    /// Reverses the RgbToXyz matrix and gamma-encodes each channel through TransformColour, which
    /// also clips to 0..1. The output is therefore on a 0 to 1 scale, not the 0 to 255 scale that
    /// RgbToXyz takes. Feeding the white point (0.9505, 1.0, 1.089) gives a red sum of about 1.0,
    /// which encodes back to 1.0.
    /// </summary>
    internal static float[] XyzToRgb(float[] color)
    {
        float r = color[0];
        float g = color[1];
        float b = color[2];
        // Colours outside the RGB gamut can make these sums negative or greater than 1;
        // TransformColour clips them into range.
        double _r = 3.240479 * r - 1.53715 * g - 0.498535 * b;
        double _g = -0.969256 * r + 1.875991 * g + 0.041556 * b;
        double _b = 0.055648 * r - 0.204043 * g + 1.057311 * b;
        return new float[] { TransformColour(_r), TransformColour(_g), TransformColour(_b) };
    }

    /// <summary>
    /// colorCMYK holds inclusive minimum and maximum pairs for cyan, magenta and yellow at indices
    /// 0-1, 2-3 and 4-5, and only those six entries are read. The result is 0 when all three bytes
    /// fall inside their ranges and 255 when any falls outside or the array is null. With each
    /// range set to 0..50, (10, 20, 30) gives 0 and (60, 20, 30) gives 255.
    /// </summary>
    internal static byte ClampToRangeMask(byte c, byte m, byte y, byte[] colorCMYK)
    {
        if (colorCMYK != null &&
            c >= colorCMYK[0] && c <= colorCMYK[1] &&
            m >= colorCMYK[2] && m <= colorCMYK[3] &&
            y >= colorCMYK[4] && y <= colorCMYK[5])
            return 0;
        return 255;
    }

    /// <summary>
    /// Encodes a linear value. Up to 0.0031308 it is multiplied by 12.92; above that it becomes
    /// 1.055 times its 2.4th root minus 0.055, and Clip bounds either result. A negative input
    /// takes the linear branch and clips to 0, while 1.0 gives exactly 1.0.
    /// </summary>
    private  static float TransformColour(double value)
    {
        if (value <= 0.0031308)
        {
            return (float) Clip(value*12.92);
        }
        else
        {
            return (float)Clip(1.055 * Math.Pow(value, 1.0 / 2.4) - 0.055);
        }
    }

    /// <summary>
    /// Bounds a value to 0..1; NaN fails both comparisons and is returned unchanged.
    /// </summary>
    private static double Clip(double value)
    {
        if (value < 0.0)
            return (0.0);

        if (value > 1.0)
            return (1.0);

        return value;
    }

    /// <summary>
    /// 180 degrees gives π; the angle is not wrapped into any range.
    /// </summary>
    public static double DegreesToRadians(double degree)
    { 
        double ret = degree * (Math.PI / 180); 
        return ret; 

    }

    /// <summary>
    /// π / 2 gives 90; the result is not normalised.
    /// </summary>
    public static double RadiansToDegrees(double radian)
    {
        double ret = radian * (180 / Math.PI);
        return ret;

    }

    /// <summary>
    /// Array.CreateInstance(oType, 1).GetType() yields the one-dimensional array type of oType,
    /// which becomes the element type of the outer array. The result is a jagged oType[length1][]
    /// whose rows are separate arrays of length2. For (typeof(int), 2, 3) that is an int[2][]
    /// holding two int[3]; a length1 of zero gives an empty outer array.
    /// </summary>
    internal static Array CreateJaggedArray(Type oType, int length1, int length2)
    {
        Array instance = Array.CreateInstance(Array.CreateInstance(oType, 1).GetType(), length1);
        for (int i = 0; i < length1; ++i)
            instance.SetValue(Array.CreateInstance(oType, length2), i);
        return instance;
    }

    /// <summary>
    /// Each char is narrowed to its low byte, so text outside 0x00-0xFF loses its high byte; U+0141
    /// becomes 0x41. A null input returns null.
    /// </summary>
    public static byte[] StringToBytes(string str)
    {
        if (str != null)
        {
            int length = str.Length;
            byte[] strBytes = new byte[length];
            for (int i = 0; i < length; i++)
            {
                strBytes[i] = (byte)str[i];
            }
            return strBytes;
        }
        return null;
    }

    /// <summary>
    /// BitConverter.GetBytes follows the machine's byte order, and on little-endian hardware index
    /// 3 is the top byte. So 0x80FF0000 becomes alpha 0x80, red 0xFF, green 0 and blue 0.
    /// </summary>
    public static System.Windows.Media.Color ColorFromArgb(int colorInt)
    {
        byte[] bytes = BitConverter.GetBytes(colorInt);
        return System.Windows.Media.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
    }

    /// <summary>
    /// Packs alpha, red, green and blue into the top, second, third and low byte. The parts never
    /// overlap, so += acts like a bitwise or. An alpha of 128 or more sets the sign bit, so
    /// 0xFF123456 reads as a negative Int32.
    /// </summary>
    public static Int32 ColorToArgb(System.Windows.Media.Color color)
    {
        Int32 result = color.A << 24;
        result += color.R << 16;
        result += color.G << 8;
        result += color.B;
        return result;
    }

    /// <summary>
    /// Reads the fourth byte of every 4-byte source pixel, which is alpha in Bgra32, and writes it
    /// as one byte per pixel into a new Indexed8 bitmap of the same size at 96 DPI. The source must
    /// use 32 bits per pixel for these offsets to line up. Both bitmaps are locked for direct
    /// buffer access and unlocked before the method returns.
    /// </summary>
    internal static System.Windows.Media.Imaging.BitmapSource CopyAlphaChannel(System.Windows.Media.Imaging.BitmapSource source)
    {
        int width = source.PixelWidth;
        int height = source.PixelHeight;
        
        // Wrapping source in a WriteableBitmap gives a back buffer whose address Marshal can read
        // from.
        System.Windows.Media.Imaging.WriteableBitmap b = new System.Windows.Media.Imaging.WriteableBitmap(source);
        System.Windows.Media.Imaging.WriteableBitmap bitmap = new System.Windows.Media.Imaging.WriteableBitmap(width, height, 96, 96,
                System.Windows.Media.PixelFormats.Indexed8, null);

        b.Lock();
        bitmap.Lock();

        // pBackBuffer1 is the Indexed8 target and pBackBuffer2 the 32-bit source.
        IntPtr pBackBuffer1 = bitmap.BackBuffer;
        IntPtr pBackBuffer2 = b.BackBuffer;
        // k walks the target one byte at a time and q marks the start of the current source row; c
        // and d are the target and source strides.
        int k = 0;
        int c = bitmap.BackBufferStride;
        int d = b.BackBufferStride;

        // These are the bytes left over at the end of each target row. With width 3 and stride 4
        // this is 1, so after row 0 fills bytes 0-2, k jumps to 4.
        int padding1 =  c - bitmap.PixelWidth;
        int q = 0;

        for (int row = 0; row < height; row++)
        {
            for (int j = 0; j < width * 4; j += 4)
            {
                byte alpha = System.Runtime.InteropServices.Marshal.ReadByte(pBackBuffer2, q + j + 3);

                // Pixels with zero alpha are skipped, so their target bytes keep whatever the new
                // buffer already held.
                if (alpha != 0)
                    System.Runtime.InteropServices.Marshal.WriteByte(pBackBuffer1, k, alpha);

                k++;
            }
            if (c != width)
                k += padding1;
            // Advancing by the source stride rather than width * 4 steps over any padding at the
            // end of source rows.
            q += d;
        }

        bitmap.Unlock();
        b.Unlock();

        return bitmap;
    }

    /// <summary>
    /// Copies source into a WriteableBitmap and multiplies the fourth byte of every 4-byte pixel by
    /// factor, truncating toward zero; alpha 255 with factor 0.5 becomes 127. factor must stay
    /// between 0 and 1 so the product fits in a byte, and the source must use 32 bits per pixel.
    /// The other three bytes of each pixel are left as they are.
    /// </summary>
    public static BitmapSource ScaleAlpha(BitmapSource source, float factor)
    {
        int width = source.PixelWidth;
        int height = source.PixelHeight;

        WriteableBitmap bitmap = new WriteableBitmap(source);
        bitmap.Lock();

        IntPtr buffer = bitmap.BackBuffer;
        int stride = bitmap.BackBufferStride;
        int offset = 0;

        for (int row = 0; row < height; row++)
        {
            for (int j = 0; j < width * 4; j += 4)
            {
                byte alpha = Marshal.ReadByte(buffer, offset + j + 3);
                alpha = (byte)(alpha * factor);
                Marshal.WriteByte(buffer, offset + j + 3, alpha);
            }
            // Moving by stride keeps every row aligned even when the buffer pads rows.
            offset += stride;
        }

        bitmap.Unlock();
        return bitmap;
    }

    /// <summary>
    /// Copies the raw pixels with a tightly packed stride and appends a trailer describing the
    /// layout, which DecodeBitmapSource reads back. With storeFullSize the trailer is 12 bytes:
    /// width, height and stride, each as four big-endian bytes. Otherwise it is three bytes holding
    /// only the low byte of each value, so anything over 255 wraps; a width of 300 stores 44.
    /// </summary>
    public static byte[] EncodeBitmapBytes(BitmapSource source, bool storeFullSize)
    {
        if (storeFullSize)
        {
            int height = source.PixelHeight;
            int width = source.PixelWidth;
            // Bytes per pixel are rounded up from bits, so 32 bpp gives 4 and 1 bpp gives 1; width
            // 640 at 32 bpp gives a stride of 2560.
            int stride = width * ((source.Format.BitsPerPixel + 7) / 8);
            byte[] data = new byte[height * stride + 12];
            source.CopyPixels(data, stride, 0);
            // A width of 640 (0x280) is written as 0, 0, 2, 0x80.
            data[data.Length - 12] = (byte)(width >> 24);
            data[data.Length - 11] = (byte)(width >> 16);
            data[data.Length - 10] = (byte)(width >> 8);
            data[data.Length - 9] = (byte)(width & 255);
            data[data.Length - 8] = (byte)(height >> 24);
            data[data.Length - 7] = (byte)(height >> 16);
            data[data.Length - 6] = (byte)(height >> 8);
            data[data.Length - 5] = (byte)(height & 255);
            data[data.Length - 4] = (byte)(stride >> 24);
            data[data.Length - 3] = (byte)(stride >> 16);
            data[data.Length - 2] = (byte)(stride >> 8);
            data[data.Length - 1] = (byte)(stride & 255);
            return data;
        }

        int pixelHeight = source.PixelHeight;
        int pixelWidth = source.PixelWidth;
        int pixelStride = pixelWidth * ((source.Format.BitsPerPixel + 7) / 8);
        // The short form needs three trailing bytes instead of twelve.
        byte[] bytes = new byte[pixelHeight * pixelStride + 3];
        source.CopyPixels(bytes, pixelStride, 0);
        bytes[bytes.Length - 3] = (byte)pixelWidth;
        bytes[bytes.Length - 2] = (byte)pixelHeight;
        bytes[bytes.Length - 1] = (byte)pixelStride;
        return bytes;
    }

    /// <summary>
    /// Reverses EncodeBitmapBytes. hasFullSize must match the storeFullSize used when encoding, or
    /// the trailer is read from the wrong offset. The pixels are always treated as Bgra32 at 96
    /// DPI, whatever format was encoded, so the stored stride must equal width times four for the
    /// data to fill the image.
    /// </summary>
    public static BitmapSource DecodeBitmapSource(byte[] data, bool hasFullSize)
    {
        System.Windows.Media.PixelFormat format = System.Windows.Media.PixelFormats.Bgra32;
        if (hasFullSize)
        {
            // Rebuilds each big-endian value; the bytes 0, 0, 2, 0x80 give 640.
            int width = (data[data.Length - 12] << 24) + (data[data.Length - 11] << 16) + (data[data.Length - 10] << 8) + data[data.Length - 9];
            int height = (data[data.Length - 8] << 24) + (data[data.Length - 7] << 16) + (data[data.Length - 6] << 8) + data[data.Length - 5];
            int stride = (data[data.Length - 4] << 24) + (data[data.Length - 3] << 16) + (data[data.Length - 2] << 8) + data[data.Length - 1];
            // Copying through a list and removing the trailer leaves exactly the pixel bytes, and
            // data itself is not changed.
            List<byte> pixels = new List<byte>();
            pixels.AddRange(data);
            pixels.RemoveRange(data.Length - 12, 12);
            return BitmapSource.Create(width, height, 96, 96, format, null, pixels.ToArray(), stride);
        }

        int pixelWidth = data[data.Length - 3];
        int pixelHeight = data[data.Length - 2];
        int pixelStride = data[data.Length - 1];
        List<byte> bytes = new List<byte>();
        bytes.AddRange(data);
        bytes.RemoveRange(data.Length - 3, 3);
        return BitmapSource.Create(pixelWidth, pixelHeight, 96, 96, format, null, bytes.ToArray(), pixelStride);
    }

    /// <summary>
    /// stride is counted in bytes, so a tightly packed row of Bgra32 ints needs 4 * width. Each int
    /// holds one pixel, with blue in its lowest byte on little-endian hardware.
    /// </summary>
    public static BitmapSource CreateBitmapFromPixels(int[] pixels, int width, int height, int stride)
    {
        System.Windows.Media.PixelFormat format = System.Windows.Media.PixelFormats.Bgra32;
        return BitmapSource.Create(width, height, 96, 96, format, null, pixels, stride);
    }

    internal static BitmapSource ToIndexed1Bitmap(BitmapSource source)
    {
        // Width and Height are device-independent units, which equal pixel counts only at 96 DPI;
        // the new Indexed1 bitmap takes these sizes.
        int width = (int)source.Width;
        int height = (int)source.Height;
        WriteableBitmap bitmap = new WriteableBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Indexed1, null);
        // The full trailer makes data 12 bytes longer than the pixel bytes alone.
        byte[] data = EncodeBitmapBytes(source, true);
        bitmap.Lock();
        bitmap.CopyPixels(new System.Windows.Int32Rect(0, 0, width, height), data, data.Length, bitmap.BackBufferStride);
        bitmap.Unlock();
        return bitmap;
    }

    /// <summary>
    /// Rewinds to position 0 and reads until Read returns 0, so the stream must be seekable and
    /// report its Length. A zero-length stream yields an empty array. The buffer is sized to the
    /// whole stream, so most streams finish in a single pass.
    /// </summary>
    public static byte[] ReadStreamToBytes(Stream stream)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            byte[] buffer = new byte[stream.Length];
            int read = 0;
            stream.Position = 0;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                memoryStream.Write(buffer, 0, read);
            }
            return memoryStream.ToArray();
        }
    }

    public static BitmapSource LoadBitmapSource(Stream stream)
    {
        // Loads without the monochrome palette change.
        return LoadBitmapSourceFromStream(stream, false);
    }

    /// <summary>
    /// Decodes the stream with System.Drawing first. A Bitmap is converted to a WPF BitmapSource
    /// through a GDI handle, while any other image type, such as a metafile, is loaded again by a
    /// BitmapImage from the same stream. Any exception during loading gives null, so callers must
    /// test the result.
    /// </summary>
    public static BitmapSource LoadBitmapSourceFromStream(Stream stream, bool monochrome)
    {
        BitmapSource result;
        try
        {
            BitmapImage bitmapImage = new BitmapImage();
            System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
            if (monochrome)
            {
                // Overwrites the first two palette entries with white and then black and assigns
                // the palette back, because Image.Palette hands out a copy. An image with fewer
                // than two palette entries throws here, and the method returns null.
                System.Drawing.Imaging.ColorPalette palette = image.Palette;
                palette.Entries[0] = System.Drawing.Color.White;
                palette.Entries[1] = System.Drawing.Color.Black;
                image.Palette = palette;
            }
            if (image is System.Drawing.Bitmap)
            {
                // GetHbitmap creates a GDI bitmap object from the image; Int32Rect.Empty takes the
                // whole of it.
                result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(((System.Drawing.Bitmap)image).GetHbitmap(),
                    IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            else
            {
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
                // Freezing makes the image read-only and usable from other threads.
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

    /// <summary>
    /// Writes the stream's bytes to a file inside a dated folder next to the running executable,
    /// creating the folder when it is missing; a null stream does nothing. Any exception inside is
    /// caught and discarded, so logging does not disturb the caller.
    /// </summary>
    public static void SaveStreamToLogFile(Stream stream)
    {
        try
        {
            if (stream == null)
                return;

            // Reads from the current position into a buffer sized to the whole Length, so the
            // caller must rewind the stream first to log all of it.
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);
            string date = DateTime.Now.ToShortDateString().Replace("", "").Replace("", "").Replace("", "");
            string folder = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            string directory = folder + "" + date + "";
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            string time = DateTime.Now.ToLongTimeString().Replace("", "");
            FileStream fileStream = new FileStream(directory + "" + time + "", FileMode.Create);
            fileStream.Write(data, 0, data.Length);
            fileStream.Close();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Encodes the bitmap as a single-frame PNG into the same dated folder that SaveStreamToLogFile
    /// uses, with the date and time in the file name. A null source does nothing, and any exception
    /// is swallowed.
    /// </summary>
    public static void SaveBitmapToLogFile(BitmapSource source)
    {
        try
        {
            if (source == null)
                return;

            string date = DateTime.Now.ToShortDateString().Replace("", "").Replace("", "").Replace("", "");
            string folder = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            string directory = folder + "" + date + "";
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            string time = DateTime.Now.ToLongTimeString().Replace("", "");
            FileStream fileStream = new FileStream(directory + "" + date + time + "", FileMode.Create);
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            encoder.Save(fileStream);
            fileStream.Close();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Computes matrix0 × matrix1 in WPF's row-vector form, so a point is transformed by matrix0
    /// first and then by matrix1. A translation by 10 on X followed by a scale of 2 gives M11 = M22
    /// = 2 and OffsetX = 10 · 2 = 20.
    /// </summary>
    public static System.Windows.Media.Matrix MultiplyMatrices(System.Windows.Media.Matrix matrix0, System.Windows.Media.Matrix matrix1)
    {
        System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();

        matrix.M11 = matrix0.M11 * matrix1.M11 + matrix0.M12 * matrix1.M21;
        matrix.M12 = matrix0.M11 * matrix1.M12 + matrix0.M12 * matrix1.M22;
        matrix.M21 = matrix0.M21 * matrix1.M11 + matrix0.M22 * matrix1.M21;
        matrix.M22 = matrix0.M21 * matrix1.M12 + matrix0.M22 * matrix1.M22;
        matrix.OffsetX = matrix0.OffsetX * matrix1.M11 + matrix0.OffsetY * matrix1.M21 + matrix1.OffsetX;
        matrix.OffsetY = matrix0.OffsetX * matrix1.M12 + matrix0.OffsetY * matrix1.M22 + matrix1.OffsetY;

        return matrix;
    }

    /// <summary>
    /// The 2 by 2 part matches MultiplyMatrices. OffsetX maps matrix1's offset through matrix0's
    /// linear part and adds matrix0's OffsetX, while OffsetY is copied from matrix0 unchanged. With
    /// matrix0 a scale of 2 at offset (5, 7) and matrix1 a translation by (10, 3), OffsetX is 10 ·
    /// 2 + 3 · 0 + 5 = 25 and OffsetY stays 7.
    /// </summary>
    public static System.Windows.Media.Matrix MultiplyMatricesSwapped(System.Windows.Media.Matrix matrix0, System.Windows.Media.Matrix matrix1)
    {
        System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();

        matrix.M11 = matrix0.M11 * matrix1.M11 + matrix0.M12 * matrix1.M21;
        matrix.M12 = matrix0.M11 * matrix1.M12 + matrix0.M12 * matrix1.M22;
        matrix.M21 = matrix0.M21 * matrix1.M11 + matrix0.M22 * matrix1.M21;
        matrix.M22 = matrix0.M21 * matrix1.M12 + matrix0.M22 * matrix1.M22;
        matrix.OffsetX = matrix1.OffsetX * matrix0.M11 + matrix1.OffsetY * matrix0.M21 + matrix0.OffsetX;
        matrix.OffsetY = matrix0.OffsetY;
        return matrix;
    }

    /// <summary>
    /// Negates the off-diagonal entries of matrix0, then multiplies by matrix1 the way
    /// MultiplyMatrices does, taking matrix0's offsets unchanged. For a pure rotation this turns
    /// matrix0 into the reverse rotation; M12 1 and M21 -1 become -1 and 1.
    /// </summary>
    public static System.Windows.Media.Matrix ConcatTransforms(System.Windows.Media.Matrix matrix0, System.Windows.Media.Matrix matrix1)
    {
        double a, b, c, d;

        // The test leaves a zero entry as positive zero instead of producing -0.0.
        a = (matrix0.M12 != 0 ? -matrix0.M12 : matrix0.M12);
        b = (matrix0.M21 != 0 ? -matrix0.M21 : matrix0.M21);

        c = matrix1.M12;
        d = matrix1.M21;

        System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();

        matrix.M11 = matrix0.M11 * matrix1.M11 + a * d;
        matrix.M12 = matrix0.M11 * c + a * matrix1.M22;
        matrix.M21 = b * matrix1.M11 + matrix0.M22 * d;
        matrix.M22 = b * c + matrix0.M22 * matrix1.M22;
        matrix.OffsetX = matrix0.OffsetX * matrix1.M11 + matrix0.OffsetY * d + matrix1.OffsetX;
        matrix.OffsetY = matrix0.OffsetX * c + matrix0.OffsetY * matrix1.M22 + matrix1.OffsetY;

        return matrix;

    }

    /// <summary>
    /// Inverts an affine matrix by dividing its adjugate by the determinant M11·M22 − M12·M21. For
    /// a scale of 2 at offset (4, 6) the determinant is 4, which gives M11 = M22 = 0.5 and offset
    /// (−2, −3); that maps (4, 6) back to (0, 0). A zero determinant produces infinities or NaN
    /// rather than an exception.
    /// </summary>
    public static System.Windows.Media.Matrix InvertMatrix(System.Windows.Media.Matrix matrix)
    {
        double denominator = matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21;

        double invDemoninator = 1.0 / denominator;

        System.Windows.Media.Matrix result = new System.Windows.Media.Matrix(matrix.M22 * invDemoninator,
                              -matrix.M12 * invDemoninator,
                              -matrix.M21 * invDemoninator,
                              matrix.M11 * invDemoninator,
                              (matrix.M21 * matrix.OffsetY - matrix.OffsetX * matrix.M22) * invDemoninator,
                              (matrix.OffsetX * matrix.M12 - matrix.M11 * matrix.OffsetY) * invDemoninator);
        return result;

    }

    /// <summary>
    /// Builds a Bgra32 image that takes its colour bits from source and its alpha from the matching
    /// pixel returned by palatte.GetPixel. A source pixel 0xFF336699 with a sampled alpha of 0x40
    /// becomes 0x40336699. Any exception gives null.
    /// </summary>
    public static System.Windows.Media.Imaging.BitmapSource ApplyColorSampler(System.Windows.Media.Imaging.BitmapSource source, PixelBuffer palatte)
    {
        System.Windows.Media.Imaging.BitmapSource result;

        try
        {
            int width = source.PixelWidth;
            int height = source.PixelHeight;

            int[] data = new int[width * height];

            uint mask = 0xff000000;

            System.Windows.Media.PixelFormat format = source.Format;

            // Row bytes are rounded up to a multiple of four; 24 bpp at width 5 gives 15, padded
            // to 16.
            int oldStride = format.BitsPerPixel / 8 * width;

            int newStride = 0;

            if (oldStride % 4 == 0)
                newStride = oldStride;
            else
                newStride = oldStride + (4 - oldStride % 4);

            source.CopyPixels(data, newStride, 0);

            int index = 0;

            while (index < data.Length)
            {
                int rgb = data[index];

                // index runs through the pixels row by row, so index % width is the column and
                // index / width the row passed to GetPixel.
                int a = index % width;

                int b = index / width;

                System.Drawing.Color clr = palatte.GetPixel(a, b);

                int c = clr.ToArgb();

                // The sampler's top byte replaces the source's, and ~mask keeps the low 24 bits of
                // the source pixel.
                long result1 = (uint)c & 0xFF000000 | ((uint)rgb & ~mask);

                data[index] = (int)result1;

                index++;
            }

            result = System.Windows.Media.Imaging.BitmapSource.Create(width, height, 96,
                96, System.Windows.Media.PixelFormats.Bgra32, null, data,
                newStride);

        }
        catch (System.Exception)
        {
            result = null;
        }

        return result;

    }

    /// <summary>
    /// Runs source through a DeflateStream in 4096-byte chunks into a new MemoryStream. leaveOpen
    /// is true, so closing the DeflateStream leaves source open for the caller. The returned stream
    /// is positioned at its end and must be rewound before it is read.
    /// </summary>
    internal static System.IO.MemoryStream DeflateStreamCopy(System.IO.Stream source, System.IO.Compression.CompressionMode mode)
    {
        int num;
        System.IO.Compression.DeflateStream deflateStream = new System.IO.Compression.DeflateStream(source, mode, true);
        byte[] buffer = new byte[4096];

        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        while ((num = deflateStream.Read(buffer, 0, 4096)) > 0)
        {
            memoryStream.Write(buffer, 0, num);
        }

        // Trimming Capacity to Length frees the unused tail of the internal buffer; an empty
        // result is left as it is.
        if (memoryStream.Length > 0L)
        {
            memoryStream.Capacity = (int)memoryStream.Length;
        }
        deflateStream.Close();
        memoryStream.Flush();

        return memoryStream;
    }

    /// <summary>
    /// Determines whether a specified string is a empty string or not.
    /// </summary>
    /// <param name="str">The specified string.</param>
    /// <returns>True - if the specified string is a empty string else false.</returns>
    public static bool IsEmptyString(string str)
    {
        return String.IsNullOrEmpty(str);
    }

    /// <summary>
    /// Determines whether a specified substring appears within a specified string.
    /// </summary>
    /// <param name="mainStr">The specified string.</param>
    /// <param name="substr">The specified substring.</param>
    /// <returns>True - if the specified substring appears within the specified string else false.</returns>
    public static bool ContainsText(string mainStr, string substr)
    {
        // Null or empty on either side gives false, whereas IndexOf alone would find an empty
        // substring at 0. The comparison is ordinal, char by char, and ignores culture.
        if (IsEmptyString(mainStr) || IsEmptyString(substr))
            return false;
        return (mainStr.IndexOf(substr, StringComparison.Ordinal) >= 0);
    }

    /// <summary>
    /// Determines whether a specified string appears at the end of a given source string.
    /// </summary>
    /// <param name="sourseStr">The source string.</param>
    /// <param name="comparedStr">The specified string.</param>
    /// <returns>True - if the specified string appears at the end of the specified source string, else false.</returns>
    public static bool EndsWithText(string sourseStr, string comparedStr)
    {
        if (IsEmptyString(sourseStr) || IsEmptyString(comparedStr))
            return false;
        // Null or empty on either side gives false before the ordinal, culture-free EndsWith runs.
        return sourseStr.EndsWith(comparedStr, StringComparison.Ordinal);
    }

    /// <summary>
    /// Decompresses raw deflate data from a byte array in 32 KB chunks. DeflateStream does not read
    /// a zlib header, so input that carries one must have it removed first. Capacity is trimmed to
    /// the data length, and the returned stream sits at its end, so callers must rewind before
    /// reading.
    /// </summary>
    internal static MemoryStream InflateBytes(byte[] data)
    {
        int num;
        MemoryStream source = new MemoryStream(data);
        MemoryStream memoryStream = new MemoryStream();
        System.IO.Compression.DeflateStream deflateStream = new System.IO.Compression.DeflateStream(source, System.IO.Compression.CompressionMode.Decompress, true);
        byte[] buffer = new byte[32768];

        while ((num = deflateStream.Read(buffer, 0, buffer.Length)) > 0)
        {
            memoryStream.Write(buffer, 0, num);
        }

        deflateStream.Close();
        memoryStream.Flush();
        memoryStream.Capacity = (int)memoryStream.Length;
        return memoryStream;
    }

    #region WPF paths
    /// <summary>
    /// Reads a WPF path string and reports whether it draws a straight horizontal or vertical line.
    /// Only M, L and Z, in upper or lower case, are drawn into a GraphicsPath, with coordinates
    /// scaled from 96 to 72 units. Any of A, a, C, c, F, H, S, s or V stops parsing and returns
    /// false, and other letters are read but ignored. The result is true when every path point
    /// shares the first point's X or its Y, so "M0 0 L96 0" gives true and "M0 0 L10 10" gives
    /// false.
    /// </summary>
    internal static bool IsValidPathData(string geometry)
    {
        // A null geometry throws here.
        geometry = geometry.Trim();
        PathDataReader reader = new PathDataReader(geometry);
        reader.SetPosition(0);

        PointF currentPoint = PointF.Empty;
        PointF startPoint = PointF.Empty;
        GraphicsPath gp = new GraphicsPath();
        PointF point;
        char command;
        bool supported = true;

        // The loop ends when ReadCommand yields the zero character or once an unsupported command
        // has been seen.
        while ((command = reader.ReadCommand()) != 0 && supported)
        {
            switch (command)
            {
                case 'M':
                case 'm':
                    if (reader.TryReadPoint(out point))
                    {
                        gp.StartFigure();
                        point = ConvertPoint(point);
                        // Relative moves add to the current point after both are scaled; before
                        // any move the current point is the origin.
                        if (command == 'm')
                            point = new PointF(currentPoint.X + point.X, currentPoint.Y + point.Y);
                        startPoint = currentPoint = point;
                    }
                    break;
                case 'L':
                case 'l':
                    // L takes as many points as follow it, drawing each segment from the previous
                    // point.
                    while (reader.TryReadPoint(out point))
                    {
                        point = ConvertPoint(point);
                        if (command == 'l')
                            point = new PointF(currentPoint.X + point.X, currentPoint.Y + point.Y);
                        gp.AddLine(currentPoint, point);
                        currentPoint = point;
                    }
                    break;
                case 'Z':
                case 'z':
                    // A final Z closes every open figure, while an inner Z closes only the current
                    // one and returns the pen to its start point.
                    if (reader.IsAtEnd())
                    {
                        gp.CloseAllFigures();
                    }
                    else
                    {
                        gp.CloseFigure();
                        currentPoint = startPoint;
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

        // The GraphicsPath holds a GDI+ handle, so it is disposed on both exit paths.
        if (!supported)
        {
            gp.Dispose();
            return false;
        }

        // PathPoints is read before disposal, since the path cannot be read afterwards.
        PointF[] points = gp.PathPoints;
        gp.Dispose();

        bool sameX = true;
        bool sameY = true;

        for (int m = 0; m < points.Length; m++)
        {
            if (points[0].X != points[m].X)
            {
                sameX = false;
                break;
            }
        }

        for (int n = 0; n < points.Length; n++)
        {
            if (points[0].Y != points[n].Y)
            {
                sameY = false;
                break;
            }
        }

        if (sameX)
            return true;
        return sameY;
    }

    private static PointF ConvertPoint(PointF point)
    {
        return new PointF(ConvertCoordinate(point.X), ConvertCoordinate(point.Y));
    }

    private static float ConvertCoordinate(double f)
    {
        // Scales by 72/96, so 96 becomes 72 and 48 becomes 36.
        return (float)f * 72f / 96f;
    }

    /// <summary>
    /// Looks key up in a dictionary, or in the dictionary that a reference resolves to. When that
    /// fails and primitive is an array, the same key is looked up in the array's first element,
    /// which may itself be a dictionary or a reference to one. The result is null when no step
    /// finds the key, including when primitive is a dictionary that lacks it.
    /// </summary>
    internal static PdfPrimitive ResolveObject(PdfPrimitive primitive, string key)
    {
        PdfDictionary2 dictionary = primitive as PdfDictionary2;

        if (dictionary == null)
        {
            PdfReference reference = primitive as PdfReference;
            if (PdfReference.NotEqual(reference, null))
                dictionary = reference.Resolve() as PdfDictionary2;
        }
        if (dictionary != null && dictionary.ContainsKey2(key))
            return dictionary.GetItem(key);

        PdfArray array = primitive as PdfArray;
        if (array == null)
            return null;

        PdfDictionary2 first = null;
        if (array.GetAt(0) is PdfDictionary2)
            first = array.GetAt(0) as PdfDictionary2;
        else if (array.GetAt(0) is PdfReference)
            first = (array.GetAt(0) as PdfReference).Resolve() as PdfDictionary2;

        // The array path reads entries through Entries with a new PdfName instead of ContainsKey2
        // and GetItem.
        if (first != null && first.Entries().ContainsKey(new PdfName(key)))
            return first.Entries()[new PdfName(key)];

        return null;
    }

    /// <summary>
    /// primitive must be a dictionary or a reference that resolves to one; anything else ends in a
    /// NullReferenceException. A name value yields GetValue and a string value yields GetText,
    /// while a missing key or any other value type gives null.
    /// </summary>
    internal static string ResolveStringValue(PdfPrimitive primitive, string key)
    {
        PdfDictionary2 dictionary = primitive as PdfDictionary2;

        if (dictionary == null)
            dictionary = (primitive as PdfReference).Resolve() as PdfDictionary2;

        if (dictionary.ContainsKey2(key))
        {
            PdfPrimitive value = dictionary.GetItem(key);
            if (value is PdfName)
                return (value as PdfName).GetValue();
            if (value is PdfString)
                return (value as PdfString).GetText();
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Tests for the ten delimiter characters of PDF syntax. The int parameter lets a -1
    /// end-of-data marker come through, and it returns false.
    /// </summary>
    public static bool IsPdfDelimiter(int c)
    {
        switch (c)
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
        }
        return false;
    }

    /// <summary>
    /// Regular means neither whitespace nor delimiter, so letters, digits, bytes above 127 and -1
    /// all count.
    /// </summary>
    public static bool IsRegularChar(int c)
    {
        if (IsPdfWhiteSpace(c))
            return false;
        return !IsPdfDelimiter(c);
    }

    /// <summary>
    /// Covers NUL, tab, line feed, form feed, carriage return and space; the backspace in
    /// WhitespaceChars is not included.
    /// </summary>
    public static bool IsPdfWhiteSpace(int c)
    {
        switch (c)
        {
            case 0:
            case 9:
            case 10:
            case 12:
            case 13:
            case 32:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Removes all white space bytes from a specified byte array.
    /// </summary>
    /// <param name="sourstring">The specified byte array.</param>
    /// <returns>The result array after removing.</returns>
    internal static byte[] StripWhitespace(byte[] sourstring)
    {
        // Compacts the array in place, with len as the write position trailing i by the number of
        // whitespace bytes seen so far. For {'a', ' ', 'b'} the 'b' moves to index 1 and a new
        // two-byte array is returned, while the caller's array is left as {'a', 'b', 'b'}. When
        // nothing is stripped, the same array instance comes back.
        int totalLen = sourstring.Length;
        int len = 0;
        for (int i = 0; i < totalLen; i++, len++)
        {
            byte tmpByte = sourstring[i];
            // Decrementing len cancels the loop's increment, so the next byte that is kept
            // overwrites this slot.
            if (IsPdfWhiteSpace(tmpByte))
                len--;
            else if (i != len)
                sourstring[len] = sourstring[i];
        }

        // Copies the kept prefix into an array of the right size.
        if (len < totalLen)
        {
            byte[] tmp = sourstring;
            sourstring = new byte[len];
            for (int k = 0; k < len; k++)
                sourstring[k] = tmp[k];
        }
        return sourstring;
    }

    /// <summary>
    /// Resets the index to zero.
    /// </summary>
    /// <param name="i">The index to reset.</param>
    public static void ResetPosition(ref int i)
    {
        i = 0;
    }

    /// <summary>
    /// Obtain the i-th byte of a specified byte[], and then increase the i with 1.
    /// </summary>
    /// <param name="b">The specified byte[].</param>
    /// <param name="i">The index.</param>
    public static byte NextByte(byte[] b, ref int i)
    {
        // Returns 255 at the end or for an empty array, but 255 is also a valid data byte, so
        // callers detect the end with HasMoreBytes. An index past Length is not caught and throws.
        if (b.Length == 0 || i == b.Length)
            return 255;
        return b[i++];
    }

    /// <summary>
    /// Determines whether the index has not yet reached the end of the specified byte array.
    /// </summary>
    /// <param name="b">The specified byte array.</param>
    /// <param name="i">The i-th index</param>
    public static bool HasMoreBytes(byte[] b, int i)
    {
        // Only an index equal to Length counts as the end, matching NextByte, which advances one
        // step at a time.
        if (b.Length == 0)
            return false;

        return (i != b.Length);
    }

    /// <summary>
    /// Blends the colours at the 16 corners of the CMYK unit cube. Each term's weight is a product
    /// of c or 1−c, m or 1−m, y or 1−y and k or 1−k; the weights sum to 1, and each term adds its
    /// corner's red, green and blue on a 0 to 1 scale. Pure cyan (1, 0, 0, 0) keeps only the
    /// c1·m1·y1·k1 term and gives red 0, green 0.6784 and blue 0.9373.
    /// </summary>
    internal static void CmykToRgbProduct(double c, double m, double y, double k, out double red, out double green, out double blue)
    {
        // Pure black short-cuts to exact zero, where the blend would give the k corner's 0.1373,
        // 0.1216 and 0.1255.
        if (c == 0 && m == 0 && y == 0 && k == 1)
        {
            blue = green = red = 0;
            return;
        }

        double c1 = 1 - c;
        double m1 = 1 - m;
        double y1 = 1 - y;
        double k1 = 1 - k;

        // This is the weight of the all-zero corner, which seeds all three channels with 1 times
        // its weight; corners that add nothing to a channel have no line for that channel.
        double x = c1 * m1 * y1 * k1;
        red = green = blue = x;

        x = c1 * m1 * y1 * k;
        red += 0.1373 * x;
        green += 0.1216 * x;
        blue += 0.1255 * x;
        x = c1 * m1 * y * k1;
        red += x;
        green += 0.949 * x;
        x = c1 * m1 * y * k;
        red += 0.1098 * x;
        green += 0.102 * x;
        x = c1 * m * y1 * k1;
        red += 0.9255 * x;
        blue += 0.549 * x;
        x = c1 * m * y1 * k;
        red += 0.1412 * x;
        x = c1 * m * y * k1;
        red += 0.9294 * x;
        green += 0.1098 * x;
        blue += 0.1412 * x;
        x = c1 * m * y * k;
        red += 0.1333 * x;
        x = c * m1 * y1 * k1;
        green += 0.6784 * x;
        blue += 0.9373 * x;
        x = c * m1 * y1 * k;
        green += 0.0588 * x;
        blue += 0.1412 * x;
        x = c * m1 * y * k1;
        green += 0.651 * x;
        blue += 0.3137 * x;
        x = c * m1 * y * k;
        green += 0.0745 * x;
        x = c * m * y1 * k1;
        red += 0.1804 * x;
        green += 0.1922 * x;
        blue += 0.5725 * x;
        x = c * m * y1 * k;
        blue += 0.0078 * x;
        // This is the last term; the corner with c, m, y and k all at 1 would add zero to every
        // channel and is left out.
        x = c * m * y * k1;
        red += 0.2118 * x;
        green += 0.2119 * x;
        blue += 0.2235 * x;
    }

    /// <summary>
    /// Only the two PDF/A-1 levels, A1B and A1A, return true; every other value returns false.
    /// </summary>
    internal static bool IsPdfALevel(LanvoDex.PdfConformanceLevel level)
    {
        switch (level)
        {
            case LanvoDex.PdfConformanceLevel.Pdf_A1B:
            case LanvoDex.PdfConformanceLevel.Pdf_A1A:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Approximates RGB on a 0 to 255 scale with a second-degree polynomial in c, m, y and k, each
    /// expected in 0 to 1. All-zero input leaves only the constant 255 in each channel, so it maps
    /// to white, and k = 1 alone gives about 43.7, 46.5 and 52.5. Unlike CmykToRgbProduct, the
    /// results are on the byte scale rather than 0 to 1.
    /// </summary>
    internal static void CmykToRgbPolynomial(double c, double m, double y, double k, out double red, out double green, out double blue)
    {
        red = c * (-4.387332384609988 * c + 54.48615194189176 * m + 18.82290502165302 * y + 212.25662451639585 * k - 285.2331026137004)
            + m * (1.7149763477362134 * m - 5.6096736904047315 * y - 17.873870861415444 * k - 5.497006427196366)
            + y * (-2.5217340131683033 * y - 21.248923337353073 * k + 17.5119270841813)
            + k * (-21.86122147463605 * k - 189.48180835922747) + 255;
        green = c * (8.841041422036149 * c + 60.118027045597366 * m + 6.871425592049007 * y + 31.159100130055922 * k - 79.2970844816548)
            + m * (-15.310361306967817 * m + 17.575251261109482 * y + 131.35250912493976 * k - 190.9453302588951)
            + y * (4.444339102852739 * y + 9.8632861493405 * k - 24.86741582555878)
            + k * (-20.737325471181034 * k - 187.80453709719578) + 255;
        blue = c * (0.8842522430003296 * c + 8.078677503112928 * m + 30.89978309703729 * y - 0.23883238689178934 * k - 14.183576799673286)
            + m * (10.49593273432072 * m + 63.02378494754052 * y + 50.606957656360734 * k - 112.23884253719248)
            + y * (0.03296041114873217 * y + 115.60384449646641 * k - 193.58209356861505)
            + k * (-22.33816807309886 * k - 180.12613974708367) + 255;

        // The polynomial can leave the byte range, so each channel is bounded here; pure cyan
        // gives red about −34.6, which is clamped to 0.
        red = ((red > 255) ? 255 : ((red < 0) ? 0 : red));
        green = ((green > 255) ? 255 : ((green < 0) ? 0 : green));
        blue = ((blue > 255) ? 255 : ((blue < 0) ? 0 : blue));
    }

    #endregion
}
