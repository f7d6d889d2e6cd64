// Written from its callers: the reading state of the ListFormatter rendering of the RTF reader, whose own field block stands in no folder
// (ListFormatter.13 holds seven of its fields). Types are those the pieces assign or test; where the built rendering (RtfDocumentReader,
// same pieces file by file) keeps the same field, its type is taken. The pieces .2/.10/.12/.15/.18 name some fields by short names: these
// stand over the same fields (the two renderings' matching lines give the pairs).
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Collections;

internal partial class ListFormatter
{
	// The lexer, the token being read and its kind.
	private RtfTextExtractor tokenizer;
	private string currentText;
	private RtfTokenType currentTokenType;
	private string currentKey;
	private string controlName;
	private string charCodeText;
	private string CurrentMarker;
	private string bufferedTail = string.Empty;
	private string accumulatedText = string.Empty;
	private string accumulatedText2 = string.Empty;
	private string pendingText = string.Empty;
	private string altText = string.Empty;
	private string captionText = string.Empty;
	private string headerText;
	private string footerText;
	private string generatedStyleName = string.Empty;
	private string currentStyleName = string.Empty;
	private string lastListName;
	private string styleKey;
	private string currentStyleId;
	private bool HasDeferredEnd;

	// Text decoding by the document's code page; \'hh bytes gathered until decoded.
	private Encoding activeEncoding;
	private Decoder activeDecoder;
	private Decoder defaultDecoder;
	private List<byte> byteBuffer = new List<byte>();
	private int byteCount;
	private Regex NumberPattern = new Regex(BookmarkStart.b("", 15));

	// Group nesting: what each group start pushes and its end pops (PushParagraphState / ParseRtfContent).
	private Stack<bool> groupStack;
	private Stack<FormatState> groupStack2 = new Stack<FormatState>();
	private Stack<string> groupStack3;
	private Stack<string> ParseTrail = new Stack<string>();
	private Stack<string> ScopeNames = new Stack<string>();
	private Stack<string> headerNames = new Stack<string>();
	private Stack<string> fieldNames = new Stack<string>();
	private Stack<string> levelTextStack = new Stack<string>();
	private Stack<string> bookmarkNames = new Stack<string>();
	private Stack<string> bookmarkNames2 = new Stack<string>();
	private Stack<string> bookmarkNames3 = new Stack<string>();
	private Stack<string> bookmarkStack = new Stack<string>();
	private Stack<string> annotationNames = new Stack<string>();
	private Stack<string> borderNames = new Stack<string>();
	private Stack<string> nameHistory = new Stack<string>();
	private Stack<string> shapeNames = new Stack<string>();
	private Stack<string> shapeNames2 = new Stack<string>();
	private Stack<string> textNames = new Stack<string>();
	private Stack<string> keywordStack = new Stack<string>();
	private Stack<string> tableStyleNames = new Stack<string>();
	private Stack<int> indentStack = new Stack<int>();
	private Stack<int> groupDepthStack = new Stack<int>();
	private Stack<bool> flagStack = new Stack<bool>();
	private Stack<bool> flagStack2 = new Stack<bool>();
	private Stack<bool> NestedFlags = new Stack<bool>();
	private Stack<bool> skipStack = new Stack<bool>();
	private Stack<FormatState> blockStack = new Stack<FormatState>();
	private Stack<FormatState> contextBackupStack = new Stack<FormatState>();
	private Stack<Dictionary<string, object>> propertyBagStack = new Stack<Dictionary<string, object>>();
	private Stack<Dictionary<int, ImportContext>> savedStyleStack = new Stack<Dictionary<int, ImportContext>>();
	private Stack<Dictionary<string, FontEntry2>> SavedNamedScopes = new Stack<Dictionary<string, FontEntry2>>();
	private Stack<Dictionary<int, RtfColor>> SavedIndexedScopes = new Stack<Dictionary<int, RtfColor>>();
	private Stack<LineBreakClear> listStack = new Stack<LineBreakClear>();
	private Stack<ParagraphFormat> paragraphFormats = new Stack<ParagraphFormat>();
	private Stack<Paragraph> paragraphQueue = new Stack<Paragraph>();
	private Stack<Paragraph> paragraphStack = new Stack<Paragraph>();
	private Stack<Body> bodyStack = new Stack<Body>();
	private Stack<Body> bodyStack2 = new Stack<Body>();
	private Stack<Body> bodyQueue = new Stack<Body>();
	private Stack<Table> tableStack = new Stack<Table>();
	private Stack<ITable> tableQueue = new Stack<ITable>();
	private Stack<TableRow> rowStack = new Stack<TableRow>();
	private Stack<ShapeObject> shapeStack = new Stack<ShapeObject>();
	private Stack<DocElement2> groupStates = new Stack<DocElement2>();
	private Stack<Dictionary<int, CellFormat>> cellFormatStack = new Stack<Dictionary<int, CellFormat>>();
	private Stack<Dictionary<int, CellFormat>> cellFormatBackupStack = new Stack<Dictionary<int, CellFormat>>();
	private Stack<Dictionary<int, CellFormat>> cellFormatMapStack = new Stack<Dictionary<int, CellFormat>>();
	private Stack<RowFormat> rowFormatStack = new Stack<RowFormat>();
	private Stack<RowFormat> rowFormatBackups = new Stack<RowFormat>();
	private Stack<Paddings> wex = new Stack<Paddings>();
	private Stack<CellContext> wez = new Stack<CellContext>();
	private int groupDepth;
	private int currentDepth;

