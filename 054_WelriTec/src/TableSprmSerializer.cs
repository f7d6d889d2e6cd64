/*
 * Reads and writes the per-cell table settings of a binary row's sprms, keeping the current row's
 * cells in one shared list. On read, ReadTableDefinition or ReadInsertedCells creates that list
 * and registers it on the row format under attribute 5100. Later Read methods then apply merges,
 * padding, borders, colours and shading to cells in the list, consuming their operand bytes from
 * the shared reader even when the target cells are absent. On write, the Write methods serialize
 * the same list through the writer. WriteSprm and GetAttributeKey let CellAttributeCollector write
 * grouped ranges back through this instance. Reader, Writer and CellFormats are set by their
 * properties before use.
 */
using BorderSide = CellFlag; // the cell sides of the binary table sprms (CellFlag.cs)
using System;
using System.IO;

internal class TableSprmSerializer : ISprmSerializer
{
	/// <summary>
	/// Size of one shading group: shading codes other than the 80 form cover cells group*22 up to
	/// (group+1)*22, the same literal 22 used in ReadShading, HasCellShading and WriteCellSprm.
	/// </summary>
	private const int MaxCellsPerGroup = 22;

	private BinaryReader reader;

	private ShapeWriter3 writer;

	/// <summary>
	/// The current row's cells, shared by every read and write method; replaced by
	/// ReadTableDefinition and ReadInsertedCells, and swapped for one call by
	/// WriteCellSprm(formats, code).
	/// </summary>
	private CellFormatList cellFormats;

	/// <summary>
	/// Written in place of a cell's shading when the cell has none or its shading has an owner.
	/// </summary>
	private static readonly ColorBorder defaultShading = new ColorBorder();

	private static readonly WelriTec.Formatting.Border defaultBorder = new WelriTec.Formatting.Border();

