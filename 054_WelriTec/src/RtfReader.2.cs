/*
 * Builds an RTF reader over a Document from either a byte stream or a TextReader, then prepares it
 * for parsing. Both constructors call InitializeState before anything else, which gives every
 * stack, dictionary, counter and text buffer its starting value. The stream constructor may first
 * sniff the header for a code page, then rewinds so that RtfInputStream sees the stream from where
 * the caller left it. ReadDocument then creates the tokenizer, applies document settings and
 * resets encoding and table state; Dispose releases those resources, and helpers supply default
 * page setup and a hex-digit test.
 */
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

internal partial class RtfReader : IDisposable
{
	public RtfReader(Document doc, Stream stream, Encoding encoding)
	{
		InitializeState(9);
		// The position is saved because DetectEncoding reads up to 50 bytes ahead; restoring it
		// afterwards keeps the header available to RtfInputStream.
		long position = stream.Position;
		if (encoding == null)
		{
			encoding = DetectEncoding(stream);
		}
		stream.Position = position;
		RtfInputStream input = new RtfInputStream(stream, encoding);
		ReadDocument(doc, input);
	}

	public RtfReader(Document doc, TextReader reader)
	{
		// A TextReader already yields characters, so no encoding detection is done on this path.
		InitializeState(9);
		RtfInputStream input = new RtfInputStream(reader);
		ReadDocument(doc, input);
	}