	// Where the text goes: section, body, table, row, cell, paragraph, run, shape.
	private WelriTec.Section section;
	private Body currentBody;
	private Table currentTable;
	private TableRow currentRow;
	private TableCell currentCell;
	private Paragraph currentParagraph;
	private Paragraph clonedParagraph;
	private Paragraph pendingParagraph;
	private WelriTec.Fields.TextRange currentRange;
	private ShapeObject shape;
	private ShapeGroup parentGroup;
	private WelriTec.Fields.TextBox innerTextBox;
	private DocPicture picture;
	private DocPicture pendingPicture;
	private DocOleObject oleObject;
	private Footnote footnote;
	private HeaderFooterType headerFooterType;
	private List<Paragraph> Paragraphs = new List<Paragraph>();

	// Font, colour and style tables, lists.
	private Dictionary<string, FontEntry2> NamedScopes = new Dictionary<string, FontEntry2>();
	private Dictionary<int, RtfColor> IndexedScopes = new Dictionary<int, RtfColor>();
	private FontEntry2 CurrentScope;
	private FontEntry2 currentFont;
	private RtfColor CurrentGroup;
	private int Ordinal;
	private Dictionary<int, string> fontNames;
	private Dictionary<string, WelriTec.Documents.Style> styles = new Dictionary<string, WelriTec.Documents.Style>();
	private WelriTec.Documents.Style currentStyle;
	private Dictionary<string, ListStyle> listStyles = new Dictionary<string, ListStyle>();
	private Dictionary<string, string> listStyleNames = new Dictionary<string, string>();
	private Dictionary<string, object> listStore;
	private Dictionary<int, ImportContext> paragraphContexts = new Dictionary<int, ImportContext>();
	private ImportContext currentTab;
	private ListOverride vxu;
	private int currentListId;
	private int listIndex;
	private int listIndex2;
	private int listLevel;
	private int wag;
	private int wah;
	private LineBreakClear currentList;

	// Formats being built.
	private FormatState activeBlock;
	private FormatState listLevelTemplate;
	private FormatState previousListState;
	private FormatState savedFormat;
	private FormatState vwi;
	private ParagraphFormat baseParagraphFormat;
	private ParagraphFormat listParagraphFormat;
	private CharacterFormat characterFormat;
	private CellFormat styleCellFormat;
	private RowFormat styleRowFormat;
	private Dictionary<int, CellFormat> cellFormats = new Dictionary<int, CellFormat>();
	private Paddings wey;
	// The row's cell paddings given by \trpaddf* (.16 sets it, the row end .18 reads it as wfa).
	private CellContext currentCellState;
	private PageLayout layout;
	private PageLayout wbn;
	private PageLayout vxo;
	private PictureOptions listState;

	// Field, form field and document property being read.
	private DocElement2 fieldValues;
	private FieldResult fieldState;
	private ElementSink fieldContext;
	private int currentFieldIndex;
	private int bookmarkCounter;
	private int checkBoxCounter;
	private int dropDownCounter;
	private string customPropertyName;
	private object customPropertyValue;
	private Spire.CompoundFile.Doc.PropertyType customPropertyType;
	private byte[] imageBytes;

	// Table cell edges (twips), columns and rows.
	private int currentWidth;
	private int previousWidth;
	private int baseWidth;
	private int columnIndex;
	private int columnIndex2;
	private int savedColumnIndex;
	private int savedColumnIndex2;
	private int savedIndex;
	private int savedIndexBackup;
	private int vyp;
	private int wab;
	private bool rowPending;
	private bool savedRowPending;
	private bool savedInTable;
	private bool isRowOpen;
	private bool hasRowFlag;

	// Shape position.
	private double pendingLeft;
	private double pendingTop;
	private int pendingX;
	private int pendingY;

	// Border flags of the paragraph/table and of the page.
	private bool hasTopBorder;
	private bool hasLeftBorder;
	private bool hasBottomBorder;
	private bool hasRightBorder;
	private bool hasHorizontalBorder;
	private bool hasVerticalBorder;
	private bool hasInsideBorder;
	private bool hasOutsideBorder;
	private bool hasShadow;
	private bool hasFrame;
	private bool hasBorderSpacing;
	private bool hasBorderStyle;

