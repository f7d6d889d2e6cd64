/*
 * Holds the working state of a document converter (lexer, regex fields, current section,
 * paragraph, table, list and style objects, and many save stacks) and gives accessors over it.
 * Several getters create their target on first use and cache it: a paragraph with widow control
 * turned off, a section added to the document with default page setup, a column added to that
 * section, a row format with zero paddings and fixed layout, plus an empty list spec, cell style
 * state, style map and paddings. Requesting a column can therefore also create a section. Setting
 * the current style may switch the code page, and setting the parse state is forwarded to the
 * lexer when one exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentConverter : System.IDisposable
{
    private const string openBrace = "{";
    private const string closeBrace = "}";
    private const string backslash = "\\";
    private const string space = " ";
    private const string carriageReturn = "\r";
    private const string lineFeed = "\n";
    private const string semicolon = ";";
    private const string pictureKeyword = "pict";
    private const int lowLimit = 20;
    private const int highLimit = 50;
    private Regex ControlWordPattern;
    private Regex ControlSymbolPattern;
    private Regex NumericPattern;
    /// <summary>
    /// May be null. The keyword getters and SetParseState check for it, and they skip the lexer
    /// call rather than fail when it is missing.
    /// </summary>
    private RtfLexer Lexer;
    private string CurrentStyleName;
    private string currentBookmark;
    private string controlWordName;
    private string charCodeText;
    private string ActiveTag;
    private string tempText1;
    private string tempText2;
    private string tempText3;
    private int tempValue1;
    private int tempValue2;
    private int tempValue3;
    /// <summary>
    /// Kept in step with the lexer: SetParseState stores the value here first and then passes it to
    /// the lexer, so reads through GetParseState still work when no lexer is attached.
    /// </summary>
    private ParseState CurrentParseState;
    private int ListIndex;
    private FontEntry2 currentFont;
    private Dictionary<string, FontEntry2> NamedStyles;
    private Dictionary<int, BorderSpec> ListTable;
    private Stack<string> GroupNames;
    private Stack<Dictionary<string, FontEntry2>> NamedStyleStack;
    private Stack<Dictionary<int, BorderSpec>> NumberedListStack;
    private Dictionary<int, CellFormat> cellFormats;
    private BodyRegionCollection bodyRegions;
    private bool verticalOriginChanged;
    private bool horizontalOriginChanged;
    private int SectionCounter;
    private List<Paragraph> PendingParagraphs;
    private IParagraph currentParagraph;
    private ISection currentSection;
    private Document document;
    private BreakFormat CurrentBuilder;
    private BreakFormat savedState;
    private BreakFormat savedListState;
    private ParagraphTarget paragraphTarget;
    private Stack<int> LevelStack;
    private Stack<string> StyleNameStack;
    private Stack<string> FontNameStack;
    private Stack<string> ListNameStack;
    private Stack<string> ShadingNameStack;
    private Stack<Dictionary<int, CellFormat>> cellFormatStack;
    private Stack<Dictionary<int, CellFormat>> SavedCellFormatStack;
    private Stack<BreakFormat> BuilderStack;
    private Stack<BreakFormat> SavedBuilderStack;
    private FontEntry2 CurrentStyle;
    private RtfTokenType lastTokenType;
    private BorderSpec CurrentList;
    private bool applyPageTop;
    private bool applyPageBottom;
    private bool applyPageLeft;
    private bool applyPageRight;
    private bool hasPendingText;
    private bool applyInsideHorizontal;
    private bool applyInsideVertical;
    private bool applyTableTop;
    private bool applyTableBottom;
    private bool applyTableLeft;
    private bool applyTableRight;
    private IPicture currentPicture;
    private ParagraphFormat defaultFormat;
    private ListFormat listFormat;
    private ITextRange currentTextRange;
    private bool hasPendingParagraph;
    private bool IsInlineMode;
    private bool hasDeferredAnchor;
    private ColumnState CurrentImportState;
    private ListStyle currentListStyle;
    private ListLevel currentListLevel;
    private int CurrentListIndex;
    private string currentStyleKey;
    private bool hasListOverride;
    private ListStyle baseListStyle;
    private int pendingIndex;
    private Dictionary<string, string> styleMap;
    private Dictionary<string, ListStyle> ListStyles;
    private Dictionary<string, string> PropertyValues;
    private Dictionary<string, Style> ParagraphStyles;
    private Stack<Dictionary<string, ListStyle>> ListStyleStack;
    private Stack<Dictionary<string, string>> PropertyValueStack;
    private Stack<Dictionary<string, Style>> StyleStack;
    private string generatedStyleName;
    private Dictionary<string, object> PropertyBag;
    private Dictionary<int, string> FontNames;
    private Stack<bool> flagStack;
    private string CurrentText;
    private bool hasPendingRun;
    private bool isNumbered;
    private ITable currentTable;
    private TableRow currentRow;
    private TableCell CurrentCell;
    private int RowIndex;
    private int CellIndex;
    private int ParagraphIndex;
    private bool applyOutline;
    private bool applyInside;
    private bool hasCellFormat;
    private CellFormat cellFormat;
    private RowFormat rowFormat;
    private bool isPendingParagraph;
    private bool isBreakPending;
    private bool isPendingCell;
    private bool isPendingList;
    private bool isPendingBreak;
    private string PendingFieldCode;
    private string PendingFieldResult;
    private bool isInBookmark;
    private bool isInColumns;
    private bool hasPendingBreak;
    private HeaderFooterType headerFooterType;
    private float tabPosition;
    private TabJustification tabJustification;
    private TabLeader tabLeader;
    private bool isInList;
    private bool isPendingTab;
    private Body currentBody;
    private int currentIndex;
    /// <summary>
    /// An int, not a bool. GetTableNesting returns it unchanged, so callers see the raw counter
    /// value.
    /// </summary>
    private int isInTable;
    private bool IsBulletMode;
    private string propertyName;
    private object propertyValue;
    private Spire.CompoundFile.Doc.PropertyType propertyType;
    private bool isFootnote;
    private Stack<Body> BodyStack;
    private Stack<Table> TableStack;
    private bool isRowOpen;
    private bool isCellOpen;
    private Column currentColumn;
    private Style currentNamedStyle;
    private string currentStyleId;
    private int sectionCount;
    private int sectionIndex;
    private Dictionary<int, CellStyleState> ColorTable;
    private Stack<Dictionary<int, CellStyleState>> ColorTableStack;
    private CellStyleState cellStyleState;
    private int columnIndex;
    private int columnCount;
    private bool IsDeferred;
    private bool isEscaped;
    private int currentCellEdge;
    private int previousCellEdge;
    private int baseCellEdge;
    private bool isFirstInRow;
    private bool isLastInRow;
    private bool skipFirst;
    private Stack<string> ParagraphStyleStack;
    private Stack<BreakFormat> BuilderHistory;
    private Stack<RowFormat> RowFormatStack;
    private Stack<RowFormat> SavedRowFormatStack;
    private bool hasCellSpacing;
    private string pendingPictureData;
    private bool hasLayout;
    private bool hasCaption;
    private string textBuffer;
    private byte[] imageBytes;
    private Stack<string> LanguageStack;
    private FieldNode CurrentParserContext;
    private FieldGroup CurrentImageContext;
    private Stack<FieldNode> ParserContextStack;
    private bool isFieldResult;
    private Stack<string> HeaderStack;
    /// <summary>
    /// GetCurrentPropertyBag reads only the top entry. When the stack is empty, callers get a
    /// throwaway dictionary instead of an exception.
    /// </summary>
    private Stack<Dictionary<string, object>> PropertyBagStack;
    private bool hasTabStops;
    private DocPicture pendingPicture;
    private bool needsReset;
    private bool isPendingSection;
    private bool isPendingColumn;
    private bool isColumnsActive;
    private ColumnState newColumnState;
    private bool isFallback;
    private string pendingFootnoteText;
    private Stack<string> levelStack;
    private bool isHyperlink;
    private Paragraph savedParagraph;
    private BreakFormat savedState2;
    private ParagraphFormat newParagraphFormat;
    private CharacterFormat characterFormat;
    private int CurrentStyleIndex;
    private bool isObjectMode;
    private BookmarkNamer formFieldSource;
    private int ListIdCounter;
    private int StyleIdCounter;
    private int BookmarkCounter;
    private Stack<int> IndentStack;
    private int charOffset;
    private bool isShapeOpen;
    private Stack<string> ListOverrideStack;
    private ShapeObject currentShape;
    private ShapeGroup group;
    private bool isFieldOpen;
    private double scaleX;
    private double scaleY;
    private int originX;
    private int originY;
    private Stack<string> ShapeNameStack;
    private Stack<Body> BodyContextStack;
    private Stack<IParagraph> ParagraphStack;
    private Stack<bool> FlagStack;
    private Stack<ShapeObject> ShapeStack;
    private Stack<string> TextStack;
    private ShapeProperties ControlWordTable;
    private bool isPendingStyle;
    private bool isLocked;
    private bool isInTextbox;
    private bool isInShape;
    private string PendingText;
    private string PendingDestination;
    private bool IsSkipping;
    private bool IsNested;
    private bool IsTableMode;
    private Stack<bool> NestedFlags;
    private TextBox innerTextBox;
    private bool isPendingImport;
    private Encoding codePageEncoding;
    private Decoder activeDecoder;
    private List<byte> BinaryBuffer;
    private int PendingObjectCount;
    private Stack<string> textStack;
    private Stack<bool> ProtectionStack;
    private Decoder defaultDecoder;
    private Stack<bool> HiddenStack;
    private string[] TokenNames;
    /// <summary>
    /// Cache for the lexer's last reported keyword. The two lexer getters overwrite it only while a
    /// lexer is present, and otherwise return whatever was stored last, which is null if nothing
    /// was ever stored.
    /// </summary>
    private string CurrentKeyword;
    private bool isPendingSection2;
    private Stack<string> KeywordStack;
    private Footnote currentFootnote;
    private bool isInline;
    private bool IsFirstSection;
    private Stack<string> FontStack;
    private Stack<Paragraph> PendingParagraphStack;
    private Stack<Body> SavedBodies;
    private Stack<Dictionary<int, CellFormat>> CellFormatHistory;
    private Stack<ITable> TableInterfaceStack;
    private Stack<TableRow> RowStack;
    private Stack<TableCell> CellStack;
    private int nestingLevel;
    private bool isNestedTable;
    private int nestedRowIndex;
    private bool isNestedCell;
    private bool isPendingNumber;
    private bool inFontTable;
    private Stack<string> ValueStack;
    private Stack<string> footerStack;
    private bool isCompleted;
    private DocOleObject oleObject;
    private bool isDefaultFont;
    private bool isPendingBullet;
    private string LastValue;
    private bool isNoBreak;
    private Stack<string> UnitStack;
    private string CurrentUnit;
    private Stack<AnchorKind> DrawingStack;
    private AnchorKind breakKind;
    private Stack<ParagraphFormat> ParagraphFormatStack;
    private List<BorderBox> PendingObjects;
    private BorderBox CurrentPendingObject;
    private Stack<Paddings> PaddingStack;
    private Paddings savedPaddings;
    private Stack<ImportContext> ContextStack;
    private ImportContext CurrentContext;
    private bool isDocumentEnded;
    private bool isRestartDisabled;
    private bool isLegacyMode;
    internal string GetCurrentStyleName()
    {
        return CurrentStyleName;
    }
    internal string GetCurrentBookmark()
    {
        return currentBookmark;
    }
    /// <summary>
    /// Refreshes the cached keyword from the lexer's nom() when a lexer exists, then returns the
    /// cache. Without a lexer the previous value is returned unchanged, so two calls can yield the
    /// same keyword.
    /// </summary>
    internal string GetLexerKeyword()
    {
        if (Lexer != null)
        {
            CurrentKeyword = Lexer.nom();
        }
        return CurrentKeyword;
    }
    /// <summary>
    /// Same caching pattern as GetLexerKeyword, but reads the lexer's non() instead. Both getters
    /// share CurrentKeyword, so a call to either one replaces the value the other would return from
    /// cache.
    /// </summary>
    internal string GetLexerNextKeyword()
    {
        if (Lexer != null)
        {
            CurrentKeyword = Lexer.non();
        }
        return CurrentKeyword;
    }
    public int GetTableNesting()
    {
        return isInTable;
    }
    public int GetCurrentIndex()
    {
        return currentIndex;
    }
    /// <summary>
    /// Returns null until currentBody is assigned. GetCurrentSection assigns it when it creates a
    /// section, so call that first if a body is required.
    /// </summary>
    public Body GetCurrentBody()
    {
        return currentBody;
    }
    /// <summary>
    /// Creates a fresh Paragraph bound to the document on first use and turns off widow control on
    /// its format. The result is cast with "as", so if currentParagraph holds an IParagraph that is
    /// not a Paragraph, this returns null rather than replacing it.
    /// </summary>
    protected Paragraph GetCurrentParagraph()
    {
        if (currentParagraph == null)
        {
            currentParagraph = new Paragraph(document);
            DisableWidowControl(currentParagraph.Format);
        }
        return currentParagraph as Paragraph;
    }
    /// <summary>
    /// On first use, adds a column with zero width and zero spacing to the current section. Because
    /// it goes through GetCurrentSection, calling this before any section exists also creates and
    /// configures the section.
    /// </summary>
    protected Column GetCurrentColumn()
    {
        return currentColumn ?? (currentColumn = GetCurrentSection().AddColumn(0f, 0f));
    }
    protected void SetCurrentColumn(Column value)
    {
        currentColumn = value;
    }
    /// <summary>
    /// Creates the section lazily through the document, so the first caller decides when the
    /// section is appended. Default page setup is applied before equal column widths are forced on.
    /// The section's body then becomes currentBody, which replaces any body held before.
    /// </summary>
    protected ISection GetCurrentSection()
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
    protected ListStyle GetCurrentListStyle()
    {
        return currentListStyle;
    }
    protected void SetCurrentListStyle(ListStyle value)
    {
        currentListStyle = value;
    }
    protected ListLevel GetCurrentListLevel()
    {
        return currentListLevel;
    }
    protected void SetCurrentListLevel(ListLevel value)
    {
        currentListLevel = value;
    }
    public FontEntry2 GetCurrentStyle()
    {
        return CurrentStyle;
    }
    /// <summary>
    /// Dereferences the new style immediately, so passing null throws. A wok() value of zero or
    /// more is passed to SetCodePage; a negative value, for example -1, leaves the current code
    /// page as it was.
    /// </summary>
    public void SetCurrentStyle(FontEntry2 value)
    {
        CurrentStyle = value;
        if (CurrentStyle.wok() >= 0)
        {
            SetCodePage(CurrentStyle.wok());
        }
    }
    /// <summary>
    /// Never returns null: an empty BorderSpec is created and kept on first read. Setting null with
    /// SetCurrentList makes the next read create a new empty one.
    /// </summary>
    public BorderSpec GetCurrentList()
    {
        return CurrentList ?? (CurrentList = new BorderSpec());
    }
    public void SetCurrentList(BorderSpec value)
    {
        CurrentList = value;
    }
    public ITable GetTable()
    {
        return currentTable;
    }
    public void SetTable(ITable value)
    {
        currentTable = value;
    }
    public ParseState GetParseState()
    {
        return CurrentParseState;
    }
    /// <summary>
    /// The field is updated before the lexer is notified. If the lexer call throws, GetParseState
    /// already reports the new state.
    /// </summary>
    public void SetParseState(ParseState value)
    {
        CurrentParseState = value;
        if (Lexer != null)
        {
            Lexer.noj(value);
        }
    }
    public TableRow GetRow()
    {
        return currentRow;
    }
    public void SetRow(TableRow value)
    {
        currentRow = value;
    }
    public TableCell GetCell()
    {
        return CurrentCell;
    }
    public void SetCell(TableCell value)
    {
        CurrentCell = value;
    }
    public CellFormat GetCellFormat()
    {
        return cellFormat;
    }
    public void SetCellFormat(CellFormat value)
    {
        cellFormat = value;
    }
    /// <summary>
    /// Builds a default row format on first request: all paddings 0, fixed layout, and then apb
    /// with the document. After SetRowFormat(null), the next call builds a new default instead of
    /// returning null.
    /// </summary>
    internal RowFormat GetRowFormat()
    {
        if (rowFormat == null)
        {
            rowFormat = new RowFormat();
            rowFormat.Paddings.All = 0f;
            rowFormat.LayoutType = LayoutType.Fixed;
            rowFormat.apb(document);
        }
        return rowFormat;
    }
    internal void SetRowFormat(RowFormat value)
    {
        rowFormat = value;
    }
    /// <summary>
    /// Lazily creates an empty CellStyleState, so callers can write into the result without a null
    /// check. SetCellStyleState(null) resets it the same way.
    /// </summary>
    internal CellStyleState GetCellStyleState()
    {
        return cellStyleState ?? (cellStyleState = new CellStyleState());
    }
    internal void SetCellStyleState(CellStyleState value)
    {
        cellStyleState = value;
    }
    /// <summary>
    /// With an empty stack, a new dictionary is returned on every call and is not stored anywhere.
    /// Entries added to it are lost, and a second call sees none of them.
    /// </summary>
    internal Dictionary<string, object> GetCurrentPropertyBag()
    {
        return PropertyBagStack.Count > 0 ? PropertyBagStack.Peek() : new Dictionary<string, object>();
    }
    /// <summary>
    /// Private and created on first access. Every caller within the class shares the same
    /// dictionary instance until styleMap is replaced.
    /// </summary>
    private Dictionary<string, string> GetStyleMap()
    {
        return styleMap ?? (styleMap = new Dictionary<string, string>());
    }
    /// <summary>
    /// Returns the cached Paddings held in savedPaddings, creating a default instance the first
    /// time. Changes made through the returned object persist for later callers.
    /// </summary>
    private Paddings GetPaddings()
    {
        return savedPaddings ?? (savedPaddings = new Paddings());
    }
}
