/*
 * Holds the running state of an RTF reader as it turns tokens into WelriTec document objects. The
 * state covers the current group, destination and formatting, tables, lists, styles, shapes,
 * pictures, fields, footnotes, comments and bookmarks. Many fields are paired with a stack of the
 * same type, so a whole value or table can be pushed and later brought back. Most accessors only
 * get or set a field. Several build their object on first use (paragraph, section, column, row
 * format, paragraph style, list override, name map, paddings), and GetSection is also where the
 * current body is first bound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Office;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.OMath;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shapes.StrokeFormats.Arrow;
using WelriTec.Fields.Shapes.StrokeFormats.Pattern;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Lists;
using LanvoDex.Encryption;
using LanvoDex.General.Encryption;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Literal RTF delimiters: a group opens with a brace and closes with the matching one, and a
    /// control word starts with a backslash.
    /// </summary>
    private const string GroupStart = "{";
    private const string GroupEnd = "}";
    private const string ControlPrefix = "\\";
    private const string Space = " ";
    /// <summary>
    /// RTF treats a bare carriage return or line feed in the source as insignificant, so these are
    /// kept as strings that can be compared with a token.
    /// </summary>
    private const string CarriageReturn = "\r";
    private const string LineFeed = "\n";
    private const string Separator = ";";
    /// <summary>
    /// Control word that opens a picture destination, written without its leading backslash.
    /// </summary>
    private const string PictureKeyword = "pict";
    /// <summary>
    /// RTF measures lengths in twips, twenty to a point, so 240 twips is 240 / 20 = 12 pt.
    /// </summary>
    private const int TwipsPerPoint = 20;
    private const int DefaultLimit = 50;
    private Regex wordRegex;
    private Regex digitRegex;
    private Regex hexRegex;
    private RtfTokenizer tokenizer;
    private string currentText;
    private string fontName;
    private string tokenText;
    private string previousToken;
    private string controlWord;
    private string controlValue;
    private string destination;
    private string pendingKeyword;
    /// <summary>
    /// Nesting level of RTF groups while reading.
    /// </summary>
    private int groupDepth;
    private int fontIndex;
    private int colorIndex;
    /// <summary>
    /// Has a setter that also forwards the value to the tokenizer, so the two stay in step while a
    /// tokenizer exists.
    /// </summary>
    private ShapeKind formatState;
    private int styleIndex;
    private StyleDefinition pendingStyle;
    /// <summary>
    /// Style definitions keyed by string. styleTableStack has the same element type, so an entire
    /// table can be pushed onto it.
    /// </summary>
    private Dictionary<string, StyleDefinition> styleTable = new Dictionary<string, StyleDefinition>();
    /// <summary>
    /// List override entries keyed by integer, paired with listOverrideStack in the same way
    /// styleTable is paired with styleTableStack.
    /// </summary>
    private Dictionary<int, BorderSpec> listOverrides = new Dictionary<int, BorderSpec>();
    private Stack<string> tokenStack = new Stack<string>();
    private Stack<Dictionary<string, StyleDefinition>> styleTableStack = new Stack<Dictionary<string, StyleDefinition>>();
    private Stack<Dictionary<int, BorderSpec>> listOverrideStack = new Stack<Dictionary<int, BorderSpec>>();
    /// <summary>
    /// Cell formats keyed by integer. cellFormatStack and nestedCellFormatStack hold whole
    /// dictionaries of this type.
    /// </summary>
    private Dictionary<int, CellFormat> cellFormats = new Dictionary<int, CellFormat>();
    private BodyRegionCollection bodyRegions;
    private bool isInTable;
    private bool isRowEnded;
    private int cellIndex;
    /// <summary>
    /// Paragraphs collected by the reader.
    /// </summary>
    private List<Paragraph> paragraphs;
    /// <summary>
    /// Stays null until GetParagraph creates one, or until it is assigned some other way.
    /// </summary>
    private IParagraph currentParagraph;
    /// <summary>
    /// Stays null until GetSection adds a section to the document.
    /// </summary>
    private ISection currentSection;
    private Document document;
    /// <summary>
    /// Three format slots: current, previous and base. formatStack and savedFormatStack hold values
    /// of the same type.
    /// </summary>
    private BreakFormatSource currentFormat;
    private BreakFormatSource previousFormat;
    private BreakFormatSource baseFormat;
    private ListState listState;
    private Stack<int> depthStack = new Stack<int>();
    private Stack<string> fontStack = new Stack<string>();
    private Stack<string> colorStack = new Stack<string>();
    private Stack<string> styleStack = new Stack<string>();
    private Stack<string> destinationStack = new Stack<string>();
    private Stack<Dictionary<int, CellFormat>> cellFormatStack = new Stack<Dictionary<int, CellFormat>>();
    private Stack<Dictionary<int, CellFormat>> nestedCellFormatStack = new Stack<Dictionary<int, CellFormat>>();
    private Stack<BreakFormatSource> formatStack = new Stack<BreakFormatSource>();
    private Stack<BreakFormatSource> savedFormatStack = new Stack<BreakFormatSource>();
    private StyleDefinition currentStyle;
    private RtfTokenType tokenType;
    /// <summary>
    /// Created on demand by GetListOverride when null.
    /// </summary>
    private BorderSpec listOverride;
    private bool isPicture;
    private bool isShapeText;
    private bool isListText;
    private bool isFontTable;
    private bool isColorTable;
    private bool isStyleSheet;
    private bool isListTable;
    private bool isListOverrideTable;
    private bool isInfo;
    private bool isFootnote;
    private bool isHeaderFooter;
    private IPicture picture;
    private ParagraphFormat paragraphFormat;
    private ListFormat listFormat;
    private ITextRange textRange;
    private bool isNewParagraph;
    private bool isNewSection;
    private bool isNewRow;
    /// <summary>
    /// Page layout for the document. sectionLayout holds a separate one.
    /// </summary>
    private PageLayout pageLayout;
    private ListStyle listStyle;
    private ListLevel listLevel;
    private int listLevelIndex;
    private string listName;
    private bool isListStyleName;
    private ListStyle overrideListStyle;
    private int listId;
    /// <summary>
    /// Created on demand by GetListNameMap rather than at construction.
    /// </summary>
    private Dictionary<string, string> listNameMap;
    private Dictionary<string, ListStyle> listStyles = new Dictionary<string, ListStyle>();
    private Dictionary<string, string> styleNames = new Dictionary<string, string>();
    private Dictionary<string, Style> styles = new Dictionary<string, Style>();
    private Stack<Dictionary<string, ListStyle>> listStylesStack = new Stack<Dictionary<string, ListStyle>>();
    private Stack<Dictionary<string, string>> styleNamesStack = new Stack<Dictionary<string, string>>();
    private Stack<Dictionary<string, Style>> stylesStack = new Stack<Dictionary<string, Style>>();
    private string styleName;
    /// <summary>
    /// Property bag. propertiesStack holds whole bags, and GetCurrentProperties reads the top one.
    /// </summary>
    private Dictionary<string, object> properties;
    private Dictionary<int, string> fontNames = new Dictionary<int, string>();
    private Stack<bool> flagStack = new Stack<bool>();
    private string fieldCode;
    /// <summary>
    /// Starts true, unlike the other flags, which start false by default.
    /// </summary>
    private bool isFirstParagraph = true;
    private bool isNestedTable;
    private ITable table;
    private TableRow row;
    private TableCell cell;
    private int rowIndex;
    private int columnIndex;
    private int nestingLevel;
    private bool isCellEnded;
    private bool isRowStarted;
    private bool isLastRow;
    private CellFormat cellFormat;
    private RowFormat rowFormat;
    private bool isCellMerged;
    private bool isVerticalMerge;
    private bool isHorizontalMerge;
    private bool isTableRow;
    private bool isTableCell;
    private string borderName;
    private string borderValue;
    private bool isBorder;
    private bool isCellBorder;
    private bool isParagraphBorder;
    private HeaderFooterType headerFooterType;
    private float tabPosition;
    private TabJustification tabJustification;
    private TabLeader tabLeader;
    private bool isTab;
    private bool isTabBar;
    /// <summary>
    /// Set by GetSection when it creates a section, and returned by GetCurrentBody.
    /// </summary>
    private Body body;
    private int columnCount;
    private int columnSpacing;
    private bool isDocumentProperty;
    private string propertyName;
    private object propertyValue;
    private PropertyType propertyType;
    private bool isCustomProperty;
    /// <summary>
    /// bodyStack and tableStack let the current body and table be put aside and taken back.
    /// </summary>
    private Stack<Body> bodyStack = new Stack<Body>();
    private Stack<Table> tableStack = new Stack<Table>();
    private bool isColumn;
    private bool isColumnBreak;
    private Column column;
    private Style style;
    private string styleId;
    private int styleNumber;
    private int nextStyle;
    private Dictionary<int, DefaultParagraphFormat> paragraphStyles;
    private Stack<Dictionary<int, DefaultParagraphFormat>> paragraphStylesStack = new Stack<Dictionary<int, DefaultParagraphFormat>>();
    private DefaultParagraphFormat paragraphStyle;
    /// <summary>
    /// Spacing and indent values start at zero. They are integers, so a twip-based unit would fit.
    /// </summary>
    private int spaceBefore = 0;
    private int spaceAfter = 0;
    private bool isAutoSpaceBefore;
    private bool isAutoSpaceAfter;
    private int leftIndent = 0;
    private int rightIndent = 0;
    private int firstLineIndent;
    private bool isKeepNext;
    private bool isKeepLines;
    private bool isPageBreakBefore;
    private Stack<string> groupStack = new Stack<string>();
    private Stack<BreakFormatSource> paragraphFormatStack = new Stack<BreakFormatSource>();
    private Stack<RowFormat> rowFormatStack = new Stack<RowFormat>();
    private Stack<RowFormat> nestedRowFormatStack = new Stack<RowFormat>();
    private bool isPictureData;
    private string pictureType;
    private bool isBinary;
    private bool isHex;
    private string pictureData;
    private byte[] imageBytes;
    private Stack<string> pictureStack = new Stack<string>();
    private DocElement2 field;
    private FieldResult fieldResult;
    private Stack<DocElement2> fieldStack = new Stack<DocElement2>();
    private bool isFieldInstruction;
    private Stack<string> fieldCodeStack = new Stack<string>();
    /// <summary>
    /// Has no initializer, so it is null until assigned.
    /// </summary>
    private Stack<Dictionary<string, object>> propertiesStack;
    private bool isShapePicture;
    private DocPicture shapePicture;
    private bool isShape;
    private bool isShapeProperty;
    private bool isShapeName;
    private bool isShapeValue;
    private PageLayout sectionLayout;
    private bool isSectionStarted;
    private string shapePropertyName;
    private Stack<string> shapeStack = new Stack<string>();
    private bool isParagraphAdded;
    private Paragraph lastParagraph;
    private BreakFormatSource styleFormat;
    private ParagraphFormat styleParagraphFormat;
    private CharacterFormat styleCharacterFormat;
    private int unicodeSkipCount;
    private bool isUnicode;
    /// <summary>
    /// Count fields used while skipping input, with skipCountStack to hold earlier counts.
    /// </summary>
    private ElementSink elementSink;
    private int skipCount;
    private int charCount;
    private int groupLevel;
    private Stack<int> skipCountStack = new Stack<int>();
    private int shapeGroupDepth;
    private bool isShapeGroup;
    private Stack<string> shapeGroupStack = new Stack<string>();
    private ShapeObject shape;
    private ShapeGroup shapeGroup;
    private bool isShapeInGroup;
    private double shapeLeft;
    private double shapeTop;
    private int shapeWidth;
    private int shapeHeight;
    private Stack<string> shapeTextStack = new Stack<string>();
    private Stack<Body> shapeBodyStack = new Stack<Body>();
    private Stack<IParagraph> shapeParagraphStack = new Stack<IParagraph>();
    private Stack<bool> shapeFlagStack = new Stack<bool>();
    private Stack<ShapeObject> shapeObjectStack = new Stack<ShapeObject>();
    private Stack<string> shapeInstructionStack = new Stack<string>();
    private ShapeProperties shapeProperties;
    private bool isShapeResult;
    private bool isTextBox;
    private bool isTextBoxContent;
    private bool isShapeInstruction;
    private string shapePropertyValue;
    private string shapeTextName;
    private bool isDrawing;
    private bool isWrapped;
    private bool isInline;
    private Stack<bool> textBoxStack = new Stack<bool>();
    private TextBox textBox;
    private bool isTextBoxStarted;
    /// <summary>
    /// A System.Text Decoder keeps state between calls, so a multi-byte character split over
    /// several inputs can still be decoded. pendingBytes can hold raw bytes gathered before they
    /// are decoded.
    /// </summary>
    private Encoding encoding;
    private Decoder decoder;
    private List<byte> pendingBytes = new List<byte>();
    private int codePage;
    private Stack<string> encodingStack = new Stack<string>();
    private Stack<bool> unicodeStack = new Stack<bool>();
    private Decoder fontDecoder;
    private Stack<bool> hiddenStack = new Stack<bool>();
    private string[] fontList;
    private string nextText;
    private bool isFootnoteStarted;
    private Stack<string> footnoteStack = new Stack<string>();
    private Footnote footnote;
    private bool isEndnote;
    private bool isFootnoteReference;
    private Stack<string> footnoteGroupStack = new Stack<string>();
    private Stack<Paragraph> footnoteParagraphStack = new Stack<Paragraph>();
    private Stack<Body> footnoteBodyStack = new Stack<Body>();
    private Stack<Dictionary<int, CellFormat>> footnoteCellFormatStack = new Stack<Dictionary<int, CellFormat>>();
    private Stack<ITable> footnoteTableStack = new Stack<ITable>();
    private Stack<TableRow> footnoteRowStack = new Stack<TableRow>();
    private Stack<TableCell> footnoteCellStack = new Stack<TableCell>();
    private int footnoteDepth;
    private bool isComment;
    private int commentDepth;
    private bool isCommentAuthor;
    private bool isCommentStart;
    private bool isCommentEnd;
    private Stack<string> commentStack = new Stack<string>();
    private Stack<string> commentAuthorStack = new Stack<string>();
    private bool isObject;
    private DocOleObject oleObject;
    private bool isObjectData;
    private bool isObjectResult;
    private string objectClass;
    private bool isBookmark;
    private Stack<string> bookmarkStack = new Stack<string>();
    private string bookmarkName;
    /// <summary>
    /// Like propertiesStack, this and the other stacks below without an initializer start as null.
    /// </summary>
    private Stack<ScanState> scanStateStack;
    private ScanState scanState;
    private Stack<ParagraphFormat> savedParagraphFormats = new Stack<ParagraphFormat>();
    private List<BorderNode> borderNodes;
    private BorderNode borderNode;
    private Stack<Paddings> paddingsStack;
    private Paddings paddings;
    private Stack<CellContext> cellContextStack;
    private CellContext cellContext;
    private bool isNestedCell;
    private bool isNestedRow;
    private bool isNestedRowEnded;

    /// <summary>
    /// Returns the text field as it stands, with no refresh from the tokenizer.
    /// </summary>
    internal string GetCurrentText()
    {
        return this.currentText;
    }

    internal string GetFontName()
    {
        return this.fontName;
    }

    /// <summary>
    /// When a tokenizer exists, refreshes nextText from its nnr call before returning it. Without
    /// one, it returns whatever was cached last, which may be null. GetNextText writes the same
    /// cache, so the two calls overwrite each other's result.
    /// </summary>
    internal string GetPendingText()
    {
        if (this.tokenizer != null)
        {
            nextText = this.tokenizer.nnr();
        }
        return nextText;
    }

    /// <summary>
    /// Same pattern as GetPendingText, but the value comes from the tokenizer's nns call. Whichever
    /// of the two runs last decides what nextText holds.
    /// </summary>
    internal string GetNextText()
    {
        if (this.tokenizer != null)
        {
            nextText = this.tokenizer.nns();
        }
        return nextText;
    }

    public int GetColumnSpacing()
    {
        return this.columnSpacing;
    }

    public int GetColumnCount()
    {
        return this.columnCount;
    }

    public Body GetCurrentBody()
    {
        return this.body;
    }

    /// <summary>
    /// Creates the paragraph on first use and resets its format only then. Later calls return the
    /// same object with whatever format it has gained. Because the field is typed IParagraph, the
    /// "as" cast returns null if it holds some other implementation.
    /// </summary>
    protected Paragraph GetParagraph()
    {
        if (this.currentParagraph == null)
        {
            this.currentParagraph = new Paragraph(document);
            this.ResetParagraphFormat(this.currentParagraph.Format);
        }
        return this.currentParagraph as Paragraph;
    }

    /// <summary>
    /// Lazily adds a column with both arguments zero. Because it goes through GetSection, the first
    /// call may also create the document's section and bind the body.
    /// </summary>
    protected Column GetColumn()
    {
        if (this.column == null)
        {
            this.column = this.GetSection().AddColumn(0, 0);
        }
        return this.column;
    }

    /// <summary>
    /// Passing null makes the next GetColumn add a fresh column to the section.
    /// </summary>
    protected void SetColumn(Column A_0)
    {
        this.column = A_0;
    }

    /// <summary>
    /// On first use, adds a section to the document, applies the default page setup, turns on equal
    /// column widths and points body at the new section's body. The setup runs before body is
    /// bound, and every later call returns the same section.
    /// </summary>
    protected ISection GetSection()
    {
        if (this.currentSection == null)
        {
            this.currentSection = document.AddSection();
            this.ApplyDefaultPageSetup(this.currentSection);
            this.currentSection.PageSetup.EqualColumnWidth = true;
            this.body = this.currentSection.Body;
        }
        return this.currentSection;
    }

    /// <summary>
    /// Plain get and set of the list style and list level being built, with no lazy creation.
    /// </summary>
    protected ListStyle GetListStyle()
    {
        return this.listStyle;
    }

    protected void SetListStyle(ListStyle A_0)
    {
        this.listStyle = A_0;
    }

    protected ListLevel GetListLevel()
    {
        return this.listLevel;
    }

    protected void SetListLevel(ListLevel A_0)
    {
        this.listLevel = A_0;
    }

    public StyleDefinition GetCurrentStyle()
    {
        return this.currentStyle;
    }

    /// <summary>
    /// Stores the style, then switches the code page when the style's wnp value is zero or more. A
    /// negative value leaves the current code page unchanged. A null argument throws on the wnp
    /// call.
    /// </summary>
    public void SetCurrentStyle(StyleDefinition A_0)
    {
        this.currentStyle = A_0;
        if (this.currentStyle.wnp() >= 0)
        {
            SetCodePage(this.currentStyle.wnp());
        }
    }

    /// <summary>
    /// Returns the list override, creating an empty BorderSpec when none is set. Calling
    /// SetListOverride(null) makes the next call build a new one.
    /// </summary>
    public BorderSpec GetListOverride()
    {
        if (this.listOverride == null)
        {
            this.listOverride = new BorderSpec();
        }
        return this.listOverride;
    }

    public void SetListOverride(BorderSpec A_0)
    {
        this.listOverride = A_0;
    }

    /// <summary>
    /// Plain get and set for table, row and cell. Unlike the row format, none of these are created
    /// on demand.
    /// </summary>
    public ITable GetTable()
    {
        return this.table;
    }

    public void SetTable(ITable A_0)
    {
        this.table = A_0;
    }

    public ShapeKind GetFormatState()
    {
        return this.formatState;
    }

    /// <summary>
    /// Stores the state and, when a tokenizer exists, passes it to the tokenizer's nno call. With
    /// no tokenizer only the field changes, and a tokenizer assigned later is not told of it by
    /// this method.
    /// </summary>
    public void SetFormatState(ShapeKind A_0)
    {
        this.formatState = A_0;
        if (this.tokenizer != null)
        {
            this.tokenizer.nno(A_0);
        }
    }

    public TableRow GetRow()
    {
        return this.row;
    }

    public void SetRow(TableRow A_0)
    {
        this.row = A_0;
    }

    public TableCell GetCell()
    {
        return this.cell;
    }

    public void SetCell(TableCell A_0)
    {
        this.cell = A_0;
    }

    public CellFormat GetCellFormat()
    {
        return this.cellFormat;
    }

    public void SetCellFormat(CellFormat A_0)
    {
        this.cellFormat = A_0;
    }

    /// <summary>
    /// Builds a default row format on first use: all paddings zero, fixed layout, then the aou call
    /// with the document. Passing null to SetRowFormat brings these defaults back on the next call.
    /// </summary>
    internal RowFormat GetRowFormat()
    {
        if (this.rowFormat == null)
        {
            this.rowFormat = new RowFormat();
            this.rowFormat.Paddings.All = 0;
            this.rowFormat.LayoutType = LayoutType.Fixed;
            this.rowFormat.aou(document);
        }
        return this.rowFormat;
    }

    internal void SetRowFormat(RowFormat A_0)
    {
        this.rowFormat = A_0;
    }

    /// <summary>
    /// Returns the paragraph style, creating an empty DefaultParagraphFormat when the field is
    /// null.
    /// </summary>
    internal DefaultParagraphFormat GetParagraphStyle()
    {
        if (this.paragraphStyle == null)
        {
            this.paragraphStyle = new DefaultParagraphFormat();
        }
        return this.paragraphStyle;
    }

    internal void SetParagraphStyle(DefaultParagraphFormat A_0)
    {
        this.paragraphStyle = A_0;
    }

    /// <summary>
    /// Peeks at the top of propertiesStack without removing it. When the stack is empty, it returns
    /// a new dictionary that is not stored anywhere, so entries written to it are lost.
    /// </summary>
    internal Dictionary<string, object> GetCurrentProperties()
    {
        if (this.propertiesStack.Count > 0)
        {
            return this.propertiesStack.Peek();
        }
        return new Dictionary<string, object>();
    }

    /// <summary>
    /// Creates the name map on first request, so callers never see null from this method.
    /// </summary>
    private Dictionary<string, string> GetListNameMap()
    {
        if (this.listNameMap == null)
        {
            this.listNameMap = new Dictionary<string, string>();
        }
        return this.listNameMap;
    }

    /// <summary>
    /// Creates the paddings object on first request. There is no setter in this class, so the same
    /// instance is returned from then on unless the field is assigned directly.
    /// </summary>
    private Paddings GetPaddings()
    {
        if (paddings == null)
        {
            paddings = new Paddings();
        }
        return paddings;
    }
}
