/*
 * Sets up the reader's parse state and binds it to a target document. Each constructor first gives
 * every working stack, dictionary and counter a fresh value. It then wraps its input in an
 * RtfStreamReader and passes that to ProcessDocument, which creates the lexer, attaches the
 * document and clears the current table, row and cell. When the stream constructor gets no
 * encoding, it detects one from the stream's first bytes and rewinds the stream first. Helpers
 * copy or set page setup, and Dispose releases the lexer and drops the references to the
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
	/// <summary>
	/// The stream position is saved before any encoding detection. This lets the RtfStreamReader
	/// start at the byte where the caller left the stream. When an encoding is passed in, no bytes
	/// are read for detection.
	/// </summary>
	public RtfReader(Document A_0, Stream A_1, Encoding A_2)
	{
		InitializeState();
		long position = A_1.Position;
		if (A_2 == null)
		{
			A_2 = DetectEncoding(A_1);
		}
		// DetectEncoding reads up to 50 bytes, so the position is put back here; without this the
		// reader would skip those bytes.
		A_1.Position = position;
		RtfStreamReader a = new RtfStreamReader(A_1, A_2);
		ProcessDocument(A_0, a);
	}

	/// <summary>
	/// The text reader supplies decoded characters, so no encoding detection or position handling
	/// is needed.
	/// </summary>
	public RtfReader(Document A_0, TextReader A_1)
	{
		InitializeState();
		RtfStreamReader a = new RtfStreamReader(A_1);
		ProcessDocument(A_0, a);
	}

	/// <summary>
	/// Both constructors call this before ProcessDocument, so the collections set here exist before
	/// any parse state is touched.
	/// </summary>
	private void InitializeState()
	{
		ControlWordRegex = new Regex("");
		GroupRegex = new Regex("");
		LevelTextRegex = new Regex("");
		TableType = RtfTableType.None;
		FontTable = new Dictionary<string, RtfFontInfo>();
		ColorsByIndex = new Dictionary<int, ColorConverter>();
		FieldStack = new Stack<string>();
		FontTableStack = new Stack<Dictionary<string, RtfFontInfo>>();
		ColorsByIndexStack = new Stack<Dictionary<int, ColorConverter>>();
		CellFormats = new Dictionary<int, CellFormat>();
		// Group depth starts at 1, while CurrentDepth below starts at -1, so the two counters use
		// different bases.
		CurrentGroupDepth = 1;
		CodePageStack = new Stack<int>();
		ListStack = new Stack<string>();
		ParagraphStyleStack = new Stack<string>();
		CharacterStyleStack = new Stack<string>();
		SectionStyleStack = new Stack<string>();
		CellFormatStack = new Stack<Dictionary<int, CellFormat>>();
		PreviousCellFormatStack = new Stack<Dictionary<int, CellFormat>>();
		ChildStateStack = new Stack<CharacterFormatSource>();
		SavedStateStack = new Stack<CharacterFormatSource>();
		CurrentListIndex = -1;
		ListStyles = new Dictionary<string, ListStyle>();
		StyleAliases = new Dictionary<string, string>();
		NamedStyles = new Dictionary<string, Style>();
		ListStyleStack = new Stack<Dictionary<string, ListStyle>>();
		AliasStack = new Stack<Dictionary<string, string>>();
		NamedStyleStack = new Stack<Dictionary<string, Style>>();
		// Row, cell and column indices start at -1, below any zero-based position, while the check
		// box, drop-down and bookmark counters below start at 1.
		RowIndex = -1;
		CellIndex = -1;
		ColumnIndex = -1;
		BodyStack = new Stack<Body>();
		TableStack = new Stack<Table>();
		FontDefinitions = new Dictionary<int, CellState>();
		FontDefinitionStack = new Stack<Dictionary<int, CellState>>();
		ParagraphStyleStack2 = new Stack<string>();
		FormatStateStack = new Stack<CharacterFormatSource>();
		RowFormatStack = new Stack<RowFormat>();
		PendingRowFormatStack = new Stack<RowFormat>();
		FieldStack2 = new Stack<string>();
		GroupState = new FieldNode();
		ParserState = new FieldResult();
		GroupStack = new Stack<FieldNode>();
		ControlWordStack = new Stack<string>();
		PropertyBagStack = new Stack<Dictionary<string, object>>();
		BookmarkStack = new Stack<string>();
		CurrentDepth = -1;
		CheckBoxCounter = 1;
		DropDownCounter = 1;
		BookmarkCounter = 1;
		DepthStack = new Stack<int>();
		HyperlinkStack = new Stack<string>();
		AnnotationStack = new Stack<string>();
		ContainerStack = new Stack<Body>();
		ParagraphStack = new Stack<IParagraph>();
		FlagStack = new Stack<bool>();
		PictureStack = new Stack<sprᵷ>();
		NameStack = new Stack<string>();
		Interpreter = new sprᾞ();
		LastToken = string.Empty;
		PreviousToken = string.Empty;
		BoolStack = new Stack<bool>();
		ByteBuffer = new List<byte>();
		PendingFlags = new Stack<bool>();
		Markers = new string[]
		{
			"", "", "", "", "", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", "", "", "", ""
		};
		CurrentStyleName2 = string.Empty;
		ListNameStack = new Stack<string>();
		AtDocumentStart = true;
		LevelNameStack = new Stack<string>();
		OpenParagraphs = new Stack<Paragraph>();
		BodyContextStack = new Stack<Body>();
		SavedCellFormats = new Stack<Dictionary<int, CellFormat>>();
		OpenTables = new Stack<ITable>();
		OpenRows = new Stack<TableRow>();
		OpenCells = new Stack<TableCell>();
		TextRunStack = new Stack<string>();
		CurrentFieldCode = string.Empty;
		FieldCodeStack = new Stack<string>();
		PendingFieldCode = string.Empty;
		LineBreakClearStack = new Stack<LineBreakClear>();
		ParagraphFormatStack = new Stack<ParagraphFormat>();
		PaddingStack = new Stack<Paddings>();
		FlagMapStack = new Stack<Dictionary<string, bool>>();
	}

	/// <summary>
	/// Returns code page 1252 for a null stream, when the searched marker is not found in the first
	/// bytes, or when the five characters after it pass none of the tests. Otherwise it returns
	/// code page 10000, 437 or 850, tested in that order so the first matching prefix wins.
	/// </summary>
	private Encoding DetectEncoding(Stream A_0)
	{
		Encoding encoding = Encoding.GetEncoding(1252);
		if (A_0 == null)
		{
			return encoding;
		}
		// Only the first 50 bytes are inspected, or the whole stream if it is shorter; for a
		// 20-byte stream the length is 20. The bytes are decoded with the platform default
		// encoding and lowercased, so the tests ignore case.
		byte[] array = new byte[50];
		int length;
		if (50 < A_0.Length)
		{
			length = 50;
		}
		else
		{
			length = (int)A_0.Length;
		}
		A_0.Read(array, 0, length);
		string @string = Encoding.Default.GetString(array).ToLower();
		int num = @string.IndexOf("");
		if (num <= -1)
		{
			return encoding;
		}
		// Takes the five characters that begin five characters past the match; for example, a
		// match at index 3 yields characters 8 through 12.
		string text = @string.Substring(num + 5, 5);
		if (!text.Contains(""))
		{
			return encoding;
		}
		if (text.StartsWith(""))
		{
			return Encoding.GetEncoding(10000);
		}
		if (text.StartsWith(""))
		{
			return Encoding.GetEncoding(437);
		}
		if (text.StartsWith(""))
		{
			return Encoding.GetEncoding(850);
		}
		return encoding;
	}

	/// <summary>
	/// Creates the lexer over the reader, binds the target document and applies its document
	/// properties. It then sets the starting frame, output context and code page 1252, sets Phase
	/// to 0, and clears the current table, row and cell.
	/// </summary>
	private void ProcessDocument(Document A_0, RtfStreamReader A_1)
	{
		Lexer = new sprẚ(A_1);
		document = A_0;
		ApplyDocumentProperties(document.DOP);
		CurrentFrame = CreateSourceFormat();
		OutputContext = new ColumnState();
		SetCodePage(1252);
		Phase = 0;
		SetCurrentTable(null);
		currentRow = null;
		CurrentCell = null;
	}

	/// <summary>
	/// Copies margins, header and footer distances and page size from the second section to the
	/// first, and does nothing when either section is null.
	/// </summary>
	private void CopyPageSetup(Section A_0, Section A_1)
	{
		if (A_0 != null && A_1 != null)
		{
			A_0.PageSetup.Margins = A_1.PageSetup.Margins;
			A_0.PageSetup.HeaderDistance = A_1.PageSetup.HeaderDistance;
			A_0.PageSetup.FooterDistance = A_1.PageSetup.FooterDistance;
			A_0.PageSetup.PageSize = A_1.PageSetup.PageSize;
		}
	}

	/// <summary>
	/// Applies fixed defaults only to a Section instance: margins of 90 and 72, header and footer
	/// distances of 36 and a page size of 612 by 792. Other ISection implementations are left
	/// unchanged.
	/// </summary>
	private void ApplyDefaultPageSetup(ISection A_0)
	{
		if (A_0 is Section)
		{
			A_0.PageSetup.Margins = new MarginsF(90f, 72f, 90f, 72f);
			A_0.PageSetup.HeaderDistance = 36f;
			A_0.PageSetup.FooterDistance = 36f;
			A_0.PageSetup.PageSize = new SizeF(612f, 792f);
		}
	}

	private void FinalizeOutput(RtfDocumentBuilder A_0)
	{
		A_0.ccc().ᜆ().ᜡ().ᜂ()
			.ᜁ(false);
	}

	/// <summary>
	/// Disposes the lexer before dropping its reference, then nulls the regexes and most
	/// collections, so later use of those members meets null. Some stacks, such as FieldStack and
	/// HyperlinkStack, keep their values.
	/// </summary>
	public void Dispose()
	{
		if (Lexer != null)
		{
			Lexer.Dispose();
		}
		ControlWordRegex = null;
		GroupRegex = null;
		LevelTextRegex = null;
		DepthStack = null;
		FontTable = null;
		ColorsByIndex = null;
		CellFormats = null;
		CodePageStack = null;
		ListStack = null;
		ParagraphStyleStack = null;
		CharacterStyleStack = null;
		SectionStyleStack = null;
		CellFormatStack = null;
		PreviousCellFormatStack = null;
		ChildStateStack = null;
		SavedStateStack = null;
		ListStyles = null;
		StyleAliases = null;
		NamedStyles = null;
		BodyStack = null;
		TableStack = null;
		FontDefinitions = null;
		RowFormatStack = null;
		PendingRowFormatStack = null;
		FieldStack2 = null;
		ControlWordStack = null;
		PropertyBagStack = null;
		BookmarkStack = null;
		ByteBuffer = null;
		ListNameStack = null;
		LevelNameStack = null;
		OpenParagraphs = null;
		BodyContextStack = null;
		SavedCellFormats = null;
		OpenTables = null;
		OpenRows = null;
		OpenCells = null;
		Properties = null;
		ParagraphStyleStack2 = null;
		FormatStateStack = null;
		ParagraphFormatStack = null;
		Lexer = null;
	}

	/// <summary>
	/// Tests an ASCII character code: 48–57 are '0'–'9', 97–102 are 'a'–'f' and 65–70 are 'A'–'F'.
	/// For example, 99 ('c') returns true and 71 ('G') returns false.
	/// </summary>
	private static bool IsHexDigit(int A_0)
	{
		if (A_0 >= 48 && A_0 <= 57)
		{
			return true;
		}
		if (A_0 >= 97 && A_0 <= 102)
		{
			return true;
		}
		return A_0 >= 65 && A_0 <= 70;
	}
}
