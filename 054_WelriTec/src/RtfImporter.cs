/*
 * Holds the parser state and accessors for an importer that reads a brace-and-backslash
 * control-word stream (with a picture keyword) into a document model of sections, columns,
 * paragraphs, tables, lists, styles, fields and pictures. Most state lives in paired fields and
 * stacks: a current value for the group being read plus a stack of saved values, such as font
 * tables, color tables, cell formats, styles and text. The Ensure accessors create sections,
 * columns, paragraphs, row formats and border entries on first use. The constructor chooses an
 * encoding, rewinds the stream, wraps it in a lexer and hands off to Initialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Interface;
using System.Text;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Normalized;
using WelriTec.Utilities;
using WelriTec.Utils;
using WelriTec.Fields.OMaths;

internal partial class RtfImporter : IDisposable
{
    /// <summary>
    /// Literal token strings for group open and close, the control prefix, whitespace, line endings
    /// and the separator; the picture keyword is kept beside them.
    /// </summary>
    private const string openBrace = "{";

    private const string closeBrace = "}";

    private const string backslash = "\\";

    private const string space = " ";

    private const string carriageReturn = "\r";

    private const string lineFeed = "\n";

    private const string semicolon = ";";

    private const string pictureKeyword = "pict";

    private const int defaultIndent = 20;

    private const int maxIndent = 50;

    /// <summary>
    /// Each pattern is built once per importer from an encoded string when the field initializers
    /// run, before the constructor body executes.
    /// </summary>
    private Regex ControlWordPattern = new Regex(ClipboardData.b("嬏夒ॐ椊搌狎袐饒魔", 9));

    private Regex ControlSymbolPattern = new Regex(ClipboardData.b("嬏夒ॐ椊搌狎", 9));

    private Regex GroupPattern = new Regex(ClipboardData.b("", 9));

    /// <summary>
    /// Set during initialization; the Resolved accessors and SetTableKind check it for null before
    /// use.
    /// </summary>
    private RtfTextReader Reader;

    private string CurrentKeyword;

    private string CurrentKeyword2;

    private string auxText;

    private string charCodeText;

    private string TargetName;

    private string template;

    private string lastAuthor;

    private string company;

    private int tableDepth;

    private int rowDepth;

    private int cellDepth;

    private RtfTableType TableType = RtfTableType.None;

    private int DefaultCodePage;

    /// <summary>
    /// The current* fields in this block hold the value for the group now being read, and the
    /// matching *Stack fields hold values saved from enclosing groups.
    /// </summary>
    private RtfFont CurrentState;

    private Dictionary<string, RtfFont> FontsByName = new Dictionary<string, RtfFont>();

    private Dictionary<int, BorderEntry> ColorsByIndex = new Dictionary<int, BorderEntry>();

    private Stack<string> GroupKeywordStack = new Stack<string>();

    private Stack<Dictionary<string, RtfFont>> FontTableStack = new Stack<Dictionary<string, RtfFont>>();

    private Stack<Dictionary<int, BorderEntry>> ColorTableStack = new Stack<Dictionary<int, BorderEntry>>();

    private Dictionary<int, CellFormat> CellFormats = new Dictionary<int, CellFormat>();

    private BodyRegionCollection bodyRegions;

    private bool verticalOriginSet;

    private bool horizontalOriginSet;

    /// <summary>
    /// Starts at 1, not 0, so the outermost level already counts as one.
    /// </summary>
    private int NestingLevel = 1;

    private IParagraph currentParagraph;

    private ISection currentSection;

    private Document document;

    private CharacterProperties CurrentFormat;

    private CharacterProperties PreviousFormat;

    private CharacterProperties savedParagraphState;

    private ContextFrame currentAnchor;

    private Stack<int> GroupDepthStack = new Stack<int>();

    private Stack<string> FontNameStack = new Stack<string>();

    private Stack<string> ColorStack = new Stack<string>();

    private Stack<string> ListNameStack = new Stack<string>();

    private Stack<string> ParagraphStyleStack = new Stack<string>();

    private Stack<Dictionary<int, CellFormat>> CellFormatStack = new Stack<Dictionary<int, CellFormat>>();

    private Stack<Dictionary<int, CellFormat>> CellFormatBackupStack = new Stack<Dictionary<int, CellFormat>>();

    private Stack<CharacterProperties> CharacterFormatStack = new Stack<CharacterProperties>();

    private RtfFont CurrentFont;

    private RtfTokenType LastTokenType;

    private BorderEntry CurrentColor;

    private bool isCellPending;

    private bool isRowPending;

    private bool isTableStarted;

    private bool isParagraphOpen;

    private bool IsTextGroup;

    private bool isPicture;

    private bool isBookmark;

    private bool isListItem;

    private bool isHyperlink;

    private bool isFootnote;

    private bool isShape;

    private IPicture currentPicture;

    private ParagraphFormat baseParagraphFormat;

    private ListFormat currentListFormat;

    private ITextRange TextRange;

    private bool IsInParagraph;

    private bool IsInInfoGroup;

    private bool IsBackgroundSet;

    private ColumnFormatState ListContext;

    private ListStyle currentListStyle;

    private ListLevel currentListLevel;

    /// <summary>
    /// Starts at -1, outside the range of valid non-negative ids, until a list id is assigned.
    /// </summary>
    private int CurrentListId = -1;

    private string listName;

    private bool isListStyleApplied;

    private ListStyle pendingListStyle;

    private int listOverrideIndex;

    private Dictionary<string, string> listNameMap;

    private Dictionary<string, ListStyle> ListStyles = new Dictionary<string, ListStyle>();

    private Dictionary<string, string> ListStyleNames = new Dictionary<string, string>();

    private Dictionary<string, Style> DocumentStyles = new Dictionary<string, Style>();

    private Stack<Dictionary<string, ListStyle>> ListStyleStack = new Stack<Dictionary<string, ListStyle>>();

    private Stack<Dictionary<string, string>> ListStyleNameStack = new Stack<Dictionary<string, string>>();

    private Stack<Dictionary<string, Style>> DocumentStyleStack = new Stack<Dictionary<string, Style>>();

    private string listStyleName;

    private bool IsInSection;

    private bool isBreakPending;

    private ITable currentTable;

    private TableRow currentRow;

    private TableCell CurrentCell;

    /// <summary>
    /// These row, cell and column positions all start at -1, below any zero-based index.
    /// </summary>
    private int CurrentRowIndex = -1;

    private int CurrentCellIndex = -1;

    private int CurrentColumnIndex = -1;

    private bool isInTable;

    private bool isCellEnded;

    private CellFormat currentCellFormat;

    private RowFormat currentRowFormat;

    private bool IsBookmarkOpen;

    private bool IsFieldOpen;

    private bool hasColumns;

    private bool inFootnoteGroup;

    private HeaderFooterType currentHeaderFooterType;

    private float currentTabPosition;

    private TabJustification currentTabAlignment;

    private TabLeader currentTabLeader;

    private bool hasPendingToken;

    private bool isTabSet;

    private Body currentBody;

    private int pendingDepth;

    private int pendingItemCount;

    private bool IsInStyle;

    private string customPropertyName;

    private object customPropertyValue;

    private PropertyType customPropertyType;

    private bool isFirstSection;

    private Stack<Body> BodyStack = new Stack<Body>();

    private Stack<Table> TableStack = new Stack<Table>();

    private bool needsNewTable;

    private bool isColumnBreak;

    private Column currentColumn;

    private Style currentStyle;

    private string currentStyleName;

    private int sectionCount;

    private int rightIndent;

    private Dictionary<int, ParagraphProps> BorderStyles = new Dictionary<int, ParagraphProps>();

    private Stack<Dictionary<int, ParagraphProps>> BorderStyleStack = new Stack<Dictionary<int, ParagraphProps>>();

    private ParagraphProps currentCellState;

    private int cellSpanCount;

    private int rowSpanCount;

    private bool IsInLevelGroup;

    private bool IsInList;

    private int currentGridPosition;

    private int previousGridPosition;

    private int gridOffset;

    private bool isCellClosed;

    private bool isRowFixed;

    private Stack<RowFormat> RowFormatStack = new Stack<RowFormat>();

    private Stack<RowFormat> RowFormatBackupStack = new Stack<RowFormat>();

    private bool IsInFootnote;

    private string PendingRunText;

    private bool IsInHeader;

    private bool IsInComment;

    private string BodyText;

    private byte[] pictureData;

    private Stack<string> TextStack = new Stack<string>();

    private FieldResult CurrentFieldState = new FieldResult();

    private FieldContext FieldParser = new FieldContext();

    private Stack<FieldResult> FieldStateStack = new Stack<FieldResult>();

    private bool isFieldOpen;

    private Stack<string> FieldCodeStack = new Stack<string>();

    private Stack<Dictionary<string, object>> PropertyStack = new Stack<Dictionary<string, object>>();

    private bool inInfoGroup;

    private DocPicture currentPicture2;

    private bool IsInPictureShape;

    private bool IsInShape;

    private bool isPictureBorder;

    private bool isColumnLayout;

    private ColumnFormatState columnPrototype;

    private bool isLevelSuppressed;

    private string FooterText;

    private Stack<string> PendingTextStack = new Stack<string>();

    private bool inListGroup;

    private Paragraph listParagraph;

    private CharacterProperties savedListState;

    private ParagraphFormat levelParagraphFormat;

    private CharacterFormat levelCharacterFormat;

    private int CurrentParagraphIndex = -1;

    private bool inTextGroup;

    private FormFieldData TextSink;

    /// <summary>
    /// Section, column and page counters start at 1 rather than 0.
    /// </summary>
    private int SectionCount = 1;

    private int ColumnCount = 1;

    private int PageCount = 1;

    private Stack<int> IndexStack = new Stack<int>();

    private int prefixLength;

    private bool isIndentChanged;

    private Stack<string> HeaderTextStack = new Stack<string>();

    private bool IsInTableCell;

    private Stack<string> FooterTextStack = new Stack<string>();

    private Stack<Body> BodyStackAlt = new Stack<Body>();

    private Stack<IParagraph> ParagraphStack = new Stack<IParagraph>();

    private Stack<bool> FlagStack = new Stack<bool>();

    private Stack<string> NameStack = new Stack<string>();

    private bool IsInRowProps;

    private bool IsInNumbering;

    private bool IsInCaption;

    private bool isEndnoteStarted;

    /// <summary>
    /// Unlike the other string fields, which default to null, these two start as string.Empty, so
    /// they can be appended to or compared without a null check.
    /// </summary>
    private string CurrentText = string.Empty;

    private string AccumulatedText = string.Empty;

    private bool IsIgnoringGroup;

    private bool IsInFieldResult;

    private Stack<bool> BoolStack = new Stack<bool>();

    private TextBox textBox;

    private bool insertAsShape;

    private Encoding encoding;

    private Decoder byteDecoder;

    private List<byte> ByteBuffer = new List<byte>();

    private int ByteCount;

    private Stack<string> groupStack = new Stack<string>();

    /// <summary>
    /// Holds 23 strings, each decoded by the same ClipboardData.b call with argument 9 when the
    /// instance is created.
    /// </summary>
    private string[] ControlWords = new string[]
    {
        ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9),
        ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9),
        ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9),
        ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9),
        ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9),
        ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9)
    };

    /// <summary>
    /// Cache shared by ResolvedName and ResolvedAlias; each call overwrites what the other stored.
    /// </summary>
    private string CurrentControlWord = string.Empty;

    private bool inPictureDataGroup;

    private Stack<string> ControlWordStack = new Stack<string>();

    private Footnote currentFootnote;

    private bool IsInListLevel;

    /// <summary>
    /// Defaults to true, unlike the other flags, which start false.
    /// </summary>
    private bool IsTextEnabled = true;

    private Stack<string> ColorNameStack = new Stack<string>();

    private Stack<Paragraph> ParagraphStackAlt = new Stack<Paragraph>();

    private bool inBinaryGroup;

    private bool isFontTableDone;

    private Stack<string> ExtraStack = new Stack<string>();

    private bool IsInPicture;

    private DocOleObject CurrentOleObject;

    private bool IsOleObjectPending;

    private bool IsResetPending;

    /// <summary>
    /// Returns whatever CurrentKeyword holds; nothing is read from the stream.
    /// </summary>
    internal string Author()
    {
        return CurrentKeyword;
    }

    internal string Title()
    {
        return CurrentKeyword2;
    }

    /// <summary>
    /// With a reader present, every call pulls a fresh value through ReadBuffered and caches it.
    /// Without one, it returns the last cached value, which starts as string.Empty.
    /// </summary>
    internal string ResolvedName()
    {
        if (Reader != null)
        {
            CurrentControlWord = Reader.ReadBuffered();
        }
        return CurrentControlWord;
    }

    /// <summary>
    /// Same caching scheme as ResolvedName, but it reads through ReadCurrentChar, so alternating
    /// the two calls replaces the shared cache each time.
    /// </summary>
    internal string ResolvedAlias()
    {
        if (Reader != null)
        {
            CurrentControlWord = Reader.ReadCurrentChar();
        }
        return CurrentControlWord;
    }

    /// <summary>
    /// Reports pendingItemCount, not a paragraph's position.
    /// </summary>
    public int ParagraphIndex()
    {
        return pendingItemCount;
    }

    /// <summary>
    /// Reports pendingDepth, not a section index.
    /// </summary>
    public int SectionIndexValue()
    {
        return pendingDepth;
    }

    public Body CurrentBody()
    {
        return currentBody;
    }

    /// <summary>
    /// Creates a paragraph bound to the target document only when none is current, and turns off
    /// widow control on that new paragraph alone; a paragraph supplied through SetParagraph keeps
    /// its own setting. Because of the as cast, a current IParagraph of any type other than
    /// Paragraph yields null here.
    /// </summary>
    protected Paragraph EnsureParagraph()
    {
        if (currentParagraph == null)
        {
            currentParagraph = new Paragraph(document);
            DisableWidowControl(currentParagraph.Format);
        }
        return currentParagraph as Paragraph;
    }

    protected void SetParagraph(Paragraph value)
    {
        currentParagraph = value;
    }

    /// <summary>
    /// Creating a column goes through EnsureSection, so the first call may also create the section.
    /// The new column starts with zero width and zero spacing.
    /// </summary>
    protected Column EnsureColumn()
    {
        if (currentColumn == null)
        {
            currentColumn = EnsureSection().AddColumn(0f, 0f);
        }
        return currentColumn;
    }

    protected void SetColumn(Column value)
    {
        currentColumn = value;
    }

    /// <summary>
    /// On first use this adds a section to the document, applies the default page setup, turns on
    /// equal column widths and points currentBody at the new section's body, so later content lands
    /// there. A section assigned elsewhere is returned unchanged and none of these steps run.
    /// </summary>
    protected ISection EnsureSection()
    {
        if (currentSection == null)
        {
            currentSection = document.AddSection();
            ApplyDefaultPageSetup(currentSection);
            currentSection.PageSetup.EqualColumnWidth = true;
            currentBody = currentSection.Body;
        }
        return currentSection;
    }

    protected ListStyle CurrentListStyle()
    {
        return currentListStyle;
    }

    protected void SetListStyle(ListStyle value)
    {
        currentListStyle = value;
    }

    protected ListLevel CurrentListLevel()
    {
        return currentListLevel;
    }

    protected void SetListLevel(ListLevel value)
    {
        currentListLevel = value;
    }

    public RtfFont ActiveStyle()
    {
        return CurrentFont;
    }

    /// <summary>
    /// Stores the font and switches the active charset only when the font reports a charset of zero
    /// or more; a negative charset leaves the current one in place. A null value throws a
    /// NullReferenceException at the charset check.
    /// </summary>
    public void SetActiveStyle(RtfFont value)
    {
        CurrentFont = value;
        if (CurrentFont.GetCharset() >= 0)
        {
            SetCharset(CurrentFont.GetCharset());
        }
    }

    /// <summary>
    /// Creates an empty BorderEntry on first use; later calls return the same instance until
    /// SetRowBorders replaces it.
    /// </summary>
    public BorderEntry EnsureRowBorders()
    {
        if (CurrentColor == null)
        {
            CurrentColor = new BorderEntry();
        }
        return CurrentColor;
    }

    public void SetRowBorders(BorderEntry value)
    {
        CurrentColor = value;
    }

    public ITable CurrentTable()
    {
        return currentTable;
    }

    public void SetTable(ITable value)
    {
        currentTable = value;
    }

    public RtfTableType TableKind()
    {
        return TableType;
    }

    /// <summary>
    /// Also pushes the new kind to the reader when one exists, so the reader and the importer hold
    /// the same table kind. With no reader, only the field changes.
    /// </summary>
    public void SetTableKind(RtfTableType value)
    {
        TableType = value;
        if (Reader != null)
        {
            Reader.TableType(value);
        }
    }

    public TableRow CurrentRow()
    {
        return currentRow;
    }

    public void SetRow(TableRow value)
    {
        currentRow = value;
    }

    public TableCell CurrentCell2()
    {
        return CurrentCell;
    }

    public void SetCell(TableCell value)
    {
        CurrentCell = value;
    }

    public CellFormat CurrentCellFormat()
    {
        return currentCellFormat;
    }

    public void SetCellFormat(CellFormat value)
    {
        currentCellFormat = value;
    }

    /// <summary>
    /// A row format created here defaults to fixed layout. One supplied through SetRowFormat is
    /// returned as given, whatever its layout type.
    /// </summary>
    internal RowFormat EnsureRowFormat()
    {
        if (currentRowFormat == null)
        {
            currentRowFormat = new RowFormat();
            currentRowFormat.LayoutType = LayoutType.Fixed;
        }
        return currentRowFormat;
    }

    internal void SetRowFormat(RowFormat value)
    {
        currentRowFormat = value;
    }

    /// <summary>
    /// Creates an empty ParagraphProps on first use, so callers never receive null.
    /// </summary>
    internal ParagraphProps CurrentCellState()
    {
        if (currentCellState == null)
        {
            currentCellState = new ParagraphProps();
        }
        return currentCellState;
    }

    internal void SetCellState(ParagraphProps value)
    {
        currentCellState = value;
    }

    /// <summary>
    /// Returns the map at the top of PropertyStack. When the stack is empty it returns a new
    /// dictionary on every call, so anything written into that result is not kept.
    /// </summary>
    internal Dictionary<string, object> CurrentPropertyMap()
    {
        if (0 < PropertyStack.Count)
        {
            return PropertyStack.Peek();
        }
        return new Dictionary<string, object>();
    }

    /// <summary>
    /// Created on first access, so the field stays null until a list name is first recorded.
    /// </summary>
    private Dictionary<string, string> ListNameMap()
    {
        if (listNameMap == null)
        {
            listNameMap = new Dictionary<string, string>();
        }
        return listNameMap;
    }

    /// <summary>
    /// The stream must support reading and setting Position; a non-seekable stream throws
    /// NotSupportedException. The shape stack and list table are created before encoding detection
    /// runs.
    /// </summary>
    public RtfImporter(Document targetDocument, Stream stream, Encoding sourceEncoding)
    {
        ShapeStack = new Stack<ShapeItem>();
        ListTable = new RtfListTable();
        // The starting offset is saved before detection and restored afterwards, even when an
        // encoding was passed in, so the lexer always begins where the caller left the stream,
        // however far detection moved it.
        long position = stream.Position;
        if (sourceEncoding == null)
        {
            sourceEncoding = DetectEncoding(stream);
        }
        stream.Position = position;
        // The lexer reads the stream with the chosen encoding; Initialize then binds it and the
        // target document to this importer.
        RtfLexer lexer = new RtfLexer(stream, sourceEncoding);
        Initialize(targetDocument, lexer);
    }
}
