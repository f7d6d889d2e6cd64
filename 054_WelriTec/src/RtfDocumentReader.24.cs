/*
 * Builds a Document's sections from a token stream read from the given Stream. The constructor
 * clears the target's sections and sets starting counters. ReadDocument then runs the style, list,
 * page and header initializers and the body builder, all of which share this reader's flags,
 * pending strings, maps and open-paragraph list through its properties. The static helpers mostly
 * take the reader or reach it through CurrentToken and compare its current string against fixed
 * values. On a match they copy parsed arguments into a format, shape, border or list object and
 * return true, so a caller can try them in turn until one accepts. Three stream probes check for
 * expected markers, or pick a file format from the first line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class RtfDocumentReader
{
	private readonly RtfLexer lexer;

	private readonly Document document;

	/// <summary>
	/// The shared reader position; helpers that take the owner instead of a reader (WriteObject,
	/// ReadPictureGroup, ReadShapeKeyword, ReadFloatingPosition, ReadCellWidth, ReadShapeGroup)
	/// read it from here, so it must be assigned before they run.
	/// </summary>
	private BookmarkReader currentToken;

	/// <summary>
	/// Paragraphs still open for content; the last entry receives objects from WriteObject and
	/// AppendShapeParagraph, and both add a paragraph here when they have to create one.
	/// </summary>
	private ArrayList openParagraphs;

	private readonly sprṎ styleTable;

	private readonly RtfRecordList recordList;

	private readonly RtfTextState textState;

	private RtfSettings settings;

	private string pendingText;

	private bool isSectionOpen;

	private bool isBodyOpen;

	private bool isFieldOpen;

	private bool isTableRowOpen;

	private bool isListOpen;

	private bool isParagraphOpen;

	private int tokenIndex;

	/// <summary>
	/// Starts at -1 in the constructor; other code moves it through TableDepth.
	/// </summary>
	private int tableDepth;

	/// <summary>
	/// Set only by ReadCoordSize and NaN until then; with either extent NaN, ApplyTextStyle's
	/// extent ratio is NaN, so both of its scaling comparisons are false and nothing is scaled.
	/// </summary>
	private double extentX;

	private double extentY;

	private string currentStyleName;

	private bool isFirstParagraph;

	private bool isSectionEnd;

	private string pendingValue;

	private string pendingName;

	private RtfListTable listTable;

	private bool isReady;

	/// <summary>
	/// Static results of ApplyTextStyle (its third and fourth crop values), shared by all reader
	/// instances, so the most recent call on any reader is what other code sees.
	/// </summary>
	internal static int ClipRight;

	internal static int ClipBottom;

	/// <summary>
	/// Reset to 1 on each ApplyTextStyle call and replaced by the extent ratio when either side is
	/// scaled.
	/// </summary>
	internal static double ScaleFactor = 1d;

	internal static bool IsScaledX;

	internal static bool IsScaledY;

	/// <summary>
	/// Split characters for ParseTransform once its string replacements are done.
	/// </summary>
	private static readonly char[] TransformSeparators = new char[] { '(', ')', '|' };

	internal static string DefaultFontName;

	private int styleIndex;

	private int columnCount;

	private Hashtable bookmarkTable;

	private RtfPictureInfo pictureInfo;

	internal Field CurrentField;

	private readonly Stack groupStack = new Stack();

	private readonly Hashtable listMap = new Hashtable();

	private readonly Hashtable paragraphMap = new Hashtable();

	/// <summary>
	/// Defaults to true; only the AutoFormat property changes it.
	/// </summary>
	private bool autoFormat = true;

	internal Hashtable StyleMap = new Hashtable();

	/// <summary>
	/// Clearing the document's sections means a read replaces existing content rather than
	/// appending to it.
	/// </summary>
	internal RtfDocumentReader(Stream stream, Document document)
	{
		openParagraphs = new ArrayList();
		styleTable = new sprṎ();
		recordList = new RtfRecordList();
		textState = new RtfTextState();
		lexer = new RtfLexer(stream);
		this.document = document;
		this.document.Sections.Clear();
		styleIndex = 0;
		tokenIndex = 1;
		tableDepth = -1;
		extentX = double.NaN;
		extentY = double.NaN;
	}

	internal Document DocumentModel => document;

	internal RtfLexer Lexer => lexer;

	internal BookmarkReader CurrentToken
	{
		get { return currentToken; }
		set { currentToken = value; }
	}

	internal sprṎ StyleTable => styleTable;

	internal RtfRecordList RecordList => recordList;

	internal RtfTextState TextState => textState;

	internal string PendingText
	{
		get { return pendingText; }
		set { pendingText = value; }
	}

	internal bool IsBodyOpen
	{
		get { return isBodyOpen; }
		set { isBodyOpen = value; }
	}

	internal bool IsFieldOpen
	{
		get { return isFieldOpen; }
		set { isFieldOpen = value; }
	}

	internal int TokenIndex
	{
		get { return tokenIndex; }
		set { tokenIndex = value; }
	}

	internal int TableDepth
	{
		get { return tableDepth; }
		set { tableDepth = value; }
	}

	internal string CurrentStyleName
	{
		get { return currentStyleName; }
		set { currentStyleName = value; }
	}

	internal Hashtable ListMap => listMap;

	internal Stack GroupStack => groupStack;

	internal bool IsTableRowOpen
	{
		get { return isTableRowOpen; }
		set { isTableRowOpen = value; }
	}

	internal bool IsListOpen
	{
		get { return isListOpen; }
		set { isListOpen = value; }
	}

	internal bool IsParagraphOpen
	{
		get { return isParagraphOpen; }
		set { isParagraphOpen = value; }
	}

	internal ArrayList OpenParagraphs
	{
		get { return openParagraphs; }
		set { openParagraphs = value; }
	}

	internal RtfSettings Settings
	{
		get { return settings; }
		set { settings = value; }
	}

	internal bool IsSectionOpen
	{
		get { return isSectionOpen; }
		set { isSectionOpen = value; }
	}

	internal bool IsFirstParagraph
	{
		get { return isFirstParagraph; }
		set { isFirstParagraph = value; }
	}

	internal bool IsSectionEnd
	{
		get { return isSectionEnd; }
		set { isSectionEnd = value; }
	}

	private double ExtentY => extentY;

	private double ExtentX => extentX;

	internal string PendingValue
	{
		get { return pendingValue; }
		set { pendingValue = value; }
	}

	internal string PendingName
	{
		get { return pendingName; }
		set { pendingName = value; }
	}

	internal RtfListTable ListTable
	{
		get { return listTable; }
		set { listTable = value; }
	}

	public Hashtable ParagraphMap => paragraphMap;

	public bool IsReady
	{
		get { return isReady; }
		set { isReady = value; }
	}

	public int StyleIndex
	{
		get { return styleIndex; }
		set { styleIndex = value; }
	}

	internal bool AutoFormat
	{
		get { return autoFormat; }
		set { autoFormat = value; }
	}

	public int ColumnCount
	{
		get { return columnCount; }
		set { columnCount = value; }
	}

	internal Hashtable BookmarkTable
	{
		get { return bookmarkTable; }
		set { bookmarkTable = value; }
	}

	internal RtfPictureInfo PictureInfo
	{
		get { return pictureInfo; }
		set { pictureInfo = value; }
	}

	/// <summary>
	/// Order matters: the style table and record list are reset first, then the four initializers
	/// fill the shared tables, and RtfDocumentBuilder runs last on what they produced.
	/// </summary>
	internal void ReadDocument()
	{
		StyleTable.ᜂ();
		RecordList.Clear();
		document.Settings.iyc = 1134f;
		document.Settings.ᜀ(false);
		RtfStyleInitializer.ᜁ(this);
		RtfListInitializer.ᜄ(this);
		RtfPageInitializer.ᜅ(this);
		RtfHeaderInitializer.ᜀ(this);
		// Makes sure a section record exists before RtfDocumentBuilder runs, by adding a default
		// one when this lookup finds nothing.
		if (RecordList.ᜀ(BookmarkStart.b("", 2)) == null)
		{
			AddDefaultSectionRecord();
		}
		RtfDocumentBuilder.ᜅ(this);
		// When isSectionEnd was set during the read, the whole document is protected so that only
		// form fields can be edited.
		if (isSectionEnd)
		{
			document.EnforceDocProt = true;
			document.ProtectionType = ProtectionType.AllowOnlyFormFields;
		}
		foreach (Section section in document.Sections)
		{
			// Sections that carry no value for property 2390 get it set through ᜈ(true) while
			// protection is on.
			if (isSectionEnd && section.SectPr.ᜐ(2390) == null)
			{
				section.SectPr.ᜈ(true);
			}
			// Every section except the last gets one extra empty paragraph at the end of its body.
			if (!section.IsLastChild)
			{
				section.Body.Paragraphs.Add(new Paragraph(document));
			}
		}
	}

	/// <summary>
	/// Registers a style and a section record under the same name, links the record to the style's
	/// First value and to a new empty Section, and stores both in the shared tables.
	/// </summary>
	private void AddDefaultSectionRecord()
	{
		sprḡ style = new sprḡ();
		style.ᜊ(BookmarkStart.b("", 7));
		styleTable.ᜀ(style, false, true);
		RtfSectionRecord record = new RtfSectionRecord();
		record.ᜊ(BookmarkStart.b("", 7));
		record.ᜁ(style.First);
		record.ᜀ(new Section(document));
		recordList.Add(record);
	}

	/// <summary>
	/// Returns false when the reader yields null or matches neither value; a matching first branch
	/// may set attribute 1060 and the setter flag twice from separate argument tests, so a later
	/// match overrides an earlier one.
	/// </summary>
	internal static bool ReadParagraphFlags(BookmarkReader reader, RtfParagraphSetter setter, ParagraphFormat format)
	{
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		if (keyword == BookmarkStart.b("", 1))
		{
			if (reader.ᜪ() == BookmarkStart.b("", 1))
			{
				format.SetAttr(1060, true);
				setter.ᜁ(true);
			}
			if (reader.ᜪ() == BookmarkStart.b("", 1))
			{
				format.SetAttr(1060, false);
				setter.ᜁ(false);
			}
			setter.ᜂ(reader.ᜪ() == BookmarkStart.b("", 1));
			return true;
		}
		if (keyword == BookmarkStart.b("", 1))
		{
			setter.ᜀ(reader.ᜪ() == BookmarkStart.b("", 1));
			setter.ᜄ(reader.ᜪ() == BookmarkStart.b("", 1));
			return true;
		}
		return false;
	}

	/// <summary>
	/// The first branch updates all four tab values at once; each of the later branches updates
	/// one. Every setter receives RtfBorderMerger's merge of a getter's current value with a new
	/// argument from the reader.
	/// </summary>
	internal static bool ReadTabFormat(BookmarkReader reader, RtfTabSet tabs)
	{
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		if (keyword == BookmarkStart.b("", 15))
		{
			tabs.ᜂ(RtfBorderMerger.ᜀ(tabs.ᜁ(), reader.ᜪ()));
			tabs.ᜀ(RtfBorderMerger.ᜀ(tabs.ᜃ(), reader.ᜪ()));
			tabs.ᜃ(RtfBorderMerger.ᜀ(tabs.ᜂ(), reader.ᜪ()));
			tabs.ᜁ(RtfBorderMerger.ᜀ(tabs.ᜀ(), reader.ᜪ()));
			return true;
		}
		if (keyword == BookmarkStart.b("", 15))
		{
			tabs.ᜂ(RtfBorderMerger.ᜀ(tabs.ᜁ(), reader.ᜪ()));
			return true;
		}
		if (keyword == BookmarkStart.b("", 15))
		{
			tabs.ᜀ(RtfBorderMerger.ᜀ(tabs.ᜃ(), reader.ᜪ()));
			return true;
		}
		if (keyword == BookmarkStart.b("", 15))
		{
			tabs.ᜃ(RtfBorderMerger.ᜀ(tabs.ᜂ(), reader.ᜪ()));
			return true;
		}
		if (keyword == BookmarkStart.b("", 15))
		{
			tabs.ᜁ(RtfBorderMerger.ᜀ(tabs.ᜀ(), reader.ᜪ()));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same shape as ReadTabFormat: one branch sets all four level values, and the others set one
	/// each. Each value is a number parsed by NumberParser.ᜎ.
	/// </summary>
	internal static bool ReadListLevel(BookmarkReader reader, RtfListLevel level)
	{
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		if (keyword == BookmarkStart.b("", 1))
		{
			level.ᜁ(NumberParser.ᜎ(reader.ᜪ()));
			level.ᜃ(NumberParser.ᜎ(reader.ᜪ()));
			level.ᜂ(NumberParser.ᜎ(reader.ᜪ()));
			level.ᜀ(NumberParser.ᜎ(reader.ᜪ()));
			return true;
		}
		if (keyword == BookmarkStart.b("", 1))
		{
			level.ᜁ(NumberParser.ᜎ(reader.ᜪ()));
			return true;
		}
		if (keyword == BookmarkStart.b("", 1))
		{
			level.ᜃ(NumberParser.ᜎ(reader.ᜪ()));
			return true;
		}
		if (keyword == BookmarkStart.b("", 1))
		{
			level.ᜂ(NumberParser.ᜎ(reader.ᜪ()));
			return true;
		}
		if (keyword == BookmarkStart.b("", 1))
		{
			level.ᜀ(NumberParser.ᜎ(reader.ᜪ()));
			return true;
		}
		return false;
	}

	/// <summary>
	/// ReadCoordSize gets the first try; true means one of the two consumed the current keyword.
	/// </summary>
	internal bool TryReadCharacter(BookmarkReader reader, sprᷲ shape)
	{
		if (ReadCoordSize(reader, shape))
		{
			return true;
		}
		return ReadCoordOrigin(reader, shape);
	}

	/// <summary>
	/// Attributes 4129 and 4130 written here are the starting offsets that ParseTransform later
	/// adds to.
	/// </summary>
	private static bool ReadCoordOrigin(BookmarkReader reader, sprᷲ shape)
	{
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		if (keyword == BookmarkStart.b("", 1))
		{
			shape.SetAttr(4129, NumberParser.ᜎ(reader.ᜪ()));
			return true;
		}
		if (keyword == BookmarkStart.b("", 1))
		{
			shape.SetAttr(4130, NumberParser.ᜎ(reader.ᜪ()));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Folds a transform string into the shape: offsets start from attributes 4129/4130 (0 when
	/// absent) and rotation from attribute 4, then each recognised part adds to them before all
	/// three are written back.
	/// </summary>
	internal static void ParseTransform(sprᷲ shape, string transform)
	{
		// An input that PatternMatcher.ᜋ rejects leaves the shape untouched.
		if (!PatternMatcher.ᜋ(transform))
		{
			return;
		}
		string[] parts = transform.Replace(BookmarkStart.b("", 4), "").Replace(BookmarkStart.b("", 4), BookmarkStart.b("", 4)).Replace(BookmarkStart.b("", 4), BookmarkStart.b("", 4))
			.Replace(BookmarkStart.b("", 4), BookmarkStart.b("", 4))
			.Replace(BookmarkStart.b("", 4), BookmarkStart.b("", 4))
			.Replace(BookmarkStart.b("", 4), BookmarkStart.b("", 4))
			.Replace(BookmarkStart.b("", 4), BookmarkStart.b("", 4))
			.Split(TransformSeparators);
		double offsetX = shape.ᜐ(4129) == null ? 0d : (double)shape.ᜐ(4129);
		double offsetY = shape.ᜐ(4130) == null ? 0d : (double)shape.ᜐ(4130);
		double rotation = shape.ᜐ(4) == null ? 0d : RtfUnitConverter.ᜁ((int)shape.ᜐ(4));
		// The index is advanced inside the loop as well, so a matched part consumes the parts
		// after it as its arguments.
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			if (!PatternMatcher.ᜋ(part))
			{
				continue;
			}
			if (part == BookmarkStart.b("", 4))
			{
				// The two parts after the match are added to the X and Y offsets in that order.
				offsetX += NumberParser.ᜎ(parts[++i]);
				offsetY += NumberParser.ᜎ(parts[++i]);
			}
			else if (part == BookmarkStart.b("", 4))
			{
				// The value x that sprẬ.ᜐ returns for the next part is treated as radians and
				// subtracted in degrees: x = π/2 lowers the rotation by 90.
				rotation += -(180d * sprẬ.ᜐ(parts[++i])) / Math.PI;
			}
		}
		shape.SetAttr(4129, offsetX);
		shape.SetAttr(4130, offsetY);
		// Rotation is converted back with RtfUnitConverter.ᜄ, the counterpart of the ᜁ call used
		// when reading it.
		shape.SetAttr(4, RtfUnitConverter.ᜄ(rotation));
	}

	/// <summary>
	/// Extents are kept in fields as well as shape attributes 4131/4132 because ApplyTextStyle
	/// needs their ratio.
	/// </summary>
	private bool ReadCoordSize(BookmarkReader reader, sprᷲ shape)
	{
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		if (keyword == BookmarkStart.b("", 3))
		{
			extentX = NumberParser.ᜎ(reader.ᜪ());
			shape.SetAttr(4131, extentX);
			return true;
		}
		if (keyword == BookmarkStart.b("", 3))
		{
			extentY = NumberParser.ᜎ(reader.ᜪ());
			shape.SetAttr(4132, extentY);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Accepts either of two values without reading any argument, so the caller can treat them as
	/// consumed.
	/// </summary>
	internal static bool ReadBoundsKeyword(BookmarkReader reader, sprᷲ shape)
	{
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		if (keyword == BookmarkStart.b("", 17))
		{
			return true;
		}
		return keyword == BookmarkStart.b("", 17);
	}

	/// <summary>
	/// Returns true once the keyword matches, even if neither argument test matched; one argument
	/// makes the shape inline, and another sets both positions relative to the page.
	/// </summary>
	internal static bool ReadFloatingPosition(RtfDocumentReader owner, sprᷲ shape)
	{
		BookmarkReader reader = owner.CurrentToken;
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		if (keyword == BookmarkStart.b("", 9))
		{
			if (reader.ᜪ() == BookmarkStart.b("", 9))
			{
				shape.SetAttr(4097, TextWrappingStyle.Inline);
			}
			if (reader.ᜪ() == BookmarkStart.b("", 9))
			{
				shape.SetAttr(912, RelativeHorizontalPosition.Page);
				shape.SetAttr(914, RelativeVerticalPosition.Page);
			}
			return true;
		}
		return false;
	}

	internal static bool ReadShapeKeyword(RtfDocumentReader owner, sprᷲ shape)
	{
		BookmarkReader reader = owner.CurrentToken;
		// A column-count keyword is accepted first, before the keyword table is consulted.
		if (owner.TryReadTextHandler(reader))
		{
			return true;
		}
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		// The twelve-entry table is built on first use and kept in a static; only indexes 0 and 1
		// do anything, and every other entry returns false.
		if (KeywordTable.ᠭ == null)
		{
			KeywordTable.ᠭ = new Dictionary<string, int>(12)
			{
				{ BookmarkStart.b("", 17), 0 },
				{ BookmarkStart.b("", 17), 1 },
				{ BookmarkStart.b("", 17), 2 },
				{ BookmarkStart.b("", 17), 3 },
				{ BookmarkStart.b("", 17), 4 },
				{ BookmarkStart.b("", 17), 5 },
				{ BookmarkStart.b("", 17), 6 },
				{ BookmarkStart.b("", 17), 7 },
				{ BookmarkStart.b("", 17), 8 },
				{ BookmarkStart.b("", 17), 9 },
				{ BookmarkStart.b("", 17), 10 },
				{ BookmarkStart.b("", 17), 11 }
			};
		}
		int index;
		if (!KeywordTable.ᠭ.TryGetValue(keyword, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
			shape.SetAttr(4154, (long)reader.ᜩ());
			return true;
		case 1:
			// Rotation is read through NumberParser.ᜀ with the shape as context, then stored in
			// the form RtfUnitConverter.ᜄ produces.
			shape.SetAttr(4, RtfUnitConverter.ᜄ((double)NumberParser.ᜀ(reader.ᜪ(), shape)));
			return true;
		default:
			return false;
		}
	}

	internal static bool ReadTextRunKeyword(BookmarkReader reader, TextPair pair)
	{
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		if (keyword == BookmarkStart.b("", 12))
		{
			// One keyword stores a parsed integer mapped through EnumConverter2.ᜄ; the other
			// stores the raw argument.
			pair.ᜊ(EnumConverter2.ᜄ(NumberParser.ᜄ(reader.ᜪ())));
			return true;
		}
		if (keyword == BookmarkStart.b("", 12))
		{
			pair.ᜉ(reader.ᜪ());
			return true;
		}
		return false;
	}

	internal bool TryReadTextHandler(BookmarkReader reader)
	{
		if (reader.ᜭ() == BookmarkStart.b("", 17))
		{
			ColumnCount = NumberParser.ᜄ(reader.ᜪ());
			return true;
		}
		return false;
	}

	/// <summary>
	/// The two padding readers get the first chance; the remaining keyword applies one parsed value
	/// to both values of both sub-objects and sets all four flags.
	/// </summary>
	internal static bool ReadBorderKeyword(BookmarkReader reader, RtfBorderSet borders)
	{
		if (ReadPaddingKeyword(reader, borders.ᜁ()))
		{
			return true;
		}
		if (ReadPaddingKeyword(reader, borders.ᜀ()))
		{
			return true;
		}
		if (reader.ᜭ() != BookmarkStart.b("", 1))
		{
			return false;
		}
		double value = NumberParser.ᜎ(reader.ᜪ());
		borders.ᜁ().ᜀ(value);
		borders.ᜁ().ᜁ(value);
		borders.ᜀ().ᜁ(value);
		borders.ᜀ().ᜀ(value);
		borders.ᜀ().ᜀ(true);
		borders.ᜀ().ᜁ(true);
		borders.ᜁ().ᜁ(true);
		borders.ᜁ().ᜀ(true);
		return true;
	}

	internal static bool WriteObject(RtfDocumentReader owner, DocumentObject container, CharacterFormat format, Style style)
	{
		// Plain shapes are refused; shape groups and other containers go on.
		if (container is ShapeObject && !(container is ShapeGroup))
		{
			return false;
		}
		BookmarkReader reader = owner.CurrentToken;
		DocumentObject target = container;
		string group = reader.ᜣ();
		string keyword = reader.ᜭ();
		// For a Body, listed keywords need a paragraph: the last open paragraph is used, otherwise
		// the body's last paragraph, which is created and registered as open when the body has
		// none.
		if (container is Body)
		{
			bool needsParagraph = (group == BookmarkStart.b("", 17) && keyword == BookmarkStart.b("", 17))
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17)
				|| keyword == BookmarkStart.b("", 17);
			if (needsParagraph)
			{
				if (owner.OpenParagraphs.Count != 0)
				{
					target = (Paragraph)owner.OpenParagraphs[owner.OpenParagraphs.Count - 1];
				}
				else
				{
					Body body = (Body)container;
					if (body.LastParagraph == null)
					{
						((DocumentObject)body).ᜀ((IDocumentObject)new Paragraph(owner.DocumentModel));
						owner.OpenParagraphs.Add(body.LastParagraph);
					}
					target = (DocumentObject)body.LastParagraph;
				}
			}
		}
		string name = reader.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (KeywordTable.ᠮ == null)
		{
			// The eighteen-entry table is built once and maps each keyword to the writer used in
			// the switch below.
			KeywordTable.ᠮ = new Dictionary<string, int>(18)
			{
				{ BookmarkStart.b("", 17), 0 },
				{ BookmarkStart.b("", 17), 1 },
				{ BookmarkStart.b("", 17), 2 },
				{ BookmarkStart.b("", 17), 3 },
				{ BookmarkStart.b("", 17), 4 },
				{ BookmarkStart.b("", 17), 5 },
				{ BookmarkStart.b("", 17), 6 },
				{ BookmarkStart.b("", 17), 7 },
				{ BookmarkStart.b("", 17), 8 },
				{ BookmarkStart.b("", 17), 9 },
				{ BookmarkStart.b("", 17), 10 },
				{ BookmarkStart.b("", 17), 11 },
				{ BookmarkStart.b("", 17), 12 },
				{ BookmarkStart.b("", 17), 13 },
				{ BookmarkStart.b("", 17), 14 },
				{ BookmarkStart.b("", 17), 15 },
				{ BookmarkStart.b("", 17), 16 },
				{ BookmarkStart.b("", 17), 17 }
			};
		}
		int index;
		if (!KeywordTable.ᠮ.TryGetValue(name, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
			RtfTextWriter.ᜀ(owner, target, format);
			return true;
		case 1:
			// Picture groups report their own result, which is false when the reader is not at the
			// expected group.
			return ReadPictureGroup(owner, target);
		case 2:
			RtfImageWriter.ᜀ(owner, target, format);
			return true;
		case 3:
			RtfParagraphWriter.ᜀ(owner, target, format, style);
			return true;
		case 4:
			sprᵳ.AddLine(owner, target, format);
			return true;
		case 5:
			ConnectorShapeWriter.AddConnector(owner, target, format);
			return true;
		case 6:
			// IsReady is true only while the hyperlink, run, break and field writers run, and is
			// cleared again after each returns.
			owner.IsReady = true;
			RtfHyperlinkWriter.ᜀ(owner, target, format);
			owner.IsReady = false;
			return true;
		case 7:
		case 8:
			owner.IsReady = true;
			RtfRunWriter.ᜀ(owner, target, format);
			owner.IsReady = false;
			return true;
		case 9:
		case 10:
		case 11:
		{
			owner.IsReady = true;
			RtfBreakWriter breakWriter = new RtfBreakWriter();
			// The break writer is told whether the current keyword is one particular value before
			// it writes.
			breakWriter.ᜀ(reader.ᜭ() == BookmarkStart.b("", 17));
			breakWriter.ᜀ(owner, target, format);
			owner.IsReady = false;
			return true;
		}
		case 12:
		{
			owner.IsReady = true;
			RtfFieldWriter fieldWriter = new RtfFieldWriter();
			fieldWriter.ᜀ(owner, target, format);
			owner.IsReady = false;
			return true;
		}
		case 13:
			// Index 13 is declined, while 14 through 17 are accepted with no action, so those
			// keywords count as handled.
			return false;
		case 14:
		case 15:
		case 16:
		case 17:
			return true;
		default:
			return false;
		}
	}

	internal bool ReadCellWidth(sprᷲ shape)
	{
		BookmarkReader reader = CurrentToken;
		// Attribute 897 takes the reader's ᜢ value directly, unparsed.
		if (reader.ᜭ() == BookmarkStart.b("", 6))
		{
			shape.SetAttr(897, reader.ᜢ());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Collects two arguments from the group, publishes them through PendingValue/PendingName for
	/// RtfImageWriter, writes each matching image, and then clears both so no later writer sees
	/// them.
	/// </summary>
	private static bool ReadPictureGroup(RtfDocumentReader owner, DocumentObject target)
	{
		BookmarkReader reader = owner.CurrentToken;
		if (reader.ᜣ() != BookmarkStart.b("", 10))
		{
			return false;
		}
		string value = "";
		string name = "";
		// If a keyword appears more than once, the last occurrence wins; values not found stay
		// empty.
		while (reader.ᜧ())
		{
			string keyword = reader.ᜭ();
			if (keyword == null)
			{
				continue;
			}
			if (keyword == BookmarkStart.b("", 10))
			{
				value = NumberParser.ᜁ(reader.ᜪ());
			}
			else if (keyword == BookmarkStart.b("", 10))
			{
				name = reader.ᜪ();
			}
		}
		owner.PendingValue = value;
		owner.PendingName = name;
		// Entries other than the image keyword are passed to reader.ᜂ() rather than written.
		while (reader.ᜃ(BookmarkStart.b("", 10)))
		{
			if (reader.ᜭ() == BookmarkStart.b("", 10))
			{
				RtfImageWriter.ᜀ(owner, target, (CharacterFormat)null);
			}
			else
			{
				reader.ᜂ();
			}
		}
		owner.PendingValue = null;
		owner.PendingName = null;
		return true;
	}

	/// <summary>
	/// Turns a space-separated crop string into shape attributes 4125–4128. Example: "10 20 110 70"
	/// gives width 100 and height 50, ClipRight 110 and ClipBottom 70.
	/// </summary>
	internal static void ApplyTextStyle(RtfDocumentReader owner, string cropText, bool scaleWidth, bool scaleHeight, sprᷲ shape)
	{
		// The statics are reset before any early return, so a rejected string still clears an
		// earlier call's scaling.
		IsScaledX = false;
		IsScaledY = false;
		ScaleFactor = 1d;
		if (!PatternMatcher.ᜋ(cropText))
		{
			return;
		}
		// Only the first four parts are read, and missing ones stay 0; a part for which sprẬ.ᜊ
		// returns int.MinValue aborts without writing attributes.
		string[] parts = cropText.Trim().Split(new char[] { ' ' });
		int[] values = new int[4];
		for (int i = 0; i < parts.Length && i < 4; i++)
		{
			int value = sprẬ.ᜊ(parts[i]);
			if (value == int.MinValue)
			{
				return;
			}
			values[i] = value;
		}
		int width = values[2] - values[0];
		int height = values[3] - values[1];
		ClipRight = values[2];
		ClipBottom = values[3];
		// With ratio 2 and an extent ratio of 4, scaleWidth raises a width of 100 to 400 and sets
		// ScaleFactor to 4. A height that is not positive skips scaling altogether.
		if (height > 0)
		{
			double ratio = (double)width / (double)height;
			double extentRatio = owner.ExtentX / owner.ExtentY;
			if (scaleWidth && ratio < extentRatio)
			{
				width = (int)(width * extentRatio);
				ScaleFactor = extentRatio;
				IsScaledX = true;
			}
			if (scaleHeight && ratio > extentRatio)
			{
				height = (int)(height / extentRatio);
				ScaleFactor = extentRatio;
				IsScaledY = true;
			}
		}
		// When NumberParser.ᜀ accepts the pair, both sides are replaced by NumberParser.ᜊ's
		// result.
		if (NumberParser.ᜀ(width, height))
		{
			NumberParser.ᜁ(width, height);
			width = NumberParser.ᜊ(width);
			height = NumberParser.ᜊ(height);
		}
		shape.SetAttr(4125, values[0]);
		shape.SetAttr(4126, values[1]);
		shape.SetAttr(4127, width);
		shape.SetAttr(4128, height);
	}

	internal static bool ReadShapeGroup(RtfDocumentReader owner, ShapeObject shape)
	{
		BookmarkReader reader = owner.CurrentToken;
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		// The first keyword hands the reader's next string to RtfShapeWriter; the second delegates
		// to sprᶔ with no extra argument.
		if (keyword == BookmarkStart.b("", 7))
		{
			RtfShapeWriter.ᜀ(owner, reader.ᜭ(), (DocumentObject)shape);
			return true;
		}
		if (keyword == BookmarkStart.b("", 7))
		{
			sprᶔ.ᜁ(owner, shape, null);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each branch stores a parsed number and sets a flag to true; ReadBorderKeyword relies on the
	/// false result to try its other readers.
	/// </summary>
	private static bool ReadPaddingKeyword(BookmarkReader reader, spr᷷ padding)
	{
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		if (keyword == BookmarkStart.b("", 13))
		{
			padding.ᜁ(NumberParser.ᜎ(reader.ᜪ()));
			padding.ᜀ(true);
			return true;
		}
		if (keyword == BookmarkStart.b("", 13))
		{
			padding.ᜀ(NumberParser.ᜎ(reader.ᜪ()));
			padding.ᜁ(true);
			return true;
		}
		return false;
	}

	private static bool ReadPaddingKeyword(BookmarkReader reader, RtfTableRowFormat rowFormat)
	{
		string keyword = reader.ᜭ();
		if (keyword == null)
		{
			return false;
		}
		if (keyword == BookmarkStart.b("", 17))
		{
			rowFormat.ᜀ(NumberParser.ᜎ(reader.ᜪ()));
			rowFormat.ᜁ(true);
			return true;
		}
		if (keyword == BookmarkStart.b("", 17))
		{
			rowFormat.ᜁ(NumberParser.ᜎ(reader.ᜪ()));
			rowFormat.ᜀ(true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The two flags pick the collection: without paragraph styles, the ᜀ count with ᜂ items; with
	/// list styles, ᜃ with ᜀ; otherwise ᜁ for both.
	/// </summary>
	internal void ApplyCharacterStyle(bool useParagraphStyles, bool useListStyles)
	{
		int count = styleTable.ᜁ();
		if (!useParagraphStyles)
		{
			count = styleTable.ᜀ();
		}
		else if (useListStyles)
		{
			count = styleTable.ᜃ();
		}
		for (int i = 0; i < count; i++)
		{
			TextPair item;
			if (!useParagraphStyles)
			{
				item = styleTable.ᜂ(i);
			}
			else if (useListStyles)
			{
				item = styleTable.ᜀ(i);
			}
			else
			{
				item = styleTable.ᜁ(i);
			}
			RtfStyleFormat format = item as RtfStyleFormat;
			// Only formats with a positive fkz value and a character format that lacks attribute
			// 190 (read back as FontSize) are filled in.
			if (format == null || format.fkz() <= 0d || format.fky() == null || format.fky().HasValue(190))
			{
				continue;
			}
			int fontSize = -1;
			string parentName = format.ckq();
			RtfStyleFormat parent;
			// Walks the parent chain until a parent has a font size, none is found, the name
			// equals the stop value, or the parent's First is rejected by PatternMatcher.ᜋ.
			do
			{
				parent = (RtfStyleFormat)styleTable.ᜀ(parentName, format.cko());
				if (parent == null)
				{
					break;
				}
				if (parent.fky() != null && parent.fky().HasValue(190))
				{
					fontSize = (int)parent.fky().FontSize;
					parentName = null;
				}
				else
				{
					parentName = parentName == BookmarkStart.b("", 11) ? null : parent.ckq();
				}
			}
			while (PatternMatcher.ᜋ(parent.First) && fontSize == -1);
			if (fontSize == -1)
			{
				// 20 is used when no ancestor supplies a size.
				fontSize = 20;
			}
			// The base size is scaled by fkz percent: a parent size of 24 with fkz 150 passes 36
			// to sprἑ.ᜂ.
			format.fky().SetAttr(190, (float)sprἑ.ᜂ(fontSize * format.fkz() / 100d));
		}
	}

	internal static void ApplyParagraphStyle(ParagraphBase paragraph, Style style)
	{
	}

	/// <summary>
	/// Scans until ᜃ returns false and returns true at the first matching string, skipping the
	/// others with ᜂ.
	/// </summary>
	internal static bool IsRtfHeader(Stream stream)
	{
		BookmarkReader reader = new BookmarkReader(stream);
		while (reader.ᜃ(BookmarkStart.b("", 12)))
		{
			if (reader.ᜭ() == BookmarkStart.b("", 12))
			{
				return true;
			}
			reader.ᜂ();
		}
		return false;
	}

	/// <summary>
	/// Needs two matches in order; the second is searched for only after the first is found.
	/// </summary>
	internal static bool IsDocumentStart(Stream stream)
	{
		BookmarkReader reader = new BookmarkReader(stream);
		while (reader.ᜃ(BookmarkStart.b("", 7)))
		{
			if (reader.ᜭ() == BookmarkStart.b("", 7))
			{
				while (reader.ᜃ(BookmarkStart.b("", 7)))
				{
					if (reader.ᜭ() == BookmarkStart.b("", 7))
					{
						return true;
					}
					reader.ᜂ();
				}
			}
			else
			{
				reader.ᜂ();
			}
		}
		return false;
	}

	/// <summary>
	/// An empty stream gives Auto, and so does any first line other than the two exact matches. The
	/// StreamReader is not disposed, so the stream stays open, but buffering may have moved its
	/// position past the first line.
	/// </summary>
	internal static FileFormat DetectFileFormat(Stream stream)
	{
		StreamReader streamReader = new StreamReader(stream);
		string text = streamReader.ReadLine();
		if (text == null)
		{
			return FileFormat.Auto;
		}
		if (text == BookmarkStart.b("", 14))
		{
			return FileFormat.Odt;
		}
		if (text == BookmarkStart.b("", 14))
		{
			return FileFormat.Ott;
		}
		return FileFormat.Auto;
	}

	/// <summary>
	/// Order of preference: the last open paragraph, then a container that is not a Body, then a
	/// new paragraph that is tracked as open and appended to the container when one is given.
	/// </summary>
	internal void AppendShapeParagraph(DocumentObject container, ShapeObject shape)
	{
		if (openParagraphs.Count > 0)
		{
			WriteShapeContent(shape, (Paragraph)openParagraphs[openParagraphs.Count - 1]);
			return;
		}
		if (container != null && !(container is Body))
		{
			WriteShapeContent(shape, container);
			return;
		}
		Paragraph paragraph = new Paragraph(document);
		WriteShapeContent(shape, paragraph);
		openParagraphs.Add(paragraph);
		if (container != null)
		{
			container.ᜀ((IDocumentObject)paragraph);
		}
	}

	/// <summary>
	/// Images contribute their ImageData, text boxes their InternerTextbox, and any other shape is
	/// added itself.
	/// </summary>
	internal void WriteShapeContent(ShapeObject shape, DocumentObject target)
	{
		ShapeType shapeType = shape.ShapeType;
		if (shapeType == ShapeType.Image)
		{
			target.ᜀ((IDocumentObject)shape.ImageData);
			return;
		}
		if (shapeType == ShapeType.TextBox)
		{
			target.ᜀ((IDocumentObject)shape.InternerTextbox);
			return;
		}
		target.ᜀ((IDocumentObject)shape);
	}
}