	private void InitializeState(int key)
	{
		// Both constructors pass 9, so the three patterns and the ansiNames entries are all built
		// from BookmarkStart.b with that same key.
		ControlWordPattern = new Regex(BookmarkStart.b("", key));
		ControlSymbolPattern = new Regex(BookmarkStart.b("", key));
		GroupPattern = new Regex(BookmarkStart.b("", key));
		// Index-like counters start at -1 to mean none selected, while nestingLevel and the field
		// start, end and nest counters start at 1; every collection starts empty.
		tableType = RtfTableType.None;
		elementsByName = new Dictionary<string, FontEntry2>();
		cellInfoByIndex = new Dictionary<int, sprῗ>();
		fontNameStack = new Stack<string>();
		elementsStack = new Stack<Dictionary<string, FontEntry2>>();
		cellInfoStack = new Stack<Dictionary<int, sprῗ>>();
		cellFormats = new Dictionary<int, CellFormat>();
		nestingLevel = 1;
		paragraphs = new List<Paragraph>();
		codePageStack = new Stack<int>();
		pendingNames = new Stack<string>();
		pendingValues = new Stack<string>();
		colorNameStack = new Stack<string>();
		fieldStack = new Stack<string>();
		cellFormatStack = new Stack<Dictionary<int, CellFormat>>();
		cellFormatBackupStack = new Stack<Dictionary<int, CellFormat>>();
		cellStateStack = new Stack<CharacterFormat2>();
		nodeStack = new Stack<CharacterFormat2>();
		currentListIndex = -1;
		listStyles = new Dictionary<string, ListStyle>();
		listNameAliases = new Dictionary<string, string>();
		stylesByName = new Dictionary<string, Style>();
		listStylesStack = new Stack<Dictionary<string, ListStyle>>();
		listNameAliasesStack = new Stack<Dictionary<string, string>>();
		ico = new Stack<Dictionary<string, Style>>();
		pendingText = string.Empty;
		cellCount = -1;
		currentCellIndex = -1;
		cellIndex2 = -1;
		borderValue = string.Empty;
		collectedRawText = string.Empty;
		bodyStack2 = new Stack<Body>();
		tableStack = new Stack<Table>();
		cellBorders = new Dictionary<int, CellBorderInfo>();
		cellBordersStack = new Stack<Dictionary<int, CellBorderInfo>>();
		fieldInstructions = new Stack<string>();
		rowStateStack = new Stack<CharacterFormat2>();
		rowFormatStack = new Stack<RowFormat>();
		savedRowFormatStack = new Stack<RowFormat>();
		ansiCodeStack = new Stack<string>();
		charProps = new FieldNode();
		fontInfo = new FieldGroup();
		charPropsStack = new Stack<FieldNode>();
		bookmarkStack3 = new Stack<string>();
		propertyStack = new Stack<Dictionary<string, object>>();
		bookmarkStack = new Stack<string>();
		fieldDepth = -1;
		fieldStartIndex = 1;
		fieldEndIndex = 1;
		fieldNestLevel = 1;
		idx = new Stack<int>();
		fieldCodeStack = new Stack<string>();
		commentStack = new Stack<string>();
		bodyStack = new Stack<Body>();
		paragraphStack = new Stack<IParagraph>();
		boolStack2 = new Stack<bool>();
		shapeStack = new Stack<ShapeObject>();
		hyperlinkStack = new Stack<string>();
		fieldState = new sprᷳ();
		listOverrideText = string.Empty;
		fieldResultText = string.Empty;
		flagStack = new Stack<bool>();
		pendingBytes = new List<byte>();
		escapeFlagStack = new Stack<bool>();
		savedFlagStack = new Stack<bool>();
		ansiNames = new string[]
		{
			BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key),
			BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key),
			BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key),
			BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key),
			BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key),
			BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key)
		};
		imageTypeName = string.Empty;
		bookmarkStack2 = new Stack<string>();
		isFirstParagraph = true;
		footnoteTextStack = new Stack<string>();
		currentParagraphStack = new Stack<Paragraph>();
		footnoteBodyStack = new Stack<Body>();
		cellFormatMapStack = new Stack<Dictionary<int, CellFormat>>();
		nestedTableStack = new Stack<ITable>();
		rowStack = new Stack<TableRow>();
		cellStack = new Stack<TableCell>();
		listLevelStack = new Stack<string>();
		currentSourceName = string.Empty;
		fontTableStack = new Stack<string>();
		accumulatedText = string.Empty;
		lineBreakStack = new Stack<LineBreakClear>();
		paragraphFormatStack = new Stack<ParagraphFormat>();
		Sections = new List<spr᳢>();
		paddingsStack = new Stack<Paddings>();
		rowPaddingStack = new Stack<RowPaddingState>();
		currentRowPadding = default(RowPaddingState);
	}

	private Encoding DetectEncoding(Stream stream)
	{
		// Code page 1252 is the fallback, returned for a null stream or whenever no recognised
		// marker is found.
		Encoding result = Encoding.GetEncoding(1252);
		if (stream == null)
		{
			return result;
		}
		byte[] header = new byte[50];
		// Reads at most 50 bytes, so a 20-byte stream reads only 20 and the rest of the buffer
		// stays zero.
		int count = stream.Length > 50L ? 50 : (int)stream.Length;
		stream.Read(header, 0, count);
		// The header is decoded with Encoding.Default and lowercased so that the marker search
		// does not depend on letter case.
		string text = Encoding.Default.GetString(header).ToLower();
		int index = text.IndexOf(BookmarkStart.b("", 3));
		if (index > -1)
		{
			// Takes the five characters that begin five characters after the match; the prefix
			// tests below choose code page 10000, 437 or 850 from them, and the first test that
			// matches wins.
			string codePage = text.Substring(index + 5, 5);
			if (codePage.Contains(BookmarkStart.b("", 3)))
			{
				if (codePage.StartsWith(BookmarkStart.b("", 3)))
				{
					result = Encoding.GetEncoding(10000);
				}
				else if (codePage.StartsWith(BookmarkStart.b("", 3)))
				{
					result = Encoding.GetEncoding(437);
				}
				else if (codePage.StartsWith(BookmarkStart.b("", 3)))
				{
					result = Encoding.GetEncoding(850);
				}
			}
		}
		return result;
	}

	private void ReadDocument(Document doc, RtfInputStream input)
	{
		tokenizer = new RtfTextExtractor(input);
		document = doc;
		ApplyDocumentSettings();
		// The encoding is set to 1252 here, after the tokenizer is built, and the current table,
		// row, cell and font names are cleared so that reading starts outside any table.
		paragraphState = CreateFormatState();
		currentColumns = new PageLayout();
		SetEncoding(1252);
		bufferLength = 0;
		SetCurrentTable(null);
		currentRow = null;
		currentCell = null;
		fontNames = null;
	}

	/// <summary>
	/// A null section is ignored, so callers need not check before calling.
	/// </summary>
	private void ApplyDefaultPageSetup(ISection section)
	{
		if (section == null)
		{
			return;
		}
		// All values are in points at 72 per inch: 90 and 72 are 1.25 and 1 inch, the 36-point
		// header and footer distances are half an inch, and 612 by 792 is 8.5 by 11 inches.
		section.PageSetup.Margins = new MarginsF(90f, 72f, 90f, 72f);
		section.PageSetup.HeaderDistance = 36f;
		section.PageSetup.FooterDistance = 36f;
		section.PageSetup.PageSize = new SizeF(612f, 792f);
	}

	/// <summary>
	/// With no source the target gets the defaults; when either object is not a Section the target
	/// is left unchanged.
	/// </summary>
	private void CopyPageSetup(ISection target, ISection source)
	{
		if (source == null)
		{
			ApplyDefaultPageSetup(target);
			return;
		}
		if (target is Section && source is Section)
		{
			target.PageSetup.Margins = source.PageSetup.Margins;
			target.PageSetup.HeaderDistance = source.PageSetup.HeaderDistance;
			target.PageSetup.FooterDistance = source.PageSetup.FooterDistance;
			target.PageSetup.PageSize = source.PageSetup.PageSize;
		}
	}

	private void ApplyDocumentSettings()
	{
		document.Settings.ᜃ().ᜧ();
	}

	public void Dispose()
	{
		// After Dispose the reader holds no parse state, so it must not be used again.
		ControlWordPattern = null;
		ControlSymbolPattern = null;
		GroupPattern = null;
		idx = null;
		elementsByName = null;
		cellInfoByIndex = null;
		cellFormats = null;
		codePageStack = null;
		pendingNames = null;
		pendingValues = null;
		colorNameStack = null;
		fieldStack = null;
		cellFormatStack = null;
		cellFormatBackupStack = null;
		cellStateStack = null;
		nodeStack = null;
		listStyles = null;
		listNameAliases = null;
		stylesByName = null;
		bodyStack2 = null;
		tableStack = null;
		cellBorders = null;
		rowFormatStack = null;
		savedRowFormatStack = null;
		ansiCodeStack = null;
		bookmarkStack3 = null;
		propertyStack = null;
		bookmarkStack = null;
		pendingBytes = null;
		bookmarkStack2 = null;
		footnoteTextStack = null;
		currentParagraphStack = null;
		footnoteBodyStack = null;
		cellFormatMapStack = null;
		nestedTableStack = null;
		rowStack = null;
		cellStack = null;
		pendingListLevels = null;
		fieldInstructions = null;
		rowStateStack = null;
		paragraphFormatStack = null;
		savedFlagStack = null;
		// The tokenizer is the only member disposed; Sections and fontNames are cleared before
		// being dropped.
		if (tokenizer != null)
		{
			tokenizer.Dispose();
		}
		tokenizer = null;
		if (Sections != null)
		{
			Sections.Clear();
			Sections = null;
		}
		if (fontNames != null)
		{
			fontNames.Clear();
			fontNames = null;
		}
		currentBorder = null;
	}

	/// <summary>
	/// Takes a character code: 48 to 57 are '0' to '9', 97 to 102 are 'a' to 'f', and the last two
	/// tests accept 65 to 70 ('A' to 'F'). For example 'G' is 71, so it fails the final test, and
	/// '@' is 64, so it is rejected below 65.
	/// </summary>
	private static bool IsHexDigit(int value)
	{
		if (value >= 48 && value <= 57)
		{
			return true;
		}
		if (value >= 97 && value <= 102)
		{
			return true;
		}
		if (value < 65)
		{
			return false;
		}
		return value <= 70;
	}
}
