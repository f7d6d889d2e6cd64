/*
 * Resets reader state at paragraph, section and table boundaries, and turns hex-escaped bytes into
 * text. Paragraph ends detach the current paragraph's items, start a new Paragraph, pass the items
 * to AppendObject and clear the pending cell, row, span and merge flags. Table handling uses two
 * stacks, one of per-cell format dictionaries keyed by cell index and one of row formats.
 * InitializeTable seeds both stacks, AdvanceCell records each cell edge, and FinishTable applies
 * the recorded formats to the last row. UnescapeText buffers escaped bytes in bytes until
 * DecodeBytes turns them into characters through byteDecoder.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Closes an open table paragraph first, then clears nesting depths, fonts, tab stops and list
	/// flags, and sets hasRestartedList. Unlike EndParagraph, the new paragraph's format is always
	/// reset.
	/// </summary>
	private void ProcessParagraphs()
	{
		if (currentTable != null && !inStyleSheet)
		{
			EndParagraph(false);
		}
		hasRestartedList = true;
		isFirstFormat = false;
		blockDepth = 0;
		elementDepth = 0;
		fontTable.Clear();
		SetTabStopInfo(new TabStopInfo());
		inStyleSheet = false;
		isListNumbering = false;
		if (GetCurrentParagraph().Items.Count > 0)
		{
			// The items are moved into a temporary collection because currentParagraph is replaced
			// next. Each item is then handed to AppendObject once the new paragraph already has
			// the current format.
			var items = new ParagraphItemCollection(document);
			GetCurrentParagraph().Items.MoveItemsTo(items);
			currentParagraph = new Paragraph(document);
			ApplyCurrentParagraphFormat(GetCurrentParagraph().Format);
			foreach (DocumentObject item in items)
			{
				AppendObject(item);
			}
		}
		else
		{
			currentParagraph = new Paragraph(document);
			ApplyCurrentParagraphFormat(GetCurrentParagraph().Format);
		}
		ResetParagraphFormat(currentParagraph.Format);
		// Clearing these flags and itemIndex keeps cell or row markers seen before this boundary
		// from carrying into the new paragraph.
		cellPending = false;
		rowPending = false;
		spanPending = false;
		mergePending = false;
		itemIndex = 0;
	}

	/// <summary>
	/// Clears only the depths, fonts and tab stops; paragraph content and the pending flags are
	/// left as they are.
	/// </summary>
	private void ResetCellState()
	{
		blockDepth = 0;
		elementDepth = 0;
		fontTable.Clear();
		SetTabStopInfo(new TabStopInfo());
	}

	/// <summary>
	/// resetFormat chooses whether the new paragraph starts from reset formatting or keeps a copy
	/// of the closed paragraph's format.
	/// </summary>
	private void EndParagraph(bool resetFormat)
	{
		isFirstFormat = false;
		inStyleSheet = false;
		isListNumbering = false;
		// The format is cloned before currentParagraph is replaced, so the old settings survive
		// for the copy in the false branch.
		var paragraphFormat = (ParagraphFormat)GetCurrentParagraph().Format.CloneFormat();
		if (GetCurrentParagraph().Items.Count > 0)
		{
			var paragraphItemCollection = new ParagraphItemCollection(document);
			GetCurrentParagraph().Items.MoveItemsTo(paragraphItemCollection);
			currentParagraph = new Paragraph(document);
			ApplyCurrentParagraphFormat(GetCurrentParagraph().Format);
			foreach (DocumentObject item in paragraphItemCollection)
			{
				AppendObject(item);
			}
		}
		else
		{
			currentParagraph = new Paragraph(document);
			ApplyCurrentParagraphFormat(GetCurrentParagraph().Format);
		}
		if (resetFormat)
		{
			ResetParagraphFormat(currentParagraph.Format);
		}
		else
		{
			((FormatBase)currentParagraph.Format).CopyFrom(paragraphFormat);
		}
		cellPending = false;
		rowPending = false;
		spanPending = false;
		mergePending = false;
		itemIndex = 0;
	}

	/// <summary>
	/// The first call snapshots currentColumnState into savedColumnState, and later new sections
	/// copy that snapshot. After the snapshot, nothing else happens while isFlagged, isClosed or
	/// isInTable is set.
	/// </summary>
	private void BeginSection()
	{
		if (!hasColumns)
		{
			hasColumns = true;
			savedColumnState = new ColumnState();
			CopyColumnState(currentColumnState, savedColumnState);
		}
		if (isFlagged || isClosed || isInTable)
		{
			return;
		}
		// With this style name, a new Section with equal column widths becomes current. Otherwise
		// the existing section is kept, its column list is emptied and its break type is set to a
		// new page.
		if (CurrentStyleName == "\u0013")
		{
			sectionCount++;
			currentSection = new Section(document);
			currentSection.PageSetup.EqualColumnWidth = true;
			currentBody = currentSection.Body;
			currentColumnState = new ColumnState();
			if (hasColumns)
			{
				CopyColumnState(savedColumnState, currentColumnState);
			}
			SetCurrentColumn(null);
		}
		else
		{
			SetCurrentColumn(null);
			GetCurrentSection().Columns.InnerList.Clear();
			GetCurrentSection().BreakCode = SectionBreakType.NewPage;
		}
	}

	private void CopyColumnState(ColumnState source, ColumnState target)
	{
		// Margins go through their getter and setter methods, while the other page settings are
		// plain property copies.
		target.SetBottomMargin(source.GetBottomMargin());
		target.GutterWidth = source.GutterWidth;
		target.DifferentFirstPage = source.DifferentFirstPage;
		target.Bidi = source.Bidi;
		target.FooterDistance = source.FooterDistance;
		target.HeaderDistance = source.HeaderDistance;
		target.GutterAtTop = source.GutterAtTop;
		target.SetLeftMargin(source.GetLeftMargin());
		target.Orientation = source.Orientation;
		target.PageSize = source.PageSize;
		target.SetRightMargin(source.GetRightMargin());
		target.SetTopMargin(source.GetTopMargin());
		target.VerticalAlignment = source.VerticalAlignment;
	}

	/// <summary>
	/// Leaves one empty cell-format dictionary and one fixed-layout row format with zero left and
	/// right padding on the stacks. cellIndex starts at -1 so the first AdvanceCell gives index 0.
	/// </summary>
	private void InitializeTable()
	{
		isInTable = true;
		lastRowIndex = -1;
		cellIndex = -1;
		SetCellFormat(new CellFormat());
		GetCellFormat().Paddings.All = 0f;
		cellFormatStack.Clear();
		rowFormatStack.Clear();
		cellFormats = new Dictionary<int, CellFormat>();
		cellFormatStack.Push(cellFormats);
		isCellWidthSet = false;
		SetRowFormat(new RowFormat());
		GetRowFormat().SetOwner(document);
		GetRowFormat().LayoutType = LayoutType.Fixed;
		GetRowFormat().Paddings.Left = 0f;
		GetRowFormat().Paddings.Right = 0f;
		rowFormatStack.Push(GetRowFormat());
	}

	private void FinishTable()
	{
		// The table takes the row's width only when it has none yet (type None, value 0) and the
		// row width is a percentage or in twips.
		if (currentTable != null && ((Table)currentTable).PreferredWidth.Type == WidthType.None && ((Table)currentTable).PreferredWidth.Value == 0)
		{
			if (GetRowFormat().TableWidthType == WidthType.Percentage || GetRowFormat().TableWidthType == WidthType.Twip)
			{
				((Table)currentTable).PreferredWidth = new PreferredWidth(GetRowFormat().TableWidthType, (short)GetRowFormat().TableWidth);
			}
		}
		isInTable = false;
		var index = 0;
		// The stacks are rebuilt from these copies at the end, so the entries popped below are
		// present again afterwards.
		rowCellFormatStack = new Stack<Dictionary<int, CellFormat>>(cellFormatStack.ToArray());
		rowFormatStack2 = new Stack<RowFormat>(rowFormatStack.ToArray());
		cellFormats = cellFormatStack.Pop();
		// The n-th enumerated entry goes to the n-th cell of the last row, whatever its key.
		foreach (var keyValuePair in cellFormats)
		{
			if (currentTable != null)
			{
				ApplyCellFormat(currentTable.LastRow.Cells[index], keyValuePair.Value);
			}
			index++;
		}
		if (rowFormatStack.Count > 0)
		{
			SetRowFormat(rowFormatStack.Pop());
		}
		if (currentTable != null)
		{
			ApplyRowFormat(currentTable.LastRow, GetRowFormat());
			ApplyCharacterStyle(currentTable.LastRow.CharacterFormat, characterStyle);
		}
		// A fresh fixed-layout row format, cellIndex -1 and a null currentRow prepare for the next
		// row.
		SetRowFormat(new RowFormat());
		GetRowFormat().LayoutType = LayoutType.Fixed;
		GetRowFormat().SetOwner(document);
		cellIndex = -1;
		currentRow = null;
		cellFormatStack = new Stack<Dictionary<int, CellFormat>>(rowCellFormatStack.ToArray());
		rowFormatStack = new Stack<RowFormat>(rowFormatStack2.ToArray());
	}

	/// <summary>
	/// value is the cell's right edge. Unless a width is already set, the width is the distance
	/// from the previous edge, or from baseCellEdge when the dictionary is still empty. For
	/// example, edges 1440 then 4320 give ParseTwipsToPoints the value 2880 for the second cell.
	/// </summary>
	private void AdvanceCell(string token, string name, string value)
	{
		previousCellEdge = currentCellEdge;
		currentCellEdge = Convert.ToInt32(value);
		// The cast to short wraps edges above 32767.
		GetCellFormat().Cellx = (short)currentCellEdge;
		cellIndex++;
		cellFormats = cellFormatStack.Pop();
		if (!isCellWidthSet)
		{
			if (cellFormats.Count > 0)
			{
				GetCellFormat().CellWidth = ParseTwipsToPoints((currentCellEdge - previousCellEdge).ToString());
			}
			else
			{
				GetCellFormat().CellWidth = ParseTwipsToPoints((currentCellEdge - baseCellEdge).ToString());
			}
		}
		// With a duplicate index the first stored format is kept and this one is dropped.
		if (!cellFormats.ContainsKey(cellIndex))
		{
			cellFormats.Add(cellIndex, GetCellFormat());
		}
		cellFormatStack.Push(cellFormats);
		SetCellFormat(new CellFormat());
		GetCellFormat().Paddings.All = 0f;
		cellPending = false;
		mergePending = false;
		spanPending = false;
		rowPending = false;
		isCellWidthSet = false;
	}

	private string UnescapeText(string token)
	{
		var code = 0;
		var text = "";
		var length = token.Length;
		var hexText = token.Substring(1, 2);
		text = MapName(hexText);
		if (token.StartsWith("\\'") && hexText.ToLower() != "")
		{
			code = int.Parse(hexText, NumberStyles.HexNumber);
			bytes.Add((byte)code);
			// A byte from 128 to 254 that is alone in the buffer, sits in a bare three-character
			// escape and follows another escape is held back. null is returned and the byte stays
			// buffered, to be decoded together with the next byte.
			if (code >= 128 && code < 255 && bytes.Count == 1 && length == 3 && GetPreviousToken().StartsWith("\\'"))
			{
				var previousCode = int.Parse(GetPreviousToken().Substring(2, 2), NumberStyles.HexNumber);
				if (previousCode < 255)
				{
					return null;
				}
			}
			// The whole buffer is decoded at once, then cleared, so multi-byte sequences come out
			// as one string.
			text = DecodeBytes(bytes);
			bytes.Clear();
		}
		else if (CurrentStyleName.StartsWith("\u0013"))
		{
			// Without an escape and with this style name, charCodeText is read as a decimal
			// character code.
			var c = (char)Convert.ToInt32(charCodeText);
			text = c.ToString();
		}
		// Any characters after the first three of the token are literal text and are appended.
		if (length > 3)
		{
			text += token.Substring(3, length - 3);
		}
		return text;
	}

	/// <summary>
	/// Empty input returns an empty string. The char buffer has one slot per input byte.
	/// </summary>
	private string DecodeBytes(List<byte> source)
	{
		var stringBuilder = new StringBuilder();
		long count = source.Count;
		if (count > 0)
		{
			var data = source.ToArray();
			var chars = new char[count];
			var index = 0;
			var bytesUsed = 0;
			var charsUsed = 0;
			var completed = false;
			while (!completed && index < data.Length)
			{
				// flush is passed as true, so the shared decoder keeps no partial state between
				// calls. The loop stops once the decoder reports completion or index reaches the
				// array length.
				byteDecoder.Convert(data, index, data.Length - index, chars, 0, chars.Length, true, out bytesUsed, out charsUsed, out completed);
				stringBuilder.Append(chars, 0, charsUsed);
				index += charsUsed;
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Builds a 26-entry lookup on first use and keeps it in the shared KeywordTable.NameIndex, so
	/// later calls skip the build. It then switches on the matched index. A null name or a name not
	/// in the table returns null.
	/// </summary>
	private string MapName(string name)
	{
		string result = null;
		if (name != null)
		{
			if (KeywordTable.NameIndex == null)
			{
				var dictionary = new Dictionary<string, int>(26)
				{
					{
						"1252",
						0
					},
					{
						"1250",
						1
					},
					{
						"1251",
						2
					},
					{
						"1253",
						3
					},
					{
						"1254",
						4
					},
					{
						"1255",
						5
					},
					{
						"1256",
						6
					},
					{
						"1257",
						7
					},
					{
						"1258",
						8
					},
					{
						"1259",
						9
					},
					{
						"1260",
						10
					},
					{
						"1261",
						11
					},
					{
						"1262",
						12
					},
					{
						"1263",
						13
					},
					{
						"1264",
						14
					},
					{
						"1265",
						15
					},
					{
						"1266",
						16
					},
					{
						"1267",
						17
					},
					{
						"1268",
						18
					},
					{
						"1269",
						19
					},
					{
						"1270",
						20
					},
					{
						"1271",
						21
					},
					{
						"1272",
						22
					},
					{
						"1273",
						23
					},
					{
						"1274",
						24
					},
					{
						"1275",
						25
					}
				};
				KeywordTable.NameIndex = dictionary;
			}
			int value;
			if (KeywordTable.NameIndex.TryGetValue(name, out value))
			{
				switch (value)
				{
					case 0:
						result = "";
						break;
					case 1:
						result = "";
						break;
					case 2:
						result = "";
						break;
					case 3:
						result = "";
						break;
					case 4:
						result = "";
						break;
					case 5:
						result = "";
						break;
					case 6:
						result = "";
						break;
					case 7:
						result = "";
						break;
					case 8:
						result = "";
						break;
					case 9:
						result = "";
						break;
					case 10:
						result = "";
						break;
					case 11:
						result = "";
						break;
					case 12:
						result = "";
						break;
					case 13:
						result = "";
						break;
					case 14:
						result = "";
						break;
					case 15:
						result = "";
						break;
					case 16:
						result = "";
						break;
					case 17:
						result = "";
						break;
					case 18:
						result = "";
						break;
					case 19:
						result = "";
						break;
					case 20:
						result = "";
						break;
					case 21:
						result = "";
						break;
					case 22:
						result = "";
						break;
					case 23:
						result = "";
						break;
					case 24:
						result = "";
						break;
					case 25:
						result = "";
						break;
				}
			}
		}
		return result;
	}
}