	// Where the reader is and what is pending.
	private bool IsInlineMode;
	private bool IsNested;
	private bool IsPendingFrame;
	private bool IsSuppressed;
	private bool PendingParagraphBreak;
	private bool hasBookmarks;
	private bool hasFieldResult;
	private bool hasListStyle;
	private bool hasNumbering;
	private bool hasOddEvenHeaders;
	private bool hasOpenSection;
	private bool hasPendingBreak;
	private bool hasPendingEntry;
	private bool hasPendingLayout;
	private bool hasPendingReset;
	private bool hasPendingSpace;
	private bool hasTable;
	private bool hasTableCaption;
	private bool inBookmark;
	private bool inBorder;
	private bool inComment;
	private bool inEmbeddedObject;
	private bool inFieldCode;
	private bool inFrame;
	private bool inHeader;
	private bool inHyperlink;
	private bool inList;
	private bool inListTemplate;
	private bool inPageBreak;
	private bool inPicture;
	private bool inShape;
	private bool inShapeGroup;
	private bool inStyle;
	private bool inTab;
	private bool inTable;
	private bool inTable2;
	private bool inTableStyle;
	private bool inTextBox;
	private bool isCaption;
	private bool isCollectingLists;
	private bool isFieldCodeDone;
	private bool isFieldResult;
	private bool isFirstParagraph;
	private bool isFirstRun;
	private bool isFloating;
	private bool isHorizontalOriginFixed;
	private bool isVerticalOriginFixed;
	private bool isListPending;
	private bool isListText;
	private bool isNested;
	private bool isParagraphPending;
	private bool isPendingBreak;
	private bool isPendingColumnBreak;
	private bool isSimpleList;
	private bool isSkipping;
	private bool isUnicodeSkip;
	private bool needsListTemplate;
	private bool useShapeOnly;
	private bool wbm;

	// The short names of .2/.12/.15/.18 for the fields above.
	private Document vwf { get { return document; } set { document = value; } }
	private Paragraph vwd { get { return currentParagraph; } set { currentParagraph = value; } }
	private WelriTec.Section vwe { get { return GetCurrentSection(); } set { section = value; } }
	private FormatState vwg { get { return activeBlock; } set { activeBlock = value; } }
	private string vvf { get { return currentKey; } set { currentKey = value; } }
	private Dictionary<int, CellFormat> vvx { get { return cellFormats; } set { cellFormats = value; } }
	private Stack<Dictionary<int, CellFormat>> vwp { get { return cellFormatStack; } set { cellFormatStack = value; } }
	private Stack<Dictionary<int, CellFormat>> vwq { get { return cellFormatBackupStack; } set { cellFormatBackupStack = value; } }
	private bool vww { get { return hasTopBorder; } set { hasTopBorder = value; } }
	private bool vwx { get { return hasRightBorder; } set { hasRightBorder = value; } }
	private bool vwy { get { return hasBottomBorder; } set { hasBottomBorder = value; } }
	private bool vwz { get { return hasLeftBorder; } set { hasLeftBorder = value; } }
	private bool vxa { get { return hasPendingEntry; } set { hasPendingEntry = value; } }
	private bool vxl { get { return hasBookmarks; } set { hasBookmarks = value; } }
	private bool vyk { get { return hasListStyle; } set { hasListStyle = value; } }
	private Table vyl { get { return currentTable; } set { currentTable = value; } }
	private TableRow vym { get { return currentRow; } set { currentRow = value; } }
	private int vyq { get { return columnIndex; } set { columnIndex = value; } }
	private bool vyr { get { return hasBorderSpacing; } set { hasBorderSpacing = value; } }
	private bool vze { get { return isFieldResult; } set { isFieldResult = value; } }
	private bool vzf { get { return isListText; } set { isListText = value; } }
	private Body vzm { get { return currentBody; } set { currentBody = value; } }
	private int vzo { get { return columnIndex2; } set { columnIndex2 = value; } }
	private bool vzt { get { return inTable; } set { inTable = value; } }
	private Dictionary<int, ImportContext> wad { get { return paragraphContexts; } set { paragraphContexts = value; } }
	private bool wai { get { return IsPendingFrame; } set { IsPendingFrame = value; } }
	private bool wan { get { return isRowOpen; } set { isRowOpen = value; } }
	private Stack<RowFormat> was { get { return rowFormatStack; } set { rowFormatStack = value; } }
	private Stack<RowFormat> wat { get { return rowFormatBackups; } set { rowFormatBackups = value; } }
	private bool wau { get { return inTable2; } set { inTable2 = value; } }
	private bool wax { get { return inHyperlink; } set { inHyperlink = value; } }
	private string way { get { return accumulatedText; } set { accumulatedText = value; } }
	private ParagraphFormat wbu { get { return listParagraphFormat; } set { listParagraphFormat = value; } }
	private CharacterFormat wbv { get { return characterFormat; } set { characterFormat = value; } }
	private bool wci { get { return inPicture; } set { inPicture = value; } }
	private bool wdb { get { return isCaption; } set { isCaption = value; } }
	private bool wdq { get { return isSkipping; } set { isSkipping = value; } }
	private Stack<string> wdr { get { return keywordStack; } set { keywordStack = value; } }
	private Stack<ParagraphFormat> weu { get { return paragraphFormats; } set { paragraphFormats = value; } }
	private bool wfb { get { return isParagraphPending; } set { isParagraphPending = value; } }
	private CellContext wfa { get { return currentCellState; } set { currentCellState = value; } }

