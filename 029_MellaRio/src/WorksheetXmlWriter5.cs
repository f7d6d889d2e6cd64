/*
 * Holds the element, attribute, namespace and value names used to write SpreadsheetML package
 * parts, and writes two of those parts itself: a content-types list and the workbook part. The
 * constructor ties the writer to one workbook, builds a formula helper on the invariant number
 * format, and fills three lookup tables of shape writers: two keyed by numeric record type and one
 * keyed by a shape's runtime type. One Serialize method emits a Types root with Default entries
 * from one dictionary and Override entries from another. The other emits the workbook root and
 * hands each child section to helpers in a fixed order. Every write goes to the caller's
 * XmlWriter, which these methods never create or close.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter5
{
    #region Consts

    private const int XmlIndentSize = 8192;

    #region xml document

    /// <summary>
    /// Full XML declaration text; standalone="yes" states that no external markup declarations
    /// affect the document's content.
    /// </summary>
    public const string Document = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>";

    #endregion

    #region relations

    /// <summary>
    /// Content types namespace
    /// </summary>
    public const string ContentTypesNamespace = "http://schemas.openxmlformats.org/package/2006/content-types";

    /// <summary>
    /// Relationship Type value written on a Relationship element whose target is a hyperlink
    /// address.
    /// </summary>
    public const string HyperlinkRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";

    /// <summary>
    /// Relationships namespace; the second Serialize binds it to the "r" prefix on the workbook
    /// root, so that r:id attributes in child elements resolve.
    /// </summary>
    public const string OfficeDocumentRelation = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

    /// <summary>
    /// Drawing tag name
    /// </summary>
    public const string SpreadsheetDrawingPrefix = "xdr";

    /// <summary>
    /// Drawing tag namespace
    /// </summary>
    public const string SpreadsheetDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";

    /// <summary>
    /// Default name space for worksheet file
    /// </summary>
    public const string Worksheet = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

    /// <summary>
    /// Relationship Type values say what kind of part a Relationship points at; this one and
    /// ChartSheetRelation tell worksheets apart from chart sheets.
    /// </summary>
    public const string WorksheetRelation = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";

    /// <summary>
    /// chartsheet
    /// </summary>
    public const string ChartSheetRelation = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet";

    /// <summary>
    /// app.xml namespace
    /// </summary>
    public const string ExtendedPropertiesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";

    /// <summary>
    /// core.xml namespace
    /// </summary>
    public const string CorePropertiesNamespace = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";

    /// <summary>
    /// Namespace of the 2009 SpreadsheetML extensions; the short prefix strings x14 and xm are kept
    /// separately in X14_NAMESPACE and XM_NAMESPACE.
    /// </summary>
    public const string X14SpreadsheetNamespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";

    /// <summary>
    /// Extension identifiers are written as the uri attribute of an ext element inside extLst, and
    /// readers match them as exact strings, so the braces, hyphens and letter case must stay as
    /// written.
    /// </summary>
    public const string X14ExtensionUri = "{E15A36E0-9728-4e99-A89B-3F7291B0FE68}";

    public const string XLNameSpace = "http://schemas.microsoft.com/office/excel/2006/main";

    /// <summary>
    /// Same rule as X14ExtensionUri: the string is compared verbatim.
    /// </summary>
    public const string ExtensionUri05C6 = "{05C60535-1F16-4fd2-B633-F4F36F0B64E0}";

    /// <summary>
    /// mc = MarkupCompatibility
    /// </summary>
    public const string MarkupCompatibilityPrefix = "mc";

    /// <summary>
    /// markup compatibility
    /// </summary>
    public const string MarkupCompatibilityNamespace = "http://schemas.openxmlformats.org/markup-compatibility/2006";

    #region core

    /// <summary>
    /// Core document properties prefix
    /// </summary>
    public const string CorePropertiesPrefix = "cp";

    /// <summary>
    /// Dublin Core elements
    /// </summary>
    public const string CPnameSpace = "http://purl.org/dc/elements/1.1/";

    /// <summary>
    /// Dublin Core
    /// </summary>
    public const string DCtagName = "dc";

    /// <summary>
    /// Dublin Core Terms
    /// </summary>
    public const string DublinCoreTermsNamespace = "http://purl.org/dc/terms/";

    /// <summary>
    /// DCTERMS
    /// </summary>
    public const string DublinCoreTermsPrefix = "dcterms";

    /// <summary>
    /// DCMI = Dublin Core Types
    /// </summary>
    public const string DcmiTypeNamespace = "http://purl.org/dc/dcmitype/";

    /// <summary>
    /// Dublin Core Types
    /// </summary>
    public const string DcmiTypePrefix = "dcmitype";

    /// <summary>
    /// XMLSchema-instance
    /// </summary>
    public const string XmlSchemaInstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";

    /// <summary>
    /// XML-Schema-instance tag name
    /// </summary>
    public const string XmlSchemaInstancePrefix = "xsi";

    /// <summary>
    /// custom.xml namespace
    /// </summary>
    public const string CustomPropertiesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";

    /// <summary>
    /// vtypes namespace
    /// </summary>
    public const string DocPropsVTypesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";

    #endregion

    #region bin

    /// <summary>
    /// Content type for embedded OLE object parts, whose file extension is OLE_OBJECT_EXTENSION; a
    /// content-types Default entry maps an extension to a type like this one.
    /// </summary>
    public const string OleObjectContentType = "application/vnd.openxmlformats-officedocument.oleObject";

    /// <summary>
    /// Extension for MS Office OLE object files
    /// </summary>
    public const string OLE_OBJECT_EXTENSION = "bin";

    #endregion

    /// <summary>
    /// Prefix for VT tags
    /// </summary>
    public const string VariantTypesPrefix = "vt";

    #region Excel Properties and Constants

    /// <summary>
    /// Prefix for relationships
    /// </summary>
    public const string RelationshipPrefix = "r";

    public const string X14_NAMESPACE = "x14";

    public const string XM_NAMESPACE = "xm";

    #endregion
    /// <summary>
    /// Names for the content-types part: a Types root holding Default elements, which map an
    /// Extension to a ContentType, and Override elements, which map a single PartName to a
    /// ContentType and take precedence over Default for that part.
    /// </summary>
    public const string TypesElement = "Types";

    public const string ExtensionElement = "Extension";

    public const string DefaultElement = "Default";

    public const string ContentTypeAttr = "ContentType";

    public const string OverrideElement = "Override";

    public const string PartNameAttr = "PartName";

    #endregion

    #region workbook

    /// <summary>
    /// Root element of the workbook part, written by the second Serialize in the main SpreadsheetML
    /// namespace held in Worksheet.
    /// </summary>
    public const string WorkbookElement = "workbook";

    /// <summary>
    /// Tag name of sheets collection
    /// </summary>
    public const string eWorkbookSheets = "sheets";

    /// <summary>
    /// Tag name of worksheet
    /// </summary>
    public const string eWorkbookSheet = "sheet";

    /// <summary>
    /// name tag 
    /// </summary>
    public const string eName = "name";

    /// <summary>
    /// sheetId is the sheet's numeric id within the workbook, a separate attribute from the
    /// relationship id named by eId.
    /// </summary>
    public const string eSheetId = "sheetId";

    public const string eId = "id";

    /// <summary>
    /// Capitalised Id is the attribute on a Relationship element in a .rels part; XML names are
    /// case-sensitive, so it cannot be merged with the lowercase eId or HyperlinkIDAttr.
    /// </summary>
    public const string Id = "Id";

    /// <summary>
    /// Sheet state tag name
    /// </summary>
    public const string eState = "state";

    #region calcPr

    /// <summary>
    /// tag name
    /// </summary>
    public const string eCalcPr = "calcPr";

    /// <summary>
    /// calcPr.calcId attribute
    /// </summary>
    public const string eCalcId = "calcId";

    /// <summary>
    /// tabSelected is a sheetView attribute that marks the sheet's tab as selected; it is kept here
    /// beside the calcPr names.
    /// </summary>
    public const string eTabSelected = "tabSelected";

    /// <summary>
    /// calcMode is written by WriteCalcPr from the workbook's calculation options.
    /// </summary>
    public const string eCalcMode = "calcMode";
    #endregion

    /// <summary>
    /// Represents hidden sheet
    /// </summary>
    public const string Hidden = "hidden";

    /// <summary>
    /// Represents very hidden sheet
    /// </summary>
    public const string VeryHidden = "veryHidden";

    /// <summary>
    /// Together with Hidden and VeryHidden, these are the three values of a sheet's state
    /// attribute; a veryHidden sheet cannot be unhidden from the normal user interface.
    /// </summary>
    public const string Visible = "visible";

    /// <summary>
    /// Root of a .rels part; each child Relationship carries Id, Type and Target, plus TargetMode
    /// when the target lies outside the package.
    /// </summary>
    public const string Relationships = "Relationships";

    /// <summary>
    /// Relationship tag name
    /// </summary>
    public const string Relationship = "Relationship";

    /// <summary>
    /// Relationship type
    /// </summary>
    public const string Type = "Type";

    /// <summary>
    /// Relationship target
    /// </summary>
    public const string Target = "Target";

    /// <summary>
    /// TargetMode 
    /// </summary>
    public const string TargetMode = "TargetMode";

    /// <summary>
    /// Target Mode
    /// </summary>
    public const string External = "External";

    #endregion

    #region mergeCells

    /// <summary>
    /// Merge cells
    /// </summary>
    public const string MergeCells = "mergeCells";

    /// <summary>
    /// count attribute
    /// </summary>
    public const string MergeCellsCount = "count";

    /// <summary>
    /// mergeCell tag
    /// </summary>
    public const string MergeCell = "mergeCell";

    /// <summary>
    /// ref attribute
    /// </summary>
    public const string RefAttribute = "ref";

    #endregion

    #region definedName

    /// <summary>
    /// definedNames
    /// </summary>
    public const string DefinedNames = "definedNames";

    /// <summary>
    /// DefinedName tag name
    /// </summary>
    public const string DefinedName = "definedName";

    /// <summary>
    /// name attribute
    /// </summary>
    public const string DefinedNameAttribute = "name";

    /// <summary>
    /// localSheetId attribute
    /// </summary>
    public const string LocalSheetIdAttr = "localSheetId";

    #endregion

    /// <summary>
    /// Root of the styles part. The fonts, fills, borders and number formats below are its child
    /// collections, and cell formats refer to their entries by zero-based index.
    /// </summary>
    public const string StyleSheetElement = "styleSheet";

    #region Fonts

    public const string FontsElement = "fonts";

    /// <summary>
    /// Font tag name
    /// </summary>
    public const string Font = "font";

    #region Bool font attributes

    /// <summary>
    /// The b, i and strike flags are elements whose presence turns the property on, and the
    /// optional val attribute can state it outright; for example, &lt;b val="0"/&gt; means not
    /// bold. u also takes val, which names the underline kind.
    /// </summary>
    public const string IsBold = "b";

    public const string ItalicElement = "i";

    public const string UnderlineElement = "u";

    public const string Value = "val";

    /// <summary>
    /// Size tag
    /// </summary>
    public const string FontSizeElement = "sz";

    public const string StrikeElement = "strike";

    /// <summary>
    /// Name attribute
    /// </summary>
    public const string FontName = "name";

    public const string FontColorElement = "color";

    /// <summary>
    /// A color element names its color in one of several ways: indexed into the palette, theme by
    /// theme color slot, rgb as an ARGB hex value, or auto. tint lightens or darkens the chosen
    /// color within -1.0 to 1.0.
    /// </summary>
    public const string IndexedAttr = "indexed";

    public const string Theme = "theme";

    public const string TintAttr = "tint";

    public const string RgbAttr = "rgb";

    public const string Auto = "auto";

    /// <summary>
    /// A custom palette is written as colors &gt; indexedColors &gt; rgbColor entries; the indexed
    /// attribute then refers to positions in that list.
    /// </summary>
    public const string IndexedColors = "indexedColors";

    public const string Colors = "colors";

    public const string RgbColorElement = "rgbColor";

    /// <summary>
    /// vertAlign takes val values such as superscript or subscript; family and charset carry the
    /// font's numeric classification, and scheme ties the font to a theme font.
    /// </summary>
    public const string ShadowElement = "shadow";

    public const string VertAlignElement = "vertAlign";

    public const string FamilyElement = "family";

    public const string CharSet = "charset";

    public const string SchemeElement = "scheme";
    #endregion
    #endregion

    #region NumberFormatIds

    /// <summary>
    /// numFmts lists custom number formats; each numFmt pairs a numFmtId, which cell formats refer
    /// to, with its formatCode text.
    /// </summary>
    public const string NumFmts = "numFmts";

    public const string NumFmtElement = "numFmt";

    public const string NumFmtIdAttr = "numFmtId";

    public const string FormatCode = "formatCode";

    #endregion

    #region Fills

    public const string Fills = "fills";

    public const string FillElement = "fill";

    /// <summary>
    /// A fill holds either a patternFill, with a patternType plus fgColor and bgColor, or a
    /// gradientFill.
    /// </summary>
    public const string PatternFill = "patternFill";

    public const string GradientFill = "gradientFill";

    /// <summary>
    /// gradientFill type is either linear, which uses the degree angle, or path, which uses the
    /// left, right, top and bottom fractions to place the inner rectangle. Each stop element gives
    /// a color at a position from 0 to 1.
    /// </summary>
    public const string TypeAttribute = "type";

    public const string LinearValue = "linear";

    public const string PathValue = "path";

    public const string Degree = "degree";

    public const string Bottom = "bottom";

    public const string Left = "left";

    public const string Right = "right";

    public const string TopValue = "top";

    public const string StopElement = "stop";

    public const string Position = "position";

    public const string PatternType = "patternType";

    public const string BgColor = "bgColor";

    public const string FgColor = "fgColor";

    #endregion

    #region Borders

    /// <summary>
    /// Each border element holds sides whose style attribute names the line kind and whose color
    /// child gives its color; diagonalUp and diagonalDown, further down, say which diagonals are
    /// drawn.
    /// </summary>
    public const string BordersElement = "borders";

    public const string BorderElement = "border";

    public const string StyleAttr = "style";

    public const string ColorTag = "color";
    #endregion

    #region worksheet tags

    /// <summary>
    /// Root of each worksheet part, also in the main SpreadsheetML namespace.
    /// </summary>
    public const string WorksheetElement = "worksheet";

    /// <summary>
    /// Worksheet's dimension tag name
    /// </summary>
    public const string Dimension = "dimension";

    #endregion

    #region worksheet cell tags

    /// <summary>
    /// Tag for cells container
    /// </summary>
    public const string SheetDataElement = "sheetData";

    /// <summary>
    /// sheetData.row.cell tags name
    /// </summary>
    public const string Cell = "c";

    /// <summary>
    /// cm and vm index the workbook's cell metadata and value metadata records; ph turns on the
    /// display of phonetic text for the cell.
    /// </summary>
    public const string CM = "cm";

    public const string PH = "ph";

    /// <summary>
    /// sheetData.row.cell.r attribute
    /// </summary>
    public const string CellReferenceAttr = "r";

    /// <summary>
    /// sheetData.row.cell.s attribute
    /// </summary>
    public const string StyleIndex = "s";

    /// <summary>
    /// sheetData.row.cell.t attribute
    /// </summary>
    public const string CellTypeAttr = "t";

    /// <summary>
    /// vm
    /// </summary>
    public const string ValueMetadataIndex = "vm";

    //formula tag name
    public const string FormulaElement = "f";

    /// <summary>
    /// sheetData.row.cell.v tag
    /// </summary>
    public const string CellValue = "v";

    /// <summary>
    /// sheetData.row.cell.is tag
    /// </summary>
    public const string InlineString = "is";

    /// <summary>
    /// Run properties tag
    /// </summary>
    public const string RichText = "rPr";

    #region Run Font

    /// <summary>
    /// rFont is the run-level counterpart of the font name, written inside rPr for a single
    /// rich-text run.
    /// </summary>
    public const string RunFontName = "rFont";
    #endregion

    #region cols

    /// <summary>
    /// Sheet columns info
    /// </summary>
    public const string Cols = "cols";

    /// <summary>
    /// colInfo tag name
    /// </summary>
    public const string ColInfo = "col";

    /// <summary>
    /// colInfo.min attribute
    /// </summary>
    public const string MinAttr = "min";

    /// <summary>
    /// colInfo.max attribute
    /// </summary>
    public const string ColInfoMax = "max";

    /// <summary>
    /// colInfo.width attribute
    /// </summary>
    public const string ColInfoWidth = "width";

    /// <summary>
    /// colInfo.style attribute
    /// </summary>
    public const string ColStyle = "style";

    /// <summary>
    /// customWidth
    /// </summary>
    public const string CustomWidth = "customWidth";

    /// <summary>
    /// bestFit
    /// </summary>
    public const string BestFitAttr = "bestFit";

    #endregion

    #region row tags

    /// <summary>
    /// sheetData.row tag name
    /// </summary>
    public const string RowElement = "row";

    /// <summary>
    /// sheetData.row.r attribute
    /// </summary>
    public const string RowIndexAttr = "r";

    /// <summary>
    /// sheetData.row.ht attribute
    /// </summary>
    public const string RowHeight = "ht";

    /// <summary>
    /// sheetData.row.hidden attribute
    /// </summary>
    public const string RowHiddenAttr = "hidden";

    /// <summary>
    /// customFormat attribute
    /// </summary>
    public const string CustomFormat = "customFormat";

    /// <summary>
    /// customHeight
    /// </summary>
    public const string CustomHeight = "customHeight";

    /// <summary>
    /// collapsed
    /// </summary>
    public const string Collapsed = "collapsed";

    /// <summary>
    /// outlineLevel
    /// </summary>
    public const string OutlineLevel = "outlineLevel";

    /// <summary>
    /// thickBot
    /// </summary>
    public const string ThickBottom = "thickBot";

    /// <summary>
    /// thickTop
    /// </summary>
    public const string ThickTop = "thickTop";

    #endregion

    #region sharedStrings

    /// <summary>
    /// sst/si/t tag name
    /// </summary>
    public const string sIt = "t";

    #endregion

    /// <summary>
    /// aca
    /// </summary>
    public const string AlwaysCalcAttr = "aca";

    /// <summary>
    /// si
    /// </summary>
    public const string StringItemElement = "si";

    /// <summary>
    /// ref
    /// </summary>
    public const string ReferenceAttr = "ref";

    #region authors

    /// <summary>
    /// authors tag name
    /// </summary>
    public const string Authors = "authors";

    /// <summary>
    /// author tag name
    /// </summary>
    public const string Author = "author";

    #endregion

    #region comments

    /// <summary>
    /// commentList tag name
    /// </summary>
    public const string CommentList = "commentList";

    /// <summary>
    /// comment tag name
    /// </summary>
    public const string Comment = "comment";

    /// <summary>
    /// comment text
    /// </summary>
    public const string Text = "text";

    /// <summary>
    /// comments
    /// </summary>
    public const string Comments = "comments";

    /// <summary>
    /// authorId attribute
    /// </summary>
    public const string AuthorIdAttr = "authorId";

    #endregion

    /// <summary>
    /// n
    /// </summary>
    public const string N = "n";

    #region cellStyleXfs

    /// <summary>
    /// Cell formats in cellXfs refer to a master format in cellStyleXfs through xfId, and
    /// cellStyles gives names to cellStyleXfs entries.
    /// </summary>
    public const string CellStyleXfs = "cellStyleXfs";
    #endregion
    /// <summary>
    /// cellXfs
    /// </summary>
    public const string CellXfs = "cellXfs";

    /// <summary>
    /// dxfs
    /// </summary>
    public const string DxfsElement = "dxfs";

    // printOptions and its attributes (sheet part).
    public const string SheetOptions = "printOptions";
    /// <summary>
    /// printOptions flags: gridLines and headings print the grid and the row and column headings,
    /// and the two centered attributes center the printout on the page.
    /// </summary>
    public const string SheetOptions_GridLines = "gridLines";
    public const string SheetOptions_Headings = "headings";
    public const string SheetOptions_HCenter = "horizontalCentered";
    public const string SheetOptions_VCenter = "verticalCentered";

    /// <summary>
    /// tableStyles holds custom tableStyle definitions built from tableStyleElement parts; its
    /// defaultTableStyle and defaultPivotStyle attributes name the styles used when none is given.
    /// </summary>
    public const string CellTableStyles = "tableStyles";

    public const string TableStyleElement = "tableStyle";

    public const string CellTableStyleElement = "tableStyleElement";

    public const string DefaultTableStyle = "defaultTableStyle";

    public const string DefaultPivotStyle = "defaultPivotStyle";

    /// <summary>
    /// xf tag name
    /// </summary>
    public const string XfElement = "xf";

    /// <summary>
    /// fontId
    /// </summary>
    public const string FontIdAttr = "fontId";

    /// <summary>
    /// fillId
    /// </summary>
    public const string FillIdAttr = "fillId";

    /// <summary>
    /// borderId
    /// </summary>
    public const string CellBorderId = "borderId";

    /// <summary>
    /// xfId
    /// </summary>
    public const string XFIndex = "xfId";

    /// <summary>
    /// cellStyles
    /// </summary>
    public const string CellStylesElement = "cellStyles";

    /// <summary>
    /// A cellStyle names a cellStyleXfs entry; builtinId marks a built-in style, and iLevel gives
    /// the outline level for built-in styles that come in levels.
    /// </summary>
    public const string CellStyleElement = "cellStyle";

    public const string BuiltinIdAttr = "builtinId";

    public const string ILevelAttr = "iLevel";

    /// <summary>
    /// Each apply flag on an xf says whether that part of the format (alignment, border, font,
    /// number format, fill or protection) applies to the cell rather than coming from the master
    /// style.
    /// </summary>
    public const string ApplyAlignmentAttr = "applyAlignment";

    public const string ApplyBorderAttr = "applyBorder";

    public const string ApplyFontAttr = "applyFont";

    public const string ApplyNumberFormatAttr = "applyNumberFormat";

    public const string ApplyFillAttr = "applyFill";

    public const string ApplyProtectionAttr = "applyProtection";

    public const string AlignmentElement = "alignment";

    public const string ProtectionElement = "protection";

    public const string IndentAttr = "indent";

    public const string Horizontal = "horizontal";

    public const string JustifyLastLineAttr = "justifyLastLine";

    public const string ReadingOrderAttr = "readingOrder";

    public const string ShrinkToFitAttr = "shrinkToFit";

    /// <summary>
    /// textRotation takes 0 to 90 for upward angles and 91 to 180 for downward angles of 1 to 90
    /// degrees; 255 means vertically stacked text.
    /// </summary>
    public const string TextRotationAttr = "textRotation";

    public const string WrapTextAttr = "wrapText";

    public const string VerticalAttr = "vertical";

    public const string CellHiddenAttr = "hidden";

    /// <summary>
    /// The hidden and locked attributes of protection take effect only while the sheet is
    /// protected.
    /// </summary>
    public const string LockedAttr = "locked";
    #endregion

    #region books

    public const bool FalseValue = false;

    public const bool TrueValue = true;

    /// <summary>
    /// quotePrefix on an xf marks cell text that was entered with a leading apostrophe, so the
    /// value stays text.
    /// </summary>
    public const string QuotePrefixAttr = "quotePrefix";

    public const string DiagonalDown = "diagonalDown";

    public const string DiagonalUpAttr = "diagonalUp";
    #endregion

    #region sst

    /// <summary>
    /// Shared string table: uniqueCount on the sst root gives the number of distinct si entries,
    /// and each si holds either a t element or r runs.
    /// </summary>
    public const string SharedStringTableElement = "sst";
    public const string UniqueCountAttr = "uniqueCount";
    public const string SharedStringItemElement = "si";
    public const string SharedStringTextElement = "t";

    #endregion

    #region Rich Text

    /// <summary>
    /// Run element inside si. The same one-letter string also serves as the cell reference, row
    /// index and relationship prefix constants; the enclosing element decides its meaning.
    /// </summary>
    public const string SharedStringRunElement = "r";

    #endregion

    #region Microsoft Excel attributes

    public const string RootElement = "root";

    /// <summary>
    /// xml:space attribute
    /// </summary>
    public const string SpaceAttr = "space";

    /// <summary>
    /// namespace for space attribute
    /// </summary>
    public const string XmlPrefix = "xml";

    /// <summary>
    /// Preserve value for space attribute
    /// </summary>
    public const string PreserveValue = "preserve";

    #endregion

    /// <summary>
    /// Values of a cell's t attribute: n is a number (the default when t is absent), s an index
    /// into the shared string table, b a boolean stored as 0 or 1, e an error value, str the text
    /// result of a formula, and inlineStr text held in the cell's is element.
    /// </summary>
    private const string NumericCellType = "n";
    private const string StringCellType = "s";
    private const string BooleanCellType = "b";
    private const string CellTypeFormulaError = "e";
    private const string FormulaStringCellType = "str";
    private const string InlineStringCellType = "inlineStr";

    #region Theme

    /// <summary>
    /// Theme part root; themeElements holds the clrScheme color scheme.
    /// </summary>
    public const string ThemeElement = "theme";

    /// <summary>
    /// Theme elements tag
    /// </summary>
    public const string ThemeElementsElement = "themeElements";

    public const string ColorSchemeElement = "clrScheme";

    public const string ThemeColorValAttr = "val";

    /// <summary>
    /// sysClr colors name a system color in val and carry lastClr, the RGB value last computed for
    /// that name, for readers that cannot resolve the name.
    /// </summary>
    public const string SysClrElement = "sysClr";

    public const string Val = "val";

    public const string LastClr = "lastClr";

    #endregion

    #region Dxfs

    /// <summary>
    /// dxf entries are differential formats listed in dxfs; conditional formatting and table styles
    /// use them to override only some properties.
    /// </summary>
    public const string Dxf = "dxf";

    #endregion Dxfs


    #region phoneticPr
    /// <summary>
    /// phoneticPr sets phonetic-guide properties for East Asian text; ph on a cell turns their
    /// display on.
    /// </summary>
    public const string PhoneticPr = "phoneticPr";

    public const string Phonetic = "phonetic";
    #endregion

    #region hyperlink tags

    /// <summary>
    /// Each hyperlink names its cell range in ref and points either through an r:id relationship to
    /// an outside target or through location to a place inside the workbook; display and tooltip
    /// are optional texts.
    /// </summary>
    public const string HyperlinkTagName = "hyperlinks";

    public const string HyperlinkTag = "hyperlink";

    public const string DisplayAttr = "display";

    public const string HyperlinkIDAttr = "id";

    public const string LocationAttr = "location";

    public const string HyperlinkRefAttr = "ref";

    public const string HyperlinkTooltipAttr = "tooltip";

    #endregion

    #region sheet view properties

    #region sheetPr

    /// <summary>
    /// sheetPr groups per-sheet properties. These are tabColor; outlinePr, whose summaryBelow and
    /// summaryRight place outline summary rows and columns; and pageSetUpPr, whose fitToPage
    /// switches printing to fit-to-page scaling.
    /// </summary>
    public const string SheetPr = "sheetPr";

    public const string PageSetUpPr = "pageSetUpPr";

    public const string FitToPage = "fitToPage";

    public const string TabColor = "tabColor";

    public const string OutlinePrElement = "outlinePr";

    public const string SummaryBelow = "summaryBelow";

    public const string SummaryRight = "summaryRight";
    #endregion

    #region picture

    /// <summary>
    /// Picture tag name
    /// </summary>
    public const string Picture = "picture";

    /// <summary>
    /// File path prefix
    /// </summary>
    public const string FilePathPrefix = @"file:///";

    public const string HttpPrefix = "http://";

    #endregion

    #region sheetFormatPr

    /// <summary>
    /// sheetFormatPr gives sheet-wide row and column defaults. zeroHeight means rows are hidden by
    /// default, and outlineLevelRow and outlineLevelCol give the highest outline levels in use.
    /// </summary>
    public const string SheetFormatPr = "sheetFormatPr";

    public const string ZeroHeightAttr = "zeroHeight";

    public const string DefaultRowHeight = "defaultRowHeight";

    public const string DefaultColWidthAttr = "defaultColWidth";

    public const string BaseColWidth = "baseColWidth";

    public const string ThickBottomSheetFormatAttr = "thickBottom";

    public const string ThickTopSheetFormatAttr = "thickTop";

    public const string OutlineLevelCol = "outlineLevelCol";

    public const string OutlineLevelRow = "outlineLevelRow";

    #endregion

    #region bookViews

    /// <summary>
    /// workbookView attributes hold the window's position and size, which sheet tab is active and
    /// which is first visible, and whether the scroll bars and tabs show. tabRatio is the tab
    /// strip's share of the horizontal scroll bar width, in thousandths.
    /// </summary>
    public const string BookViewsElement = "bookViews";

    public const string WorkbookViewElement = "workbookView";

    public const string ActiveTabAttr = "activeTab";

    public const string AutoFilterDateGrouping = "autoFilterDateGrouping";

    public const string FirstSheetAttr = "firstSheet";

    public const string MinimizedAttr = "minimized";

    public const string ShowHorizontalScroll = "showHorizontalScroll";

    public const string ShowSheetTabs = "showSheetTabs";

    public const string ShowVerticalScroll = "showVerticalScroll";

    public const string TabRatio = "tabRatio";

    public const string Visibility = "visibility";

    public const string WindowHeightAttr = "windowHeight";

    public const string WindowWidthAttr = "windowWidth";

    public const string XWindow = "xWindow";

    public const string YWindowAttr = "yWindow";
    #endregion

    #region breaks

    /// <summary>
    /// rowBreaks and colBreaks carry count and manualBreakCount. Each brk gives the break position
    /// in id, its extent in min and max, and man for a manual break.
    /// </summary>
    public const string RowBreaksElement = "rowBreaks";

    public const string ColBreaksElement = "colBreaks";

    public const string BreakCountAttr = "count";

    public const string ManualBreakCountAttr = "manualBreakCount";

    public const string Brk = "brk";

    public const string BreakIdAttr = "id";

    public const string Man = "man";

    public const string Max = "max";

    public const string Min = "min";
    #endregion

    #region sheetViews

    /// <summary>
    /// A sheetView's view is normal, pageLayout or pageBreakPreview, and each zoom attribute keeps
    /// the scale for one of those views. workbookViewId links the sheet view to a workbookView
    /// entry by zero-based index.
    /// </summary>
    public const string SheetViews = "sheetViews";

    public const string SheetView = "sheetView";

    public const string ShowZeros = "showZeros";

    public const string WorkbookViewId = "workbookViewId";

    public const string ZoomScaleAttr = "zoomScale";

    public const string ZoomScaleNormal = "zoomScaleNormal";

    public const string ZoomScaleSheetLayoutAttr = "zoomScaleSheetLayoutView";

    public const string ZoomScalePageLayoutView = "zoomScalePageLayoutView";

    public const string View = "view";

    public const string PageLayout = "pageLayout";

    public const string PageBreakPreview = "pageBreakPreview";

    public const string Normal = "normal";
    #endregion

    #region User defined xsd simple type values
    #region 1/0 values
    /// <summary>
    /// XML Schema booleans accept 1 and 0 as well as true and false.
    /// </summary>
    public const string BoolSimpleType_1 = "1";

    public const string ZeroString = "0";

    #endregion

    public const string Column = "column";

    public const string Stacked = "stacked";

    public const string Gap = "gap";

    public const string ZeroValue = "zero";

    public const string Span = "span";


    public const string CustomValue = "custom";

    public const string GroupValue = "group";
    #endregion

    #region sheet view extensions

    /// <summary>
    /// When defaultGridColor is off, colorId picks the gridline color from the indexed palette.
    /// </summary>
    public const string ShowGridLines = "showGridLines";

    public const string RightToLeftAttr = "rightToLeft";

    public const string DefaultGridColor = "defaultGridColor";

    public const string ColorId = "colorId";

    #endregion

    #region oleUpdate

    public const string CustomProperties = "customProperties";

    public const string CustomPr = "customPr";

    /// <summary>
    /// ignoredErrors tag name
    /// </summary>
    public const string IgnoredErrors = "ignoredErrors";

    /// <summary>
    /// ignoredError tag name
    /// </summary>
    public const string IgnoredError = "ignoredError";

    /// <summary>
    /// Values of an OLE object's oleUpdate attribute: update always, or only on request.
    /// </summary>
    public const string OLEUPDATE_ONCALL = "OLEUPDATE_ONCALL";

    public const string OleUpdateAlwaysValue = "OLEUPDATE_ALWAYS";
    #endregion

    public const string ExtensionList = "extLst";

    /// <summary>
    /// sqref is a space-separated list of cell ranges, for example "A1:B2 D4".
    /// </summary>
    public const string SqrefAttr = "sqref";

    #endregion

    #region workbook

    /// <summary>
    /// fileVersion
    /// </summary>
    public const string FileVersion = "fileVersion";

    /// <summary>
    /// fileVersion.rupBuild attribute
    /// </summary>
    public const string RupBuild = "rupBuild";

    /// <summary>
    /// fileVersion.lastEdited attribute
    /// </summary>
    public const string LastEdited = "lastEdited";

    /// <summary>
    /// fileVersion.lowestEdited attribute
    /// </summary>
    public const string LowestEdited = "lowestEdited";

    /// <summary>
    /// workbookPr tag name
    /// </summary>
    public const string WorkbookPr = "workbookPr";

    /// <summary>
    /// date1904 attribute
    /// </summary>
    public const string Date1904 = "date1904";

    /// <summary>
    /// fullPrecision 
    /// </summary>
    public const string FullPrecisionAttr = "fullPrecision";

    /// <summary>
    /// appName attribute
    /// </summary>
    public const string AppName = "appName";

    /// <summary>
    /// Current application name
    /// </summary>
    public const string XLName = @"xl";
    private const string WindowProtectionTag = "windowProtection";

    /// <summary>
    /// functionGroups
    /// </summary>
    public const string FunctionGroups = "functionGroups";

    /// <summary>
    /// codeName is written by WriteWorkbookPr only when the workbook's code name is not null.
    /// </summary>
    public const string CodeName = "codeName";

    #endregion

    /// <summary>
    /// spans on a row hints at the columns that hold cells, as first:last, for example "1:5".
    /// </summary>
    internal const string SpansTag = "spans";

    public const string ExtLstTag = "extLst";

    public const string ExtTag = "ext";

    /// <summary>
    /// ca on a formula asks for the cell to be recalculated.
    /// </summary>
    public const string CalcCellAttr = "ca";

    private const int ExtUriLength = 32;

    public const string TransitionEvaluationAttr = "transitionEvaluation";
    public const string ShowRowColHeadersAttr = "showRowColHeaders";

    private const string ExcelVersionString = "12.0000";

    #endregion

    #region Static fields

    /// <summary>
    /// Static fields are shared by every instance; ErrorAttributes and AuxiliaryNames are public
    /// and not readonly, so any code may replace these arrays.
    /// </summary>
    public static IgnoreErrorType[] ErrorAttributes;

    private static string[] CellStyleNames;

    private static string CurrentVersion;

    public static string[] AuxiliaryNames;

    /// <summary>
    /// Being readonly and static, the array reference can be assigned only in a static initializer
    /// or static constructor, but its elements can still change.
    /// </summary>
    private static readonly char[] NameSeparators;

    #endregion

    #region Private members

    /// <summary>
    /// The workbook being written; the constructor sets it after rejecting null.
    /// </summary>
    private XlsWorkbook workbook;
    /// <summary>
    /// Formula helper built in the constructor for this workbook.
    /// </summary>
    private FormulaUtil formulaUtil;
    private RecordExtractor m_extractor;
    private List<Stream> StreamList;
    /// <summary>
    /// Null while unassigned; GetCurrentWorksheet returns it as is.
    /// </summary>
    private XlsWorksheet CurrentWorksheet;

    /// <summary>
    /// Shape writers keyed by numeric record type. The constructor fills this map, and GetWriters
    /// hands out the same instance.
    /// </summary>
    private Dictionary<int, ShapeXmlWriter3> WriterByRecordType = new Dictionary<int, ShapeXmlWriter3>();
    /// <summary>
    /// Alternative writers for the same kind of key; the constructor adds one only for 75, which
    /// also has an entry in the primary map.
    /// </summary>
    private Dictionary<int, ShapeXmlWriter3> AltWriterByRecordType = new Dictionary<int, ShapeXmlWriter3>();
    /// <summary>
    /// Shape writers keyed by the exact runtime type of a shape object; a Dictionary lookup on Type
    /// does not match base or derived types.
    /// </summary>
    private Dictionary<System.Type, ShapeXmlWriter3> m_hashShapeHelpers = new Dictionary<System.Type, ShapeXmlWriter3>();

    #endregion

    #region Constructors

    /// <summary>
    /// Excel 2007 workbook writer constructor
    /// </summary>
    /// <param name="book">Workbook to serialize</param>
    public WorksheetXmlWriter5( XlsWorkbook book )
    {
        // Every later method reads the workbook, so a null book is rejected before any field is
        // set.
        if ( book == null )
            throw new ArgumentNullException( "book" );

        workbook = book;

        // The formula helper gets the invariant culture's number format, so numbers in formula
        // text do not depend on the machine's regional settings; ',' and ';' are passed as its two
        // separator characters.
        formulaUtil = new FormulaUtil(book.AppImplementation,
                    workbook, CultureInfo.InvariantCulture.NumberFormat,
                    ',', ';');

        m_extractor = new RecordExtractor();

        // Dictionary.Add throws on a repeated key, so a record type can be registered only once
        // per map; 75 appears in both maps.
        WriterByRecordType.Add(202, new CommentShapeRecord());

        WriterByRecordType.Add(201, new ShapeSerializerMap());

        WriterByRecordType.Add(75, new ShapeSerializer());

        AltWriterByRecordType.Add(75, new BitmapShapeSerializer());

        // The two picture types get separate PictureShapeSerializer instances, and the two chart
        // types below get separate ChartShapeWriter instances.
        m_hashShapeHelpers.Add(typeof(XlsBitmapShape), new PictureShapeSerializer());
        m_hashShapeHelpers.Add(typeof(ExcelPicture), new PictureShapeSerializer());

        m_hashShapeHelpers.Add(typeof(XlsChartShape), new ChartShapeWriter());
        m_hashShapeHelpers.Add(typeof(Chart), new ChartShapeWriter());

        m_hashShapeHelpers.Add(typeof(XlsTextBoxShape), new TextBoxShapeWriter());

        m_hashShapeHelpers.Add(typeof(XlsLineShape), new LineShapeWriter());

        // Ovals use the text box writer class, with their own instance.
        m_hashShapeHelpers.Add(typeof(XlsOvalShape), new TextBoxShapeWriter());
    }

    #endregion

    #region Helper accessors

    /// <summary>
    /// Returns the live map rather than a copy, so any entries a caller adds or removes change what
    /// this writer holds.
    /// </summary>
    public Dictionary<int, ShapeXmlWriter3> GetAltWriters()
    {
        return AltWriterByRecordType;
    }

    /// <summary>
    /// Also returns the live map, so the same sharing applies.
    /// </summary>
    public Dictionary<int, ShapeXmlWriter3> GetWriters()
    {
        return WriterByRecordType;
    }

    #endregion

    /// <summary>
    /// Virtual, so a derived writer can report another format version; this class reports the 2007
    /// format.
    /// </summary>
    public virtual ExcelVersion Version
    {
        get { return ExcelVersion.Version2007; }
    }

    /// <summary>
    /// Worksheet we are serializing at the moment
    /// </summary>
    internal XlsWorksheet GetCurrentWorksheet()
    {
        return CurrentWorksheet;
    }

    /// <summary>
    /// Writes the content-types part: vmlRelationIds supplies the Default entries and relationIds
    /// the Override entries. All three arguments are checked before any output, so a failed check
    /// leaves the writer untouched.
    /// </summary>
    public void Serialize(XmlWriter writer, IDictionary<string, string> vmlRelationIds, IDictionary<string, string> relationIds)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (vmlRelationIds == null)
            throw new ArgumentNullException("vmlRelationIds");

        if (relationIds == null)
            throw new ArgumentNullException("relationIds");

        // Passing true writes standalone="yes" in the XML declaration.
        writer.WriteStartDocument(true);

        // The Types root goes in the content-types namespace, which the child calls below also
        // receive.
        writer.WriteStartElement(TypesElement, ContentTypesNamespace);

        //default declarations, standard extensions
        this.SerializeAttribute(writer, vmlRelationIds, ExtensionElement, ContentTypesNamespace, DefaultElement, null);

        //parts of the package which are not identified by default declarations
        this.SerializeAttribute(writer, relationIds, PartNameAttr, ContentTypesNamespace, OverrideElement, new AttributeWriteContext());

        // Closes only Types; ending and flushing the document is left to the caller.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes workbook into XML writer.
    /// </summary>
    /// <param name="writer">Writer to serialize to.</param>
    /// <param name="wbXmlStream">XML stream for workbook.</param>
    /// <param name="sheetXmlStreams">XML streams for sheets</param>
    /// <exception cref="ArgumentNullException">writer is null.</exception>
    public void Serialize(XmlWriter writer, Stream wbXmlStream, Stream wbStream,
                          List<Dictionary<string, string>> sheetXmlStreams,
                          RelationsCollection wsRelations,
                        Dictionary<XlsPivotCache, string> pivotCacheXmlStreams,
                        Stream sharedStringsStream)
    {
        // Only writer is checked; the other arguments pass straight to the helpers.
        if (writer == null)
            throw new ArgumentNullException("writer");

        // The workbook root sits in the main SpreadsheetML namespace, which becomes the default
        // namespace for its children.
        writer.WriteStartElement(WorkbookElement, Worksheet);
        // Declares xmlns:r on the root, so every r:id the helpers below write can use that prefix
        // without a local declaration.
        writer.WriteAttributeString("xmlns", RelationshipPrefix, null, OfficeDocumentRelation);

        // The helper calls run in the order their output must appear, because SpreadsheetML
        // defines the workbook's children as an ordered sequence that begins with fileVersion and
        // workbookPr; moving a call can produce a part that readers reject.
        SerializeFileVersion(writer, workbook.DataHolder.GetExcelProperties());

        WriteWorkbookPr(writer);

        SerializeProtection(writer);

        WriteBookViews(writer, sheetXmlStreams);

        WriteTabSheets(writer);

        SerializeStream(writer, sharedStringsStream);

        SerializeHorzLinks(writer, wsRelations);

        SerializeInnerNames(writer);

        // calcPr comes after the defined names and before the pivot-cache helper, which matches
        // the schema sequence.
        WriteCalcPr(writer);

        SerializeQueryTablesNames(writer, pivotCacheXmlStreams, wsRelations);

        SerializeStream(writer, wbStream);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the calcPr element with its fullPrecision, calcMode and calcId attributes.
    /// </summary>
    private void WriteCalcPr(XmlWriter writer)
    {
        writer.WriteStartElement(eCalcPr);

        // fullPrecision is the inverse of IsDisplayPrecision, so a workbook that calculates with
        // displayed precision gets fullPrecision false.
        bool display = !workbook.IsDisplayPrecision;

        WriteAttribute(writer, FullPrecisionAttr, display, !display);

        ExcelCalculationMode calculationMode = workbook.CalculationOptions.CalculationMode;

        WriteAttribute(writer, eCalcMode, calculationMode, ExcelCalculationMode.Auto);

        // calcId comes from the data holder's WorkbookExtId string rather than from a fixed
        // number.
        WriteStringAttribute(writer, eCalcId, workbook.DataHolder.WorkbookExtId, null);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes workbookPr with date1904 and, when present, codeName.
    /// </summary>
    private void WriteWorkbookPr(XmlWriter writer)
    {
        writer.WriteStartElement(WorkbookPr);
        // date1904 switches serial date values to the 1904 date system instead of the 1900 one.
        WriteAttribute(writer, Date1904, workbook.Date1904, false);

        // Only null skips codeName; an empty string is still written as an empty attribute.
        if (workbook.CodeName != null)
            writer.WriteAttributeString(CodeName, workbook.CodeName);

        writer.WriteEndElement();
    }
}
