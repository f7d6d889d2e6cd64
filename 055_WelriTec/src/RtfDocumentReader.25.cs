/*
 * Holds the state of a reader that builds a Document from an RTF stream. The constructor picks a
 * text encoding, detecting one when none is passed, and puts the stream back where it started. It
 * then wraps the stream in an RtfCharReader and passes that reader and the target document to
 * Initialize. Many fields pair a current value with a Stack of the same type. Several properties
 * create a default section, paragraph, column, row format, cell state, list info or string map the
 * first time they are read.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Single-character tokens of RTF syntax: braces open and close a group, and a backslash starts
	/// a control word.
	/// </summary>
	private const string GroupStart = "{";

	private const string GroupEnd = "}";

	private const string ControlPrefix = "\\";

	private const string Space = " ";

	private const string CarriageReturn = "\r";

	private const string LineFeed = "\n";

	private const string Semicolon = ";";

	private const string PictureKeyword = "pict";

	/// <summary>
	/// RTF measures lengths in twips, and there are 20 twips in a point, so a value of 240 twips
	/// divided by this constant gives 12 points.
	/// </summary>
	private const int TwipsPerPoint = 20;

	private const int ThresholdValue = 50;

	/// <summary>
	/// Each pattern comes from BookmarkStart.b and is built once when the reader is created, then
	/// reused for every match.
	/// </summary>
	private Regex regex1 = new Regex(BookmarkStart.b("", 7));

	private Regex regex2 = new Regex(BookmarkStart.b("", 7));

	private Regex regex3 = new Regex(BookmarkStart.b("", 7));

	/// <summary>
	/// TableStyleName, TableFontName and TableKind all read this field, and each checks it for null
	/// first, so the reader works without it.
	/// </summary>
	private sprṭ tableContext;

	private string defaultStyleName;

	private string defaultFontName;

	private string text1;

	private string text2;

	private string text3;

	private string text4;

	private string text5;

	private string text6;

	private int number1;

	private int number2;

	private int number3;

	/// <summary>
	/// Starts as None. Assign it through TableKind so that tableContext sees the same value.
	/// </summary>
	private RtfTableType tableKind = RtfTableType.None;

	private int number4;

	private TextBuffer textBuffer;

	/// <summary>
	/// Keyed by string. textBufferStack below holds whole dictionaries of this type.
	/// </summary>
	private Dictionary<string, TextBuffer> textBuffers = new Dictionary<string, TextBuffer>();

	/// <summary>
	/// Keyed by int. borderColorStack holds dictionaries of the same shape.
	/// </summary>
	private Dictionary<int, BorderColor> borderColors = new Dictionary<int, BorderColor>();

	private Stack<string> stringStack1 = new Stack<string>();

	private Stack<Dictionary<string, TextBuffer>> textBufferStack = new Stack<Dictionary<string, TextBuffer>>();

	private Stack<Dictionary<int, BorderColor>> borderColorStack = new Stack<Dictionary<int, BorderColor>>();

	/// <summary>
	/// Keyed by int. cellFormatStack1 and cellFormatStack2 hold dictionaries of this shape.
	/// </summary>
	private Dictionary<int, CellFormat> cellFormats = new Dictionary<int, CellFormat>();

	private BodyRegionCollection bodyRegions;

	private bool flag1;

	private bool flag2;

	private int number5 = 1;

	private IParagraph currentParagraph;

	private ISection currentSection;

	private Document document;

	private CharacterStyle2 characterStyle1;

	private CharacterStyle2 characterStyle2;

	private CharacterStyle2 characterStyle3;

	private ExportOptions exportOptions;

	private Stack<int> intStack1 = new Stack<int>();

	private Stack<string> stringStack2 = new Stack<string>();

	private Stack<string> stringStack3 = new Stack<string>();

	private Stack<string> stringStack4 = new Stack<string>();

	private Stack<string> stringStack5 = new Stack<string>();

	private Stack<Dictionary<int, CellFormat>> cellFormatStack1 = new Stack<Dictionary<int, CellFormat>>();

	private Stack<Dictionary<int, CellFormat>> cellFormatStack2 = new Stack<Dictionary<int, CellFormat>>();

	private Stack<CharacterStyle2> characterStyleStack = new Stack<CharacterStyle2>();

	private TextBuffer currentRegion;

	private RtfTokenType tokenType;

	private BorderColor currentListInfo;

	private bool flag3;

	private bool flag4;

	private bool flag5;

	private bool flag6;

	private bool flag7;

	private bool flag8;

	private bool flag9;

	private bool flag10;

	private bool flag11;

	private bool flag12;

	private bool flag13;

	private IPicture picture;

	private ParagraphFormat paragraphFormat;

	private ListFormat listFormat;

	private ITextRange textRange;

	private bool flag14;

	private bool flag15;

	private bool flag16;

	private ColumnLayout columnLayout;

	private ListStyle currentListStyle;

	private ListLevel currentListLevel;

	private int number6 = -1;

	private string text7;

	private bool flag17;

	private ListStyle listStyle;

	private int number7;

	private Dictionary<string, string> stringMap;

	/// <summary>
	/// listStyles, stringMap2 and styles are created eagerly, while stringMap is only created on
	/// first use through StringMap. Each of the three has a matching stack of dictionaries.
	/// </summary>
	private Dictionary<string, ListStyle> listStyles = new Dictionary<string, ListStyle>();

	private Dictionary<string, string> stringMap2 = new Dictionary<string, string>();

	private Dictionary<string, Style> styles = new Dictionary<string, Style>();

	private Stack<Dictionary<string, ListStyle>> listStyleStack = new Stack<Dictionary<string, ListStyle>>();

	private Stack<Dictionary<string, string>> stringMapStack = new Stack<Dictionary<string, string>>();

	private Stack<Dictionary<string, Style>> styleStack = new Stack<Dictionary<string, Style>>();

	private string text8;

	private bool flag18;

	private bool flag19;

	private ITable currentTable;

	private TableRow currentTableRow;

	private TableCell currentTableCell;

	/// <summary>
	/// These three counters start at -1 rather than 0.
	/// </summary>
	private int number8 = -1;

	private int number9 = -1;

	private int number10 = -1;

	private bool flag20;

	private bool flag21;

	private CellFormat currentCellFormat;

	private RowFormat currentRowFormat;

	private bool flag22;

	private bool flag23;

	private bool flag24;

	private bool flag25;

	private HeaderFooterType headerFooterType;

	private float floatValue;

	private TabJustification tabJustification;

	private TabLeader tabLeader;

	private bool flag26;

	private bool flag27;

	private Body currentBody;

	private int paragraphIndex;

	private int columnCount;

	private bool flag28;

	/// <summary>
	/// A property name, its value and its type, stored side by side.
	/// </summary>
	private string propertyName;

	private object propertyValue;

	private Spire.CompoundFile.Doc.PropertyType propertyType;

	private bool flag29;

	/// <summary>
	/// Bodies and tables are stacked separately from the current body and the current table.
	/// </summary>
	private Stack<Body> bodyStack = new Stack<Body>();

	private Stack<Table> tableStack = new Stack<Table>();

	private bool flag30;

	private bool flag31;

	private Column currentColumn;

	private Style style;

	private string text9;

	private int number11;

	private int number12;

	/// <summary>
	/// Keyed by int, with cellStateStack holding dictionaries of the same shape.
	/// </summary>
	private Dictionary<int, CellState> cellStates = new Dictionary<int, CellState>();

	private Stack<Dictionary<int, CellState>> cellStateStack = new Stack<Dictionary<int, CellState>>();

	private CellState currentCellState;

	private int number13;

	private int number14;

	private bool flag32;

	private bool flag33;

	private int number15;

	private int number16;

	private int number17;

	private bool flag34;

	private bool flag35;

	private Stack<RowFormat> rowFormatStack1 = new Stack<RowFormat>();

	private Stack<RowFormat> rowFormatStack2 = new Stack<RowFormat>();

	private bool flag36;

	private string text10;

	private bool flag37;

	private bool flag38;

	private string text11;

	private byte[] data;

	private Stack<string> stringStack6 = new Stack<string>();

	/// <summary>
	/// Created eagerly, so it is not null before the first push onto fieldNodeStack.
	/// </summary>
	private sprῇ fieldNode = new sprῇ();

	private sprᰦ fieldHelper = new sprᰦ();

	private Stack<sprῇ> fieldNodeStack = new Stack<sprῇ>();

	private bool flag39;

	private Stack<string> stringStack7 = new Stack<string>();

	private Stack<Dictionary<string, object>> propertiesStack = new Stack<Dictionary<string, object>>();

	private bool flag40;

	private DocPicture docPicture;

	private bool flag41;

	private bool flag42;

	private bool flag43;

	private bool flag44;

	private ColumnLayout columnLayout2;

	private bool flag45;

	private string text12;

	private Stack<string> stringStack8 = new Stack<string>();

	private bool flag46;

	private Paragraph paragraph;

	private CharacterStyle2 characterStyle4;

	private ParagraphFormat paragraphFormat2;

	private CharacterFormat characterFormat;

	private int number18 = -1;

	private bool flag47;

	private FormControl formControl;

	private int number19 = 1;

	private int number20 = 1;

	private int number21 = 1;

	private Stack<int> intStack2 = new Stack<int>();

	private int number22;

	private bool flag48;

	private Stack<string> stringStack9 = new Stack<string>();

	private bool flag49;

	private Stack<string> stringStack10 = new Stack<string>();

	private Stack<Body> bodyStack2 = new Stack<Body>();

	private Stack<IParagraph> paragraphStack = new Stack<IParagraph>();

	private Stack<bool> boolStack1 = new Stack<bool>();

	private Stack<ShapeParagraph> shapeParagraphStack = new Stack<ShapeParagraph>();

	private Stack<string> stringStack11 = new Stack<string>();

	private sprὥ shapeHelper = new sprὥ();

	private bool flag50;

	private bool flag51;

	private bool flag52;

	private bool flag53;

	/// <summary>
	/// These two strings start empty rather than null.
	/// </summary>
	private string text13 = string.Empty;

	private string text14 = string.Empty;

	private bool flag54;

	private bool flag55;

	private Stack<bool> boolStack2 = new Stack<bool>();

	private TextBox textBox;

	private bool flag56;

	/// <summary>
	/// Text decoding state: the active Encoding, a Decoder, and a list of bytes.
	/// </summary>
	private Encoding textEncoding;

	private Decoder decoder;

	private List<byte> pendingBytes = new List<byte>();

	private int number23;

	private Stack<string> stringStack12;

	/// <summary>
	/// Twenty-three entries, each built by the same BookmarkStart.b call when the reader is
	/// constructed.
	/// </summary>
	private string[] keywords = new string[]
	{
		BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7),
		BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7),
		BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7),
		BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7),
		BookmarkStart.b("", 7), BookmarkStart.b("", 7), BookmarkStart.b("", 7)
	};

	/// <summary>
	/// TableStyleName and TableFontName share this cache. Whichever getter ran last leaves its
	/// value here. When tableContext is null, both getters return that last value, or an empty
	/// string if neither has read one yet.
	/// </summary>
	private string cachedName = string.Empty;

	private bool flag57;

	private Stack<string> stringStack13 = new Stack<string>();

	private Footnote footnote;

	private bool flag58;

	/// <summary>
	/// The only flag field that starts as true.
	/// </summary>
	private bool flag59 = true;

	private Stack<string> stringStack14 = new Stack<string>();

	private Stack<Paragraph> paragraphStack2 = new Stack<Paragraph>();

	private bool flag60;

	private bool flag61;

	private Stack<string> stringStack15 = new Stack<string>();

	private bool flag62;

	private DocOleObject oleObject;

	private bool flag63;

	private bool flag64;

	internal string DefaultStyleName
	{
		get
		{
			return defaultStyleName;
		}
	}

	internal string DefaultFontName
	{
		get
		{
			return defaultFontName;
		}
	}

	internal string TableStyleName
	{
		get
		{
			// Refreshes the shared cache only when a table context exists. Otherwise it returns
			// whatever the cache already holds.
			if (tableContext != null)
			{
				cachedName = tableContext.ᜀ();
			}
			return cachedName;
		}
	}

	internal string TableFontName
	{
		get
		{
			if (tableContext != null)
			{
				cachedName = tableContext.ᜂ();
			}
			return cachedName;
		}
	}

	public int ColumnCount
	{
		get
		{
			return columnCount;
		}
	}

	public int ParagraphIndex
	{
		get
		{
			return paragraphIndex;
		}
	}

	public Body CurrentBody
	{
		get
		{
			return currentBody;
		}
	}

	protected Paragraph CurrentParagraph
	{
		get
		{
			// Creates the paragraph lazily, bound to document, and passes its Format to
			// DisableWidowControl. The getter does not add the new paragraph to any body.
			if (currentParagraph == null)
			{
				currentParagraph = new Paragraph(document);
				DisableWidowControl(currentParagraph.Format);
			}
			// An IParagraph assigned through the setter that is not a Paragraph makes this getter
			// return null.
			return currentParagraph as Paragraph;
		}
		set
		{
			currentParagraph = value;
		}
	}

	protected Column CurrentColumn
	{
		get
		{
			if (currentColumn == null)
			{
				// Reading CurrentSection here may itself create the section, so the first column
				// access can add both a section and a column.
				currentColumn = CurrentSection.AddColumn(0f, 0f);
			}
			return currentColumn;
		}
		set
		{
			currentColumn = value;
		}
	}

	protected ISection CurrentSection
	{
		get
		{
			// The order matters: the section is added first, then the default page setup is
			// applied, then equal column widths are set. currentBody is assigned last, so
			// CurrentBody stays null until this getter has run once.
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
		get
		{
			return currentListStyle;
		}
		set
		{
			currentListStyle = value;
		}
	}

	protected ListLevel CurrentListLevel2
	{
		get
		{
			return currentListLevel;
		}
		set
		{
			currentListLevel = value;
		}
	}

	public TextBuffer CurrentRegion
	{
		get
		{
			return currentRegion;
		}
		set
		{
			currentRegion = value;
			// The value must not be null, because ᜂ is called on it. The code page changes only
			// when ᜂ returns zero or more; a negative result keeps the current code page.
			if (currentRegion.ᜂ() >= 0)
			{
				SetCodePage(currentRegion.ᜂ());
			}
		}
	}

	public BorderColor CurrentListInfo
	{
		get
		{
			if (currentListInfo == null)
			{
				currentListInfo = new BorderColor();
			}
			return currentListInfo;
		}
		set
		{
			currentListInfo = value;
		}
	}

	public ITable CurrentTable
	{
		get
		{
			return currentTable;
		}
		set
		{
			currentTable = value;
		}
	}

	public RtfTableType TableKind
	{
		get
		{
			return tableKind;
		}
		set
		{
			tableKind = value;
			// Forwards the new kind so tableContext stays in step with tableKind.
			if (tableContext != null)
			{
				tableContext.ᜀ(value);
			}
		}
	}

	public TableRow CurrentTableRow
	{
		get
		{
			return currentTableRow;
		}
		set
		{
			currentTableRow = value;
		}
	}

	public TableCell CurrentTableCell
	{
		get
		{
			return currentTableCell;
		}
		set
		{
			currentTableCell = value;
		}
	}

	public CellFormat CurrentCellFormat
	{
		get
		{
			return currentCellFormat;
		}
		set
		{
			currentCellFormat = value;
		}
	}

	internal RowFormat CurrentRowFormat
	{
		get
		{
			if (currentRowFormat == null)
			{
				// The first row format read through this property uses fixed layout. A value
				// assigned through the setter replaces it as it is.
				currentRowFormat = new RowFormat();
				currentRowFormat.LayoutType = LayoutType.Fixed;
			}
			return currentRowFormat;
		}
		set
		{
			currentRowFormat = value;
		}
	}

	internal CellState CurrentCellState
	{
		get
		{
			if (currentCellState == null)
			{
				// Created on first read, so this getter does not return null until null is
				// assigned.
				currentCellState = new CellState();
			}
			return currentCellState;
		}
		set
		{
			currentCellState = value;
		}
	}

	internal Dictionary<string, object> CurrentProperties
	{
		get
		{
			// Peeks without popping, so the top dictionary stays on the stack. With an empty
			// stack, each call returns a new dictionary that is not stored, so anything written to
			// it is lost.
			if (propertiesStack.Count > 0)
			{
				return propertiesStack.Peek();
			}
			return new Dictionary<string, object>();
		}
	}

	private Dictionary<string, string> StringMap
	{
		get
		{
			// Created on first read.
			if (stringMap == null)
			{
				stringMap = new Dictionary<string, string>();
			}
			return stringMap;
		}
	}

	public RtfDocumentReader(Document targetDocument, Stream stream, Encoding encoding)
	{
		// DetectEncoding receives the stream and may read from it. The start position is saved so
		// the character reader begins where the caller left the stream, not at position zero.
		long position = stream.Position;
		if (encoding == null)
		{
			encoding = DetectEncoding(stream);
		}
		// The position is restored on both branches, even when an encoding was passed in. Setting
		// Position requires a seekable stream; a stream that cannot seek throws
		// NotSupportedException.
		stream.Position = position;
		RtfCharReader charReader = new RtfCharReader(stream, encoding);
		// The character reader is built only after the encoding is settled, so it decodes from the
		// restored position.
		Initialize(targetDocument, charReader);
	}
}