	// The state the accessors below hand out: destination, row and cell format, row paddings, list style and level,
	// tab stop, section column.
	private FormFieldState destination = FormFieldState.None;
	private RowFormat rowFormat;
	private CellFormat cellFormat;
	private Paddings rowPaddings;
	private ListStyle currentListStyle;
	private ListLevel currentListLevel;
	private WelriTec.Column column;
	private Dictionary<string, string> listOverrideNames;

	/// <summary>
	/// The paragraph text goes into: made on first use with the reader's default paragraph format, not yet added to a
	/// body (the paragraph end adds it). The pieces name it GetParagraph, GetCurrentParagraph, CurrentParagraph and wfl.
	/// </summary>
	private Paragraph GetParagraph()
	{
		if (currentParagraph == null)
		{
			currentParagraph = new Paragraph(document);
			ResetParagraphFormat(currentParagraph.Format);
		}
		return currentParagraph;
	}

	private Paragraph GetCurrentParagraph() { return GetParagraph(); }
	private Paragraph CurrentParagraph() { return GetParagraph(); }
	private Paragraph wfl() { return GetParagraph(); }

	/// <summary>
	/// The section being read: the first use adds one to the document with the default page setup, and the body
	/// becomes its body. The pieces name it GetSection, GetCurrentSection, CurrentSection and wfo.
	/// </summary>
	private WelriTec.Section GetSection()
	{
		if (section == null)
		{
			section = document.AddSection();
			ApplyDefaultPageSetup(section);
			currentBody = section.Body;
		}
		return section;
	}

	private WelriTec.Section GetCurrentSection() { return GetSection(); }
	private WelriTec.Section CurrentSection() { return GetSection(); }
	private WelriTec.Section wfo() { return GetSection(); }

	// The destination being read (style sheet, font and colour tables, list tables, text, ...): wfn and SetFormFieldState
	// set it, the others read it.
	private FormFieldState GetFormFieldState() { return destination; }
	private FormFieldState CurrentState() { return destination; }
	private FormFieldState wfv() { return destination; }
	private void SetFormFieldState(FormFieldState state) { destination = state; }
	private void wfn(FormFieldState state) { destination = state; }

	// The kind the lexer reads the current characters under.
	private FormFieldState GetCharKind() { return tokenizer.CharKind; }

	// The next token, read ahead and left pending in the lexer; wfg/wfh test it where a paragraph ends.
	private string NextToken() { return tokenizer.ReadPendingText(); }
	private string wfg() { return NextToken(); }
	private string wfh() { return NextToken(); }

	/// <summary>The row format of the table row being read (made on first use; a row start sets a new one).</summary>
	private RowFormat GetRowFormat()
	{
		if (rowFormat == null)
		{
			rowFormat = new RowFormat(document);
		}
		return rowFormat;
	}

	private RowFormat GetCurrentRowFormat() { return GetRowFormat(); }
	private RowFormat GetTableFormat() { return GetRowFormat(); }
	private RowFormat wfz() { return GetRowFormat(); }
	private void wfn(RowFormat format) { rowFormat = format; }

	// The cell format of the row being read: the row start sets a new one, \cellx stores it per column.
	private CellFormat GetCellFormat() { return cellFormat; }
	private CellFormat CurrentCellFormat() { return cellFormat; }
	private CellFormat GetCurrentCellFormat() { return cellFormat; }
	private CellFormat wfy() { return cellFormat; }
	private void SetCurrentCellFormat(CellFormat format) { cellFormat = format; }
	private void wfn(CellFormat format) { cellFormat = format; }

	/// <summary>The cell paddings of the row being read (made on first use).</summary>
	private Paddings GetRowPaddings()
	{
		if (rowPaddings == null)
		{
			rowPaddings = new Paddings();
		}
		return rowPaddings;
	}

	private Paddings wgd() { return GetRowPaddings(); }

	// The list style and level being read from the list table.
	private ListStyle CurrentListStyle() { return currentListStyle; }
	private void SetCurrentListStyle(ListStyle listStyle) { currentListStyle = listStyle; }
	private ListLevel CurrentListLevel() { return currentListLevel; }
	private ListLevel GetCurrentListLevel() { return currentListLevel; }
	private ListLevel wfq() { return currentListLevel; }
	private void SetCurrentListLevel(ListLevel listLevel) { currentListLevel = listLevel; }

