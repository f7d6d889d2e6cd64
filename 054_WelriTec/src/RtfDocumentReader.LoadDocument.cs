/*
 * Prepares a reader that takes a target document and either a stream or a text reader. For a
 * stream with no encoding given, it picks one by looking at the first 50 bytes. It then wraps the
 * input in an EncodedTextReader, which is fed to an RtfTextExtractor. Both constructors end in
 * LoadDocument, which binds the document, resets its settings options and sets the starting parse
 * state, such as the code page, break-format context and page layout. The many stacks and
 * dictionaries declared below are the reader's shared state, and Dispose releases the tokenizer
 * and drops many of them. Small helpers give a section default or copied page setup and test
 * character codes for hexadecimal digits.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// The pattern text comes from BookmarkStart.b when the field is initialized, so each reader
	/// builds its own Regex; Dispose sets this and the two patterns below to null.
	/// </summary>
	private Regex FieldPattern = new Regex(BookmarkStart.b("", 15));

	private Regex ValuePattern = new Regex(BookmarkStart.b("", 15));

	private Regex SectionPattern = new Regex(BookmarkStart.b("", 15));

	/// <summary>
	/// Created in LoadDocument from the wrapped reader, and the only member that Dispose actually
	/// calls Dispose on.
	/// </summary>
	private RtfTextExtractor tokenizer;

	private ShapeKind parseState = ShapeKind.None;

	private Dictionary<string, FontDefinition> currentStyles = new Dictionary<string, FontDefinition>();

	private Dictionary<int, RtfColor> borderSpecs = new Dictionary<int, RtfColor>();

	private Stack<string> fontNameStack = new Stack<string>();

	/// <summary>
	/// Holds dictionaries of the same type as currentStyles, so a whole style map can be pushed
	/// here while another takes its place.
	/// </summary>
	private Stack<Dictionary<string, FontDefinition>> savedStyles = new Stack<Dictionary<string, FontDefinition>>();

	/// <summary>
	/// Holds dictionaries of the same type as borderSpecs.
	/// </summary>
	private Stack<Dictionary<int, RtfColor>> listOverrideScopes = new Stack<Dictionary<int, RtfColor>>();

	private Dictionary<int, CellFormat> cellFormats = new Dictionary<int, CellFormat>();

	private int groupCounter = 1;

	private List<Paragraph> paragraphs = new List<Paragraph>();

	private Document document;

	private RtfDocumentReader.BreakFormatSource currentContext;

	private Stack<int> codePageStack = new Stack<int>();

	private Stack<string> bookmarkStack = new Stack<string>();

	private Stack<string> borderStack = new Stack<string>();

	private Stack<string> fieldStack = new Stack<string>();

	private Stack<string> commentStack = new Stack<string>();

	private Stack<Dictionary<int, CellFormat>> cellFormatStack = new Stack<Dictionary<int, CellFormat>>();

	private Stack<Dictionary<int, CellFormat>> mergedCellStack = new Stack<Dictionary<int, CellFormat>>();

	private Stack<RtfDocumentReader.BreakFormatSource> contextStack = new Stack<RtfDocumentReader.BreakFormatSource>();

	private Stack<RtfDocumentReader.BreakFormatSource> contextStack2 = new Stack<RtfDocumentReader.BreakFormatSource>();

	private RtfDocumentReader.PageLayout pageLayout;

	private int currentListIndex = -1;

	private Dictionary<string, ListStyle> listStyles = new Dictionary<string, ListStyle>();

	private Dictionary<string, string> listStyleNames = new Dictionary<string, string>();

	private Dictionary<string, Style> documentStyles = new Dictionary<string, Style>();

	private Stack<Dictionary<string, ListStyle>> listStyleStack = new Stack<Dictionary<string, ListStyle>>();

	private Stack<Dictionary<string, string>> aliasStack = new Stack<Dictionary<string, string>>();

	private Stack<Dictionary<string, Style>> styleStack = new Stack<Dictionary<string, Style>>();

	/// <summary>
	/// Left null here, unlike most collections in this class, so any code reading it has to allow
	/// for null.
	/// </summary>
	private Dictionary<string, object> pendingLists;

	/// <summary>
	/// Starts null and is set to null again in LoadDocument, which is why Dispose checks it before
	/// clearing.
	/// </summary>
	private Dictionary<int, string> bookmarkNames;

	private string currentText2 = string.Empty;

	private TableRow currentRow;

	private TableCell currentCell;

	/// <summary>
	/// rowIndex, cellIndex and columnIndex all start at -1, as do currentListIndex and depth, while
	/// currentRow and currentCell start null.
	/// </summary>
	private int rowIndex = -1;

	private int cellIndex = -1;

	private int columnIndex = -1;

	private string pendingNotes = string.Empty;

	private string pendingComment = string.Empty;

	private Stack<Body> bodyStack = new Stack<Body>();

	private Stack<Table> tableStack = new Stack<Table>();

	private Dictionary<int, DefaultParagraphFormat> activeEntries = new Dictionary<int, DefaultParagraphFormat>();

	private Stack<Dictionary<int, DefaultParagraphFormat>> listLevelStack = new Stack<Dictionary<int, DefaultParagraphFormat>>();

	private Stack<string> stateNameStack = new Stack<string>();

	private Stack<RtfDocumentReader.BreakFormatSource> sectionStack = new Stack<RtfDocumentReader.BreakFormatSource>();

	private Stack<RowFormat> rowFormatStack = new Stack<RowFormat>();

	private Stack<RowFormat> pendingRowFormatStack = new Stack<RowFormat>();

	private Stack<string> valueStack = new Stack<string>();

	private DocElement2 fontTable = new DocElement2();

	private FieldResult colorTable = new FieldResult();

	private Stack<DocElement2> fontStack = new Stack<DocElement2>();

	private Stack<string> colorNameStack = new Stack<string>();

	private Stack<Dictionary<string, object>> attributeStack = new Stack<Dictionary<string, object>>();

	private Stack<string> levelNames = new Stack<string>();

	private int depth = -1;

	private int listDepth = 1;

	private int ordinal = 1;

	private int counter = 1;

	private Stack<int> depthStack = new Stack<int>();

	private Stack<string> fieldNames = new Stack<string>();

	private Stack<string> hyperlinkTargets = new Stack<string>();

	private Stack<Body> bodyScope = new Stack<Body>();

	private Stack<IParagraph> paragraphStack = new Stack<IParagraph>();

	private Stack<bool> flagStack = new Stack<bool>();

	private Stack<ShapeObject> shapeStack = new Stack<ShapeObject>();

	private Stack<string> labelStack = new Stack<string>();

	private ShapeAttributes imageState = new ShapeAttributes();

	private string lastFontName = string.Empty;

	private string lastColorName = string.Empty;

	private Stack<bool> nestedFlags = new Stack<bool>();

	/// <summary>
	/// Paired with byteCount, which LoadDocument resets to 0.
	/// </summary>
	private List<byte> byteBuffer = new List<byte>();

	private int byteCount;

	private Stack<bool> escapeStack = new Stack<bool>();

	private Stack<bool> flagStack2 = new Stack<bool>();

	/// <summary>
	/// Twenty-three entries, each produced by BookmarkStart.b when the reader is constructed.
	/// </summary>
	private string[] keywords = new string[]
	{
		BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15),
		BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15),
		BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15),
		BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15),
		BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15),
		BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15)
	};

	private string keyword = string.Empty;

	private Stack<string> attributeNameStack = new Stack<string>();

	private bool isFirstRun = true;

	private Stack<string> contentStack = new Stack<string>();

	private Stack<Paragraph> paragraphScope = new Stack<Paragraph>();

	private Stack<Body> bodyScopeStack = new Stack<Body>();

	private Stack<Dictionary<int, CellFormat>> cellMapStack = new Stack<Dictionary<int, CellFormat>>();

	private Stack<ITable> tableScopeStack = new Stack<ITable>();

	private Stack<TableRow> rowStack = new Stack<TableRow>();

	private Stack<TableCell> cellStack = new Stack<TableCell>();

	private Stack<string> colorNameStack2 = new Stack<string>();

	private string currentFontName = string.Empty;

	private Stack<string> languageStack = new Stack<string>();

	private string currentLanguage = string.Empty;

	private Stack<LineBreakClear> controlStack = new Stack<LineBreakClear>();

	private Stack<ParagraphFormat> paragraphFormatStack = new Stack<ParagraphFormat>();

	/// <summary>
	/// Dispose clears this list before dropping the reference.
	/// </summary>
	private List<WebSection> borderSettings = new List<WebSection>();

	private WebSection currentBorder;

	private Stack<Paddings> paddingStack = new Stack<Paddings>();

	private Stack<CellContext> elementStack = new Stack<CellContext>();

	private CellContext currentElement;
	#region Constructor
	/// <summary>
	/// Uses the given encoding, or one chosen by DetectEncoding when encoding is null, and then
	/// loads through an EncodedTextReader over the stream; the stream must report Position and
	/// Length.
	/// </summary>
	public RtfDocumentReader(Document document, Stream stream, System.Text.Encoding encoding)
	{
		// Saved because DetectEncoding reads up to 50 bytes and moves the stream forward.
		long position = stream.Position;

		if (encoding == null)
		{
			encoding = this.DetectEncoding(stream);
		}

		// Restored on both paths, so the EncodedTextReader starts where the caller left the
		// stream; otherwise the sampled bytes would be skipped.
		stream.Position = position;

		EncodedTextReader reader = new EncodedTextReader(stream, encoding);
		this.LoadDocument(document, reader);
	}

	/// <summary>
	/// No detection here, since the EncodedTextReader is built straight from the text reader.
	/// </summary>
	public RtfDocumentReader(Document document, TextReader textReader)
	{
		EncodedTextReader reader = new EncodedTextReader(textReader);
		this.LoadDocument(document, reader);
	}

	/// <summary>
	/// Samples at most the first 50 bytes and returns a code-page encoding chosen from a short
	/// marker, or a fixed default when the stream is null or nothing matches.
	/// </summary>
	private System.Text.Encoding DetectEncoding(Stream stream)
	{
		if (stream != null)
		{
			var array = new byte[50] as byte[];
			// Caps the read at 50 bytes; a 20-byte stream reads 20 and leaves the rest of the
			// array zero.
			int count = (stream.Length > 50L) ? 50 : (int)stream.Length;
			stream.Read(array, 0, count);
			// Decoded with Encoding.Default and lowercased, so the marker search ignores case.
			string @string = Encoding.Default.GetString(array).ToLower();
			int num = @string.IndexOf(BookmarkStart.b("", 12));

			if (num > -1)
			{
				// Takes five characters starting five past the marker; a marker at index 10 gives
				// characters 15 through 19.
				string value = @string.Substring(num + 5, 5);

				if (value.Contains(BookmarkStart.b("", 12)))
				{
					if (value.StartsWith(BookmarkStart.b("", 12)))
					{
						// The first prefix test that matches decides the code page passed to
						// Encoding.GetEncoding.
						return Encoding.GetEncoding(0x2710);
					}

					if (value.StartsWith(BookmarkStart.b("", 12)))
					{
						return Encoding.GetEncoding(0x1b5);
					}

					if (value.StartsWith(BookmarkStart.b("", 12)))
					{
						return Encoding.GetEncoding(0x352);
					}
				}
			}
		}

		// The same code page number that LoadDocument passes to SetCodePage.
		return Encoding.GetEncoding(0x4e4);
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Sets up state for one load: the tokenizer over the reader, the target document, reset
	/// settings options, a fresh break-format context and page layout, a starting code page, a zero
	/// byte count, and no current table, row, cell or bookmark map.
	/// </summary>
	private void LoadDocument(Document document, EncodedTextReader reader)
	{
		this.tokenizer = new RtfTextExtractor(reader);
		this.document = document;
		// this.document has to be assigned first, because ApplySettings reads it.
		this.ApplySettings();
		this.currentContext = this.CreateBreakFormatSource();
		this.pageLayout = new RtfDocumentReader.PageLayout();
		this.SetCodePage(0x4e4);
		this.byteCount = 0;
		this.SetCurrentTable(null);
		this.currentRow = null;
		this.currentCell = null;
		this.bookmarkNames = null;
	}

	/// <summary>
	/// Fills in fixed margins, header and footer distances of 36 and a 612 by 792 page size; a null
	/// section is ignored.
	/// </summary>
	private void ApplyDefaultPageSetup(ISection section)
	{
		if (section != null)
		{
			section.PageSetup.Margins = new MarginsF(90f, 72f, 90f, 72f);
			section.PageSetup.HeaderDistance = 36f;
			section.PageSetup.FooterDistance = 36f;
			section.PageSetup.PageSize = new SizeF(612f, 792f);
		}
	}

	/// <summary>
	/// Copies margins, header and footer distances and page size from source to target, or applies
	/// defaults when source is null.
	/// </summary>
	private void CopySection(ISection target, ISection source)
	{
		if (source == null)
		{
			this.ApplyDefaultPageSetup(target);
			return;
		}

		// Both must be concrete Section objects; otherwise the target is left unchanged and no
		// defaults are applied.
		if ((target is Section) && (source is Section))
		{
			Section sourceSection = source as Section;
			Section targetSection = target as Section;
			targetSection.PageSetup.Margins = sourceSection.PageSetup.Margins;

			targetSection.PageSetup.HeaderDistance = sourceSection.PageSetup.HeaderDistance;
			targetSection.PageSetup.FooterDistance = sourceSection.PageSetup.FooterDistance;
			targetSection.PageSetup.PageSize = sourceSection.PageSetup.PageSize;
		}
	}

	/// <summary>
	/// Resets the options object returned by the document settings' GetOptions.
	/// </summary>
	private void ApplySettings()
	{
		this.document.Settings.GetOptions().Reset();
	}
	#endregion

	/// <summary>
	/// Disposes the tokenizer and drops references to the patterns and to many state collections;
	/// the collections set to null here can't be used afterwards.
	/// </summary>
	public void Dispose()
	{
		if (this.tokenizer != null)
		{
			this.tokenizer.Dispose();
		}

		// Nulled even when already null, so a second Dispose call skips the tokenizer.
		this.tokenizer = null;

		this.FieldPattern = null;
		this.ValuePattern = null;
		this.SectionPattern = null;

		if (this.depthStack != null)
		{
			this.depthStack = null;
		}

		this.currentStyles = null;
		this.borderSpecs = null;
		this.cellFormats = null;
		this.codePageStack = null;
		this.bookmarkStack = null;
		this.borderStack = null;
		this.fieldStack = null;
		this.commentStack = null;
		this.cellFormatStack = null;
		this.mergedCellStack = null;
		this.contextStack = null;
		this.contextStack2 = null;
		this.listStyles = null;
		this.listStyleNames = null;
		this.documentStyles = null;

		// Checked because bookmarkNames may still be null from construction or LoadDocument.
		if (this.bookmarkNames != null)
		{
			this.bookmarkNames.Clear();
			this.bookmarkNames = null;
		}

		this.bodyStack = null;
		this.tableStack = null;
		this.activeEntries = null;
		this.rowFormatStack = null;
		this.pendingRowFormatStack = null;
		this.valueStack = null;
		this.colorNameStack = null;
		this.attributeStack = null;
		this.levelNames = null;
		this.byteBuffer = null;
		this.attributeNameStack = null;
		this.contentStack = null;
		this.paragraphScope = null;
		this.bodyScopeStack = null;
		this.cellMapStack = null;
		this.tableScopeStack = null;
		this.rowStack = null;
		this.cellStack = null;
		this.pendingLists = null;
		this.stateNameStack = null;
		this.sectionStack = null;
		this.paragraphFormatStack = null;
		this.flagStack2 = null;

		if (this.borderSettings != null)
		{
			this.borderSettings.Clear();
			this.borderSettings = null;
		}

		this.currentBorder = null;
	}

	/// <summary>
	/// Tests a character code for a hexadecimal digit: '0' to '9' is 48 to 57, 'A' to 'F' is 65 to
	/// 70, and 'a' to 'f' is 97 to 102.
	/// </summary>
	private static bool IsHexDigit(int value)
	{
		// For example, 'b' is 98 and returns true, while 'G' is 71 and returns false.
		return (((value >= 48) && (value <= 0x39)) ||
			((value >= 0x41) && (value <= 70))
			||
			((value >= 0x61) && (value <= 0x66)));
	}
}
