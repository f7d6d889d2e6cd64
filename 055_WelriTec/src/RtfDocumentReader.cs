/*
 * Holds the reading state for turning a brace-and-backslash markup stream into a Document,
 * together with accessors over that state. The constructor fixes the text encoding, detecting it
 * from the stream when none is given, then rewinds the stream, wraps it in an RtfInputStream and
 * passes it to LoadDocument. Containers are created lazily and in a chain: CreateColumn calls
 * CreateSection, which adds a section to the document and makes its body the current body. Row
 * format, tab stop, colour and name map are likewise built on first access. Many fields are paired
 * with stacks of the same type.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.License;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

internal partial class RtfDocumentReader : IDisposable
{
    internal string GetDefaultFontName()
    {
        return this.defaultFontName;
    }

    internal string GetDefaultLanguage()
    {
        return this.defaultLanguage;
    }

    /// <summary>
    /// When a lexer is attached, the hex data it reads replaces rawText and is returned. Without a
    /// lexer the previous rawText is returned unchanged, which is the empty string if nothing was
    /// ever read.
    /// </summary>
    internal string ReadHexText()
    {
        if (this.lexer != null)
        {
            this.rawText = this.lexer.ReadHexData();
        }
        return this.rawText;
    }

    /// <summary>
    /// Same pattern as ReadHexText but takes the lexer's binary data, so both methods share and
    /// overwrite the same rawText field.
    /// </summary>
    internal string ReadBinaryText()
    {
        if (this.lexer != null)
        {
            this.rawText = this.lexer.ReadBinaryData();
        }
        return this.rawText;
    }

    public int GetRowIndex()
    {
        return this.rowIndex;
    }

    public int GetColumnIndex()
    {
        return this.columnIndex;
    }

    public Body GetBody()
    {
        return this.currentBody;
    }

    /// <summary>
    /// Returns the same paragraph on every call until currentParagraph is replaced, so format
    /// initialisation runs once per paragraph. If currentParagraph holds an IParagraph that is not
    /// a Paragraph, the as cast yields null and no new paragraph is made.
    /// </summary>
    protected Paragraph CreateParagraph()
    {
        if (this.currentParagraph == null)
        {
            this.currentParagraph = new Paragraph(this.document);
            this.InitParagraphFormat(this.currentParagraph.Format);
        }
        return this.currentParagraph as Paragraph;
    }

    /// <summary>
    /// Goes through CreateSection so that a section exists before the column is added to it. The
    /// column is added with both arguments zero and is then reused until SetColumn replaces it.
    /// </summary>
    protected Column CreateColumn()
    {
        if (this.currentColumn == null)
        {
            this.currentColumn = this.CreateSection().AddColumn(0f, 0f);
        }
        return this.currentColumn;
    }

    protected void SetColumn(Column value)
    {
        this.currentColumn = value;
    }

    /// <summary>
    /// The first call adds a section to the document, applies the default page setup, enables equal
    /// column widths and records the section's body as currentBody. Later calls return that section
    /// without touching the document. In this class, currentBody is set only here.
    /// </summary>
    protected ISection CreateSection()
    {
        if (this.currentSection == null)
        {
            this.currentSection = this.document.AddSection();
            this.SetDefaultPageSetup(this.currentSection);
            this.currentSection.PageSetup.EqualColumnWidth = true;
            this.currentBody = this.currentSection.Body;
        }
        return this.currentSection;
    }

    protected ListStyle GetListStyle()
    {
        return this.listStyle;
    }

    protected void SetListStyle(ListStyle value)
    {
        this.listStyle = value;
    }

    protected ListLevel GetListLevel()
    {
        return this.listLevel;
    }

    protected void SetListLevel(ListLevel value)
    {
        this.listLevel = value;
    }

    public FontDefinition GetCurrentDestination()
    {
        return this.currentFont;
    }

    /// <summary>
    /// The code page of the new font is applied only when it is zero or greater, so a negative
    /// value leaves the current code page as it is. The value must not be null, because its code
    /// page is read at once.
    /// </summary>
    public void SetCurrentFont(FontDefinition value)
    {
        this.currentFont = value;
        if (this.currentFont.GetCodePage() >= 0)
        {
            this.SetCodePage(this.currentFont.GetCodePage());
        }
    }

    /// <summary>
    /// Creates an empty RtfColor on first use and stores it, so callers always get a non-null
    /// colour that stays shared until SetCurrentColor replaces it.
    /// </summary>
    public RtfColor GetDocumentState()
    {
        if (this.currentColor == null)
        {
            this.currentColor = new RtfColor();
        }
        return this.currentColor;
    }

    public void SetCurrentColor(RtfColor value)
    {
        this.currentColor = value;
    }

    public ITable GetTable()
    {
        return this.table;
    }

    public void SetTable(ITable value)
    {
        this.table = value;
    }

    public RtfTableType GetTableType()
    {
        return this.tableType;
    }

    /// <summary>
    /// Passes the new value on to the lexer, when one is attached, so the reader and the lexer keep
    /// the same table type.
    /// </summary>
    public void SetTableType(RtfTableType value)
    {
        this.tableType = value;
        if (this.lexer != null)
        {
            this.lexer.SetTableType(value);
        }
    }

    public TableRow GetTableRow()
    {
        return this.tableRow;
    }

    public void SetTableRow(TableRow value)
    {
        this.tableRow = value;
    }

    public TableCell GetTableCell()
    {
        return this.tableCell;
    }

    public void SetTableCell(TableCell value)
    {
        this.tableCell = value;
    }

    public CellFormat GetCellFormat()
    {
        return this.cellFormat;
    }

    public void SetCellFormat(CellFormat value)
    {
        this.cellFormat = value;
    }

    /// <summary>
    /// On first access, builds a row format with all paddings zero and fixed layout, bound to the
    /// current document. The same object is then returned until SetRowFormat replaces it.
    /// </summary>
    internal RowFormat GetRowFormat()
    {
        if (this.rowFormat == null)
        {
            this.rowFormat = new RowFormat();
            this.rowFormat.Paddings.All = 0f;
            this.rowFormat.LayoutType = LayoutType.Fixed;
            this.rowFormat.SetDocument(this.document);
        }
        return this.rowFormat;
    }

    internal void SetRowFormat(RowFormat value)
    {
        this.rowFormat = value;
    }

    /// <summary>
    /// Creates and stores an empty TabStopInfo if none is set, so the result is never null.
    /// </summary>
    internal TabStopInfo GetCurrentParagraphState()
    {
        if (this.currentTabStop == null)
        {
            this.currentTabStop = new TabStopInfo();
        }
        return this.currentTabStop;
    }

    internal void SetCurrentTabStop(TabStopInfo value)
    {
        this.currentTabStop = value;
    }

    /// <summary>
    /// Peeks at the top dictionary without removing it, so writes go into the state that is on the
    /// stack. When the stack is empty a fresh dictionary is returned but not stored, so anything
    /// written to it is lost and the next call returns another new one.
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
    /// Builds the dictionary on first use, so nameMap stays null until a caller needs it.
    /// </summary>
    private Dictionary<string, string> GetNameMap()
    {
        if (this.nameMap == null)
        {
            this.nameMap = new Dictionary<string, string>();
        }
        return this.nameMap;
    }

    /// <summary>
    /// The start position is saved before DetectEncoding runs, because detection reads from the
    /// stream. Restoring it lets the input stream begin at the same byte. Because of this, the
    /// stream must support setting Position even when an encoding is supplied.
    /// </summary>
    public RtfDocumentReader(Document document, Stream stream, Encoding encoding)
    {
        long position = stream.Position;
        if (encoding == null)
        {
            encoding = this.DetectEncoding(stream);
        }
        stream.Position = position;
        RtfInputStream input = new RtfInputStream(stream, encoding);
        this.LoadDocument(document, input);
    }

    /// <summary>
    /// The constants from here to Semicolon are the single-character tokens of the markup: group
    /// delimiters, the control-word escape, and the space, line-break and separator characters.
    /// </summary>
    private const string OpenBrace = "{";

    private const string CloseBrace = "}";

    private const string Backslash = "\\";

    private const string Space = " ";

    private const string CarriageReturn = "\r";

    private const string LineFeed = "\n";

    private const string Semicolon = ";";

    private const string PictKeyword = "pict";

    /// <summary>
    /// One point is 20 twips, so a measure of 240 twips divided by this constant gives 12 points.
    /// </summary>
    private const int TwipsPerPoint = 20;

    /// <summary>
    /// Fifty fiftieths make one percent, so a stored value of 5000 divided by 50 gives 100 percent.
    /// </summary>
    private const int FiftiethsPerPercent = 50;

    /// <summary>
    /// Matches runs of word characters and forward slashes; the doubled slash in the class adds
    /// nothing beyond a single slash.
    /// </summary>
    private Regex wordRegex = new Regex("[\\w//]+");

    /// <summary>
    /// Matches a single decimal digit anywhere in the input, not a whole number.
    /// </summary>
    private Regex digitRegex = new Regex("[\\d]");

    /// <summary>
    /// Matches runs of ASCII letters, digits and hyphens, so a control word and a signed number
    /// such as "-120" each match as a single run.
    /// </summary>
    private Regex tokenRegex = new Regex("[A-Za-z0-9\\-]+");

    private RtfLexer lexer;

    private string defaultFontName;

    private string defaultLanguage;

    private string tokenText;

    private string previousTokenText;

    private string keyword;

    private string keywordParameter;

    private string groupName;

    private string styleName;

    private int groupLevel;

    private int textLevel;

    private int skipCount;

    /// <summary>
    /// Starts as None, and the lexer is told of every change through SetTableType.
    /// </summary>
    private RtfTableType tableType = RtfTableType.None;

    private int fontIndex;

    private FontDefinition currentFontEntry;

    private Dictionary<string, FontDefinition> fontTable = new Dictionary<string, FontDefinition>();

    private Dictionary<int, RtfColor> colorTable = new Dictionary<int, RtfColor>();

    private Stack<string> groupStack = new Stack<string>();

    private Stack<Dictionary<string, FontDefinition>> fontTableStack = new Stack<Dictionary<string, FontDefinition>>();

    private Stack<Dictionary<int, RtfColor>> colorTableStack = new Stack<Dictionary<int, RtfColor>>();

    private Dictionary<int, CellFormat> cellFormats = new Dictionary<int, CellFormat>();

    private BodyRegionCollection bodyItems;

    private bool isGroupStart;

    private bool isKeywordStart;

    /// <summary>
    /// Starts at 1, not 0.
    /// </summary>
    private int currentLevel = 1;

    private IParagraph currentParagraph;

    private ISection currentSection;

    private Document document;

    private RtfDocumentReader.CharFormatState characterFormat;

    private RtfDocumentReader.CharFormatState previousCharacterFormat;

    private RtfDocumentReader.CharFormatState baseCharacterFormat;

    private RtfDocumentReader.ShapeLayout shapeLayout;

    private Stack<int> unicodeSkipStack = new Stack<int>();

    private Stack<string> keywordStack = new Stack<string>();

    private Stack<string> styleNameStack = new Stack<string>();

    private Stack<string> bookmarkStack = new Stack<string>();

    private Stack<string> listIdStack = new Stack<string>();

    private Stack<Dictionary<int, CellFormat>> cellFormatStack = new Stack<Dictionary<int, CellFormat>>();

    private Stack<Dictionary<int, CellFormat>> nestedCellFormatStack = new Stack<Dictionary<int, CellFormat>>();

    private Stack<RtfDocumentReader.CharFormatState> characterFormatStack = new Stack<RtfDocumentReader.CharFormatState>();

    private FontDefinition currentFont;

    private RtfTokenType tokenType;

    private RtfColor currentColor;

    private bool isColorTable;

    private bool isFontTable;

    private bool isStyleSheet;

    private bool isListTable;

    private bool isListOverrideTable;

    private bool isInfoGroup;

    private bool isPicture;

    private bool isShape;

    private bool isField;

    private bool isFieldInstruction;

    private bool isFieldResult;

    private IPicture currentPicture;

    private ParagraphFormat paragraphFormat;

    private ListFormat listFormat;

    private ITextRange currentTextRange;

    private bool isListText;

    private bool isListLevel;

    private bool isListOverride;

    private RtfDocumentReader.ColumnState columnState;

    private ListStyle listStyle;

    private ListLevel listLevel;

    /// <summary>
    /// Starts at -1 rather than 0, so the index must be assigned before it can point at a level.
    /// </summary>
    private int listLevelIndex = -1;

    private string listId;

    private bool isListStyleApplied;

    private ListStyle overrideListStyle;

    private int listOverrideCount;

    private Dictionary<string, string> nameMap;

    private Dictionary<string, ListStyle> listStyles = new Dictionary<string, ListStyle>();

    private Dictionary<string, string> listOverrides = new Dictionary<string, string>();

    private Dictionary<string, Style> styles = new Dictionary<string, Style>();

    private Stack<Dictionary<string, ListStyle>> listStyleStack = new Stack<Dictionary<string, ListStyle>>();

    private Stack<Dictionary<string, string>> listOverrideStack = new Stack<Dictionary<string, string>>();

    private Stack<Dictionary<string, Style>> styleTableStack = new Stack<Dictionary<string, Style>>();

    private string currentStyleId;

    private Dictionary<string, object> currentProperties;

    private bool isTableRow;

    private bool isNestedTable;

    private ITable table;

    private TableRow tableRow;

    private TableCell tableCell;

    /// <summary>
    /// cellIndex, lastCellIndex and tableNestingLevel all start at -1, one below zero.
    /// </summary>
    private int cellIndex = -1;

    private int lastCellIndex = -1;

    private int tableNestingLevel = -1;

    private bool isCellEnd;

    private bool isRowEnd;

    private CellFormat cellFormat;

    private RowFormat rowFormat;

    private bool isFirstRow;

    private bool isLastRow;

    private bool isHeaderFooterStart;

    private bool inHeaderFooter;

    private HeaderFooterType headerFooterType;

    private float tabPosition;

    private TabJustification tabJustification;

    private TabLeader tabLeader;

    private bool isTabStop;

    private bool isPageBreak;

    private Body currentBody;

    private int columnIndex;

    private int rowIndex;

    private bool isDocumentProperty;

    private string propertyName;

    private object propertyValue;

    private PropertyType propertyType;

    private bool isCustomProperty;

    private Stack<Body> bodyStack = new Stack<Body>();

    private Stack<Table> nestedTableStack = new Stack<Table>();

    private bool isSectionStart;

    private bool isColumnBreak;

    private Column currentColumn;

    private Style currentStyle;

    private string currentStyleName;

    /// <summary>
    /// Section numbering starts at 1.
    /// </summary>
    private int sectionIndex = 1;

    private int unicodeSkipCount;

    private Dictionary<int, TabStopInfo> tabStops = new Dictionary<int, TabStopInfo>();

    private Stack<Dictionary<int, TabStopInfo>> tabStopStack = new Stack<Dictionary<int, TabStopInfo>>();

    private TabStopInfo currentTabStop;

    private int tabIndex;

    private int tabCount;

    private bool isTabLeader;

    private bool isTabBar;

    /// <summary>
    /// pageStart, columnCount and lineNumberStart all start at 1; a column count of 1 matches the
    /// single column a section has before any column setting is read.
    /// </summary>
    private int pageStart = 1;

    private int columnCount = 1;

    private int lineNumberStart = 1;

    private bool isColumnCountSet;

    private bool isPageBorder;

    private Stack<string> tableKeywordStack = new Stack<string>();

    private Stack<RtfDocumentReader.CharFormatState> savedCharacterFormats = new Stack<RtfDocumentReader.CharFormatState>();

    private Stack<RowFormat> rowFormatStack = new Stack<RowFormat>();

    private Stack<RowFormat> nestedRowFormatStack = new Stack<RowFormat>();

    private bool isPictureData;

    private string pictureData;

    private bool isHexPicture;

    private bool isBinaryData;

    private string imageType;

    private byte[] imageBytes;

    private Stack<string> pictureStack = new Stack<string>();

    private FieldCode fieldCode = new FieldCode();

    private BlockBuffer blockBuffer = new BlockBuffer();

    private Stack<FieldCode> fieldCodeStack = new Stack<FieldCode>();

    private bool isFieldCode;

    private Stack<string> fieldGroupStack = new Stack<string>();

    private Stack<Dictionary<string, object>> propertiesStack = new Stack<Dictionary<string, object>>();

    private bool isPictureGroup;

    private DocPicture picture;

    private bool isShapeInstruction;

    private bool isShapeProperty;

    private bool isShapeName;

    private bool isShapeValue;

    private RtfDocumentReader.ColumnState defaultColumnState;

    private bool isShapeText;

    private string shapePropertyName;

    private Stack<string> shapeGroupStack = new Stack<string>();

    private bool isShapeResult;

    private Paragraph previousParagraph;

    private RtfDocumentReader.CharFormatState listCharacterFormat;

    private ParagraphFormat defaultParagraphFormat = new ParagraphFormat();

    private CharacterFormat defaultCharFormat = new CharacterFormat();

    private int styleIndex = -1;

    private bool isStyleDefinition;

    private NameCounter nameCounter;

    /// <summary>
    /// Footnote, endnote and list counters start at 1.
    /// </summary>
    private int footnoteNumber = 1;

    private int endnoteNumber = 1;

    private int listNumber = 1;

    private Stack<int> listNumberStack = new Stack<int>();

    /// <summary>
    /// Starts at -1 rather than at a level number.
    /// </summary>
    private int outlineLevel = -1;

    private bool isFootnote;

    private Stack<string> shapeStack = new Stack<string>();

    private ShapeObject currentShape;

    private ShapeGeometry shapeGeometry;

    private bool isShapeGeometry;

    private double shapeWidth;

    private double shapeHeight;

    private int shapeZOrder;

    private int shapeId;

    private Stack<string> shapeTextStack = new Stack<string>();

    private Stack<Body> shapeBodyStack = new Stack<Body>();

    private Stack<IParagraph> paragraphStack = new Stack<IParagraph>();

    private Stack<bool> shapeFlagStack = new Stack<bool>();

    private Stack<ShapeObject> shapeObjectStack = new Stack<ShapeObject>();

    private Stack<string> textBoxStack = new Stack<string>();

    private RtfDocumentState documentState = new RtfDocumentState();

    private bool isTextBox;

    private bool isTextBoxContent;

    private bool isHyperlink;

    private bool isHyperlinkField;

    /// <summary>
    /// hyperlinkUrl and hyperlinkText start as empty strings rather than null, so string operations
    /// on them need no null check.
    /// </summary>
    private string hyperlinkUrl = string.Empty;

    private string hyperlinkText = string.Empty;

    private bool isFormField;

    private bool isFormFieldData;

    private Stack<bool> formFieldStack = new Stack<bool>();

    private TextBox textBox;

    private bool isUnicode;

    private Encoding encoding;

    private Decoder decoder;

    private List<byte> pendingBytes = new List<byte>();

    private int codePage;

    /// <summary>
    /// Declared without an initializer, so it is null until assigned and must be created before any
    /// push or pop.
    /// </summary>
    private Stack<string> codePageStack;

    private Stack<bool> unicodeFlagStack = new Stack<bool>();

    private string[] fieldKeywords;

    /// <summary>
    /// Starts empty, so ReadHexText and ReadBinaryText return an empty string, not null, when no
    /// lexer has supplied data.
    /// </summary>
    private string rawText = string.Empty;

    private bool isRawText;

    private Stack<string> footnoteStack = new Stack<string>();

    private Footnote footnote;

    private bool isFootnoteText;

    /// <summary>
    /// Starts true so that the first paragraph read can be told apart from later ones.
    /// </summary>
    private bool isFirstParagraph = true;

    private Stack<string> savedGroupStack = new Stack<string>();

    private Stack<Paragraph> savedParagraphStack = new Stack<Paragraph>();

    private Stack<Body> savedBodyStack = new Stack<Body>();

    private Stack<Dictionary<int, CellFormat>> savedCellFormatStack = new Stack<Dictionary<int, CellFormat>>();

    private Stack<ITable> savedTableStack = new Stack<ITable>();

    private Stack<TableRow> savedRowStack = new Stack<TableRow>();

    private Stack<TableCell> savedCellStack = new Stack<TableCell>();

    private int savedDepth;

    private bool isOleObject;

    private int oleObjectType;

    private bool isObjectData;

    private bool isObjectResult;

    private bool isObjectClass;

    private Stack<string> objectStack = new Stack<string>();

    /// <summary>
    /// Like codePageStack, declared without an initializer and so null until assigned.
    /// </summary>
    private Stack<string> objectDataStack;

    private bool isOle;

    private DocOleObject oleObject;

    private bool isOleLinked;

    private bool isOleEmbedded;

    /// <summary>
    /// Starts as an empty string, not null.
    /// </summary>
    private string oleClassName = string.Empty;
}