	// The tab stop being read (\tx ...): a paragraph start sets a new one.
	private ImportContext GetCurrentTab() { return currentTab; }
	private void SetCurrentTab(ImportContext tab) { currentTab = tab; }
	private void SetImportContext(ImportContext tab) { currentTab = tab; }
	private void wfn(ImportContext tab) { currentTab = tab; }

	// The column of the section being read (a section break clears it).
	private WelriTec.Column GetColumn() { return column; }
	private void ApplyColumn(WelriTec.Column value) { column = value; }
	private void wfn(WelriTec.Column value) { column = value; }

	// The row and the text run being read (.16 marks a header row, formats the run a cell end leaves).
	private TableRow GetRow() { return currentRow; }
	private WelriTec.Fields.TextRange GetPendingRange() { return currentRange; }

	// The locale id of a language name given with a font name ("Arial (Hebrew)", .24).
	private short wfn(string language) { return GetLocaleId(language); }

	// The table being read (the reader starts with none).
	private void SetCurrentTable(ITable table) { currentTable = table as Table; }

	// The font-table entry and colour-table entry being read or selected.
	private FontEntry2 GetSelectedFont() { return CurrentScope; }
	private FontEntry2 GetCurrentFontEntry() { return CurrentScope; }
	private void SelectFont(FontEntry2 entry) { CurrentScope = entry; }
	private void SetCurrentFontEntry(FontEntry2 entry) { CurrentScope = entry; }
	private RtfColor GetSelectedColor() { return CurrentGroup; }
	private RtfColor GetCurrentColor() { return CurrentGroup; }
	private void SelectColor(RtfColor entry) { CurrentGroup = entry; }
	private void SetCurrentColor(RtfColor entry) { CurrentGroup = entry; }

	/// <summary>
	/// The attributes of the group being read: the dictionary PushParagraphState pushes for each group; an empty one
	/// outside any group. The pieces name it GetPropertyBag, GetKeywordTable, GetListStore, GetListTextGroups and wgb.
	/// </summary>
	private Dictionary<string, object> GetPropertyBag()
	{
		if (propertyBagStack.Count > 0)
		{
			return propertyBagStack.Peek();
		}
		return new Dictionary<string, object>();
	}

	private Dictionary<string, object> GetKeywordTable() { return GetPropertyBag(); }
	private Dictionary<string, object> GetListStore() { return GetPropertyBag(); }
	private Dictionary<string, object> GetListTextGroups() { return GetPropertyBag(); }
	private Dictionary<string, object> wgb() { return GetPropertyBag(); }

	// The map from each list override's \ls number to its name (the override table fills it, a paragraph's \ls looks it up).
	private Dictionary<string, string> wgc()
	{
		if (listOverrideNames == null)
		{
			listOverrideNames = new Dictionary<string, string>();
		}
		return listOverrideNames;
	}

	private Dictionary<string, string> GetStyleNameMap() { return wgc(); }
	private Dictionary<string, string> ListOverrideStyles() { return wgc(); }
}

/// <summary>
/// The font-table entry under the names the ListFormatter reader calls (.2/.5/.14/.15/.16): the control word it is filed under
/// (Name2), the font name (Title2), the font number (Id2) and the code page of its charset (Index2); the reader's built rendering
/// keeps the same entry as FontDefinition.
/// </summary>
internal partial class FontEntry2
{
	public void wmq(string controlWord) { Name2 = controlWord; }
	public void wmq(int codePage) { Index2 = codePage; }
	public string wmq() { return Title2; }
	public void wmr(int fontNumber) { Id2 = fontNumber; }
	public void wmr(string fontName) { Title2 = fontName; }
	public int wmr() { return Id2; }
	public int wmp() { return Index2; }
	public string wms() { return Name2; }
	public string GetName() { return Title2; }
	public void SetName(string fontName) { Title2 = fontName; }
}

/// <summary>The tab stop being read (\tx, \tqc, \tldot ...) under the getters and setters the ListFormatter reader calls (.16/.23).</summary>
internal partial class ImportContext
{
	public void SetPosition(float value) { Position = value; }
	public void SetJustification(WelriTec.Documents.TabJustification value) { Justification = value; }
	public void SetLeader(WelriTec.Documents.TabLeader value) { Leader = value; }
	public float GetPosition() { return Position; }
	public WelriTec.Documents.TabJustification GetJustification() { return Justification; }
	public WelriTec.Documents.TabLeader GetLeader() { return Leader; }
	public float GetTabPosition() { return Position; }
	public WelriTec.Documents.TabJustification GetTabJustification() { return Justification; }
	public WelriTec.Documents.TabLeader GetTabLeader() { return Leader; }
}

