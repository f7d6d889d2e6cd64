/*
 * Builds the converter's table, cell and text state from parsed tokens. Cell-width handling keeps
 * per-paragraph cell formats in dictionaries on a stack, and table opening and closing use
 * TableStack for parent tables and BodyStack for the body to return to. Hex text escapes collect
 * bytes in BinaryBuffer until they can be decoded through activeDecoder, so a lead byte can wait
 * for the next token. List styles are taken from PropertyValues and the override-style map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using WelriTec;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentConverter : IDisposable
{
	/// <summary>
	/// Takes value as the cell's right edge and derives the width from the gap to the previous
	/// edge. For example, previous 1440 and current 2880 gives 1440, passed to ParseTwips as text.
	/// Convert.ToInt32 throws on non-numeric input, and the short cast wraps edges above 32767.
	/// </summary>
	private void ApplyCellWidth(string name, string argument, string value)
	{
		previousCellEdge = currentCellEdge;
		currentCellEdge = Convert.ToInt32(value);
		GetCurrentCellFormat().Cellx = (short)currentCellEdge;
		ParagraphIndex++;
		// The top dictionary is popped, updated and pushed back, so cellFormatStack must not be
		// empty here.
		cellFormats = cellFormatStack.Pop();
		// The first cell in a row gets no width from this method. Later cells measure from
		// baseCellEdge when the dictionary is empty, or else from the previous edge.
		if (!isFirstInRow)
		{
			if (cellFormats.Count <= 0)
			{
				GetCurrentCellFormat().CellWidth = ParseTwips((currentCellEdge - baseCellEdge).ToString());
			}
			else
			{
				GetCurrentCellFormat().CellWidth = ParseTwips((currentCellEdge - previousCellEdge).ToString());
			}
		}
		// If ParagraphIndex already has a format, the earlier entry is kept and this one is
		// dropped.
		if (!cellFormats.ContainsKey(ParagraphIndex))
		{
			cellFormats.Add(ParagraphIndex, GetCurrentCellFormat());
		}
		cellFormatStack.Push(cellFormats);
		// Starts a fresh zero-padded format for the next cell and clears the pending page-border
		// flags, so later cells do not inherit them.
		SetCurrentCellFormat(new CellFormat());
		GetCurrentCellFormat().Paddings.All = 0f;
		applyPageTop = false;
		applyPageRight = false;
		applyPageLeft = false;
		applyPageBottom = false;
		isFirstInRow = false;
	}

	/// <summary>
	/// Decodes a token whose characters 1–2 are hex. A default comes from ResolveSymbol, is
	/// replaced when the token starts with the marker, and any text after the first three
	/// characters is appended. For example, a five-character token adds its last two characters.
	/// </summary>
	private string DecodeText(string text)
	{
		int code = 0;
		int bo = 9;
		string result = "";
		int length = text.Length;
		string hex = text.Substring(1, 2);
		result = ResolveSymbol(hex);
		if (text.StartsWith(WelriTec.BookmarkStart.b("", bo)) && hex.ToLower() != WelriTec.BookmarkStart.b("", bo))
		{
			// Each hex byte is buffered, so a multi-byte character can span two tokens.
			code = int.Parse(hex, NumberStyles.HexNumber);
			BinaryBuffer.Add((byte)code);
			// A lone high byte in a bare three-character token, followed by another marker token
			// whose hex is below 255, returns null. The byte stays in BinaryBuffer to be decoded
			// together with the next token.
			if (code >= 128 && code < 255 && BinaryBuffer.Count == 1 && length == 3 && GetNextToken().StartsWith(WelriTec.BookmarkStart.b("", bo)))
			{
				int nextCode = int.Parse(GetNextToken().Substring(2, 2), NumberStyles.HexNumber);
				if (nextCode < 255)
				{
					return null;
				}
			}
			result = DecodeBytes(BinaryBuffer);
			// Clearing after decoding ensures the next escape starts a new byte sequence.
			BinaryBuffer.Clear();
		}
		else if (currentBookmark.StartsWith(WelriTec.BookmarkStart.b("", bo)))
		{
			// Otherwise, a marker-prefixed bookmark turns the numeric charCodeText into a single
			// char.
			result = ((char)Convert.ToInt32(charCodeText)).ToString();
		}
		if (length > 3)
		{
			result += text.Substring(3, length - 3);
		}
		return result;
	}

	/// <summary>
	/// Feeds the buffered bytes through activeDecoder with flush set, looping until the decoder
	/// reports completion, and returns "" for an empty list.
	/// </summary>
	private string DecodeBytes(List<byte> bytes)
	{
		StringBuilder stringBuilder = new StringBuilder();
		long count = bytes.Count;
		if (count > 0)
		{
			byte[] array = bytes.ToArray();
			char[] chars = new char[count];
			int index = 0;
			bool completed = false;
			int bytesUsed;
			int charsUsed;
			while (!completed && index < array.Length)
			{
				activeDecoder.Convert(array, index, array.Length - index, chars, 0, chars.Length, true, out bytesUsed, out charsUsed, out completed);
				stringBuilder.Append(chars, 0, charsUsed);
				index += charsUsed;
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Maps a two-character hex code to replacement text through a 26-entry table. The table is
	/// built once into LookupTables.SymbolIndex on first use and shared afterwards. It returns null
	/// for a null or unknown code, so the caller's result stays null unless another branch replaces
	/// it.
	/// </summary>
	private string ResolveSymbol(string symbol)
	{
		int bo = 10;
		string text = null;
		int index;
		if (symbol == null)
		{
			return text;
		}
		if (LookupTables.SymbolIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(26);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 0);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 1);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 2);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 3);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 4);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 5);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 6);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 7);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 8);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 9);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 10);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 11);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 12);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 13);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 14);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 15);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 16);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 17);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 18);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 19);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 20);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 21);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 22);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 23);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 24);
			dictionary.Add(WelriTec.BookmarkStart.b("", bo), 25);
			LookupTables.SymbolIndex = dictionary;
		}
		if (!LookupTables.SymbolIndex.TryGetValue(symbol, out index))
		{
			return text;
		}
		// Each dictionary index selects its own replacement string.
		switch (index)
		{
		case 0:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 1:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 2:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 3:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 4:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 5:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 6:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 7:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 8:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 9:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 10:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 11:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 12:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 13:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 14:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 15:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 16:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 17:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 18:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 19:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 20:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 21:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 22:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 23:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 24:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		case 25:
			text = WelriTec.BookmarkStart.b("", bo);
			break;
		}
		return text;
	}

	/// <summary>
	/// Copies all 29 State properties, State01 through State29, from source to target. If either
	/// argument is null it does nothing.
	/// </summary>
	private void CopyCellState(BreakFormat source, BreakFormat target)
	{
		if (source == null || target == null)
		{
			return;
		}
		target.State12 = source.State12;
		target.State13 = source.State13;
		target.State14 = source.State14;
		target.State15 = source.State15;
		target.State26 = source.State26;
		target.State04 = source.State04;
		target.State25 = source.State25;
		target.State03 = source.State03;
		target.State02 = source.State02;
		target.State10 = source.State10;
		target.State11 = source.State11;
		target.State16 = source.State16;
		target.State17 = source.State17;
		target.State05 = source.State05;
		target.State08 = source.State08;
		target.State09 = source.State09;
		target.State21 = source.State21;
		target.State18 = source.State18;
		target.State01 = source.State01;
		target.State23 = source.State23;
		target.State07 = source.State07;
		target.State20 = source.State20;
		target.State19 = source.State19;
		target.State22 = source.State22;
		target.State24 = source.State24;
		target.State06 = source.State06;
		target.State27 = source.State27;
		target.State28 = source.State28;
		target.State29 = source.State29;
	}

	/// <summary>
	/// Widow control is turned off after clearing, so the format ends with it disabled whatever the
	/// clear left in place.
	/// </summary>
	private void ResetParagraph(ParagraphFormat format)
	{
		format.ClearFormatting();
		DisableWidowControl(format);
	}

	private void DisableWidowControl(ParagraphFormat format)
	{
		format.IsWidowControl = false;
	}

	/// <summary>
	/// Makes sure a row and cell exist to receive content at the current nesting. A footnote
	/// outside a table is treated as table level 1.
	/// </summary>
	private void EnsureRowAndCell()
	{
		if (isFootnote && isInTable == 0)
		{
			isInTable = 1;
		}
		TableContext context = new TableContext(isFootnote, isInTable, currentIndex);
		Body body = currentBody != null ? currentBody : GetCurrentSection().Body;
		if (context.IsNested && context.Kind != CellKind.Paragraph)
		{
			if (currentRow != null)
			{
				// A closed row that already has cells reuses its last cell as the body. An open
				// row gets a new cell in the table's last row.
				if (currentRow.Cells.Count > 0 && !isRowOpen)
				{
					currentBody = currentRow.Cells.LastItem as TableCell;
				}
				else if (isRowOpen)
				{
					if (currentTable != null)
					{
						CurrentCell = currentTable.LastRow.AddCell();
					}
					currentBody = CurrentCell;
				}
			}
			else if (currentTable != null)
			{
				currentRow = new TableRow(document);
				currentTable.Rows.Add(currentRow);
				CurrentCell = currentRow.AddCell(false);
				currentBody = CurrentCell;
			}
		}
		if (isRowOpen)
		{
			isRowOpen = false;
		}
		switch (context.Kind)
		{
		case CellKind.Cell:
			// At depth 0 the enclosing non-cell body is saved on BodyStack, so CloseTable(0) can
			// return to it.
			if (context.Depth == 0 && !(body is TableCell))
			{
				BodyStack.Push(body);
			}
			DisableWidowControl(context.Format);
			break;
		case CellKind.Paragraph:
			ResetParagraph(context.Format);
			break;
		}
	}

	/// <summary>
	/// Works like EnsureRowAndCell, with three differences: it creates the table when none exists,
	/// never reuses a closed row's last cell, and pushes the body at depth 0 even when it is a
	/// cell.
	/// </summary>
	private void EnsureTableCell(bool isCell)
	{
		if (isFootnote && isInTable == 0)
		{
			isInTable = 1;
		}
		TableContext context = new TableContext(isFootnote, isInTable, currentIndex, isCell);
		Body body = currentBody != null ? currentBody : GetCurrentSection().Body;
		if (context.IsNested && context.Kind != CellKind.Paragraph)
		{
			if (currentRow != null)
			{
				if (isRowOpen)
				{
					if (currentTable != null)
					{
						CurrentCell = currentTable.LastRow.AddCell();
					}
					currentBody = CurrentCell;
				}
			}
			else
			{
				if (currentTable == null)
				{
					currentTable = new Table(document);
				}
				currentRow = new TableRow(document);
				currentTable.Rows.Add(currentRow);
				CurrentCell = currentRow.AddCell(false);
				currentBody = CurrentCell;
			}
		}
		if (isRowOpen)
		{
			isRowOpen = false;
		}
		switch (context.Kind)
		{
		case CellKind.Cell:
			if (context.Depth == 0)
			{
				BodyStack.Push(body);
			}
			DisableWidowControl(context.Format);
			break;
		case CellKind.Paragraph:
			ResetParagraph(context.Format);
			break;
		}
	}

	/// <summary>
	/// A non-zero level closes a nested table. It pops the parent, adds the finished table to the
	/// parent's last cell (or to the section body when there is no parent) and normalizes it. Level
	/// 0 closes the outer table, which is added to the body saved on BodyStack.
	/// </summary>
	private void CloseTable(int level)
	{
		Table parentTable = null;
		if (TableStack.Count > 0 && level > 0)
		{
			parentTable = TableStack.Pop();
		}
		if (level != 0)
		{
			Table table = currentTable as Table;
			currentTable = parentTable;
			if (currentTable != null)
			{
				currentRow = currentTable.LastRow;
				currentBody = currentTable.LastCell;
			}
			else
			{
				currentRow = null;
				currentBody = currentSection.Body;
			}
			currentBody.Items.Add(table);
			if (table != null)
			{
				table.Normalize();
			}
			return;
		}
		Body body;
		if (BodyStack.Count > 0)
		{
			body = BodyStack.Pop();
		}
		else
		{
			body = currentSection.Body;
		}
		currentBody = body;
		if (currentTable != null)
		{
			if (currentTable.FirstRow != null)
			{
				// The first row's format is copied into the table format before the table is
				// added, so the table carries the row-level settings.
				currentTable.TableFormat.ImportContainer(currentTable.FirstRow.RowFormat);
			}
			currentBody.Items.Add(currentTable);
			(currentTable as Table).Normalize();
		}
		currentTable = null;
		currentRow = null;
		// Only the level-0 path resets currentIndex.
		currentIndex = level;
	}

	/// <summary>
	/// Pushes the current table and starts a new one-row, one-cell table until TableStack holds
	/// level−1 ancestors. For level 3 with no current table and an empty stack, it creates A, then
	/// pushes A and creates B, then pushes B and creates C. C is left current with two ancestors.
	/// Level 1 or less runs once.
	/// </summary>
	private void OpenNestedTable(int level)
	{
		do
		{
			if (currentTable != null)
			{
				TableStack.Push(currentTable as Table);
			}
			currentTable = new Table(document);
			currentRow = currentTable.AddRow(false, false);
			currentBody = currentRow.AddCell(false);
		}
		while (TableStack.Count < level - 1);
	}

	/// <summary>
	/// Uses the first PropertyValues entry whose key matches styleKey. It applies that style,
	/// resets the level to 0, and sets the override style name when one exists. With no match,
	/// listFormat is left unchanged.
	/// </summary>
	private void ApplyListStyle(string styleKey, string name, string value, ListFormat listFormat)
	{
		foreach (KeyValuePair<string, string> item in PropertyValues)
		{
			if (item.Key == styleKey)
			{
				string text = item.Value;
				listFormat.ApplyStyle(text);
				listFormat.ListLevelNumber = 0;
				if (GetListOverrideStyles().ContainsKey(styleKey))
				{
					listFormat.LFOStyleName = GetListOverrideStyles()[styleKey];
				}
				return;
			}
		}
	}
}
