/*
 * Converts per-cell table formatting between a binary record stream and CellFormat objects held in
 * one shared CellList. Read methods pull bytes from the reader and build or update cells,
 * registering a new list on the RowFormat under key 5100. Write methods walk the same list and
 * emit status-coded records through the writer. Reader, Writer and Cells must be set before the
 * matching calls, and only a few methods return early when the list is null. Ranges are given as a
 * first index and an exclusive end index, clamped to the cell count, and shading is handled in
 * groups of 22 cells chosen by status code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class TableRecordConverter : ICellRecordWriter
{
	/// <summary>
	/// Number of cells per shading group; the group arithmetic further down uses the literal 22.
	/// </summary>
	private const int GroupSize = 22;

	private BinaryReader reader;

	private RecordWriter writer;

	private CellList cells;

	/// <summary>
	/// Written in place of a cell's shading when the cell has none or its shading has an owner, so
	/// every cell in a range still yields one entry.
	/// </summary>
	private static readonly TabInfo defaultShading = new TabInfo();

	/// <summary>
	/// Its color is written when a cell has no border on a side or the border is default, which
	/// keeps one color per cell.
	/// </summary>
	private static readonly WelriTec.Formatting.Border defaultBorder = new WelriTec.Formatting.Border();

	/// <summary>
	/// Maps a status code plus a single side flag to the cell attribute key for that side. Only the
	/// border (54831) and padding (54834) codes are accepted; any other code throws.
	/// </summary>
	int ICellRecordWriter.GetAttributeKey(StatusCode code, FormattingFlags flags)
	{
		switch (code)
		{
			case (StatusCode)54831:
				return GetBorderKey(flags);
			case (StatusCode)54834:
				return GetPaddingKey(flags);
			default:
				{
					int seed = 17;
					throw new InvalidOperationException(string.Format(BookmarkStart.b("«\xa0¯£®¦«\xa5«T¨§\x84¤ª\xa1±§\x93", seed), code));
				}
		}
	}

	/// <summary>
	/// Emits one record that applies value to cells firstCell up to lastCell. Most cases write
	/// nothing when the value is at its default (false, Top, default text direction), so only
	/// non-default settings reach the stream; 54841 is the reverse and writes only when value is
	/// false.
	/// </summary>
	void ICellRecordWriter.WriteAttribute(StatusCode code, int firstCell, int lastCell, FormattingFlags flags, object value)
	{
		switch (code)
		{
		case (StatusCode)54841:
			if (!(bool)value)
			{
				writer.hws((StatusCode)54841);
				// Length byte 3 counts the first, last and value bytes that follow.
				writer.Write((byte)3);
				writer.Write((byte)firstCell);
				writer.Write((byte)lastCell);
				writer.Write((byte)1);
			}
			break;
		case (StatusCode)54828:
		{
			WelriTec.Documents.VerticalAlignment verticalAlignment = (WelriTec.Documents.VerticalAlignment)value;
			if (verticalAlignment != WelriTec.Documents.VerticalAlignment.Top)
			{
				writer.hws((StatusCode)54828);
				writer.Write((byte)3);
				writer.Write((byte)firstCell);
				writer.Write((byte)lastCell);
				writer.Write((byte)(int)verticalAlignment);
			}
			break;
		}
		case (StatusCode)54834:
		{
			RowCodec.iay(writer, (StatusCode)54834, firstCell, lastCell, flags, value);
			break;
		}
		case (StatusCode)54837:
		{
			// Unit and value are taken from the first cell of the range only; a unit other than
			// Auto, Percentage or Twip keeps unit 0 and value 0.
			PreferredWidth2 preferredWidth = new PreferredWidth2((ImageKind)0, 0);
			WidthType widthType = (WidthType)cells.rxa(firstCell).WidthUnit;
			switch (widthType)
			{
				case WidthType.Auto:
					preferredWidth = new PreferredWidth2((ImageKind)1, 0);
					break;
				case WidthType.Percentage:
					// Percentages are scaled by 50, so 40% is written as 2000; twip widths are
					// points times 20, so 72 points is 1440.
					preferredWidth = new PreferredWidth2((ImageKind)2, (int)(short)Math.Round((double)(cells.rxa(firstCell).CellWidth * 50f)));
					break;
				case WidthType.Twip:
					preferredWidth = new PreferredWidth2((ImageKind)3, (int)(short)Math.Round((double)(cells.rxa(firstCell).CellWidth * 20f)));
					break;
			}
			this.WritePreferredWidth(firstCell, lastCell, (int)preferredWidth.vph(), (int)preferredWidth.vpg());
			preferredWidth.Close();
			break;
		}
		case (StatusCode)30243:
		{
			// The value is parsed from its string form as points and converted to twips, so 12.5
			// becomes 250.
			int cellWidth = (int)Math.Round((float.Parse(value.ToString()) * 20f));
			writer.hws((StatusCode)30243);
			writer.Write((byte)firstCell);
			writer.Write((byte)lastCell);
			writer.Write((short)cellWidth);
			break;
		}
		case (StatusCode)30249:
		{
			WelriTec.Documents.TextDirection textDirection = (WelriTec.Documents.TextDirection)value;
			if (textDirection != default(WelriTec.Documents.TextDirection))
			{
				writer.hws((StatusCode)30249);
				writer.Write((byte)firstCell);
				writer.Write((byte)lastCell);
				writer.Write((ushort)(int)textDirection);
			}
			break;
		}
		case (StatusCode)54850:
			if ((bool)value)
			{
				writer.hws((StatusCode)54850);
				writer.Write((byte)3);
				writer.Write((byte)firstCell);
				writer.Write((byte)lastCell);
				writer.Write((byte)1);
			}
			break;
		case (StatusCode)63030:
			if ((bool)value)
			{
				writer.hws((StatusCode)63030);
				writer.Write((byte)firstCell);
				writer.Write((byte)lastCell);
				writer.Write((byte)1);
			}
			break;
		case (StatusCode)54831:
			this.WriteBorderRecord(firstCell, lastCell, (WelriTec.Formatting.Border)value, flags, (StatusCode)54831);
			break;
		default:
		{
			int seed = 11;
			throw new InvalidOperationException(string.Format(BookmarkStart.b("«\xa0¯£®¦«\xa5«T¨§\x84¤ª\xa1±§\x93", seed), code));
		}
		}
	}

	/// <summary>
	/// The low 8 bits of range hold the first cell and the higher bits the exclusive end; for
	/// example 0x0502 covers cells 2, 3 and 4. Both ends are clamped to the cell count, so indices
	/// past the list are ignored.
	/// </summary>
	internal void SetCellRangeAttr(int range, int key, object value)
	{
		if (this.cells == null)
		{
			return;
		}
		int num = range & 0xFF;
		int num2 = range >> 8;
		num = Math.Min(num, this.cells.Count);
		num2 = Math.Min(num2, this.cells.Count);
		for (int i = num; i < num2; i++)
		{
			this.cells.rxa(i).SetAttr(key, value);
		}
	}

	/// <summary>
	/// Width is a boxed float in points, stored as twips, and Cellx is recomputed as the running
	/// right edge. For example, a 36-point width gives 720 twips, and if cell 0 already ends at
	/// 720, cell 1's Cellx becomes 1440; cell 0 starts from 0.
	/// </summary>
	internal void SetCellRangeWidth(int range, object width)
	{
		if (this.cells == null)
		{
			return;
		}
		int num = range & 0xFF;
		int num2 = range >> 8;
		num = Math.Min(num, this.cells.Count);
		num2 = Math.Min(num2, this.cells.Count);
		for (int i = num; i < num2; i++)
		{
			this.cells.rxa(i).TwipCellWidth = (int)Math.Round((double)((float)width * 20f), 2);
			CellFormat cellFormat = this.cells.rxa(i);
			if (i == 0)
			{
				cellFormat.Cellx = (short)(0 + this.cells.rxa(i).TwipCellWidth);
			}
			else
			{
				cellFormat.Cellx = (short)(this.cells.rxa(i - 1).Cellx + this.cells.rxa(i).TwipCellWidth);
			}
		}
	}

	/// <summary>
	/// The record holds a count byte, count+1 Int16 boundary positions, and then one definition
	/// block per cell. Each cell's width is the gap between neighbouring boundaries: boundaries 0,
	/// 1440, 2880 give two 1440-twip cells with Cellx 1440 and 2880. The boundary array is stored
	/// under 5106 and its first entry under 5102.
	/// </summary>
	internal void ReadCellDefinitions(RowFormat rowFormat, int length, ProtocolVersion version)
	{
		this.cells = new CellList();
		rowFormat.SetAttr(5100, this.cells);
		int position = (int)this.reader.BaseStream.Position;
		int num = this.reader.ReadByte();
		int[] array = new int[num + 1];
		int i = 0;
		for (i = 0; i < array.Length; i++)
		{
			array[i] = this.reader.ReadInt16();
		}
		rowFormat.SetAttr(5106, array);
		rowFormat.SetAttr(5102, (object)array[0]);
		for (i = 0; i < num; i++)
		{
			CellFormat cellFormat = new CellFormat();
			// Bytes consumed since the record start decide whether another definition block
			// remains; cells past length keep a default CellFormat.
			int num3 = (int)this.reader.BaseStream.Position - position;
			if (num3 < length)
			{
				RowCodec.iay(this.reader, cellFormat);
			}
			int num4 = array[i + 1] - array[i];
			cellFormat.Cellx = (short)array[i + 1];
			cellFormat.TwipCellWidth = num4;
			// Up to version 193, or up to 217 when either 3014 or 3012 is missing, the width is
			// forced to unit 3 in points (twips / 20).
			if ((int)version <= 193 || ((int)version <= 217 && (!cellFormat.jcv(3014) || !cellFormat.jcv(3012))))
			{
				cellFormat.WidthUnit = (ImageKind)3;
				cellFormat.CellWidth = (float)num4 / 20f;
			}
			this.cells.Add(cellFormat);
		}
	}

	/// <summary>
	/// Unit 0 with a positive width takes the width unchanged and switches to unit 3. Units 1 and 2
	/// are left alone, and any other unit is divided by 20 before becoming unit 3.
	/// </summary>
	private void ApplyCellWidth(CellFormat cellFormat, int width)
	{
		switch (cellFormat.WidthUnit)
		{
			case (ImageKind)0:
				if (width > 0)
				{
					cellFormat.CellWidth = (float)width;
					cellFormat.WidthUnit = (ImageKind)3;
				}
				break;
			case (ImageKind)1:
			case (ImageKind)2:
				break;
			default:
				cellFormat.CellWidth = width / 20f;
				cellFormat.WidthUnit = (ImageKind)3;
				break;
		}
	}

	/// <summary>
	/// Reads a start byte, an end byte and one shared twip width, then creates end minus start
	/// Top-aligned cells with 3180 set; when end is not above start the list stays empty.
	/// </summary>
	internal void ReadDefaultCells(RowFormat rowFormat)
	{
		this.cells = new CellList();
		rowFormat.SetAttr(5100, this.cells);
		int num = this.reader.ReadByte();
		int num2 = this.reader.ReadByte();
		int num3 = this.reader.ReadInt16();
		for (int i = num; i < num2; i++)
		{
			CellFormat cellFormat = new CellFormat();
			cellFormat.SetAttr(3060, (object)WelriTec.Documents.VerticalAlignment.Top);
			cellFormat.SetAttr(3180, (object)true);
			cellFormat.TwipCellWidth = num3;
			this.cells.Add(cellFormat);
		}
	}

	/// <summary>
	/// The first cell becomes Start and the cells after it, up to the clamped exclusive end, become
	/// Continue; a start at or past the count marks nothing.
	/// </summary>
	internal void ReadCellMerges()
	{
		int num = this.reader.ReadByte();
		int num2 = this.reader.ReadByte();
		num2 = Math.Min(num2, this.cells.Count);
		if (num >= this.cells.Count)
		{
			return;
		}
		this.cells.rxa(num).SetAttr(3040, (object)CellMerge.Start);
		for (int i = num + 1; i < num2; i++)
		{
			this.cells.rxa(i).SetAttr(3040, (object)CellMerge.Continue);
		}
	}

	internal void ReadVerticalMerge()
	{
		int num = this.reader.ReadByte();
		int num2 = this.reader.ReadByte();
		// Mode byte 3 means Start and 1 means Continue, matching what WriteVerticalMergeRecord
		// emits; any other value clears the merge.
		bool flag = num2 == 1;
		bool flag2 = num2 == 3;
		CellMerge value;
		if (flag2)
		{
			value = CellMerge.Start;
		}
		else if (flag)
		{
			value = CellMerge.Continue;
		}
		else
		{
			value = CellMerge.None;
		}
		if (num >= this.cells.Count)
		{
			return;
		}
		this.cells.rxa(num).SetAttr(3030, (object)value);
	}

	/// <summary>
	/// The record holds a range, a side mask and a unit/value pair. If the pair fails the vpl
	/// check, nothing is applied, though all its bytes have been read.
	/// </summary>
	internal void ReadCellPadding()
	{
		int num = this.reader.ReadByte();
		int num2 = this.reader.ReadByte();
		FormattingFlags paddingSides = (FormattingFlags)this.reader.ReadByte();
		PreferredWidth2 preferredWidth = TableRecordConverter.ReadPreferredWidth(this.reader);
		if (!preferredWidth.vpl())
		{
			return;
		}
		// Twips to points, so 100 becomes 5.
		float padding = (int)preferredWidth.vpg() / 20f;
		num = Math.Min(num, this.cells.Count);
		num2 = Math.Min(num2, this.cells.Count);
		for (int i = num; i < num2; i++)
		{
			CellFormat cellFormat = this.cells.rxa(i);
			// A cell with its own padding stops inheriting the table's paddings.
			cellFormat.SamePaddingsAsTable = false;
			if ((paddingSides & FormattingFlags.LEFT) != 0)
			{
				cellFormat.SetAttr(3090, (object)padding);
			}
			if ((paddingSides & FormattingFlags.TOP) != 0)
			{
				cellFormat.SetAttr(3070, (object)padding);
			}
			if ((paddingSides & FormattingFlags.BOTTOM) != 0)
			{
				cellFormat.SetAttr(3080, (object)padding);
			}
			if ((paddingSides & FormattingFlags.RIGHT) != 0)
			{
				cellFormat.SetAttr(3100, (object)padding);
			}
		}
	}

	/// <summary>
	/// Reads shading entries into cells. Code 54793 uses 2-byte entries starting at cell 0; other
	/// codes use 10-byte entries starting at the group's first cell. Entries for cells past the
	/// list go into throwaway cells, so the stream stays aligned.
	/// </summary>
	internal void WriteCellRecord(StatusCode code, int length)
	{
		if (code == (StatusCode)54793)
		{
			int num = length / 2;
			for (int i = 0; i < num; i++)
			{
				TableRecordConverter.ReadShadingEntry(this.reader, (WordAttrCollection)this.GetCellOrPlaceholder(i), code);
			}
		}
		else
		{
			int num2 = length % 10;
			if (num2 == 4)
			{
				// A remainder of 4 is treated as a length that wrapped past a byte: 4 becomes 260,
				// which gives 26 entries. Any other non-zero remainder throws.
				length += 256;
			}
			else if (num2 != 0)
			{
				int seed = 17;
				throw new InvalidOperationException(BookmarkStart.b("«\xa0¯£®¦«\xa5«T¨§\x84¤ª\xa1±§\x93", seed));
			}
			int num3 = TableRecordConverter.GetGroupIndex(code) * 22;
			int num4 = length / 10;
			int num5 = num3 + num4;
			for (int i = num3; i < num5; i++)
			{
				TableRecordConverter.ReadShadingEntry(this.reader, (WordAttrCollection)this.GetCellOrPlaceholder(i), code);
			}
		}
	}

	/// <summary>
	/// Four style bytes per cell, in the order top, left, bottom, right. A style is applied only
	/// where the cell already has a border on that side.
	/// </summary>
	internal void ReadBorderStyles(int length)
	{
		for (int i = 0; i < length / 4; i++)
		{
			CellFormat cellFormat = this.GetCellOrPlaceholder(i);
			TableRecordConverter.SetBorderStyle(cellFormat, 3110, (BorderStyle)this.reader.ReadByte());
			TableRecordConverter.SetBorderStyle(cellFormat, 3120, (BorderStyle)this.reader.ReadByte());
			TableRecordConverter.SetBorderStyle(cellFormat, 3130, (BorderStyle)this.reader.ReadByte());
			TableRecordConverter.SetBorderStyle(cellFormat, 3140, (BorderStyle)this.reader.ReadByte());
		}
	}

	/// <summary>
	/// Reads a range, a side mask and one border, decoded in one of two forms depending on whether
	/// the code is 54831. The border is merged into each selected side of each cell in the clamped
	/// range.
	/// </summary>
	internal void ReadBorders(StatusCode code)
	{
		int num = this.reader.ReadByte();
		int num2 = this.reader.ReadByte();
		FormattingFlags sides = (FormattingFlags)this.reader.ReadByte();
		WelriTec.Formatting.Border border = null;
		if (code == (StatusCode)54831)
		{
			border = BorderCodec.ibc(this.reader, (WelriTec.Formatting.Border)null);
		}
		else
		{
			border = BorderCodec.ibb(this.reader, (WelriTec.Formatting.Border)null);
		}

		num = Math.Min(num, this.cells.Count);
		num2 = Math.Min(num2, this.cells.Count);
		for (int i = num; i < num2; i++)
		{
			CellFormat cellFormat = this.cells.rxa(i);
			if ((sides & FormattingFlags.LEFT) != 0)
			{
				this.MergeBorder(cellFormat, 3120, border);
			}
			if ((sides & FormattingFlags.TOP) != 0)
			{
				this.MergeBorder(cellFormat, 3110, border);
			}
			if ((sides & FormattingFlags.BOTTOM) != 0)
			{
				this.MergeBorder(cellFormat, 3130, border);
			}
			if ((sides & FormattingFlags.RIGHT) != 0)
			{
				this.MergeBorder(cellFormat, 3140, border);
			}
			if ((sides & FormattingFlags.DIAGONAL_DOWN) != 0)
			{
				this.MergeBorder(cellFormat, 3150, border);
			}
			if ((sides & FormattingFlags.DIAGONAL_UP) != 0)
			{
				this.MergeBorder(cellFormat, 3160, border);
			}
		}
	}

	/// <summary>
	/// Out-of-range indices get a fresh detached CellFormat so callers can consume bytes without
	/// touching the list.
	/// </summary>
	private CellFormat GetCellOrPlaceholder(int index)
	{
		if (index >= 0 && index < this.cells.Count)
		{
			return this.cells.rxa(index);
		}
		return new CellFormat();
	}

	private void CopyBorderProperties(WelriTec.Formatting.Border target, WelriTec.Formatting.Border source)
	{
		foreach (KeyValuePair<int, object> item in source.PropertiesHash)
		{
			target[item.Key] = item.Value;
		}
	}

	/// <summary>
	/// The code selects the side key, and the record holds one 4-byte color per cell. A color is
	/// applied only to cells that already have a border on that side; other entries are read and
	/// skipped.
	/// </summary>
	internal void ApplyBorderSide(StatusCode code, int length)
	{
		int num = 0;
		switch (code)
		{
		case (StatusCode)54810:
			num = 3110;
			break;
		case (StatusCode)54811:
			num = 3120;
			break;
		case (StatusCode)54812:
			num = 3130;
			break;
		case (StatusCode)54813:
			num = 3140;
			break;
		}
		for (int i = 0; i < length / 4; i++)
		{
			int num3 = this.reader.ReadInt32();
			if (i >= this.cells.Count || !this.cells.rxa(i).jcv(num))
			{
				continue;
			}
			WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)this.cells.rxa(i).dbt(num);
			border.Color = ColorCodec.phb(num3);
		}
	}

	internal void WriteRowHeader(bool skip)
	{
		if (!skip)
		{
			// The cell count is shifted into bits 8 and up and added to a fixed constant; for
			// example, 3 cells give 0x1680300.
			this.writer.hwv((StatusCode)30241, (this.Cells.Count << 8) + 0x1680000);
		}
	}

	/// <summary>
	/// Each run begins at a Start cell and ends at the next None cell, at the next Start, or at the
	/// end of the list, and is written with an exclusive end. For example, Start, Continue, None,
	/// Start yields records (0,2) and (3,4).
	/// </summary>
	internal void WriteHorizontalMerges()
	{
		int mergeStart = -1;
		for (int i = 0; i < this.cells.Count; i++)
		{
			CellMerge horizontalMerge = this.cells.rxa(i).HorizontalMerge;
			if (horizontalMerge == CellMerge.Start)
			{
				if (mergeStart >= 0)
				{
					this.WriteMergeRecord(mergeStart, i);
				}
				mergeStart = i;
			}
			else if (horizontalMerge == CellMerge.None)
			{
				if (mergeStart >= 0)
				{
					this.WriteMergeRecord(mergeStart, i);
				}
				mergeStart = -1;
			}
		}
		if (mergeStart >= 0)
		{
			this.WriteMergeRecord(mergeStart, this.cells.Count);
		}
	}

	internal void WriteCellWidths(bool sort)
	{
		// Sorting hands the list to TableSorter with key 3012 and code 54837, passing this
		// converter as the record writer.
		if (sort)
		{
			TableSorter.SortTableRows(this.cells, 3012, (StatusCode)54837, this);
			return;
		}
		for (int i = 0; i < this.cells.Count; i++)
		{
			ImageKind widthUnit = this.cells.rxa(i).WidthUnit;
			if (widthUnit == (ImageKind)1 || widthUnit == (ImageKind)0)
			{
				// Only cells with unit 0 or 1 get a record, written as unit 3 with the twip width.
				this.WritePreferredWidth(i, i + 1, 3, this.cells.rxa(i).TwipCellWidth);
			}
		}
	}

	internal void WriteVerticalMerges()
	{
		for (int i = 0; i < this.cells.Count; i++)
		{
			if (this.cells.rxa(i).VerticalMerge == CellMerge.Start)
			{
				this.WriteVerticalMergeRecord(i, 3);
			}
			else if (this.cells.rxa(i).VerticalMerge == CellMerge.Continue)
			{
				this.WriteVerticalMergeRecord(i, 1);
			}
		}
	}

	/// <summary>
	/// Swaps in the given list for one write, then restores the previous one.
	/// </summary>
	internal void WriteRowRecord(CellList cellList, StatusCode code)
	{
		CellList previous = this.cells;
		this.cells = cellList;
		this.WriteRowRecord(code);
		this.cells = previous;
	}

	/// <summary>
	/// Writes a shading record only when some cell in the code's group has 3170. A grouped code
	/// covers cells group*22 up to the smaller of the count and the next group start; 54793 covers
	/// every cell. The size byte is the cell count times the entry size and may not exceed 220.
	/// </summary>
	internal void WriteRowRecord(StatusCode code)
	{
		if (!this.HasShading(code))
		{
			return;
		}
		int num = TableRecordConverter.GetGroupIndex(code);
		bool flag = code != (StatusCode)54793;
		int num2;
		int num3;
		if (flag)
		{
			num2 = num * 22;
			if (num2 >= this.cells.Count)
			{
				return;
			}
			num3 = Math.Min(this.cells.Count, (num + 1) * 22);
		}
		else
		{
			num2 = 0;
			num3 = this.cells.Count;
		}
		int num4 = num3 - num2;
		int num5 = num4 * ShadingSerializer.GetShadingSize(flag);
		if (num5 > 220)
		{
			throw new InvalidOperationException(BookmarkStart.b("", 2));
		}
		this.writer.hws(code);
		this.writer.Write((byte)num5);
		for (int i = num2; i < num3; i++)
		{
			TabInfo shading = (TabInfo)this.cells.rxa(i).dbs(3170);
			if (shading == null || shading.OwnerBase != null)
			{
				shading = TableRecordConverter.defaultShading;
			}
			ShadingSerializer.WriteShadingSized(shading, (BinaryWriter)this.writer, flag);
		}
	}

	/// <summary>
	/// Group 0 covers cells 0–21, group 1 cells 22–43 and group 2 cells 44–65. Code 54793 counts as
	/// group 0, and unknown codes throw.
	/// </summary>
	private static int GetGroupIndex(StatusCode code)
	{
		switch (code)
		{
			case (StatusCode)54802:
			case (StatusCode)54793:
			case (StatusCode)54896:
				return 0;
			case (StatusCode)54806:
			case (StatusCode)54897:
				return 1;
			case (StatusCode)54796:
			case (StatusCode)54898:
				return 2;
			default:
				throw new InvalidOperationException(BookmarkStart.b("", 3));
		}
	}

	/// <summary>
	/// Inspects only the cells of the code's 22-cell range.
	/// </summary>
	private bool HasShading(StatusCode code)
	{
		int num = TableRecordConverter.GetGroupIndex(code);
		int num2 = num * 22;
		int num3 = Math.Min(this.cells.Count, (num + 1) * 22);
		for (int i = num2; i < num3; i++)
		{
			if (this.cells.rxa(i).jcv(3170))
			{
				return true;
			}
		}
		return false;
	}

	internal void WriteCellDefinitions(bool useIndent, int start, int indent, int spacing)
	{
		this.writer.hws((StatusCode)54792);
		// The length is 1 count byte, plus count+1 shorts, plus 20 bytes per cell, plus 1. For
		// example, 3 cells give 1+8+60+1 = 70.
		int val = 1 + (this.cells.Count + 1) * 2 + this.cells.Count * 20 + 1;
		this.writer.Write((short)val);
		this.writer.Write((byte)this.cells.Count);
		// Boundaries start at the indent or the start, plus spacing, and each cell adds its twip
		// width. For example, start 0, spacing 108 and a 1440-twip cell give 108, then 1548. This
		// is the layout that ReadCellDefinitions parses.
		int position = (useIndent ? indent : start) + spacing;
		this.writer.Write((short)position);
		for (int i = 0; i < this.cells.Count; i++)
		{
			position += this.cells.rxa(i).TwipCellWidth;
			this.writer.Write((short)position);
		}
		for (int i = 0; i < this.cells.Count; i++)
		{
			RowCodec.iay(this.cells.rxa(i), (BinaryWriter)this.writer);
		}
	}

	internal void WriteAllBorders()
	{
		this.WriteBorderColors((StatusCode)54810, 3110);
		this.WriteBorderColors((StatusCode)54811, 3120);
		this.WriteBorderColors((StatusCode)54812, 3130);
		this.WriteBorderColors((StatusCode)54813, 3140);
	}

	/// <summary>
	/// The length byte is four times the cell count, followed by one 4-byte color per cell; this is
	/// the layout ApplyBorderSide reads.
	/// </summary>
	private void WriteBorderColors(StatusCode code, int key)
	{
		if (this.cells == null)
		{
			return;
		}
		this.writer.hws(code);
		this.writer.Write((byte)(this.cells.Count * 4));
		for (int i = 0; i < this.cells.Count; i++)
		{
			WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)this.cells.rxa(i).dbs(key);
			if (border == null || border.IsDefault)
			{
				border = TableRecordConverter.defaultBorder;
			}
			this.writer.Write(ColorCodec.phb(border.Color));
		}
	}

	/// <summary>
	/// Length 5 covers the first, last and unit bytes plus the 2-byte value.
	/// </summary>
	private void WritePreferredWidth(int firstCell, int lastCell, int unit, int value)
	{
		this.writer.hws((StatusCode)54837);
		this.writer.Write((byte)5);
		this.writer.Write((byte)firstCell);
		this.writer.Write((byte)lastCell);
		this.writer.Write((byte)unit);
		this.writer.Write((short)value);
	}

	private void WriteMergeRecord(int firstCell, int lastCell)
	{
		this.writer.hws((StatusCode)22052);
		this.writer.Write((byte)firstCell);
		this.writer.Write((byte)lastCell);
	}

	/// <summary>
	/// Length 2 covers the cell byte and the mode byte, 3 for Start or 1 for Continue.
	/// </summary>
	private void WriteVerticalMergeRecord(int cell, int mergeType)
	{
		this.writer.hws((StatusCode)54827);
		this.writer.Write((byte)2);
		this.writer.Write((byte)cell);
		this.writer.Write((byte)mergeType);
	}

	/// <summary>
	/// Each diagonal border is written twice, once under 54816 and once under 54831;
	/// WriteBorderRecord drops missing or default borders.
	/// </summary>
	internal void WriteCellBorders()
	{
		if (this.cells == null)
		{
			return;
		}
		for (int i = 0; i < this.cells.Count; i++)
		{
			this.WriteBorderRecord(i, i + 1, (WelriTec.Formatting.Border)this.cells.rxa(i).dbs(3150), FormattingFlags.DIAGONAL_DOWN, (StatusCode)54816);
			this.WriteBorderRecord(i, i + 1, (WelriTec.Formatting.Border)this.cells.rxa(i).dbs(3150), FormattingFlags.DIAGONAL_DOWN, (StatusCode)54831);
			this.WriteBorderRecord(i, i + 1, (WelriTec.Formatting.Border)this.cells.rxa(i).dbs(3160), FormattingFlags.DIAGONAL_UP, (StatusCode)54816);
			this.WriteBorderRecord(i, i + 1, (WelriTec.Formatting.Border)this.cells.rxa(i).dbs(3160), FormattingFlags.DIAGONAL_UP, (StatusCode)54831);
		}
	}

	private void WriteBorderRecord(int firstCell, int lastCell, WelriTec.Formatting.Border cellBorder, FormattingFlags sides, StatusCode code)
	{
		WelriTec.Formatting.Border border = null;
		if (cellBorder == null || cellBorder.IsDefault)
		{
			return;
		}
		this.writer.hws(code);
		// The length is 3 (first, last and sides bytes) plus the encoded border size, which
		// depends on whether the code is 54831.
		int val = 3 + BorderCodec.ibc(code == (StatusCode)54831);
		this.writer.Write((byte)val);
		this.writer.Write((byte)firstCell);
		this.writer.Write((byte)lastCell);
		this.writer.Write((byte)(int)sides);
		// A border equal to a new Border is passed to the codec as null.
		if (!cellBorder.Equals(new WelriTec.Formatting.Border()))
		{
			border = cellBorder;
		}
		BorderCodec.ibc(border, (BinaryWriter)this.writer, false, code == (StatusCode)54831);
	}

	/// <summary>
	/// The cell's existing shading is passed to the reader, and the result replaces it only when
	/// non-null; 54793 reads flags only.
	/// </summary>
	private static void ReadShadingEntry(BinaryReader source, WordAttrCollection attributes, StatusCode code)
	{
		TabInfo shading = (TabInfo)attributes.dbs(3170);
		TabInfo result;
		if (code == (StatusCode)54793)
		{
			result = ShadingSerializer.ReadShadingFlags(source, shading);
		}
		else
		{
			result = ShadingSerializer.ReadShading(source, shading);
		}
		if (result != null)
		{
			attributes.SetAttr(3170, result);
		}
	}

	private static PreferredWidth2 ReadPreferredWidth(BinaryReader source)
	{
		ImageKind widthUnit = (ImageKind)source.ReadByte();
		int num = source.ReadInt16();
		return new PreferredWidth2(widthUnit, (int)(short)num);
	}

	/// <summary>
	/// Properties of source are copied into the key's border returned by dbu, so properties missing
	/// from source stay as they were; a null source stores that border back under the key.
	/// </summary>
	private void MergeBorder(CellFormat cellFormat, int key, WelriTec.Formatting.Border source)
	{
		WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)cellFormat.dbu(key);
		if (source == null)
		{
			cellFormat.SetAttr(key, border);
			return;
		}
		this.CopyBorderProperties(border, source);
	}

	/// <summary>
	/// Styles are set only on borders that already exist.
	/// </summary>
	private static void SetBorderStyle(CellFormat cellFormat, int key, BorderStyle style)
	{
		WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)cellFormat.dbs(key);
		if (border == null)
		{
			return;
		}
		border.BorderType = style;
	}

	private static int GetBorderKey(FormattingFlags side)
	{
		switch (side)
		{
			case FormattingFlags.TOP:
				return 3110;
			case FormattingFlags.LEFT:
				return 3120;
			case FormattingFlags.BOTTOM:
				return 3130;
			case FormattingFlags.RIGHT:
				return 3140;
			case FormattingFlags.DIAGONAL_DOWN:
				return 3150;
			case FormattingFlags.DIAGONAL_UP:
				return 3160;
			default:
				throw new InvalidOperationException();
		}
	}

	private static int GetPaddingKey(FormattingFlags side)
	{
		switch (side)
		{
			case FormattingFlags.TOP:
				return 3070;
			case FormattingFlags.LEFT:
				return 3090;
			case FormattingFlags.BOTTOM:
				return 3080;
			case FormattingFlags.RIGHT:
				return 3100;
			case FormattingFlags.DIAGONAL_DOWN:
			// Diagonal sides have no padding and map to key 0.
			case FormattingFlags.DIAGONAL_UP:
				return 0;
			default:
				throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Sharing the list lets callers read cells after a read pass or preload them before writing.
	/// </summary>
	internal CellList Cells
	{
		get
		{
			return this.cells;
		}
		set
		{
			this.cells = value;
		}
	}

	internal BinaryReader Reader
	{
		set
		{
			this.reader = value;
		}
	}

	internal RecordWriter Writer
	{
		set
		{
			this.writer = value;
		}
	}
}
