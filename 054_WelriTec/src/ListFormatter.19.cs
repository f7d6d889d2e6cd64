/*
 * Turns a stream of formatting tokens into document objects. Cell-width keywords build per-column
 * cell formats, kept in a stack of dictionaries. Escaped hex tokens become text, and a lone high
 * byte can wait in a buffer until the next token decides how it is decoded. The table methods
 * share currentTable, currentRow, currentBody, tableStack and bodyStack, so nested content lands
 * in the right cell and each finished table is added to the body around it. List styles are
 * applied by looking up the style key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using WelriTec;
using WelriTec.Formatting;

internal partial class ListFormatter
{
	/// <summary>
	/// Built on first use by ResolveSymbol and then shared by every instance, because it is static.
	/// </summary>
	private static Dictionary<string, string> symbolMap;

	/// <summary>
	/// The value is the cell's right edge, and the width is that edge minus the previous edge. For
	/// example, a previous edge of 1440 and a new edge of 2880 pass 1440 to ParseTwipsToPoints. The
	/// first cell of a row, seen when the dictionary is still empty, measures from baseWidth
	/// instead.
	/// </summary>
	private void ProcessCellWidth(string keyword, string name, string value)
	{
		previousWidth = currentWidth;
		currentWidth = Convert.ToInt32(value);
		CurrentCellFormat().Cellx = (short)currentWidth;
		columnIndex++;
		// The top dictionary is popped, updated and pushed back, so cellFormatStack must not be
		// empty here, or Pop throws.
		cellFormats = cellFormatStack.Pop();
		if (!isRowOpen)
		{
			if (cellFormats.Count > 0)
			{
				CurrentCellFormat().CellWidth = ParseTwipsToPoints((currentWidth - previousWidth).ToString());
			}
			else
			{
				CurrentCellFormat().CellWidth = ParseTwipsToPoints((currentWidth - baseWidth).ToString());
			}
		}
		// When a column index repeats, the format already stored for it stays and the new one is
		// dropped.
		if (!cellFormats.ContainsKey(columnIndex))
		{
			cellFormats.Add(columnIndex, CurrentCellFormat());
		}
		cellFormatStack.Push(cellFormats);
		// The next cell starts from a new format with zero padding and all four border flags
		// cleared.
		SetCurrentCellFormat(new CellFormat());
		CurrentCellFormat().Paddings.All = 0f;
		hasTopBorder = false;
		hasLeftBorder = false;
		hasBottomBorder = false;
		hasRightBorder = false;
		isRowOpen = false;
	}

	/// <summary>
	/// The token must have at least three characters, because characters 1 and 2 are read as two
	/// hex digits and Substring throws on a shorter token.
	/// </summary>
	private string DecodeEscapedText(string token)
	{
		int code = 0;
		string result = string.Empty;
		int length = token.Length;
		string item = token.Substring(1, 2);
		result = ResolveSymbol(item);
		if (token.StartsWith(BookmarkStart.b("", 17)) && item.ToLower() != BookmarkStart.b("", 17))
		{
			// For example, the digits "e9" give the byte 233, which is added to byteBuffer.
			code = int.Parse(item, NumberStyles.HexNumber);
			byteBuffer.Add((byte)code);
			// A lead byte from 128 to 254 that is alone in the buffer, in a bare three-character
			// token, and followed by another escaped token below 255, returns null. The byte stays
			// buffered so it can be decoded together with the next token's byte.
			if (code >= 128 && code < 255 && byteBuffer.Count == 1 && length == 3 && NextToken().StartsWith(BookmarkStart.b("", 17)))
			{
				int next = int.Parse(NextToken().Substring(2, 2), NumberStyles.HexNumber);
				if (next < 255)
				{
					return null;
				}
			}
			// In all other cases the buffer is decoded as one unit and emptied, so no byte is
			// decoded twice.
			result = DecodeBytes(byteBuffer);
			byteBuffer.Clear();
		}
		else if (currentKey.StartsWith(BookmarkStart.b("", 17)))
		{
			// charCodeText is read as a decimal character code.
			char c = (char)Convert.ToInt32(charCodeText);
			result = c.ToString();
		}
		// Any characters after the two hex digits are added to the result as they are.
		if (length > 3)
		{
			result += token.Substring(3, length - 3);
		}
		return result;
	}

	/// <summary>
	/// Runs the bytes through activeDecoder with flush set, looping until the decoder reports
	/// completion, and appends each batch of decoded characters.
	/// </summary>
	private string DecodeBytes(List<byte> bytes)
	{
		StringBuilder stringBuilder = new StringBuilder();
		int count = bytes.Count;
		if (count > 0)
		{
			byte[] array = bytes.ToArray();
			char[] array2 = new char[count];
			int num = 0;
			bool completed = false;
			while (!completed && num < array.Length)
			{
				int bytesUsed;
				int charsUsed;
				activeDecoder.Convert(array, num, array.Length - num, array2, 0, array2.Length, true, out bytesUsed, out charsUsed, out completed);
				stringBuilder.Append(array2, 0, charsUsed);
				num += charsUsed;
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns null for a null code and for any code that is not in the map, because TryGetValue
	/// leaves result at its default.
	/// </summary>
	private string ResolveSymbol(string code)
	{
		if (code == null)
		{
			return null;
		}
		if (symbolMap == null)
		{
			Dictionary<string, string> map = new Dictionary<string, string>(26);
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			map.Add(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			symbolMap = map;
		}
		string result;
		symbolMap.TryGetValue(code, out result);
		return result;
	}

	/// <summary>
	/// Copies each listed field from source to target. If either one is null, nothing changes.
	/// </summary>
	private void CopyFormatSnapshot(ListFormatter.FormatState source, ListFormatter.FormatState target)
	{
		if (source != null)
		{
			if (target != null)
			{
				target.whv = source.whv;
				target.whw = source.whw;
				target.whx = source.whx;
				target.why = source.why;
				target.wij = source.wij;
				target.whn = source.whn;
				target.wii = source.wii;
				target.whm = source.whm;
				target.whl = source.whl;
				target.wht = source.wht;
				target.whu = source.whu;
				target.whz = source.whz;
				target.wia = source.wia;
				target.who = source.who;
				target.whr = source.whr;
				target.whs = source.whs;
				target.wie = source.wie;
				target.wib = source.wib;
				target.whk = source.whk;
				target.wig = source.wig;
				target.whq = source.whq;
				target.wid = source.wid;
				target.wic = source.wic;
				target.wif = source.wif;
				target.wih = source.wih;
				target.whp = source.whp;
				target.wik = source.wik;
				target.wil = source.wil;
				target.wim = source.wim;
				return;
			}
		}
	}

	/// <summary>
	/// Widow control is turned off after clearing, so the format always ends with IsWidowControl
	/// false.
	/// </summary>
	private void ResetParagraphFormat(ParagraphFormat format)
	{
		format.ClearFormatting();
		DisableWidowControl(format);
	}

	private void DisableWidowControl(ParagraphFormat format)
	{
		format.IsWidowControl = false;
	}

	private void EnterCellContext()
	{
		// Inside a table, a column index of 0 is raised to 1 before the nesting state is worked
		// out.
		if (inTable && columnIndex2 == 0)
		{
			columnIndex2 = 1;
		}
		NestingState spr = new NestingState(inTable, columnIndex2, savedIndex);
		Body body = currentBody != null ? currentBody : CurrentSection().Body;
		// For nested content that is not a close, the code makes sure a cell is ready. It creates
		// a row and cell when there is no row but a table exists, reuses the last cell of the
		// current row, or adds a cell to the last row when a row is pending.
		if (spr.IsNested && spr.Kind != ListKind.Close)
		{
			if (currentRow == null)
			{
				if (currentTable != null)
				{
					currentRow = new TableRow(document);
					currentTable.Rows.Add(currentRow);
					currentCell = currentRow.AddCell(false);
					currentBody = currentCell;
				}
			}
			else if (currentRow.Cells.Count > 0 && !rowPending)
			{
				currentBody = currentRow.Cells.LastItem as TableCell;
			}
			else if (rowPending)
			{
				if (currentTable != null)
				{
					currentCell = currentTable.LastRow.AddCell();
				}
				currentBody = currentCell;
			}
		}
		if (rowPending)
		{
			rowPending = false;
		}
		switch (spr.Kind)
		{
			case ListKind.Open:
				// The outer body is saved only when entering the first level from a body that is
				// not already a table cell.
				if (spr.Offset == 0 && !(body is TableCell))
				{
					bodyStack.Push(body);
				}
				EnsureTableDepth(spr.Level);
				break;
			case ListKind.Close:
				EndTableLevel(spr.Level);
				break;
		}
	}

	/// <summary>
	/// Works like EnterCellContext, except that it also creates a table when none exists, always
	/// saves the body at offset 0, and passes isNewParagraph into the nesting state.
	/// </summary>
	private void BeginTableContent(bool isNewParagraph)
	{
		if (inTable && columnIndex2 == 0)
		{
			columnIndex2 = 1;
		}
		NestingState spr = new NestingState(inTable, columnIndex2, savedIndex, isNewParagraph);
		Body body = currentBody != null ? currentBody : CurrentSection().Body;
		if (spr.IsNested && spr.Kind != ListKind.Close)
		{
			if (currentRow != null)
			{
				if (rowPending)
				{
					if (currentTable != null)
					{
						currentCell = currentTable.LastRow.AddCell();
					}
					currentBody = currentCell;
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
				currentCell = currentRow.AddCell(false);
				currentBody = currentCell;
			}
		}
		if (rowPending)
		{
			rowPending = false;
		}
		switch (spr.Kind)
		{
			case ListKind.Open:
				if (spr.Offset == 0)
				{
					bodyStack.Push(body);
				}
				EnsureTableDepth(spr.Level);
				break;
			case ListKind.Close:
				EndTableLevel(spr.Level);
				break;
		}
	}

	private void EndTableLevel(int level)
	{
		Table parent = null;
		// A level above 0 closes a nested table. The parent is popped, the finished inner table
		// goes into the parent's last cell, or into the section body when there is no parent, and
		// the table is completed.
		if (tableStack.Count > 0 && level > 0)
		{
			parent = tableStack.Pop();
		}
		if (level != 0)
		{
			Table table = currentTable as Table;
			currentTable = parent;
			if (currentTable != null)
			{
				currentRow = currentTable.LastRow;
				currentBody = currentTable.LastCell;
			}
			else
			{
				currentRow = null;
				currentBody = section.Body;
			}
			currentBody.Items.Add(table);
			if (table != null)
			{
				table.CompleteTable();
			}
			return;
		}
		// Level 0 closes the outermost table. The body saved before it started is restored, the
		// first row's format is copied into the table format, and the table is added and
		// completed.
		currentBody = bodyStack.Count > 0 ? bodyStack.Pop() : section.Body;
		if (currentTable != null)
		{
			if (currentTable.FirstRow != null)
			{
				currentTable.TableFormat.ImportContainer(currentTable.FirstRow.RowFormat);
			}
			currentBody.Items.Add(currentTable);
			(currentTable as Table).CompleteTable();
		}
		currentTable = null;
		currentRow = null;
		// Here level is 0, so savedIndex is set to 0.
		savedIndex = level;
	}

	/// <summary>
	/// The do-while always creates at least one table. Example: depth 3 with an empty stack creates
	/// A, then pushes A and creates B, then pushes B and creates C, and stops when the stack holds
	/// 2. C becomes current.
	/// </summary>
	private void EnsureTableDepth(int depth)
	{
		do
		{
			if (currentTable != null)
			{
				tableStack.Push(currentTable as Table);
			}
			currentTable = new Table(document);
			currentRow = currentTable.AddRow(false, false);
			currentBody = currentRow.AddCell(false);
		}
		while (tableStack.Count < depth - 1);
	}

	private void ApplyListStyle(string styleKey, string name, string value, ListFormat listFormat)
	{
		string text = null;
		// Only the first entry with a matching key is applied. If no key matches, listFormat is
		// left unchanged.
		foreach (KeyValuePair<string, string> entry in listStyleNames)
		{
			if (entry.Key == styleKey)
			{
				text = entry.Value;
				listFormat.ApplyStyle(text);
				// The list level is reset to 0 whenever a style is applied, and the override style
				// name is set only when ListOverrideStyles has the key.
				listFormat.ListLevelNumber = 0;
				if (ListOverrideStyles().ContainsKey(styleKey))
				{
					listFormat.LFOStyleName = ListOverrideStyles()[styleKey];
				}
				break;
			}
		}
	}
}
