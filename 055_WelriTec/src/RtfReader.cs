/*
 * Holds the constants, state fields and accessor properties of an RTF reader that builds a
 * Document from a token lexer. Most fields are the reader's current state, and many come paired
 * with a stack of the same type, such as FontTable with FontTableStack and CellFormats with
 * CellFormatStack. Several properties create their backing object on first read: paragraph,
 * section, column, row format, cell state, color, paddings and maps. Those reads can change the
 * document, since reading CurrentSection adds a section and CurrentColumn reads CurrentSection.
 * Setters for the table type and active font also push the value on to the lexer or the charset
 * handling.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class RtfReader : IDisposable
{
    #region RegionConstant

    /// <summary>
    /// In RTF an opening brace starts a group; the matching closing brace below ends it.
    /// </summary>
    private const string OpenBrace = "{";

    private const string CloseBrace = "}";

    /// <summary>
    /// In RTF a backslash starts a control word or control symbol.
    /// </summary>
    private const string Backslash = "\\";

    private const string Space = " ";

    /// <summary>
    /// RTF treats raw carriage returns and line feeds in the source as formatting of the file, not
    /// as document text.
    /// </summary>
    private const string CarriageReturn = "\r";

    private const string LineFeed = "\n";

    /// <summary>
    /// In RTF, a semicolon ends each entry of the font, color and style tables.
    /// </summary>
    private const string Semicolon = ";";

    /// <summary>
    /// The RTF destination keyword for embedded picture data.
    /// </summary>
    private const string PictureKeyword = "pict";

    private const int InitialCapacity = 20;

    private const int LargeCapacity = 50;

    #endregion

    #region Fields

    private Regex ControlWordRegex;
    private Regex GroupRegex;
    private Regex LevelTextRegex;
    /// <summary>
    /// The token source behind PeekedText, CharString and CurrentTableType; each of those checks it
    /// for null before use.
    /// </summary>
    private RtfLexer Lexer;
    private string CurrentStyleName;
    private string TagName;
    private string PendingName;
    private string PendingValue;
    private string AttributeName;
    private string listTemplateName;
    private string bookmarkName;
    private string fieldCode;
    private int tableDepth;
    private int columnIndex2;
    private int rowIndex;
    private RtfTableType TableType;
    private int PendingNumber;
    private RtfFontInfo baseStyle;
    /// <summary>
    /// The active font table, keyed by string; FontTableStack holds whole tables of the same shape.
    /// </summary>
    private Dictionary<string, RtfFontInfo> FontTable;
    private Dictionary<int, ColorConverter> ColorsByIndex;
    private Stack<string> FieldStack;
    private Stack<Dictionary<string, RtfFontInfo>> FontTableStack;
    private Stack<Dictionary<int, ColorConverter>> ColorsByIndexStack;
    private Dictionary<int, CellFormat> CellFormats;
    private BodyRegionCollection bodyRegions;
    private bool verticalPositionSet;
    private bool horizontalPositionSet;
    /// <summary>
    /// Group nesting depth of the reader, tracked as a plain counter.
    /// </summary>
    private int CurrentGroupDepth;
    private IParagraph currentParagraph;
    private ISection currentSection;
    private Document document;
    private CharacterFormatSource CurrentFrame;
    private CharacterFormatSource savedFormat;
    private CharacterFormatSource resolvedFormat;
    private ImageLayout PictureTarget;
    private Stack<int> CodePageStack;
    private Stack<string> ListStack;
    private Stack<string> ParagraphStyleStack;
    private Stack<string> CharacterStyleStack;
    private Stack<string> SectionStyleStack;
    private Stack<Dictionary<int, CellFormat>> CellFormatStack;
    private Stack<Dictionary<int, CellFormat>> PreviousCellFormatStack;
    private Stack<CharacterFormatSource> ChildStateStack;
    private Stack<CharacterFormatSource> SavedStateStack;
    private RtfFontInfo CurrentFont;
    private RtfTokenType currentTokenType;
    private ColorConverter CurrentColor;
    private bool hasLeftEdge;
    private bool hasBottomEdge;
    private bool hasRightEdge;
    private bool borderPending;
    private bool IsFieldResult;
    private bool hasBorders;
    private bool hasTopBorder;
    private bool hasTopOption;
    private bool hasBottomOption;
    private bool hasLeftOption;
    private bool hasRightOption;
    private IPicture Picture;
    private ParagraphFormat currentParagraphFormat;
    private ListFormat listFormat;
    private ITextRange currentRange;
    private bool IsCollectingText;
    private bool IsSectionBreak;
    private bool hasPendingBreak;
    private ColumnState OutputContext;
    private ListStyle listStyle;
    private ListLevel currentListLevel;
    private int CurrentListIndex;
    private string currentListName2;
    private bool isListLevelSet;
    private ListStyle pendingListStyle;
    private int overrideIndex;
    /// <summary>
    /// Backing field for ColorMap, which creates it on first read.
    /// </summary>
    private Dictionary<string, string> colorTable;
    private Dictionary<string, ListStyle> ListStyles;
    private Dictionary<string, string> StyleAliases;
    private Dictionary<string, Style> NamedStyles;
    private Stack<Dictionary<string, ListStyle>> ListStyleStack;
    private Stack<Dictionary<string, string>> AliasStack;
    private Stack<Dictionary<string, Style>> NamedStyleStack;
    private string currentListName;
    private Dictionary<string, object> Properties;
    private bool HasPendingBreak;
    private bool hasCellOpen;
    private ITable currentTable;
    private TableRow currentRow;
    private TableCell CurrentCell;
    private int RowIndex;
    private int CellIndex;
    private int ColumnIndex;
    private bool hasAllBorders;
    private bool hasTabStops;
    private bool isLinked;
    private CellFormat currentCellFormat;
    private RowFormat currentRowFormat;
    private bool isBookmarkPending;
    private bool isAwaitingValue;
    private bool IsInSpecialGroup;
    private bool IsDestinationSkipped;
    private HeaderFooterType HeaderFooterKind;
    private float tabPosition;
    private TabJustification tabAlignment;
    private TabLeader tabLeader;
    private bool hasPendingStyle;
    private bool isDocumentStart;
    private Body currentBody;
    private int lastItemIndex;
    private int itemCounter;
    private bool IsParagraphMarked;
    private string PropertyName;
    private object PropertyValue;
    private Spire.CompoundFile.Doc.PropertyType PropertyType;
    private bool isInitial;
    private Stack<Body> BodyStack;
    private Stack<Table> TableStack;
    private bool isPendingTable;
    private bool isNoteMode;
    private Column currentColumn;
    private Style currentStyle;
    private string currentStyleName;
    private int sectionCount;
    private int lineSpacing;
    private Dictionary<int, CellState> FontDefinitions;
    private Stack<Dictionary<int, CellState>> FontDefinitionStack;
    /// <summary>
    /// Backing field for CurrentCellState, created there on first read.
    /// </summary>
    private CellState fieldBuilder;
    private int columnIndex;
    private int listLevel;
    private bool hasPendingFormat;
    private bool IsControlWordPending;
    private int RowIndex2;
    private int indexValue;
    private int ColumnIndex2;
    private bool isCellWidthSet;
    private bool isTableRowOpen;
    private Stack<string> ParagraphStyleStack2;
    private Stack<CharacterFormatSource> FormatStateStack;
    private Stack<RowFormat> RowFormatStack;
    private Stack<RowFormat> PendingRowFormatStack;
    private bool HasPendingTag;
    private string PendingText;
    private bool IsPaused;
    private bool IsTrimmed;
    private string FieldArgument;
    private byte[] ImageBytes;
    private Stack<string> FieldStack2;
    private FieldNode GroupState;
    private FieldResult ParserState;
    private Stack<FieldNode> GroupStack;
    private bool isBinaryData;
    private Stack<string> ControlWordStack;
    /// <summary>
    /// Read by CurrentPropertyBag, which peeks at the top bag without popping it.
    /// </summary>
    private Stack<Dictionary<string, object>> PropertyBagStack;
    private bool IsFirstPass;
    private DocPicture Picture2;
    private bool isBottomLocked;
    private bool isDocumentOpen;
    private bool isTextBoxOpen;
    private bool isColumnLayout;
    private ColumnState anchorKind;
    private bool hasTabStop;
    private string styleBaseName;
    private Stack<string> BookmarkStack;
    private bool IsInField;
    private Paragraph clonedParagraph;
    private CharacterFormatSource previousListState;
    private ParagraphFormat listParagraphFormat;
    private CharacterFormat listCharacterFormat;
    private int CurrentDepth;
    private bool IsPictureData;
    private FormFieldData Items;
    private int CheckBoxCounter;
    private int DropDownCounter;
    private int BookmarkCounter;
    private Stack<int> DepthStack;
    private int TextOffset;
    private bool isUnicodeSkip;
    private Stack<string> HyperlinkStack;
    private bool IsFootnote;
    private double Width;
    private double Height;
    private int Rotation;
    private int Depth;
    private Stack<string> AnnotationStack;
    private Stack<Body> ContainerStack;
    private Stack<IParagraph> ParagraphStack;
    private Stack<bool> FlagStack;
    private Stack<string> NameStack;
    private RtfInterpreter Interpreter;
    private bool isColorTable;
    private bool isFlowSuspended;
    private bool isCharFormatOpen;
    private bool isEndnoteOpen;
    private string LastToken;
    private string PreviousToken;
    private bool IsDone;
    private bool IsFieldResult2;
    private Stack<bool> BoolStack;
    private TextBox textBox;
    private bool isInlineShape;
    private Encoding CurrentEncoding;
    private Decoder byteDecoder;
    private List<byte> ByteBuffer;
    private int Phase;
    private Stack<string> DocumentPartStack;
    private Stack<bool> PendingFlags;
    private string[] Markers;
    /// <summary>
    /// A single cache shared by PeekedText and CharString, so a read of either property overwrites
    /// what the other last returned.
    /// </summary>
    private string CurrentStyleName2;
    private bool IsOptionalGroup;
    private Stack<string> ListNameStack;
    private Footnote currentFootnote;
    private bool IsLevelText;
    private bool AtDocumentStart;
    private Stack<string> LevelNameStack;
    private Stack<Paragraph> OpenParagraphs;
    private Stack<Body> BodyContextStack;
    private Stack<Dictionary<int, CellFormat>> SavedCellFormats;
    private Stack<ITable> OpenTables;
    private Stack<TableRow> OpenRows;
    private Stack<TableCell> OpenCells;
    private int pendingIndent;
    private bool isIndentSet;
    private int outlineLevel;
    private bool isKeepNext;
    private bool IsTokenReplayed;
    private bool hasPendingList;
    private Stack<string> TextRunStack;
    private Stack<string> ContentStack;
    private bool IsRowDefined;
    private DocOleObject currentOleObject;
    private bool IsSymbolText;
    private bool needsReset;
    private string CurrentFieldCode;
    private bool IsFontTableOpen;
    private Stack<string> FieldCodeStack;
    private string PendingFieldCode;
    private Stack<LineBreakClear> LineBreakClearStack;
    private LineBreakClear CurrentLineBreakClear;
    private Stack<ParagraphFormat> ParagraphFormatStack;
    private Stack<Paddings> PaddingStack;
    /// <summary>
    /// Backing field for PendingPaddings, created there on first read.
    /// </summary>
    private Paddings currentPaddings;
    private Stack<Dictionary<string, bool>> FlagMapStack;
    /// <summary>
    /// Backing field for BorderFlags, built there on first read.
    /// </summary>
    private Dictionary<string, bool> currentBorderFlags;

    #endregion

    #region Properties

    internal string StyleName
    {
        get { return CurrentStyleName; }
    }

    internal string Tag
    {
        get { return TagName; }
    }

    /// <summary>
    /// When a lexer exists, each read calls PeekText again and caches the result. With no lexer it
    /// returns whatever either text property last stored, or null if neither has stored anything.
    /// </summary>
    internal string PeekedText
    {
        get
        {
            if (Lexer != null)
            {
                CurrentStyleName2 = Lexer.PeekText();
            }
            return CurrentStyleName2;
        }
    }

    /// <summary>
    /// Each read makes a fresh ReadCharString call when a lexer exists, not a cached result. With
    /// no lexer it falls back to the shared cache, which may hold a value from PeekedText.
    /// </summary>
    internal string CharString
    {
        get
        {
            if (Lexer != null)
            {
                CurrentStyleName2 = Lexer.ReadCharString();
            }
            return CurrentStyleName2;
        }
    }

    public int ItemCount
    {
        get { return itemCounter; }
    }

    public int LastItemIndex
    {
        get { return lastItemIndex; }
    }

    public Body CurrentBody
    {
        get { return currentBody; }
    }

    /// <summary>
    /// Creates an empty paragraph bound to the document on first read and passes its format to
    /// DisableWidowControl. The "as" cast yields null if currentParagraph holds an IParagraph that
    /// is not a Paragraph.
    /// </summary>
    protected Paragraph CurrentParagraph
    {
        get
        {
            if (currentParagraph == null)
            {
                currentParagraph = new Paragraph(document);
                DisableWidowControl(currentParagraph.Format);
            }
            return currentParagraph as Paragraph;
        }
    }

    /// <summary>
    /// A read with no column set goes through CurrentSection, so it can also create the section,
    /// and then adds a column with both arguments zero. Setting null makes the next read add a new
    /// column.
    /// </summary>
    protected Column CurrentColumn
    {
        get
        {
            if (currentColumn == null)
            {
                currentColumn = CurrentSection.AddColumn(0f, 0f);
            }
            return currentColumn;
        }
        set
        {
            currentColumn = value;
        }
    }

    /// <summary>
    /// On first read this adds a section to the document, applies the default page setup, turns on
    /// equal column widths and points currentBody at the new section's body. The CurrentBody
    /// property does not trigger this, so it returns null until CurrentSection has been read or
    /// currentBody is set elsewhere. The document field must be non-null before the first read.
    /// </summary>
    protected ISection CurrentSection
    {
        get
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
    }

    protected ListStyle CurrentListStyle
    {
        get { return listStyle; }
        set { listStyle = value; }
    }

    protected ListLevel CurrentListLevel
    {
        get { return currentListLevel; }
        set { currentListLevel = value; }
    }

    /// <summary>
    /// The setter calls GetCharset on the value, so the value must not be null. A charset of 0 or
    /// above is applied through ApplyFontCharset. A negative charset, such as -1, only stores the
    /// font.
    /// </summary>
    public RtfFontInfo ActiveFont
    {
        get { return CurrentFont; }
        set
        {
            CurrentFont = value;
            if (CurrentFont.GetCharset() >= 0)
                this.ApplyFontCharset(CurrentFont.GetCharset());
        }
    }

    /// <summary>
    /// Never returns null: a null backing value, whether at startup or after assigning null, is
    /// replaced by a new ColorConverter on the next read.
    /// </summary>
    public ColorConverter ActiveColor
    {
        get
        {
            if (CurrentColor == null)
            {
                CurrentColor = new ColorConverter();
            }
            return CurrentColor;
        }
        set { CurrentColor = value; }
    }

    public ITable CurrentTable
    {
        get { return currentTable; }
        set { currentTable = value; }
    }

    /// <summary>
    /// Assigning a type mirrors it into the lexer so the reader and the lexer agree. With no lexer
    /// the value is kept only here.
    /// </summary>
    public RtfTableType CurrentTableType
    {
        get { return TableType; }
        set
        {
            TableType = value;
            if (Lexer != null)
                Lexer.TableType = value;
        }
    }

    public TableRow CurrentRow
    {
        get { return currentRow; }
        set { currentRow = value; }
    }

    public TableCell ActiveCell
    {
        get { return CurrentCell; }
        set { CurrentCell = value; }
    }

    public CellFormat CurrentCellFormat
    {
        get { return currentCellFormat; }
        set { currentCellFormat = value; }
    }

    /// <summary>
    /// On first read, or after null is assigned, this builds a default row format with all paddings
    /// 0, fixed layout and the document as owner. Assigning a format replaces that default without
    /// copying it.
    /// </summary>
    internal RowFormat CurrentRowFormat
    {
        get
        {
            if (currentRowFormat == null)
            {
                currentRowFormat = new RowFormat();
                currentRowFormat.Paddings.All = 0;
                currentRowFormat.LayoutType = LayoutType.Fixed;
                currentRowFormat.SetOwner(document);
            }
            return currentRowFormat;
        }
        set { currentRowFormat = value; }
    }

    /// <summary>
    /// Never returns null: a missing CellState, including after assigning null, is replaced by a
    /// fresh instance on read.
    /// </summary>
    internal CellState CurrentCellState
    {
        get
        {
            if (fieldBuilder == null)
            {
                fieldBuilder = new CellState();
            }
            return fieldBuilder;
        }
        set { fieldBuilder = value; }
    }

    /// <summary>
    /// With an empty stack each read returns a new, unshared dictionary, so entries added to it are
    /// not kept between reads. Otherwise it returns the bag on top of the stack, and changes to
    /// that bag persist.
    /// </summary>
    internal Dictionary<string, object> CurrentPropertyBag
    {
        get
        {
            if (PropertyBagStack.Count > 0)
                return PropertyBagStack.Peek();
            return new Dictionary<string, object>();
        }
    }

    /// <summary>
    /// Creates the string-to-string color map on first read and reuses it afterwards.
    /// </summary>
    private Dictionary<string, string> ColorMap
    {
        get
        {
            if (colorTable == null)
            {
                colorTable = new Dictionary<string, string>();
            }
            return colorTable;
        }
    }

    /// <summary>
    /// Creates an empty Paddings object on first read; later reads return that same object until
    /// currentPaddings is replaced.
    /// </summary>
    private Paddings PendingPaddings
    {
        get
        {
            if (currentPaddings == null)
            {
                currentPaddings = new Paddings();
            }
            return currentPaddings;
        }
    }

    /// <summary>
    /// Builds the flag map on the first read only: each Add uses a key decoded by
    /// ColumnCollection.DecodeString with key 2 and a starting value of false. Later reads return
    /// the existing map unchanged.
    /// </summary>
    private Dictionary<string, bool> BorderFlags
    {
        get
        {
            int key = 2;
            if (currentBorderFlags == null)
            {
                currentBorderFlags = new Dictionary<string, bool>();
                currentBorderFlags.Add(ColumnCollection.DecodeString("", key), false);
                currentBorderFlags.Add(ColumnCollection.DecodeString("", key), false);
                currentBorderFlags.Add(ColumnCollection.DecodeString("", key), false);
                currentBorderFlags.Add(ColumnCollection.DecodeString("", key), false);
            }
            return currentBorderFlags;
        }
    }

    #endregion
}