internal partial class ListFormatter
{
	/// <summary>
	/// The character state under the names the other pieces use. ListFormatter.25 declares its block in the order the short
	/// names run (whk..wiy), under labels of its own; the short names stand over those slots, and the plain names of .16 over
	/// the short names by what ApplyCharacterFormat (.24) does with them. Revision marks, the bidi and East Asian language
	/// and the emphasis mark have no slot there.
	/// </summary>
	internal partial class FormatState
	{
		public bool whk { get { return IsBoldSet; } set { IsBoldSet = value; } }
		public bool whl { get { return IsItalicSet; } set { IsItalicSet = value; } }
		public bool whm { get { return IsCapsSet; } set { IsCapsSet = value; } }
		public LinkUnderlineMode whn { get { return Bold; } set { Bold = value; } }
		public LinkUnderlineMode who { get { return Italic; } set { Italic = value; } }
		public LinkUnderlineMode whp { get { return Caps; } set { Caps = value; } }
		public LinkUnderlineMode whq { get { return SmallCaps; } set { SmallCaps = value; } }
		public LinkUnderlineMode whr { get { return Hidden; } set { Hidden = value; } }
		public LinkUnderlineMode whs { get { return Outline; } set { Outline = value; } }
		public RtfColor wht { get { return Border; } set { Border = value; } }
		public bool whu { get { return IsSmallCapsSet; } set { IsSmallCapsSet = value; } }
		public RtfColor whv { get { return Fill; } set { Fill = value; } }
		public bool whw { get { return IsStrikeSet; } set { IsStrikeSet = value; } }
		public RtfColor whx { get { return Glow; } set { Glow = value; } }
		public bool why { get { return IsShadowSet; } set { IsShadowSet = value; } }
		public string whz { get { return FontName; } set { FontName = value; } }
		public float wia { get { return FontSize; } set { FontSize = value; } }
		public float wib { get { return Kerning; } set { Kerning = value; } }
		public WelriTec.Documents.HorizontalAlignment wic { get { return Alignment; } set { Alignment = value; } }
		public WelriTec.Documents.StyleIdentifier wid { get { return Style; } set { Style = value; } }
		public float wie { get { return LeftIndent; } set { LeftIndent = value; } }
		public float wif { get { return RightIndent; } set { RightIndent = value; } }
		public float wig { get { return SpaceBefore; } set { SpaceBefore = value; } }
		public float wih { get { return SpaceAfter; } set { SpaceAfter = value; } }
		public float wii { get { return Scaling; } set { Scaling = value; } }
		public LinkUnderlineMode wij { get { return Emphasis; } set { Emphasis = value; } }
		public WelriTec.Documents.UnderlineStyle wik { get { return Underline; } set { Underline = value; } }
		public bool wil { get { return IsItalic; } set { IsItalic = value; } }
		public bool wim { get { return IsHidden; } set { IsHidden = value; } }
		public WelriTec.Documents.SubSuperScript win { get { return SubSuperScript; } set { SubSuperScript = value; } }
		public int wio { get { return LocaleId; } set { LocaleId = value; } }
		public float wip { get { return MinSpacing; } set { MinSpacing = value; } }
		public float wiq { get { return MaxSpacing; } set { MaxSpacing = value; } }
		public WelriTec.Documents.TextWrappingStyle wir { get { return Shading; } set { Shading = value; } }
		public short wis { get { return Zoom; } set { Zoom = value; } }
		public int wit { get { return PositionIndex; } set { PositionIndex = value; } }
		public int wiu { get { return OffsetIndex; } set { OffsetIndex = value; } }
		public bool wiv;
		public bool wiw;
		public string wix { get { return Comment; } set { Comment = value; } }
		public System.DateTime wiy { get { return Timestamp; } set { Timestamp = value; } }
		public FormatState wiz() { return Duplicate(); }
		public FormatState Clone() { return Duplicate(); }

		// The plain names of .16.
		public LinkUnderlineMode BoldState { get { return whn; } set { whn = value; } }
		public LinkUnderlineMode ItalicState { get { return who; } set { who = value; } }
		public LinkUnderlineMode UnderlineState { get { return whp; } set { whp = value; } }
		public LinkUnderlineMode StrikeState { get { return whq; } set { whq = value; } }
		public LinkUnderlineMode CapsState { get { return whr; } set { whr = value; } }
		public LinkUnderlineMode SmallCapsState { get { return whs; } set { whs = value; } }
		public LinkUnderlineMode ShadowState
		{
			get { return wil ? LinkUnderlineMode.On : LinkUnderlineMode.Off; }
			set { wil = value == LinkUnderlineMode.On; }
		}
		public WelriTec.Documents.UnderlineStyle UnderlineStyle { get { return wik; } set { wik = value; } }
		public RtfColor TextColor { get { return wht; } set { wht = value; } }
		public bool HasTextColor { get { return whu; } set { whu = value; } }
		public RtfColor BackColor { get { return whv; } set { whv = value; } }
		public bool HasBackColor { get { return whw; } set { whw = value; } }
		public float CharacterSpacing { get { return wip; } set { wip = value; } }
		public float TextPosition { get { return wiq; } set { wiq = value; } }
		public WelriTec.Documents.TextWrappingStyle WrapMode { get { return wir; } set { wir = value; } }
		public int LanguageId { get { return wit; } set { wit = value; } }
		public bool IsInserted { get { return wiv; } set { wiv = value; } }
		public bool IsDeleted { get { return wiw; } set { wiw = value; } }
		public string RevisionAuthor { get { return wix; } set { wix = value; } }
		public System.DateTime RevisionDate { get { return wiy; } set { wiy = value; } }
		public int BidiLanguageId;
		public int AsianLanguageId;
		public bool IsEmphasized;
	}

