/*
 * Closes paragraphs, sections, tables and cells while a document token stream is read, and turns
 * hex-escaped byte tokens into text. The paragraph closers reset per-paragraph state and re-add
 * the last paragraph's items. BeginTable, BeginCell and EndTable share a stack of per-cell format
 * dictionaries and a stack of row formats. BeginTable seeds both stacks. Each BeginCell pops the
 * top dictionary, records a format for the next cell index and pushes the dictionary back, and
 * EndTable applies what was collected to the table's last row. UnescapeText gathers escaped bytes
 * in BinaryBuffer until DecodeBytes can turn them into characters.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Ends the current paragraph and resets paragraph, cell, list and character state so the next
	/// token starts fresh.
	/// </summary>
	private void EndParagraph()
	{
		// A top-level open table is closed completely here; a nested table is left open.
		if (currentTable != null && !IsNestedTable)
		{
			PopTablesTo(0);
		}
		isDocPropOpen = true;
		isFirstParagraph = false;
		rowCellCount = 0;
		cellCount = 0;
		ShadingTable.Clear();
		AddCellState(new CellState());
		IsNestedTable = false;
		isListActive = false;
		// The items are detached before ApplyBreakCharacterFormat runs and are re-added afterwards
		// one by one through AddObject, so they are placed by AddObject's rules rather than
		// staying in the old collection.
		if (GetLastParagraph().Items.Count > 0)
		{
			ParagraphItemCollection paragraphItemCollection = new ParagraphItemCollection(document);
			GetLastParagraph().Items.MoveItemsTo(paragraphItemCollection);
			ApplyBreakCharacterFormat(new Paragraph(document));
			DisableWidowControl(GetLastParagraph().Format);
			foreach (DocumentObject item in paragraphItemCollection)
			{
				AddObject(item);
			}
		}
		else
		{
			ApplyBreakCharacterFormat(new Paragraph(document));
			DisableWidowControl(GetLastParagraph().Format);
		}
		ResetParagraphFormat(currentParagraph.Format);
		// Without a base character format the next run starts from a default CharacterStyle2;
		// otherwise it starts from a clone, so later edits do not change the base.
		if (baseCharacterFormat == null)
		{
			currentFormat = new CharacterStyle2();
		}
		else
		{
			currentFormat = baseCharacterFormat.Clone2();
		}
		hasOpenParagraph = false;
		hasOpenRun = false;
		hasOpenSpan = false;
		hasOpenBlock = false;
		RowFlag = 0;
	}

	/// <summary>
	/// Performs the same cell-state reset that EndParagraph does, for callers that do not end a
	/// paragraph.
	/// </summary>
	private void ResetCellState()
	{
		rowCellCount = 0;
		cellCount = 0;
		ShadingTable.Clear();
		AddCellState(new CellState());
	}

	/// <summary>
	/// Works like EndParagraph but leaves table, cell and character state untouched. When
	/// resetFormat is false, the last paragraph's format is carried into the current paragraph.
	/// </summary>
	private void FlushParagraphItems(bool resetFormat)
	{
		isFirstParagraph = false;
		IsNestedTable = false;
		isListActive = false;
		// The snapshot is taken before the items move, so it holds the format the last paragraph
		// had on entry.
		ParagraphFormat paragraphFormat = (ParagraphFormat)GetLastParagraph().Format.CloneInternal();
		if (GetLastParagraph().Items.Count > 0)
		{
			ParagraphItemCollection paragraphItemCollection = new ParagraphItemCollection(document);
			GetLastParagraph().Items.MoveItemsTo(paragraphItemCollection);
			ApplyBreakCharacterFormat(new Paragraph(document));
			DisableWidowControl(GetLastParagraph().Format);
			foreach (DocumentObject item in paragraphItemCollection)
			{
				AddObject(item);
			}
		}
		else
		{
			ApplyBreakCharacterFormat(new Paragraph(document));
			DisableWidowControl(GetLastParagraph().Format);
		}
		if (resetFormat)
		{
			ResetParagraphFormat(currentParagraph.Format);
		}
		else
		{
			((FormatBase)currentParagraph.Format).ImportFrom(paragraphFormat);
		}
		hasOpenParagraph = false;
		hasOpenRun = false;
		hasOpenSpan = false;
		hasOpenBlock = false;
		RowFlag = 0;
	}

	/// <summary>
	/// Starts a new section or adds a column break, depending on the current keyword.
	/// </summary>
	private void StartSection()
	{
		// The first call copies FieldContext into newColumns. Later calls keep that copy, and each
		// new section inherits it.
		if (!hasColumns)
		{
			hasColumns = true;
			newColumns = new ColumnLayout();
			CopyColumns(FieldContext, newColumns);
		}
		// Nothing more happens while a column break or section break is pending, or while a table
		// is open.
		if (hasColumnBreak || hasSectionBreak || isTableOpen)
		{
			return;
		}
		if (currentKey == WelriTec.BookmarkStart.b("", 19))
		{
			sectionCount++;
			currentSection = new Section(document);
			currentSection.PageSetup.EqualColumnWidth = true;
			currentBody = currentSection.Body;
			FieldContext = new ColumnLayout();
			// hasColumns was set above if it was not already true, so this copy always runs.
			if (hasColumns)
			{
				CopyColumns(newColumns, FieldContext);
			}
			AddColumn(null);
			return;
		}
		AddColumn(null);
		// In the other branch the last section loses its column list and is set to break onto a
		// new page.
		GetLastSection().Columns.InnerList.Clear();
		GetLastSection().BreakCode = SectionBreakType.NewPage;
	}

	/// <summary>
	/// Copies page size, orientation, margins, gutter, header and footer distances and layout flags
	/// from one ColumnLayout to another. No column list is copied.
	/// </summary>
	private void CopyColumns(ColumnLayout source, ColumnLayout target)
	{
		target.SetMarginRight(source.GetMarginRight());
		target.GutterWidth = source.GutterWidth;
		target.IsTitlePage = source.IsTitlePage;
		target.IsMirrored = source.IsMirrored;
		target.FooterDistance = source.FooterDistance;
		target.HeaderDistance = source.HeaderDistance;
		target.IsFacingPages = source.IsFacingPages;
		target.SetMarginTop(source.GetMarginTop());
		target.Orientation = source.Orientation;
		target.PageSize = source.PageSize;
		target.SetMarginBottom(source.GetMarginBottom());
		target.SetMarginLeft(source.GetMarginLeft());
		target.Alignment = source.Alignment;
	}

	/// <summary>
	/// Indexes start at -1 so the first BeginCell moves them to 0. The stacks are cleared and
	/// receive a fresh cell-format dictionary and a fixed-layout row format with zero left and
	/// right padding.
	/// </summary>
	private void BeginTable()
	{
		isTableOpen = true;
		CurrentCellIndex = -1;
		CurrentTableIndex = -1;
		SetCellFormat(new CellFormat());
		CellFormatsStack.Clear();
		RowFormatStack.Clear();
		CellFormats = new Dictionary<int, CellFormat>();
		CellFormatsStack.Push(CellFormats);
		isEnabled = false;
		SetRowFormat(new RowFormat());
		GetRowFormat().LayoutType = LayoutType.Fixed;
		GetRowFormat().Paddings.Left = 0f;
		GetRowFormat().Paddings.Right = 0f;
		RowFormatStack.Push(GetRowFormat());
	}

	/// <summary>
	/// Applies the collected cell and row formats to the last row, then restores both stacks.
	/// </summary>
	private void EndTable()
	{
		isTableOpen = false;
		int num = 0;
		// Stack<T> built from ToArray reverses order. The copy here is reversed again when it is
		// rebuilt below, so the restored stacks keep their original order and still hold the
		// entries popped in between.
		PendingCellFormatsStack = new Stack<Dictionary<int, CellFormat>>(CellFormatsStack.ToArray());
		PendingRowFormatStack = new Stack<RowFormat>(RowFormatStack.ToArray());
		CellFormats = CellFormatsStack.Pop();
		// num counts entries in enumeration order, so the nth entry goes to cell n. The row must
		// have at least as many cells as entries.
		foreach (KeyValuePair<int, CellFormat> item in CellFormats)
		{
			if (currentTable != null)
			{
				ApplyCellFormat(currentTable.LastRow.Cells[num], item.Value);
			}
			num++;
		}
		if (RowFormatStack.Count > 0)
		{
			SetRowFormat(RowFormatStack.Pop());
		}
		if (currentTable != null)
		{
			ApplyRowFormat(currentTable.LastRow, GetRowFormat());
			ApplyCharacterFormat(currentTable.LastRow.CharacterFormat, currentFormat);
		}
		SetRowFormat(new RowFormat());
		GetRowFormat().LayoutType = LayoutType.Fixed;
		CurrentTableIndex = -1;
		CurrentRow = null;
		CellFormatsStack = new Stack<Dictionary<int, CellFormat>>(PendingCellFormatsStack.ToArray());
		RowFormatStack = new Stack<RowFormat>(PendingRowFormatStack.ToArray());
	}

	/// <summary>
	/// value is the cell's right edge in twips. The width is the distance from the previous edge,
	/// or from tableLeft for a row's first cell.
	/// </summary>
	private void BeginCell(string keyword, string parameter, string value)
	{
		previousEdge = currentEdge;
		// Convert.ToInt32 returns 0 for a null string and throws on non-numeric text.
		currentEdge = Convert.ToInt32(value);
		CurrentTableIndex++;
		CellFormats = CellFormatsStack.Pop();
		// Width is derived only when isEnabled is false. Example: with tableLeft 100 and edges
		// 2000 then 4500, the first cell is 1900 twips wide and the second 2500, each passed to
		// TwipsStringToPoints.
		if (!isEnabled)
		{
			if (CellFormats.Count > 0)
			{
				WelriTec.Formatting.CellFormat cellFormat = GetCellFormat();
				string num = (currentEdge - previousEdge).ToString();
				cellFormat.CellWidth = TwipsStringToPoints(num);
			}
			else
			{
				WelriTec.Formatting.CellFormat cellFormat2 = GetCellFormat();
				string num = (currentEdge - tableLeft).ToString();
				cellFormat2.CellWidth = TwipsStringToPoints(num);
			}
		}
		// If an index already has a format, the first one is kept and the new one is dropped.
		if (!CellFormats.ContainsKey(CurrentTableIndex))
		{
			CellFormats.Add(CurrentTableIndex, GetCellFormat());
		}
		CellFormatsStack.Push(CellFormats);
		// The pending format is replaced, so settings read after this edge apply to the next cell.
		SetCellFormat(new CellFormat());
		hasOpenParagraph = false;
		hasOpenBlock = false;
		hasOpenSpan = false;
		hasOpenRun = false;
		isEnabled = false;
	}

	/// <summary>
	/// Turns an escaped token into text. Characters 1 and 2 are read as the escape body, and any
	/// characters after the third are appended unchanged. A token shorter than three characters
	/// makes Substring throw.
	/// </summary>
	private string UnescapeText(string token)
	{
		string text = "";
		int value = 0;
		int length = token.Length;
		string hex = token.Substring(1, 2);
		text = ResolveName(hex);
		if (token.StartsWith(WelriTec.BookmarkStart.b("", 6)) && hex.ToLower() != WelriTec.BookmarkStart.b("", 6))
		{
			value = int.Parse(hex, NumberStyles.HexNumber);
			BinaryBuffer.Add((byte)value);
			// When a lone high byte arrives as a bare three-character token after another escape,
			// null is returned. The byte stays in BinaryBuffer so it can be decoded together with
			// the next byte.
			if (value >= 128 && value < 255 && BinaryBuffer.Count == 1 && length == 3 && GetPreviousToken().StartsWith(WelriTec.BookmarkStart.b("", 6)))
			{
				int next = int.Parse(GetPreviousToken().Substring(2, 2), NumberStyles.HexNumber);
				if (next < 255)
				{
					return null;
				}
			}
			// The buffer is cleared only after a successful decode, so the bytes gathered from
			// several tokens become one string.
			text = DecodeBytes(BinaryBuffer);
			BinaryBuffer.Clear();
		}
		else if (currentKey.StartsWith(WelriTec.BookmarkStart.b("", 6)))
		{
			char c = (char)Convert.ToInt32(charCodeText);
			text = c.ToString();
		}
		if (length > 3)
		{
			text += token.Substring(3, length - 3);
		}
		return text;
	}

	/// <summary>
	/// Runs the shared decoder over the bytes, with flush set, into a char buffer sized to the byte
	/// count. It loops until the decoder reports completion. An empty list gives an empty string.
	/// </summary>
	private string DecodeBytes(List<byte> bytes)
	{
		StringBuilder stringBuilder = new StringBuilder();
		long num = bytes.Count;
		if (num > 0)
		{
			byte[] array = bytes.ToArray();
			char[] chars = new char[num];
			int i = 0;
			bool completed = false;
			while (!completed && i < array.Length)
			{
				decoder.Convert(array, i, array.Length - i, chars, 0, chars.Length, flush: true, out var _, out var charsUsed, out completed);
				stringBuilder.Append(chars, 0, charsUsed);
				i += charsUsed;
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Looks a name up in a map to an index from 0 to 25, then maps that index to a result string.
	/// A null or unknown name gives null.
	/// </summary>
	private string ResolveName(string name)
	{
		int index;
		if (name == null)
		{
			return null;
		}
		// The map is built once on first use and kept in StyleTables, so later calls reuse it.
		if (StyleTables.NameMap == null)
		{
			StyleTables.NameMap = new Dictionary<string, int>(26)
			{
				{
					WelriTec.BookmarkStart.b("", 15),
					0
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					1
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					2
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					3
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					4
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					5
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					6
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					7
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					8
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					9
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					10
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					11
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					12
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					13
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					14
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					15
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					16
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					17
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					18
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					19
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					20
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					21
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					22
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					23
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					24
				},
				{
					WelriTec.BookmarkStart.b("", 15),
					25
				}
			};
		}
		if (!StyleTables.NameMap.TryGetValue(name, out index))
		{
			return null;
		}
		switch (index)
		{
		case 0:
			return WelriTec.BookmarkStart.b("", 15);
		case 1:
			return WelriTec.BookmarkStart.b("", 15);
		case 2:
			return WelriTec.BookmarkStart.b("", 15);
		case 3:
			return WelriTec.BookmarkStart.b("", 15);
		case 4:
			return WelriTec.BookmarkStart.b("", 15);
		case 5:
			return WelriTec.BookmarkStart.b("", 15);
		case 6:
			return WelriTec.BookmarkStart.b("", 15);
		case 7:
			return WelriTec.BookmarkStart.b("", 15);
		case 8:
			return WelriTec.BookmarkStart.b("", 15);
		case 9:
			return WelriTec.BookmarkStart.b("", 15);
		case 10:
			return WelriTec.BookmarkStart.b("", 15);
		case 11:
			return WelriTec.BookmarkStart.b("", 15);
		case 12:
			return WelriTec.BookmarkStart.b("", 15);
		case 13:
			return WelriTec.BookmarkStart.b("", 15);
		case 14:
			return WelriTec.BookmarkStart.b("", 15);
		case 15:
			return WelriTec.BookmarkStart.b("", 15);
		case 16:
			return WelriTec.BookmarkStart.b("", 15);
		case 17:
			return WelriTec.BookmarkStart.b("", 15);
		case 18:
			return WelriTec.BookmarkStart.b("", 15);
		case 19:
			return WelriTec.BookmarkStart.b("", 15);
		case 20:
			return WelriTec.BookmarkStart.b("", 15);
		case 21:
			return WelriTec.BookmarkStart.b("", 15);
		case 22:
			return WelriTec.BookmarkStart.b("", 15);
		case 23:
			return WelriTec.BookmarkStart.b("", 15);
		case 24:
			return WelriTec.BookmarkStart.b("", 15);
		case 25:
			return WelriTec.BookmarkStart.b("", 15);
		}
		return null;
	}

	/// <summary>
	/// Copies each listed character property into an existing target. Unlike Clone2, it keeps the
	/// target object and its identity.
	/// </summary>
	private void CopyCharacterFormat(CharacterStyle2 source, CharacterStyle2 target)
	{
		target.HighlightColor = source.HighlightColor;
		target.IsBidi = source.IsBidi;
		target.IsBold = source.IsBold;
		target.Scale = source.Scale;
		target.IsSmallCaps = source.IsSmallCaps;
		target.IsDoubleStrike = source.IsDoubleStrike;
		target.TextColor = source.TextColor;
		target.FontName = source.FontName;
		target.FontSize = source.FontSize;
		target.IsItalic = source.IsItalic;
		target.LineSpacing = source.LineSpacing;
		target.FontSizeComplex = source.FontSizeComplex;
		target.IsEmboss = source.IsEmboss;
		target.Indent = source.Indent;
		target.IsStrikeout = source.IsStrikeout;
		target.CharacterStyle = source.CharacterStyle;
		target.Alignment = source.Alignment;
		target.LineHeight = source.LineHeight;
		target.Offset = source.Offset;
		target.IsUnderlined = source.IsUnderlined;
		target.UnderlineStyle = source.UnderlineStyle;
		target.IsShadow = source.IsShadow;
		target.IsHidden = source.IsHidden;
	}

	/// <summary>
	/// Always disables widow control after the defaults are restored, so reset paragraphs match
	/// those made by the paragraph closers.
	/// </summary>
	private void ResetParagraphFormat(ParagraphFormat format)
	{
		format.ResetToDefaults();
		DisableWidowControl(format);
	}

	private void DisableWidowControl(ParagraphFormat format)
	{
		format.IsWidowControl = false;
	}
}
