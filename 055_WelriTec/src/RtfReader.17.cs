/*
 * Partial reader methods that move the parser between paragraphs, sections and tables, and turn
 * hex-escaped bytes into text. The two paragraph starters replace the current paragraph with a new
 * one, carry its existing items across, and clear the edge flags and item counter. StartTable
 * pushes a cell-format dictionary, row format, paddings and border flags onto stacks, and EndTable
 * pops them to format the last row. SetCellWidth runs between those two calls, popping and
 * re-pushing the top dictionary. DecodeText gathers bytes in ByteBuffer and passes them to
 * DecodeBytes, which runs the shared byteDecoder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
	#region Methods
	/// <summary>
	/// Closes any open table unless the reader is still in its initial state, clears list, column,
	/// font and cell state, then opens a new paragraph whose format is always reset.
	/// </summary>
	private void StartParagraphBlock()
	{
		if (this.currentTable != null && !this.isInitial)
			this.CloseTablesAbove(0);
		this.IsOptionalGroup = true;
		this.hasPendingFormat = false;
		this.listLevel = 0;
		this.columnIndex = 0;
		this.FontDefinitions.Clear();
		this.SetCellState(new CellState());
		this.isInitial = false;
		this.hasCellOpen = false;
		// Items already in the current paragraph are copied out and re-added through AppendItem to
		// the new paragraph, so they move across instead of being dropped.
		if (this.GetCurrentParagraph().Items.Count > 0)
		{
			ParagraphItemCollection items = new ParagraphItemCollection(this.document);
			this.GetCurrentParagraph().Items.CopyItemsTo(items);
			this.currentParagraph = (IParagraph)new Paragraph(this.document);
			this.DisableWidowControl(this.GetCurrentParagraph().Format);
			foreach (DocumentObject documentObject in items)
				this.AppendItem((IDocumentObject)documentObject);
		}
		else
		{
			this.currentParagraph = (IParagraph)new Paragraph(this.document);
			this.DisableWidowControl(this.GetCurrentParagraph().Format);
		}
		this.ResetParagraphFormat(this.currentParagraph.Format);
		this.hasLeftEdge = false;
		this.hasBottomEdge = false;
		this.hasRightEdge = false;
		this.borderPending = false;
		this.itemCounter = 0;
	}

	/// <summary>
	/// Clears the list level, column index, font definitions and cell state, without touching the
	/// current paragraph.
	/// </summary>
	private void ResetCellState()
	{
		this.listLevel = 0;
		this.columnIndex = 0;
		this.FontDefinitions.Clear();
		this.SetCellState(new CellState());
	}

	/// <summary>
	/// Like StartParagraphBlock but leaves tables and cell state alone; with resetFormat false the
	/// new paragraph takes on the old paragraph's format.
	/// </summary>
	private void StartParagraph(bool resetFormat)
	{
		this.hasPendingFormat = false;
		this.isInitial = false;
		this.hasCellOpen = false;
		// The clone is taken before the current paragraph is replaced, because the ImportFormat
		// branch below needs the old format.
		ParagraphFormat paragraphFormat = (ParagraphFormat)this.GetCurrentParagraph().Format.CloneFormat();
		if (this.GetCurrentParagraph().Items.Count > 0)
		{
			ParagraphItemCollection items = new ParagraphItemCollection(this.document);
			this.GetCurrentParagraph().Items.CopyItemsTo(items);
			this.currentParagraph = (IParagraph)new Paragraph(this.document);
			this.DisableWidowControl(this.GetCurrentParagraph().Format);
			foreach (DocumentObject documentObject in items)
				this.AppendItem((IDocumentObject)documentObject);
		}
		else
		{
			this.currentParagraph = (IParagraph)new Paragraph(this.document);
			this.DisableWidowControl(this.GetCurrentParagraph().Format);
		}
		if (resetFormat)
			this.ResetParagraphFormat(this.currentParagraph.Format);
		else
			((FormatBase)this.currentParagraph.Format).ImportFormat((FormatBase)paragraphFormat);
		this.hasLeftEdge = false;
		this.hasBottomEdge = false;
		this.hasRightEdge = false;
		this.borderPending = false;
		this.itemCounter = 0;
	}

	/// <summary>
	/// On the first call the current OutputContext is saved into anchorKind, and later sections
	/// copy their column settings from that saved state.
	/// </summary>
	private void BeginSection()
	{
		if (!this.isColumnLayout)
		{
			this.isColumnLayout = true;
			this.anchorKind = new ColumnState();
			this.CopyColumnState(this.OutputContext, this.anchorKind);
		}
		// Nothing more happens inside a special group, a skipped destination, or while a table is
		// open, since StartTable sets hasAllBorders and EndTable clears it.
		if (this.IsInSpecialGroup || this.IsDestinationSkipped || this.hasAllBorders)
			return;
		// A matching tag opens a new section with equal column widths and a new column state
		// copied from anchorKind. Any other tag clears the current section's columns and makes it
		// start on a new page.
		if (this.TagName == ColumnCollection.DecodeString("\xF0AF\xA2AF", 14))
		{
			++this.sectionCount;
			this.currentSection = (ISection)new Section(this.document);
			this.currentSection.PageSetup.EqualColumnWidth = true;
			this.currentBody = this.currentSection.Body;
			this.OutputContext = new ColumnState();
			// isColumnLayout was set above if it was false, so at this point the copy always runs.
			if (this.isColumnLayout)
				this.CopyColumnState(this.anchorKind, this.OutputContext);
			this.ApplyColumn(null);
		}
		else
		{
			this.ApplyColumn(null);
			this.GetCurrentSection().Columns.InnerList.Clear();
			this.GetCurrentSection().BreakCode = SectionBreakType.NewPage;
		}
	}

	/// <summary>
	/// Copies the column count, spacing, width, page width, margins and gutter one by one, so the
	/// target can be changed without affecting the source.
	/// </summary>
	private void CopyColumnState(ColumnState source, ColumnState target)
	{
		target.SetColumnCount(source.GetColumnCount());
		target.Spacing = source.Spacing;
		target.Width = source.Width;
		target.Number = source.Number;
		target.SpaceAfter = source.SpaceAfter;
		target.LineBetween = source.LineBetween;
		target.EqualWidth = source.EqualWidth;
		target.SetPageWidth(source.GetPageWidth());
		target.LeftMargin = source.LeftMargin;
		target.RightMargin = source.RightMargin;
		target.SetTopMargin(source.GetTopMargin());
		target.SetBottomMargin(source.GetBottomMargin());
		target.Gutter = source.Gutter;
	}

	/// <summary>
	/// CellIndex and ColumnIndex begin at -1, so the first SetCellWidth raises ColumnIndex to 0.
	/// Row layout is fixed and the left and right paddings are zero.
	/// </summary>
	private void StartTable()
	{
		this.hasAllBorders = true;
		this.CellIndex = -1;
		this.ColumnIndex = -1;
		this.SetCurrentCellFormat(new CellFormat());
		this.GetCurrentCellFormat().Paddings.All = 0.0f;
		this.CellFormatStack.Clear();
		this.RowFormatStack.Clear();
		this.CellFormats = new Dictionary<int, CellFormat>();
		this.CellFormatStack.Push(this.CellFormats);
		this.isCellWidthSet = false;
		this.SetCurrentRowFormat(new RowFormat());
		((OwnerHolder)this.GetCurrentRowFormat()).SetOwner(this.document);
		this.GetCurrentRowFormat().LayoutType = LayoutType.Fixed;
		this.GetCurrentRowFormat().Paddings.Left = 0.0f;
		this.GetCurrentRowFormat().Paddings.Right = 0.0f;
		this.RowFormatStack.Push(this.GetCurrentRowFormat());
		// The current paddings and border flags are pushed for EndTable to restore, and the fields
		// are set to null for the new table.
		PaddingStack.Push(GetPaddings());
		currentPaddings = null;
		FlagMapStack.Push(GetBorderFlags());
		currentBorderFlags = null;
	}

	private void EndTable()
	{
		// When the table has no preferred width (type None, value 0) and the row format gives a
		// percentage or twip width, that width is applied, cast to short.
		if (this.currentTable != null
			&& (this.currentTable as Table).PreferredWidth.Type == WidthType.None
			&& (this.currentTable as Table).PreferredWidth.Value == 0
			&& (this.GetCurrentRowFormat().TableWidthType == WidthType.Percentage || this.GetCurrentRowFormat().TableWidthType == WidthType.Twip))
			(this.currentTable as Table).PreferredWidth = new PreferredWidth(this.GetCurrentRowFormat().TableWidthType, (short)this.GetCurrentRowFormat().TableWidth);
		this.hasAllBorders = false;
		// Both stacks are copied before the pops below, and they are rebuilt from these copies at
		// the end of the method.
		this.PreviousCellFormatStack = new Stack<Dictionary<int, CellFormat>>(this.CellFormatStack.ToArray());
		this.PendingRowFormatStack = new Stack<RowFormat>(this.RowFormatStack.ToArray());
		this.CellFormats = this.CellFormatStack.Pop();
		// num counts enumeration positions, so each entry goes to the cell at the same position in
		// the last row, whatever its key. Entries keyed 0, 1 and 2 go to cells 0, 1 and 2.
		using (Dictionary<int, CellFormat>.Enumerator enumerator = this.CellFormats.GetEnumerator())
		{
			int num = 0;
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, CellFormat> current = enumerator.Current;
				if (this.currentTable != null)
					this.CopyCellFormat(this.currentTable.LastRow.Cells[num], current.Value);
				++num;
			}
		}
		if (this.RowFormatStack.Count > 0)
			this.SetCurrentRowFormat(this.RowFormatStack.Pop());
		// If any of these border flags is set, the last row is marked HasTblPrEx and each flagged
		// side's padding is copied into the row format.
		if (this.GetBorderFlags()[ColumnCollection.DecodeString("\xA526\xF01A", 2)]
			|| this.GetBorderFlags()[ColumnCollection.DecodeString("", 2)]
			|| this.GetBorderFlags()[ColumnCollection.DecodeString("", 2)]
			|| this.GetBorderFlags()[ColumnCollection.DecodeString("", 2)])
		{
			this.currentTable.LastRow.HasTblPrEx = true;
			if (this.GetBorderFlags()[ColumnCollection.DecodeString("", 2)])
				this.GetCurrentRowFormat().Paddings.Top = this.GetPaddings().Top;
			if (this.GetBorderFlags()[ColumnCollection.DecodeString("", 2)])
				this.GetCurrentRowFormat().Paddings.Bottom = this.GetPaddings().Bottom;
			if (this.GetBorderFlags()[ColumnCollection.DecodeString("", 2)])
				this.GetCurrentRowFormat().Paddings.Left = this.GetPaddings().Left;
			if (this.GetBorderFlags()[ColumnCollection.DecodeString("", 2)])
				this.GetCurrentRowFormat().Paddings.Right = this.GetPaddings().Right;
		}
		if (this.currentTable != null)
		{
			this.CopyRowFormat(this.currentTable.LastRow, this.GetCurrentRowFormat());
			this.ApplyCharacterFormat(this.currentTable.LastRow.CharacterFormat, this.CurrentFrame);
		}
		// A new row format is prepared with fixed layout and the document as owner, and flags and
		// paddings are popped only if their stacks hold entries.
		this.SetCurrentRowFormat(new RowFormat());
		if (this.FlagMapStack.Count > 0)
			this.currentBorderFlags = this.FlagMapStack.Pop();
		if (this.PaddingStack.Count > 0)
			this.currentPaddings = this.PaddingStack.Pop();
		this.GetCurrentRowFormat().LayoutType = LayoutType.Fixed;
		((OwnerHolder)this.GetCurrentRowFormat()).SetOwner(this.document);
		this.ColumnIndex = -1;
		this.currentRow = (TableRow)null;
		this.CellFormatStack = new Stack<Dictionary<int, CellFormat>>((IEnumerable<Dictionary<int, CellFormat>>)this.PreviousCellFormatStack.ToArray());
		this.RowFormatStack = new Stack<RowFormat>((IEnumerable<RowFormat>)this.PendingRowFormatStack.ToArray());
	}

	/// <summary>
	/// value is the cell's right boundary and must be an integer string, because Convert.ToInt32
	/// throws otherwise. The width is its distance from the previous boundary, or from ColumnIndex2
	/// for a table's first cell. With a previous boundary of 1440 and a new one of 2880, 1440 goes
	/// to ConvertTwipsToPoints.
	/// </summary>
	private void SetCellWidth(string tag, string name, string value)
	{
		this.indexValue = this.RowIndex2;
		this.RowIndex2 = Convert.ToInt32(value);
		this.GetCurrentCellFormat().Cellx = (short)this.RowIndex2;
		++this.ColumnIndex;
		this.CellFormats = this.CellFormatStack.Pop();
		if (!this.isCellWidthSet)
		{
			if (this.CellFormats.Count > 0)
				this.GetCurrentCellFormat().CellWidth = this.ConvertTwipsToPoints((this.RowIndex2 - this.indexValue).ToString());
			else
				this.GetCurrentCellFormat().CellWidth = this.ConvertTwipsToPoints((this.RowIndex2 - this.ColumnIndex2).ToString());
		}
		// When ColumnIndex is already a key, the earlier format stays and the new one is dropped.
		if (!this.CellFormats.ContainsKey(this.ColumnIndex))
			this.CellFormats.Add(this.ColumnIndex, this.GetCurrentCellFormat());
		this.CellFormatStack.Push(this.CellFormats);
		// A new zero-padded cell format and cleared edge flags get the next cell definition ready.
		this.SetCurrentCellFormat(new CellFormat());
		this.GetCurrentCellFormat().Paddings.All = 0.0f;
		this.hasLeftEdge = false;
		this.borderPending = false;
		this.hasRightEdge = false;
		this.hasBottomEdge = false;
		this.isCellWidthSet = false;
	}

	/// <summary>
	/// Characters 1 and 2 of text are read as a hex pair, so text must be at least three characters
	/// long. Anything after the third character is appended to the result.
	/// </summary>
	private string DecodeText(string text)
	{
		int num1 = 0;
		string str1 = "";
		int length = text.Length;
		string hex = text.Substring(1, 2);
		str1 = this.MapKeyToValue(hex);
		if (text.StartsWith(ColumnCollection.DecodeString("", 19)) && hex.ToLower() != ColumnCollection.DecodeString("\xC488\xC29A", 19))
		{
			num1 = int.Parse(hex, NumberStyles.HexNumber);
			this.ByteBuffer.Add((byte)num1);
			// A lone byte from 128 to 254, in a three-character token, is held back if the
			// previous token starts with the given prefix and its own hex pair is below 255. The
			// method then returns null and leaves the byte in ByteBuffer, to be decoded with the
			// next byte.
			if (num1 >= 128 && num1 < (int)byte.MaxValue && this.ByteBuffer.Count == 1 && length == 3
				&& this.GetPreviousToken().StartsWith(ColumnCollection.DecodeString("\xA51B\xF01F\xF118\xF110", 19)))
			{
				int num2 = int.Parse(this.GetPreviousToken().Substring(2, 2), NumberStyles.HexNumber);
				if (num2 < (int)byte.MaxValue)
					return null;
			}
			str1 = this.DecodeBytes(this.ByteBuffer);
			this.ByteBuffer.Clear();
		}
		else if (this.TagName.StartsWith(ColumnCollection.DecodeString("\xA51B\xF01F\xF118\xF110", 19)))
		{
			// In this branch the text comes from PendingValue taken as a character code, and the
			// hex pair is not used.
			char ch = (char)Convert.ToInt32(this.PendingValue);
			str1 = ch.ToString();
		}
		if (length > 3)
			str1 += text.Substring(3, length - 3);
		return str1;
	}

	/// <summary>
	/// Calls the decoder with flush set until it reports completion or every byte has been
	/// consumed, moving index forward by bytesUsed each time.
	/// </summary>
	private string DecodeBytes(List<byte> bytes)
	{
		StringBuilder stringBuilder = new StringBuilder();
		byte[] array = bytes.ToArray();
		char[] chars = new char[bytes.Count];
		int index = 0;
		bool completed = false;
		while (!completed && index < array.Length)
		{
			int charsUsed;
			int bytesUsed;
			this.byteDecoder.Convert(array, index, array.Length - index, chars, 0, chars.Length, true, out charsUsed, out bytesUsed, out completed);
			stringBuilder.Append(chars, 0, bytesUsed);
			index += bytesUsed;
		}
		return stringBuilder.ToString();
	}

	#endregion
}
