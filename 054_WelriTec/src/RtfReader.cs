/*
 * Holds the parsing state of an RTF reader: delimiter constants, compiled patterns, the tokenizer,
 * and many fields and stacks for fonts, colors, tables, lists, fields, shapes and bodies. The
 * accessors either return a field as it stands or create the object on first request and keep it,
 * so repeated calls return the same instance. Creating a section also sets the current body and
 * applies default page setup, and creating a column first creates a section if none exists. The
 * tokenizer is optional: image-type reads and table-type changes are passed to it only when it is
 * present.
 */
using System;

using System.Collections.Generic;

using System.Text;

using System.Text.RegularExpressions;

using WelriTec.Documents;

using WelriTec.Formatting;

using WelriTec.Fields;

using WelriTec.Interface;

using WelriTec.Collections;

using WelriTec;

using Spire.CompoundFile.Doc;

internal partial class RtfReader : IDisposable
  {

    /// <summary>
    /// In RTF, braces open and close a group and a backslash starts a control word or symbol; these
    /// constants hold those delimiters as one-character strings.
    /// </summary>
    private const string openBrace = "{";

    private const string closeBrace = "}";

    private const string backslash = "\\";

    private const string space = " ";

    /// <summary>
    /// Carriage return and line feed are kept as separate constants, so each can be matched on its
    /// own rather than only as a CRLF pair.
    /// </summary>
    private const string carriageReturn = "\r";

    private const string lineFeed = "\n";

    /// <summary>
    /// In RTF, a semicolon ends each entry of tables such as the font and color tables.
    /// </summary>
    private const string semicolon = ";";

    /// <summary>
    /// The RTF control word that opens a picture group, stored without its leading backslash.
    /// </summary>
    private const string pictKeyword = "pict";

    private const int maxNestingDepth = 20;

    private const int maxTokenLength = 50;

    /// <summary>
    /// None of the three patterns is given a value where it is declared, so each one stays null
    /// until it is assigned.
    /// </summary>
    private Regex ControlWordPattern;

    private Regex ControlSymbolPattern;

    private Regex GroupPattern;

    /// <summary>
    /// May be null. Every method shown here checks it before calling it.
    /// </summary>
    private RtfTextExtractor tokenizer;

    private string currentText;

    private string controlKeyword;

    private string charCodeText;

    private string bookmarkName2;

    private string listTableText;

    private string revisionText;

    private string infoText;

    private int groupDepth;

    private int tableDepth;

    private int cellIndex;

    private RtfTableType tableType;

    private int groupDepth2;

    /// <summary>
    /// GetCurrentElement and SetCurrentElement do not use this field; they use currentElementRef.
    /// </summary>
    private FontEntry2 currentElement;

    private Dictionary<string, FontEntry2> elementsByName;

    private Dictionary<int, RtfColor> cellInfoByIndex;

    private Stack<string> fontNameStack;

    private Stack<Dictionary<string, FontEntry2>> elementsStack;

    private Stack<Dictionary<int, RtfColor>> cellInfoStack;

    private Dictionary<int, CellFormat> cellFormats;

    private BodyRegionCollection bodyRegions;

    private bool verticalOriginSet;

    private bool horizontalOriginSet;

    private int nestingLevel;

    private List<Paragraph> paragraphs;

    /// <summary>
    /// Set only together with currentBody in GetOrCreateSection, so while a section created there
    /// is current, currentBody is that section's Body.
    /// </summary>
    private ISection currentSection;

    private RtfReader.CharacterFormat2 savedFormatState;

    private RtfReader.CharacterFormat2 clonedSource;

    private RtfReader.FieldState layout;

    private Stack<int> codePageStack;

    private Stack<string> pendingValues;

    private Stack<string> colorNameStack;

    private Stack<string> fieldStack;

    private Stack<Dictionary<int, CellFormat>> cellFormatStack;

    private Stack<Dictionary<int, CellFormat>> cellFormatBackupStack;

    private Stack<RtfReader.CharacterFormat2> cellStateStack;

    private Stack<RtfReader.CharacterFormat2> nodeStack;

    /// <summary>
    /// Field behind GetCurrentElement and SetCurrentElement. Setting it can also change the text
    /// encoding.
    /// </summary>
    private FontEntry2 currentElementRef;

    private RtfTokenType currentTokenType;

    /// <summary>
    /// Created lazily by GetCellInfo. It can be set back to null through SetCellInfo, and the next
    /// GetCellInfo call then creates a new empty instance.
    /// </summary>
    private RtfColor currentCellInfo;

    private bool hasPendingBorder;

    private bool applyFormatBorders;

    private bool applyLeftEdges;

    private bool applyRightEdges;

    private bool hasPendingGroup;

    private bool applyHorizontalEdges;

    private bool applyVerticalEdges;

    private bool applyTopEdges;

    private bool applyBottomEdges;

    private bool applyLeftBorder;

    private bool applyRightBorder;

    private IPicture picture;

    private ListFormat listFormat;

    private ITextRange currentTextRange;

    private bool inFieldResult;

    private bool isFloating;

    private ListStyle currentListStyle;

    private ListLevel currentListLevel;

    private int currentListIndex;

    private string listName;

    private bool isListNamed;

    private ListStyle pendingListStyle;

    private int listIndex;

    /// <summary>
    /// Created on first use by GetStringMap. Code should go through that method rather than read
    /// the field directly, because the field may still be null.
    /// </summary>
    private Dictionary<string, string> stringMap;

    private Dictionary<string, ListStyle> listStyles;

    private Dictionary<string, string> listNameAliases;

    private Dictionary<string, Style> stylesByName;

    private Stack<Dictionary<string, ListStyle>> listStylesStack;

    private Stack<Dictionary<string, string>> listNameAliasesStack;

    private Stack<Dictionary<string, Style>> stylesByNameStack;

    private string currentStyleName;

    private Dictionary<string, object> pendingListLevels;

    private string pendingText;

    private ITable currentTable;

    private TableRow currentRow;

    private TableCell currentCell;

    private int cellCount;

    private int currentCellIndex;

    private int cellIndex2;

    private bool applyDefaults;

    private bool applyOutline;

    private bool isInTableFormat;

    private CellFormat currentCellFormat;

    /// <summary>
    /// Created lazily by GetRowFormat with zero padding and fixed layout, and replaced wholesale by
    /// SetRowFormat.
    /// </summary>
    private RowFormat currentRowFormat;

    private bool isCellMerged;

    private bool isVerticalMerge;

    private bool isFirstCell;

    private bool isCollectingAlt;

    private string borderValue;

    private string collectedRawText;

    private bool isCollectingField;

    private bool hasColumnLayout;

    private bool hasRowBreak;

    private HeaderFooterType headerFooterType;

    private float indentWidth;

    private TabJustification tabAlignment;

    private TabLeader tabLeader;

    private bool inListBlock;

    private bool isBreakPending;

    private Body currentBody;

    private int lastItemIndex;

    private int itemIndex;

    private bool inDrawing;

    private string customPropertyName;

    private object customPropertyValue;

    private PropertyType customPropertyType;

    private bool inHeader;

    private Stack<Body> bodyStack2;

    private Stack<Table> tableStack;

    private bool isColumnPending;

    private bool isSectionPending;

    /// <summary>
    /// Created lazily by GetOrCreateColumn. SetCurrentColumn can replace it or clear it.
    /// </summary>
    private Column currentColumn;

    private Style currentStyle;

    private string currentStyleKey;

    private int fontSize;

    private int fontIndex;

    private Dictionary<int, CellBorderInfo> cellBorders;

    private Stack<Dictionary<int, CellBorderInfo>> cellBordersStack;

    /// <summary>
    /// Created lazily by GetCurrentShading. A null set through SetCurrentShading causes a fresh
    /// instance to be created on the next read.
    /// </summary>
    private CellBorderInfo currentShading;

    private int itemIndex2;

    private int borderIndex;

    private bool isBorderPending;

    private int cellEdge;

    private int previousEdge;

    private int baseEdge;

    private bool isCellStarted;

    private bool isEscaped;

    private bool isFirstParagraph3;

    private Stack<string> fieldInstructions;

    private Stack<RtfReader.CharacterFormat2> rowStateStack;

    private Stack<RowFormat> rowFormatStack;

    private Stack<RowFormat> savedRowFormatStack;

    private bool ignoreGroup;

    private string collectedBookmark;

    private string imageExtension;

    private byte[] binaryData;

    private Stack<string> ansiCodeStack;

    private FieldNode charProps;

    private global::FieldGroup fontInfo;

    private Stack<FieldNode> charPropsStack;

    private bool isCharPending;

    private Stack<string> bookmarkStack3;

    /// <summary>
    /// GetAttributes reads the top entry without popping it. When the stack is empty, GetAttributes
    /// returns a new dictionary.
    /// </summary>
    private Stack<Dictionary<string, object>> propertyStack;

    private bool inFootnoteBody;

    private DocPicture currentPicture;

    private bool isPictureFlag;

    private bool isInsideGroup;

    private bool isPictureCropped;

    private bool hasMultipleColumns;

    private RtfReader.PageLayout listOverrideInfo;

    private bool hasListOverride;

    private string hyperlinkTarget;

    private Stack<string> bookmarkStack;

    private bool bookmarkPushed;

    private int fieldDepth;

    private bool fieldFlag;

    private FormFieldInfo builder;

    private int fieldStartIndex;

    private int fieldEndIndex;

    private int fieldNestLevel;

    private Stack<int> fieldIndexStack;

    private bool isFieldPending;

    private Stack<string> fieldCodeStack;

    private ShapeObject currentShape;

    private ShapeGroup shapeGroup;

    private bool isHidden;

    private double shapeLeft;

    private double heightValue;

    private int childOffsetX;

    private int childOffsetY;

    private Stack<string> commentStack;

    private Stack<Body> bodyStack;

    private Stack<IParagraph> paragraphStack;

    private Stack<bool> boolStack2;

    private Stack<ShapeObject> shapeStack;

    private Stack<string> hyperlinkStack;

    private FieldStateInfo fieldState;

    private bool isInShape;

    private bool isHeaderRow;

    private bool isNoteRef;

    private bool isCollectingText;

    private string listOverrideText;

    private string fieldResultText;

    private bool hasNestedGroup;

    private bool inParagraphGroup;

    private bool inHyperlink;

    private Stack<bool> flagStack;

    private TextBox currentTextBox;

    private bool isTextBoxOpen;

    private Encoding codePageEncoding;

    private List<byte> pendingBytes;

    private int bufferLength;

    private Stack<string> encodedTextStack;

    private Stack<bool> escapeFlagStack;

    private Stack<bool> savedFlagStack;

    private string[] ansiNames;

    /// <summary>
    /// Cache for the last image type name read through the tokenizer. When there is no tokenizer,
    /// the cached value is returned unchanged, and that value is null if nothing has been read yet.
    /// </summary>
    private string imageTypeName;

    private bool isImageTypeSet;

    private Stack<string> bookmarkStack2;

    private Footnote currentFootnote;

    private bool inPicture;

    private bool isFirstParagraph;

    private Stack<string> footnoteTextStack;

    private Stack<Paragraph> currentParagraphStack;

    private Stack<Body> footnoteBodyStack;

    private Stack<Dictionary<int, CellFormat>> cellFormatMapStack;

    private Stack<ITable> nestedTableStack;

    private Stack<TableRow> rowStack;

    private Stack<TableCell> cellStack;

    private int cellDepth;

    private bool isCellOpen;

    private int rowDepth;

    private bool isRowOpen;

    private bool isFieldText;

    private bool hasDeferredState;

    private Stack<string> listLevelStack;

    private Stack<string> borderNameStack;

    private bool isFirstParagraph2;

    private DocOleObject currentOleObject;

    private bool isOleData;

    private bool isEndOfDocument;

    private string currentSourceName;

    private bool inFrame;

    private Stack<string> fontTableStack;

    private string accumulatedText;

    private Stack<LineBreakClear> lineBreakStack;

    private LineBreakClear lineBreakClear;

    private Stack<ParagraphFormat> paragraphFormatStack;

    private List<BorderInfo> Sections;

    private BorderInfo currentBorder;

    private Stack<Paddings> paddingsStack;

    /// <summary>
    /// Created lazily by GetPaddings. Nothing shown resets it, so once created, the same instance
    /// is returned every time.
    /// </summary>
    private Paddings currentPaddings;

    private Stack<RowPaddingState> rowPaddingStack;

    private RowPaddingState currentRowPadding;

    private bool isPendingSectionBreak;

    private bool hasPendingStyle;

    private bool formattingPending;

    internal string GetHeaderText()

    {

            // Returns the currentText field as it stands, without reading or parsing anything.
            return this.currentText;

  }

    internal string GetFooterText()

    {

            // Returns the bookmarkName field as it stands.
            return this.bookmarkName;

  }

    internal string ReadImageTypeName()

    {

            // When a tokenizer is present, its result overwrites the cache even if that result is
            // null. When no tokenizer is present, the previously cached name is returned.
            if (this.tokenizer != null)

            {

                this.imageTypeName = this.tokenizer.ReadImageTypeName();

  }

            return this.imageTypeName;

  }

    internal string ReadImageTypeNameLazy()

    {

            // Works like ReadImageTypeName but calls the tokenizer's lazy variant. Both methods
            // share the imageTypeName cache, so whichever ran last decides what a tokenizer-less
            // call returns.
            if (this.tokenizer != null)

            {

                this.imageTypeName = this.tokenizer.ReadImageTypeNameLazy();

  }

            return this.imageTypeName;

  }

    public int GetPageColumnCount()

    {

            // Returns itemIndex, with no count performed here.
            return this.itemIndex;

  }

    public int GetSectionIndex()

    {

            // Returns lastItemIndex as stored.
            return this.lastItemIndex;

  }

    public Body GetCurrentBody()

    {

            return this.currentBody;

  }

    protected Paragraph GetOrCreateParagraph()

    {

            // The new paragraph is bound to this reader's document, and its format is initialized
            // before it is returned. Later calls return the same paragraph until currentParagraph
            // is cleared. The result is cast with as, so it is null if the stored paragraph is not
            // a Paragraph.
            if (this.currentParagraph == null)

            {

                this.currentParagraph = new Paragraph(this.document);

                this.InitializeParagraphFormat(this.currentParagraph.Format);

  }

            return this.currentParagraph as Paragraph;

  }

    protected Column GetOrCreateColumn()

    {

            if (this.currentColumn == null)

            {

                // Adds a column with zero width and zero spacing to the current section, creating
                // that section first if none exists. Its measurements are left for later steps to
                // set.
                this.currentColumn = this.GetOrCreateSection().AddColumn(0f, 0f);

  }

            return this.currentColumn;

  }

    protected void SetCurrentColumn(Column A_0)

    {

            this.currentColumn = A_0;

  }

    protected ISection GetOrCreateSection()

    {

            if (this.currentSection == null)

            {

                // A new section is added to the document only when none is current, and each later
                // call reuses it.
                this.currentSection = this.document.AddSection();

                // Default page setup is applied before EqualColumnWidth is turned on, so that
                // setting holds even if the defaults change it.
                this.ApplyDefaultPageSetup(this.currentSection);

                this.currentSection.PageSetup.EqualColumnWidth = true;

                // Content added after this point goes to the new section's body, because
                // currentBody is moved to that body here.
                this.currentBody = this.currentSection.Body;

  }

            return this.currentSection;

  }

    protected ListStyle GetCurrentListStyle()

    {

            return this.currentListStyle;

  }

    protected void SetCurrentListStyle(ListStyle A_0)

    {

            this.currentListStyle = A_0;

  }

    protected ListLevel GetCurrentListLevel()

    {

            return this.currentListLevel;

  }

    protected void SetCurrentListLevel(ListLevel A_0)

    {

            this.currentListLevel = A_0;

  }

    public FontEntry2 GetCurrentElement()

    {

            return this.currentElementRef;

  }

    public void SetCurrentElement(FontEntry2 A_0)

    {

            this.currentElementRef = A_0;

            // A_0 must not be null, since its code page is read at once. A negative code page
            // leaves the current encoding unchanged; zero or any positive value switches the
            // encoding to that code page.
            if (this.currentElementRef.GetCodePage() >= 0)

            {

                this.SetEncoding(this.currentElementRef.GetCodePage());

  }

  }

    public RtfColor GetCellInfo()

    {

            if (this.currentCellInfo == null)

            {

                this.currentCellInfo = new RtfColor();

  }

            return this.currentCellInfo;

  }

    public void SetCellInfo(RtfColor A_0)

    {

            this.currentCellInfo = A_0;

  }

    public ITable GetCurrentTable()

    {

            return this.currentTable;

  }

    public void SetCurrentTable(ITable A_0)

    {

            this.currentTable = A_0;

  }

    public RtfTableType GetTableType()

    {

            return this.tableType;

  }

    public void SetTableType(RtfTableType A_0)

    {

            this.tableType = A_0;

            // Keeps the tokenizer's table type the same as the reader's. If there is no tokenizer,
            // only the field changes.
            if (this.tokenizer != null)

            {

                this.tokenizer.SetTableType(A_0);

  }

  }

    public TableRow GetCurrentRow()

    {

            return this.currentRow;

  }

    public void SetCurrentRow(TableRow A_0)

    {

            this.currentRow = A_0;

  }

    public TableCell GetCurrentCell()

    {

            return this.currentCell;

  }

    public void SetCurrentCell(TableCell A_0)

    {

            this.currentCell = A_0;

  }

    public CellFormat GetCurrentCellFormat()

    {

            return this.currentCellFormat;

  }

    public void SetCurrentCellFormat(CellFormat A_0)

    {

            this.currentCellFormat = A_0;

  }

    internal RowFormat GetRowFormat()

    {

            if (this.currentRowFormat == null)

            {

                this.currentRowFormat = new RowFormat();

                // A new row format starts with all paddings at 0 and a fixed layout. It is owned
                // by this reader's document, so it is tied to that document before any caller uses
                // it.
                this.currentRowFormat.Paddings.All = 0f;

                this.currentRowFormat.LayoutType = LayoutType.Fixed;

                ((OwnerHolder)this.currentRowFormat).SetOwner(this.document);

  }

            return this.currentRowFormat;

  }

    internal void SetRowFormat(RowFormat A_0)

    {

            this.currentRowFormat = A_0;

  }

    internal CellBorderInfo GetCurrentShading()

    {

            if (this.currentShading == null)

            {

                this.currentShading = new CellBorderInfo();

  }

            return this.currentShading;

  }

    internal void SetCurrentShading(CellBorderInfo A_0)

    {

            this.currentShading = A_0;

  }

    internal Dictionary<string, object> GetAttributes()

    {

            // Callers get the innermost property set. A dictionary made for an empty stack is not
            // stored anywhere, so anything written into it is lost.
            if (this.propertyStack.Count > 0)

            {

                return this.propertyStack.Peek();

  }

            return new Dictionary<string, object>();

  }

    private Dictionary<string, string> GetStringMap()

    {

            // Created once and then reused, so entries added through the returned dictionary
            // remain for later calls.
            if (this.stringMap == null)

            {

                this.stringMap = new Dictionary<string, string>();

  }

            return this.stringMap;

  }

    private Paddings GetPaddings()

    {

            // Gives callers a non-null Paddings object, creating it only on the first call.
            if (this.currentPaddings == null)

            {

                this.currentPaddings = new Paddings();

  }

            return this.currentPaddings;

  }

}