	/// <summary>
	/// The page settings of the current section under the names the other pieces use: ListFormatter.25 declares them in the order
	/// the short names run (wje..wjp); the margin getters and setters stand over its margin properties.
	/// </summary>
	internal partial class PageLayout
	{
		public float wje { get { return HeaderDistance; } set { HeaderDistance = value; } }
		public float wjf { get { return FooterDistance; } set { FooterDistance = value; } }
		public bool wjg { get { return IsLandscape; } set { IsLandscape = value; } }
		public bool wjh { get { return IsDifferentFirstPage; } set { IsDifferentFirstPage = value; } }
		public bool wji { get { return IsTwoSided; } set { IsTwoSided = value; } }
		public float wjj { get { return GutterWidth; } set { GutterWidth = value; } }
		public WelriTec.Documents.PageAlignment wjk { get { return Alignment; } set { Alignment = value; } }
		public System.Drawing.SizeF wjl { get { return PageSize; } set { PageSize = value; } }
		public WelriTec.Documents.PageOrientation wjm { get { return Orientation; } set { Orientation = value; } }
		public bool wjp { get { return IsPrinted; } set { IsPrinted = value; } }
		public float? wjq() { return Gutter; }
		public float? wjr() { return MarginTop; }
		public float? wjs() { return MarginLeft; }
		public float? wjt() { return MarginRight; }
		public float? wju() { return MarginBottom; }
		public void wju(float? value) { MarginBottom = value; }
		public void wjq(float? value) { MarginLeft = value; }
		public void wjt(float? value) { MarginRight = value; }
		public void wjs(float? value) { MarginTop = value; }
		public void wjr(float? value) { Gutter = value; }
		public float? GetGutter() { return Gutter; }
		public float? GetTopMargin() { return MarginTop; }
		public float? GetLeftMargin() { return MarginLeft; }
		public float? GetRightMargin() { return MarginRight; }
		public float? GetBottomMargin() { return MarginBottom; }
		public void SetGutter(float? value) { Gutter = value; }
		public void SetTopMargin(float? value) { MarginTop = value; }
		public void SetLeftMargin(float? value) { MarginLeft = value; }
		public void SetRightMargin(float? value) { MarginRight = value; }
		public void SetBottomMargin(float? value) { MarginBottom = value; }
		public float DefaultTabWidth { get { return wjj; } set { wjj = value; } }
		public WelriTec.Documents.PageAlignment VerticalAlignment { get { return wjk; } set { wjk = value; } }
		public bool GutterAtTop { get { return wjp; } set { wjp = value; } }
		// Set by their control words (.16); nothing reads them.
		public bool HasCustomPageSize;
		public bool MirrorMargins;
		public float ColumnSpacing;
	}