	/// <summary>
	/// Maps a sprm and one side to the cell attribute key it affects: borders to 3110–3160, padding
	/// to 3070–3100; any other sprm throws.
	/// </summary>
	int ISprmSerializer.GetAttributeKey(SprmCode code, BorderSide side)
	{
		switch (code)
		{
		case SprmCode.TSetBrc:
			return GetBorderKey(side);
		case SprmCode.TCellPadding:
			return GetPaddingKey(side);
		default:
			throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("䵓觕嶗負|蝞殠螢竤䝦⥨Ꭺ⥬汮㭰", 0), code));
		}
	}

	/// <summary>
	/// Writes one sprm for cells firstCell up to lastCell, exclusive as in the one-cell calls
	/// elsewhere that pass i and i+1; several cases write nothing for the default value, so only
	/// non-default settings reach the stream.
	/// </summary>
	void ISprmSerializer.WriteSprm(SprmCode code, int firstCell, int lastCell, BorderSide side, object value)
	{
		WelriTec.Documents.TextDirection textDirection = default(WelriTec.Documents.TextDirection);
		WelriTec.Documents.VerticalAlignment verticalAlignment = default(WelriTec.Documents.VerticalAlignment);
		PreferredWidth2 width = default(PreferredWidth2);
		WelriTec.WidthType widthType = default(WelriTec.WidthType);
		switch (code)
		{
		case SprmCode.TCellPadding:
			PropertyWriterUtil.ibo(writer, SprmCode.TCellPadding, firstCell, lastCell, side, value);
			break;
		// The width comes from the cell at firstCell, not from value, and an unmatched unit keeps
		// the None/0 width. Example: Percentage with CellWidth 25 gives 1250, Twip with CellWidth
		// 36 gives 720; the short cast limits both to 16 bits.
		case SprmCode.TCellWidth:
			width = new PreferredWidth2(WidthType2.None, 0);
			widthType = (WelriTec.WidthType)cellFormats.rxv(firstCell).WidthUnit;
			switch (widthType)
			{
			case WelriTec.WidthType.Auto:
				width = new PreferredWidth2(WidthType2.Auto, 0);
				break;
			case WelriTec.WidthType.Percentage:
				width = new PreferredWidth2(WidthType2.Percentage, (int)(short)Math.Round((double)(cellFormats.rxv(firstCell).CellWidth * 50f)));
				break;
			case WelriTec.WidthType.Twip:
				width = new PreferredWidth2(WidthType2.Twip, (int)(short)Math.Round((double)(cellFormats.rxv(firstCell).CellWidth * 20f)));
				break;
			}
			// vqc() and vqb() are passed as WriteCellWidth's unit and value operands.
			WriteCellWidth(firstCell, lastCell, (int)width.vqc(), (int)width.vqb());
			width.Close();
			width = null;
			break;
		// Only non-Top alignment is written, as length 3 followed by first, last and the alignment
		// byte.
		case SprmCode.TVertAlign:
			verticalAlignment = (WelriTec.Documents.VerticalAlignment)value;
			if (verticalAlignment != WelriTec.Documents.VerticalAlignment.Top)
			{
				writer.WriteFlagKind(SprmCode.TVertAlign);
				writer.Write((byte)3);
				writer.Write((byte)firstCell);
				writer.Write((byte)lastCell);
				writer.Write((byte)(int)verticalAlignment);
			}
			break;
		// No length byte here, unlike TVertAlign; only true is written, with operand 1.
		case SprmCode.TFitText:
			if ((bool)value)
			{
				writer.WriteFlagKind(SprmCode.TFitText);
				writer.Write((byte)firstCell);
				writer.Write((byte)lastCell);
				writer.Write((byte)1);
			}
			break;
		case SprmCode.TSetBrc:
			WriteBorder(firstCell, lastCell, (WelriTec.Formatting.Border)value, side, SprmCode.TSetBrc);
			break;
		case SprmCode.TDxaCol:
			// The value's text is parsed as a float and scaled by 20, so "1.5" gives 30;
			// float.Parse uses the current culture, so the decimal separator must match it.
			int spacing = (int)Math.Round((double)(float.Parse(value.ToString()) * 20f));
			writer.WriteFlagKind(SprmCode.TDxaCol);
			writer.Write((byte)firstCell);
			writer.Write((byte)lastCell);
			writer.Write((short)spacing);
			break;
		// Written only when value is false, still with operand byte 1.
		case SprmCode.TCellNoWrap:
			if (!(bool)value)
			{
				writer.WriteFlagKind(SprmCode.TCellNoWrap);
				writer.Write((byte)3);
				writer.Write((byte)firstCell);
				writer.Write((byte)lastCell);
				writer.Write((byte)1);
			}
			break;
		// Only directions other than TopToBottom are written, with a two-byte direction.
		case SprmCode.TTextFlow:
			textDirection = (WelriTec.Documents.TextDirection)value;
			if (textDirection != WelriTec.Documents.TextDirection.TopToBottom)
			{
				writer.WriteFlagKind(SprmCode.TTextFlow);
				writer.Write((byte)firstCell);
				writer.Write((byte)lastCell);
				writer.Write((ushort)(int)textDirection);
			}
			break;
		case SprmCode.TCellHideMark:
			if ((bool)value)
			{
				writer.WriteFlagKind(SprmCode.TCellHideMark);
				writer.Write((byte)3);
				writer.Write((byte)firstCell);
				writer.Write((byte)lastCell);
				writer.Write((byte)1);
			}
			break;
		default:
			throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("⍲䬴㡶⩸桺汼狾©㡁憃慅晇㹉匋㼍Ԏ扐䄒拔", 14), code));
		}
	}

	/// <summary>
	/// range packs the first cell in its low byte and the exclusive end above it: 0x0502 sets cells
	/// 2, 3 and 4. Both ends are clamped to Count, so a range past the row touches only existing
	/// cells; with no list the call does nothing.
	/// </summary>
	internal void SetCellAttribute(int range, int key, object value)
	{
		if (cellFormats == null)
		{
			return;
		}
		int first = range & 255;
		int last = range >> 8;
		first = Math.Min(first, cellFormats.Count);
		last = Math.Min(last, cellFormats.Count);
		int i = first;
		while (i < last)
		{
			cellFormats.rxv(i).SetAttr(key, value);
			i++;
		}
	}

	/// <summary>
	/// Same range packing and clamping as SetCellAttribute. width must be a boxed float; it is
	/// scaled by 20 into twips, so 36 gives 720. Cellx is the previous cell's Cellx plus this
	/// width, and cells after the range keep their old Cellx.
	/// </summary>
	internal void SetCellWidths(int range, object width)
	{
		if (cellFormats == null)
		{
			return;
		}
		int first = range & 255;
		int last = range >> 8;
		first = Math.Min(first, cellFormats.Count);
		last = Math.Min(last, cellFormats.Count);
		int i = first;
		while (i < last)
		{
			WelriTec.Formatting.CellFormat cellFormat = cellFormats.rxv(i);
			cellFormat.TwipCellWidth = (int)Math.Round((double)((float)width * 20f), 2);
			cellFormat.Cellx = (short)(((i != 0) ? cellFormats.rxv(i - 1).Cellx : 0) + cellFormats.rxv(i).TwipCellWidth);
			i++;
		}
	}

	/// <summary>
	/// Creates the row's list and registers it under 5100 before parsing, so later sprms of the row
	/// find it. Layout: a count byte, count+1 int16 boundaries (all stored under 5106, the first
	/// under 5102), then per-cell property blocks while fewer than length bytes have been consumed
	/// since start.
	/// </summary>
	internal void ReadTableDefinition(WelriTec.Formatting.RowFormat rowFormat, int length, DocumentVersion version)
	{
		cellFormats = new CellFormatList();
		rowFormat.SetAttr(5100, cellFormats);
		int start = (int)reader.BaseStream.Position;
		byte count = reader.ReadByte();
		int[] positions = new int[count + 1];
		for (int i = 0; i < positions.Length; i++)
		{
			positions[i] = reader.ReadInt16();
		}
		rowFormat.SetAttr(5106, positions);
		rowFormat.SetAttr(5102, (object)positions[0]);
		for (int index = 0; index < count; index++)
		{
			WelriTec.Formatting.CellFormat cellFormat = new WelriTec.Formatting.CellFormat();
			int readLength = (int)reader.BaseStream.Position - start;
			if (readLength < length)
			{
				PropertyWriterUtil.ibo(reader, cellFormat);
			}
			// Width is the gap between neighbouring boundaries: boundaries 0, 1440, 2880 give two
			// cells of 1440 twips with Cellx 1440 and 2880.
			int cellWidth = positions[index + 1] - positions[index];
			cellFormat.Cellx = (short)positions[index + 1];
			cellFormat.TwipCellWidth = cellWidth;
			// Word97 or older always takes twip widths from the boundaries. Up to Word2000 this
			// happens only when a cell lacks attribute 3014 or 3012. Newer versions keep what the
			// property block set. For example, 1440 twips become CellWidth 72.
			if (version <= DocumentVersion.Word97 || (version <= DocumentVersion.Word2000 && !(cellFormat.jdq(3014) && cellFormat.jdq(3012))))
			{
				cellFormat.WidthUnit = WidthType2.Twip;
				cellFormat.CellWidth = (float)cellWidth / 20f;
			}
			cellFormats.Add(cellFormat);
		}
	}

	/// <summary>
	/// Reads first, count and a two-byte width, then creates count - first cells (none when first
	/// &gt;= count), each with Top alignment, attribute 3180 set true and that twip width; the new
	/// list replaces the row's list.
	/// </summary>
	internal void ReadInsertedCells(WelriTec.Formatting.RowFormat rowFormat)
	{
		cellFormats = new CellFormatList();
		rowFormat.SetAttr(5100, cellFormats);
		int first = reader.ReadByte();
		int count = reader.ReadByte();
		int cellWidth = reader.ReadInt16();
		int i = first;
		while (i < count)
		{
			WelriTec.Formatting.CellFormat cellFormat = new WelriTec.Formatting.CellFormat();
			cellFormat.SetAttr(3060, (object)WelriTec.Documents.VerticalAlignment.Top);
			cellFormat.SetAttr(3180, (object)true);
			cellFormat.TwipCellWidth = cellWidth;
			cellFormats.Add(cellFormat);
			i++;
		}
	}

	/// <summary>
	/// Both operand bytes are read before any check, so the stream stays aligned even when the sprm
	/// is ignored. Cell first becomes Start and later cells up to last (exclusive, clamped) become
	/// Continue: first 1, last 4 gives Start at 1 and Continue at 2 and 3.
	/// </summary>
	internal void ReadVerticalMerges()
	{
		int first = reader.ReadByte();
		int last = reader.ReadByte();
		if (cellFormats == null || first >= cellFormats.Count)
		{
			return;
		}
		last = Math.Min(last, cellFormats.Count);
		cellFormats.rxv(first).SetAttr(3040, (object)WelriTec.Documents.CellMerge.Start);
		int i = first + 1;
		while (i < last)
		{
			cellFormats.rxv(i).SetAttr(3040, (object)WelriTec.Documents.CellMerge.Continue);
			i++;
		}
	}

	internal void ReadHorizontalMerges()
	{
		int index = reader.ReadByte();
		byte flags = reader.ReadByte();
		// Flag 1 means Continue, 3 means Start and any other value None; both bytes are read
		// before the bounds check.
		bool isMerged = flags == 1;
		bool isFirst = flags == 3;
		WelriTec.Documents.CellMerge cellMerge = (!isMerged) ? ((!isFirst) ? WelriTec.Documents.CellMerge.None : WelriTec.Documents.CellMerge.Start) : WelriTec.Documents.CellMerge.Continue;
		if (cellFormats == null || index >= cellFormats.Count)
		{
			return;
		}
		cellFormats.rxv(index).SetAttr(3030, (object)cellMerge);
	}

	/// <summary>
	/// Operands: first, last, a side mask and a preferred width (unit byte plus int16). Padding is
	/// stored as the value divided by 20 (100 gives 5) under one key per side bit, and each touched
	/// cell stops sharing the table's paddings. When padding.vqg() is false, nothing is applied.
	/// </summary>
	internal void ReadCellProperties()
	{
		int first = reader.ReadByte();
		int last = reader.ReadByte();
		BorderSide side = (BorderSide)reader.ReadByte();
		PreferredWidth2 padding = ReadPreferredWidth(reader);
		if (!padding.vqg() || cellFormats == null)
		{
			return;
		}
		first = Math.Min(first, cellFormats.Count);
		last = Math.Min(last, cellFormats.Count);
		int value = (int)padding.vqb();
		for (int i = first; i < last; i++)
		{
			WelriTec.Formatting.CellFormat cellFormat = cellFormats.rxv(i);
			cellFormat.SamePaddingsAsTable = false;
			if ((side & BorderSide.Top) != 0)
			{
				cellFormat.SetAttr(3070, (object)((float)value / 20f));
			}
			if ((side & BorderSide.Left) != 0)
			{
				cellFormat.SetAttr(3090, (object)((float)value / 20f));
			}
			if ((side & BorderSide.Bottom) != 0)
			{
				cellFormat.SetAttr(3080, (object)((float)value / 20f));
			}
			if ((side & BorderSide.Right) != 0)
			{
				cellFormat.SetAttr(3100, (object)((float)value / 20f));
			}
		}
	}

	/// <summary>
	/// The 80 form carries 2 bytes per cell from cell 0; other forms carry 10 bytes per cell from
	/// the first cell of their 22-cell group. A length whose remainder by 10 is neither 0 nor 4
	/// throws.
	/// </summary>
	internal void ReadShading(SprmCode code, int length)
	{
		if (code == SprmCode.TDefTableShd80)
		{
			int count = length / 2;
			for (int i = 0; i < count; i++)
			{
				ReadCellShading(reader, (WelriTec.Formatting.WordAttrCollection)GetCellFormatForRead(i), code);
			}
			return;
		}
		int remainder = length % 10;
		if (remainder != 0)
		{
			if (remainder != 4)
			{
				throw new InvalidOperationException(WelriTec.BookmarkStart.b("㌫䌭娯挱敳唵㤷挹祻㘽桿㴁嘃䕅佇妉ｃ㡍櫏䰑欓ᔕᴗ⡙★噝卟⁡儣㍥", 4));
			}
			length += 256;
		}
		// Example: a second-group code with length 40 reads cells 22 to 25.
		int start = GetShadingGroup(code) * 22;
		int end = start + length / 10;
		for (int j = start; j < end; j++)
		{
			ReadCellShading(reader, (WelriTec.Formatting.WordAttrCollection)GetCellFormatForRead(j), code);
		}
	}

	/// <summary>
	/// Returns a throwaway CellFormat for indices outside the list, so callers still consume the
	/// operand bytes of cells the row lacks.
	/// </summary>
	private WelriTec.Formatting.CellFormat GetCellFormatForRead(int index)
	{
		if (cellFormats != null && index >= 0 && index < cellFormats.Count)
		{
			return cellFormats.rxv(index);
		}
		return new WelriTec.Formatting.CellFormat();
	}

	/// <summary>
	/// Four style bytes per cell, in the order top, left, bottom, right; a style is kept only where
	/// the cell already has a border under that key.
	/// </summary>
	internal void ReadBorderStyles(int length)
	{
		int count = length / 4;
		for (int i = 0; i < count; i++)
		{
			WelriTec.Formatting.CellFormat cellFormat = GetCellFormatForRead(i);
			SetBorderStyle(cellFormat, 3110, (WelriTec.Documents.BorderStyle)(int)reader.ReadByte());
			SetBorderStyle(cellFormat, 3120, (WelriTec.Documents.BorderStyle)(int)reader.ReadByte());
			SetBorderStyle(cellFormat, 3130, (WelriTec.Documents.BorderStyle)(int)reader.ReadByte());
			SetBorderStyle(cellFormat, 3140, (WelriTec.Documents.BorderStyle)(int)reader.ReadByte());
		}
	}

	/// <summary>
	/// TSetBrc operands are decoded by BorderHelper.ibs and other codes by ibr, before the null
	/// check so the stream stays aligned. Each set side bit merges the border into the matching key
	/// of cells first to last (exclusive, clamped), so one sprm can set several sides.
	/// </summary>
	internal void ReadCellBorders(SprmCode code)
	{
		int first = reader.ReadByte();
		int last = reader.ReadByte();
		BorderSide side = (BorderSide)reader.ReadByte();
		WelriTec.Formatting.Border border;
		if (code == SprmCode.TSetBrc)
		{
			border = BorderHelper.ibs(reader, (WelriTec.Formatting.Border)null);
		}
		else
		{
			border = BorderHelper.ibr(reader, (WelriTec.Formatting.Border)null);
		}
		if (cellFormats == null)
		{
			return;
		}
		first = Math.Min(first, cellFormats.Count);
		last = Math.Min(last, cellFormats.Count);
		int i = first;
		while (i < last)
		{
			WelriTec.Formatting.CellFormat cellFormat = cellFormats.rxv(i);
			if ((side & BorderSide.Top) != 0)
			{
				MergeBorder(cellFormat, 3110, border);
			}
			if ((side & BorderSide.Left) != 0)
			{
				MergeBorder(cellFormat, 3120, border);
			}
			if ((side & BorderSide.Bottom) != 0)
			{
				MergeBorder(cellFormat, 3130, border);
			}
			if ((side & BorderSide.Right) != 0)
			{
				MergeBorder(cellFormat, 3140, border);
			}
			if ((side & BorderSide.DiagonalUp) != 0)
			{
				MergeBorder(cellFormat, 3160, border);
			}
			if ((side & BorderSide.DiagonalDown) != 0)
			{
				MergeBorder(cellFormat, 3150, border);
			}
			i++;
		}
	}

	/// <summary>
	/// Copies every property entry of source onto target, overwriting matching keys and leaving
	/// target's other keys as they were.
	/// </summary>
	private void CopyBorderProperties(WelriTec.Formatting.Border target, WelriTec.Formatting.Border source)
	{
		System.Collections.Generic.Dictionary<int, object> propertiesHash = source.PropertiesHash;
		System.Collections.IDictionaryEnumerator enumerator = propertiesHash.GetEnumerator();
		while (enumerator.MoveNext())
		{
			target[(int)enumerator.Key] = enumerator.Value;
		}
	}

	/// <summary>
	/// Each cell gets a four-byte packed ARGB colour, read even for skipped cells. Only cells that
	/// already have a border under the side's key are changed; codes outside the switch leave key
	/// 0.
	/// </summary>
	internal void ReadBorderColor(SprmCode code, int length)
	{
		int key = 0;
		WelriTec.Formatting.Border border = null;
		switch (code)
		{
		case SprmCode.TCellBrcTopColor:
			key = 3110;
			break;
		case SprmCode.TCellBrcLeftColor:
			key = 3120;
			break;
		case SprmCode.TCellBrcBottomColor:
			key = 3130;
			break;
		case SprmCode.TCellBrcRightColor:
			key = 3140;
			break;
		}
		int count = length / 4;
		for (int i = 0; i < count; i++)
		{
			int color = reader.ReadInt32();
			if (cellFormats == null || i >= cellFormats.Count || !cellFormats.rxv(i).jdq(key))
			{
				continue;
			}
			border = (WelriTec.Formatting.Border)cellFormats.rxv(i).dck(key);
			border.Color = ColorPalette3.FromPackedArgb(color);
		}
	}

	/// <summary>
	/// The operand packs the cell count into bits 8–15 and 360 into the upper 16 bits: 3 cells give
	/// 768 + 23592960 = 23593728. Counts above 255 would run into the 360 bits.
	/// </summary>
	internal void WriteCellCountMarker(bool skip)
	{
		if (!skip)
		{
			writer.WriteIntFlag(SprmCode.TInsert, (CellFormats.Count << 8) + (360 << 16));
		}
	}

	/// <summary>
	/// A run opens at a Start cell and closes at the next Start or None cell; Continue cells only
	/// extend it. For example, Start, Continue, None, Start, Continue gives TMerge(0, 2) and
	/// TMerge(3, 5).
	/// </summary>
	internal void WriteHorizontalMerges()
	{
		int start = -1;
		for (int i = 0; i < cellFormats.Count; i++)
		{
			WelriTec.Documents.CellMerge horizontalMerge = cellFormats.rxv(i).HorizontalMerge;
			if (horizontalMerge != WelriTec.Documents.CellMerge.Start && horizontalMerge != WelriTec.Documents.CellMerge.None)
			{
				continue;
			}
			if (start >= 0)
			{
				WriteMerge(start, i);
			}
			start = (horizontalMerge == WelriTec.Documents.CellMerge.Start) ? i : -1;
		}
		if (start >= 0)
		{
			WriteMerge(start, cellFormats.Count);
		}
	}

	/// <summary>
	/// With sortRows, the list, key 3012 and TCellWidth go to CellAttributeCollector.SortRows with
	/// this instance as the ISprmSerializer. Otherwise only cells whose unit is None or Auto get a
	/// one-cell TCellWidth, with unit 3 and their twip width.
	/// </summary>
	internal void WriteCellWidths(bool sortRows)
	{
		if (sortRows)
		{
			CellAttributeCollector.SortRows(cellFormats, 3012, SprmCode.TCellWidth, (ISprmSerializer)this);
			return;
		}
		for (int i = 0; i < cellFormats.Count; i++)
		{
			switch (cellFormats.rxv(i).WidthUnit)
			{
			case WidthType2.None:
			case WidthType2.Auto:
				WriteCellWidth(i, i + 1, 3, cellFormats.rxv(i).TwipCellWidth);
				break;
			}
		}
	}

	/// <summary>
	/// Writes one TVertMerge per merged cell, with flag 3 for Start and 1 for Continue; unmerged
	/// cells write nothing.
	/// </summary>
	internal void ApplyVerticalMerges()
	{
		for (int i = 0; i < cellFormats.Count; i++)
		{
			switch (cellFormats.rxv(i).VerticalMerge)
			{
			case WelriTec.Documents.CellMerge.Start:
				WriteVerticalMerge(i, 3);
				break;
			case WelriTec.Documents.CellMerge.Continue:
				WriteVerticalMerge(i, 1);
				break;
			}
		}
	}

	/// <summary>
	/// Runs the single-argument overload against formats, then puts the previous list back.
	/// </summary>
	internal void WriteCellSprm(CellFormatList formats, SprmCode code)
	{
		CellFormatList previous = cellFormats;
		cellFormats = formats;
		WriteCellSprm(code);
		cellFormats = previous;
	}

	/// <summary>
	/// Writes nothing when no cell of the code's group has attribute 3170. The 80 form covers every
	/// cell. Other codes cover their 22-cell group and return early when the row ends before the
	/// group starts. The one-byte length is checked against 220 before anything is written.
	/// </summary>
	internal void WriteCellSprm(SprmCode code)
	{
		if (!HasCellShading(code))
		{
			return;
		}
		int group = GetShadingGroup(code);
		bool isNewFormat = code != SprmCode.TDefTableShd80;
		int first;
		int last;
		if (!isNewFormat)
		{
			first = 0;
			last = cellFormats.Count;
		}
		else
		{
			first = group * 22;
			if (first >= cellFormats.Count)
			{
				return;
			}
			last = Math.Min(cellFormats.Count, (group + 1) * 22);
		}
		int size = (last - first) * BorderCodec.GetVersionSize(isNewFormat);
		if (size > 220)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 5));
		}
		writer.WriteFlagKind(code);
		writer.Write((byte)size);
		for (int i = first; i < last; i++)
		{
			// A cell without shading, or whose shading has an owner, gets the default shading, so
			// the operand keeps one entry per cell.
			ColorBorder shading = (ColorBorder)cellFormats.rxv(i).dcj(3170);
			if (shading == null || shading.OwnerBase != null)
			{
				shading = defaultShading;
			}
			BorderCodec.WriteBorderVersioned(shading, (BinaryWriter)writer, isNewFormat);
		}
	}

	/// <summary>
	/// Maps each shading sprm to its group, 0, 1 or 2, that is the first, second or third set of 22
	/// cells; other codes throw.
	/// </summary>
	private static int GetShadingGroup(SprmCode code)
	{
		switch (code)
		{
		case SprmCode.TDefTableShd80:
		case SprmCode.TDefTableShd:
		case SprmCode.TDefTableShdRaw:
			return 0;
		case SprmCode.TDefTableShd2nd:
		case SprmCode.TDefTableShdRaw2nd:
			return 1;
		case SprmCode.TDefTableShd3rd:
		case SprmCode.TDefTableShdRaw3rd:
			return 2;
		default:
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 0));
		}
	}

	/// <summary>
	/// Looks only at cells group*22 to (group+1)*22, clamped to Count.
	/// </summary>
	private bool HasCellShading(SprmCode code)
	{
		int group = GetShadingGroup(code);
		int first = group * 22;
		int last = Math.Min(cellFormats.Count, (group + 1) * 22);
		for (int i = first; i < last; i++)
		{
			if (cellFormats.rxv(i).jdq(3170))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Operand length is a count byte, Count+1 two-byte boundaries, 20 bytes per cell and one more
	/// byte, so 2 cells give 48. Boundaries begin at start or alternateStart plus offset and add
	/// each TwipCellWidth: start 0, offset 108 and widths 1440, 1440 give 108, 1548, 2988.
	/// </summary>
	internal void WriteTableDefinition(bool useAlternateStart, int start, int alternateStart, int offset)
	{
		writer.WriteFlagKind(SprmCode.TDefTable);
		int size = 1 + (cellFormats.Count + 1) * 2 + cellFormats.Count * 20 + 1;
		writer.Write((short)size);
		writer.Write((byte)cellFormats.Count);
		int position = (useAlternateStart ? alternateStart : start) + offset;
		writer.Write((short)position);
		for (int j = 0; j < cellFormats.Count; j++)
		{
			position += cellFormats.rxv(j).TwipCellWidth;
			writer.Write((short)position);
		}
		for (int i = 0; i < cellFormats.Count; i++)
		{
			PropertyWriterUtil.ibo(cellFormats.rxv(i), (BinaryWriter)writer);
		}
	}

	/// <summary>
	/// Writes the four side colour sprms in the order top, left, bottom, right.
	/// </summary>
	internal void WriteTableBorders()
	{
		WriteBorderColors(SprmCode.TCellBrcTopColor, 3110);
		WriteBorderColors(SprmCode.TCellBrcLeftColor, 3120);
		WriteBorderColors(SprmCode.TCellBrcBottomColor, 3130);
		WriteBorderColors(SprmCode.TCellBrcRightColor, 3140);
	}

	/// <summary>
	/// The length byte is Count*4, which fits only up to 63 cells. Null or default borders write
	/// the default border's colour, keeping one entry per cell.
	/// </summary>
	private void WriteBorderColors(SprmCode code, int key)
	{
		if (cellFormats == null)
		{
			return;
		}
		writer.WriteFlagKind(code);
		writer.Write((byte)(cellFormats.Count * 4));
		for (int i = 0; i < cellFormats.Count; i++)
		{
			WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)cellFormats.rxv(i).dcj(key);
			if (border == null || border.IsDefault)
			{
				border = defaultBorder;
			}
			writer.Write(ColorPalette3.ToPackedArgb(border.Color));
		}
	}

	/// <summary>
	/// Length 5, then first, last, a unit byte and a two-byte value.
	/// </summary>
	private void WriteCellWidth(int firstCell, int lastCell, int unit, int value)
	{
		writer.WriteFlagKind(SprmCode.TCellWidth);
		writer.Write((byte)5);
		writer.Write((byte)firstCell);
		writer.Write((byte)lastCell);
		writer.Write((byte)unit);
		writer.Write((short)value);
	}

	private void WriteMerge(int firstCell, int lastCell)
	{
		writer.WriteFlagKind(SprmCode.TMerge);
		writer.Write((byte)firstCell);
		writer.Write((byte)lastCell);
	}

	private void WriteVerticalMerge(int cell, int mergeFlags)
	{
		writer.WriteFlagKind(SprmCode.TVertMerge);
		writer.Write((byte)2);
		writer.Write((byte)cell);
		writer.Write((byte)mergeFlags);
	}

	/// <summary>
	/// Each diagonal is written twice, in the TSetBrc80 and the TSetBrc encoding; WriteBorder drops
	/// null or default borders.
	/// </summary>
	internal void WriteCellBorders()
	{
		if (cellFormats == null)
		{
			return;
		}
		for (int i = 0; i < cellFormats.Count; i++)
		{
			WriteBorder(i, i + 1, (WelriTec.Formatting.Border)cellFormats.rxv(i).dcj(3150), BorderSide.DiagonalDown, SprmCode.TSetBrc80);
			WriteBorder(i, i + 1, (WelriTec.Formatting.Border)cellFormats.rxv(i).dcj(3150), BorderSide.DiagonalDown, SprmCode.TSetBrc);
			WriteBorder(i, i + 1, (WelriTec.Formatting.Border)cellFormats.rxv(i).dcj(3160), BorderSide.DiagonalUp, SprmCode.TSetBrc80);
			WriteBorder(i, i + 1, (WelriTec.Formatting.Border)cellFormats.rxv(i).dcj(3160), BorderSide.DiagonalUp, SprmCode.TSetBrc);
		}
	}

	/// <summary>
	/// Operand length is 3 plus the size BorderHelper.ibs reports for the chosen encoding. A border
	/// equal to a new Border reaches the encoder as null.
	/// </summary>
	private void WriteBorder(int firstCell, int lastCell, WelriTec.Formatting.Border border, BorderSide side, SprmCode code)
	{
		if (border == null || border.IsDefault)
		{
			return;
		}
		writer.WriteFlagKind(code);
		int size = 3 + BorderHelper.ibs(code == SprmCode.TSetBrc);
		writer.Write((byte)size);
		writer.Write((byte)firstCell);
		writer.Write((byte)lastCell);
		writer.Write((byte)side);
		WelriTec.Formatting.Border value = null;
		if (!border.Equals(new WelriTec.Formatting.Border()))
		{
			value = border;
		}
		BorderHelper.ibs(value, (BinaryWriter)writer, false, code == SprmCode.TSetBrc);
	}

	/// <summary>
	/// The 80 form decodes with ReadBorder and the others with ReadColorBorder, both given the
	/// cell's current shading; a null result leaves 3170 unchanged.
	/// </summary>
	private static void ReadCellShading(BinaryReader source, WelriTec.Formatting.WordAttrCollection attributes, SprmCode code)
	{
		ColorBorder current = (ColorBorder)attributes.dcj(3170);
		ColorBorder shading = null;
		shading = ((code == SprmCode.TDefTableShd80) ? BorderCodec.ReadBorder(source, current) : BorderCodec.ReadColorBorder(source, current));
		if (shading != null)
		{
			attributes.SetAttr(3170, shading);
		}
	}

	private static PreferredWidth2 ReadPreferredWidth(BinaryReader source)
	{
		WidthType2 unit = (WidthType2)source.ReadByte();
		short value = source.ReadInt16();
		return new PreferredWidth2(unit, value);
	}

	/// <summary>
	/// Fetches the cell's border for key through dcl. A non-null source is copied onto it; a null
	/// source stores that border under the key.
	/// </summary>
	private void MergeBorder(WelriTec.Formatting.CellFormat cellFormat, int key, WelriTec.Formatting.Border source)
	{
		WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)cellFormat.dcl(key);
		if (source != null)
		{
			CopyBorderProperties(border, source);
		}
		else
		{
			cellFormat.SetAttr(key, border);
		}
	}

	private static void SetBorderStyle(WelriTec.Formatting.CellFormat cellFormat, int key, WelriTec.Documents.BorderStyle style)
	{
		WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)cellFormat.dcj(key);
		if (border != null)
		{
			border.BorderType = style;
		}
	}

	private static int GetBorderKey(BorderSide side)
	{
		switch (side)
		{
		case BorderSide.Top:
			return 3110;
		case BorderSide.Left:
			return 3120;
		case BorderSide.Bottom:
			return 3130;
		case BorderSide.Right:
			return 3140;
		case BorderSide.DiagonalDown:
			return 3150;
		case BorderSide.DiagonalUp:
			return 3160;
		default:
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Diagonals have no padding key and map to 0.
	/// </summary>
	private static int GetPaddingKey(BorderSide side)
	{
		switch (side)
		{
		case BorderSide.Top:
			return 3070;
		case BorderSide.Left:
			return 3090;
		case BorderSide.Bottom:
			return 3080;
		case BorderSide.Right:
			return 3100;
		case BorderSide.DiagonalDown:
			return 0;
		case BorderSide.DiagonalUp:
			return 0;
		default:
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Must be set, or filled by a read method, before the write methods; most of them use it
	/// without a null check.
	/// </summary>
	internal CellFormatList CellFormats
	{
		get
		{
			return cellFormats;
		}
		set
		{
			cellFormats = value;
		}
	}

	internal BinaryReader Reader
	{
		set
		{
			reader = value;
		}
	}

	internal ShapeWriter3 Writer
	{
		set
		{
			writer = value;
		}
	}
}