	/// <summary>
	/// The picture and shape properties under the names the other pieces use (.11 applies them to the picture, .20/.21 fill
	/// them, .24 copies a shape's layout into them): position, wrapping and order over ListFormatter.25's slots; the picture's
	/// pixel size, bitmap form, scale and cropping, and the values kept from control words, beside them.
	/// </summary>
	internal partial class PictureOptions
	{
		public ShapeHorizontalAlignment wjz { get { return HorizontalAlignment; } set { HorizontalAlignment = value; } }
		public double wka { get { return Left; } set { Left = (float)value; } }
		public double wkb { get { return Top; } set { Top = (float)value; } }
		public bool wkc { get { return BehindText; } set { BehindText = value; } }
		public WelriTec.Documents.TextWrappingStyle wkd { get { return WrappingStyle; } set { WrappingStyle = value; } }
		public WelriTec.Documents.TextWrappingType wke { get { return WrappingType; } set { WrappingType = value; } }
		public ShapeVerticalAlignment wkf { get { return VerticalAlignment; } set { VerticalAlignment = value; } }
		public WelriTec.Documents.VerticalOrigin wkg { get { return VerticalOrigin; } set { VerticalOrigin = value; } }
		public WelriTec.Documents.HorizontalOrigin wkh { get { return HorizontalOrigin; } set { HorizontalOrigin = value; } }
		public int wkq { get { return ZOrder; } set { ZOrder = value; } }
		public void wky(double value) { Width = (float)value; }
		public void wkw(double value) { Height = (float)value; }
		public void wkx(float value) { WidthScale = value; }
		public void wkv(float value) { HeightScale = value; }
		public void SetWidth(float value) { Width = value; }
		public void SetHeight(float value) { Height = value; }
		public void SetHorizontalScale(float value) { WidthScale = value; }
		public void SetVerticalScale(float value) { HeightScale = value; }
		public float HorizontalPosition { get { return Left; } set { Left = value; } }
		public float VerticalPosition { get { return Top; } set { Top = value; } }
		public bool IsUnderText { get { return BehindText; } set { BehindText = value; } }
		public WelriTec.Documents.TextWrappingStyle TextWrappingStyle { get { return WrappingStyle; } set { WrappingStyle = value; } }
		public WelriTec.Documents.TextWrappingType TextWrappingType { get { return WrappingType; } set { WrappingType = value; } }
		public int OrderIndex { get { return ZOrder; } set { ZOrder = value; } }
		public float DistanceLeft { get { return WrapDistanceLeft; } set { WrapDistanceLeft = value; } }
		public float DistanceRight { get { return WrapDistanceRight; } set { WrapDistanceRight = value; } }
		public float DistanceTop;
		public float DistanceBottom;
		public int PixelWidth;
		public int PixelHeight;
		public float WidthScale;
		public float HeightScale;
		public int WidthBytes;
		public int BitsPerPixel;
		public bool IsDeviceBitmap;
		public bool IsBottomUp;
		public bool IsDeferred;
		public float CropLeft;
		public float CropTop;
		public float CropRight;
		public float CropBottom;
		// Set while a list's restart or level text is pending (.2).
		public bool wkn;
		public bool wko;
		// Kept from control words (.20); nothing reads them.
		public int LayoutFlags;
		public long ShapeId;
		public int AnchorIndex;
		public int AllowOverlap;
		public int LayoutInCell;
	}
}

/// <summary>
/// The field group under the names the ListFormatter reader uses (.4/.10/.16): its result parts (wng), the field kind (wni), the
/// code text (wnd), the \datafield text (wnf/GetRawText; the hyperlink target is decoded from it), the paragraph format the
/// field starts in, the separator and lock flags, and its copy (wnm; the reader's 055 rendering reads the same spot as GetParent,
/// and copies the group where this one calls Close).
/// </summary>
internal partial class DocElement2
{
	private string rawText;
	private WelriTec.Formatting.ParagraphFormat paragraphFormat;
	private bool hasSeparator;

	public List<object> wng() { return GetChildren(); }
	public FieldType wni() { return GetFieldType(); }
	public string wnd() { return GetCode(); }
	public void wnf(string text) { rawText = text; }
	public string GetRawText() { return rawText; }
	public WelriTec.Formatting.ParagraphFormat GetParagraphFormat() { return paragraphFormat; }
	public WelriTec.Formatting.ParagraphFormat wnj() { return paragraphFormat; }
	public void SetParagraphFormat(WelriTec.Formatting.ParagraphFormat format) { paragraphFormat = format; }
	public void SetHasSeparator(bool value) { hasSeparator = value; }
	public void SetLocked(bool value) { isLocked = value; }
	public DocElement2 Clone() { return (DocElement2)MemberwiseClone(); }
	public DocElement2 wnm() { return Clone(); }
}

/// <summary>The field result buffer emptied when a field group ends (.4; the reader's 055 rendering calls it Reset).</summary>
internal partial class FieldResult
{
	public void Reset()
	{
		GetItems().Clear();
		GetFormats().Clear();
	}
}

/// <summary>
/// The row's cell-padding marks (.16: \trpaddf*3 marks a side as given, the gap width sets the default one); the row end (.18)
/// reads them.
/// </summary>
internal partial struct CellContext
{
	public void SetLeft(bool given) { left = given ? (float?)0f : null; }
	public void SetRight(bool given) { right = given ? (float?)0f : null; }
	public void SetTop(bool given) { top = given ? (float?)0f : null; }
	public void SetBottom(bool given) { bottom = given ? (float?)0f : null; }
	public void SetLeft(float? value) { all = value; }
}

/// <summary>The form-field settings the control words of {\*\formfield} set (.16: \fftype, \fftypetxt, \ffprot, \ffsize, \ffres, \ffdefres, \ffmaxlen, \ffhps, \ffhaslistbox).</summary>
internal partial class ElementSink
{
	internal void SetTextType(TextFormFieldType value) { textFieldType = value; }
	internal void SetProtected(bool value) { enabled = !value; }
	internal void SetChecked(bool value) { isChecked = value; }
	internal void SetMaxLength(int value) { maxLength = value; }
	internal void SetCheckBoxSize(int value) { checkBoxSize = value; }
	internal int DefaultIndex { get { return defaultResult; } set { defaultResult = value; } }
	internal int DefaultValue;
}

/// <summary>The control-word index the ListFormatter reader's control-word dispatch (.16) fills on first use.</summary>
internal partial class LookupTables
{
	internal static Dictionary<string, int> ControlWords;
}
