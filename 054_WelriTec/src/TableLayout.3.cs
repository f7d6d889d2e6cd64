using System;

[CLSCompliant(false)]
internal class TableLayout
{
	private int columnCount;

	private TableCell2[] cells;

	private ShadingRecord[] cellFormats;

	private ShadingRecord tableFormat;

	internal int cellRecordSize = 20; // (0x14) 

	internal int cellBlockSize = 22; // (0x16) 

	internal short[] columnBounds;

	private RowFormat2[] rowFormats;

	private RowFormat2 defaultRowFormat;

	private bool autoFitEnabled;

	private bool fixedWidth;

	private short tableIndent;

	private bool headerRowRepeated;

	private bool overlapDisallowed;

	private WelriTec.HorizontalPosition horizontalFramePosition;

	private WelriTec.VerticalPosition verticalFramePosition;

	private short leftTextDistance;

	private short topTextDistance;

	private WelriTec.HorizontalRelation horizontalAnchor;

	private WelriTec.VerticalRelation verticalAnchor;

	private short textWrapGap;

	private short frameBorderGap;

	private short verticalSpacing;

	private short horizontalSpacing;

	private bool frameLocked;

	private short paddingWidth;

	private WelriTec.FtsWidth preferredWidthUnit;

	private int styleIndex = -1;

	private WelriTec.LayoutType layoutMode = WelriTec.LayoutType.AutoFit;

	private bool autoResize = true;

	internal TableCell2 this[int A_0]
	{
		get
		{
			return cells[A_0];
		}
	}

	internal ShadingRecord GetTableFormat()
	{
		return tableFormat;
	}

	internal ShadingRecord[] GetCellFormats()
	{
		return cellFormats;
	}

	internal int GetColumnCount()
	{
		return columnCount;
	}

	internal void SetColumnCount(int A_0)
	{
		columnCount = A_0;
	}

	internal short GetFirstBoundary()
	{
		return columnBounds[0];
	}

	internal void ShiftColumnBounds(short A_0)
	{
		short num = columnBounds[0];
		columnBounds[0] = A_0;
		for (int i = 1; i < columnBounds.Length; i++)
		{
			columnBounds[i] += (short)(A_0 - num);
		}
	}

	internal RowFormat2[] GetRowFormats()
	{
		return rowFormats;
	}

	internal RowFormat2 GetDefaultRowFormat()
	{
		return defaultRowFormat;
	}

	internal bool IsAutoFitEnabled()
	{
		return autoFitEnabled;
	}

	internal void SetAutoFitEnabled(bool A_0)
	{
		autoFitEnabled = A_0;
	}

	internal int GetStyleIndex()
	{
		return styleIndex;
	}

	internal void SetStyleIndex(int A_0)
	{
		styleIndex = A_0;
	}

	internal bool IsFixedWidth()
	{
		return fixedWidth;
	}

	internal void SetFixedWidth(bool A_0)
	{
		fixedWidth = A_0;
	}

	internal WelriTec.LayoutType GetLayoutMode()
	{
		return layoutMode;
	}

	internal void SetLayoutMode(WelriTec.LayoutType A_0)
	{
		layoutMode = A_0;
	}

	internal short GetTableIndent()
	{
		return tableIndent;
	}

	internal void SetTableIndent(short A_0)
	{
		tableIndent = A_0;
	}

	internal bool IsHeaderRowRepeated()
	{
		return headerRowRepeated;
	}

	internal void SetHeaderRowRepeated(bool A_0)
	{
		headerRowRepeated = A_0;
	}

	internal bool IsOverlapDisallowed()
	{
		return overlapDisallowed;
	}

	internal void SetOverlapDisallowed(bool A_0)
	{
		overlapDisallowed = A_0;
	}

	internal short GetPaddingWidth()
	{
		return paddingWidth;
	}

	internal void SetPaddingWidth(short A_0)
	{
		paddingWidth = A_0;
	}

	internal WelriTec.FtsWidth GetPreferredWidthUnit()
	{
		return preferredWidthUnit;
	}

	internal void SetPreferredWidthUnit(WelriTec.FtsWidth A_0)
	{
		preferredWidthUnit = A_0;
	}

	internal bool IsFrameLocked()
	{
		return frameLocked;
	}

	internal void SetFrameLocked(bool A_0)
	{
		frameLocked = A_0;
	}

	internal WelriTec.HorizontalPosition GetHorizontalFramePosition()
	{
		return horizontalFramePosition;
	}

	internal void SetHorizontalFramePosition(WelriTec.HorizontalPosition A_0)
	{
		horizontalFramePosition = A_0;
	}

	internal WelriTec.VerticalPosition GetVerticalFramePosition()
	{
		return verticalFramePosition;
	}

	internal void SetVerticalFramePosition(WelriTec.VerticalPosition A_0)
	{
		verticalFramePosition = A_0;
	}

	internal short GetLeftTextDistance()
	{
		return leftTextDistance;
	}

	internal void SetLeftTextDistance(short A_0)
	{
		leftTextDistance = A_0;
	}

	internal short GetTopTextDistance()
	{
		return topTextDistance;
	}

	internal void SetTopTextDistance(short A_0)
	{
		topTextDistance = A_0;
	}

	internal WelriTec.HorizontalRelation GetHorizontalAnchor()
	{
		return horizontalAnchor;
	}

	internal void SetHorizontalAnchor(WelriTec.HorizontalRelation A_0)
	{
		horizontalAnchor = A_0;
	}

	internal WelriTec.VerticalRelation GetVerticalAnchor()
	{
		return verticalAnchor;
	}

	internal void SetVerticalAnchor(WelriTec.VerticalRelation A_0)
	{
		verticalAnchor = A_0;
	}

	internal short GetTextWrapGap()
	{
		return textWrapGap;
	}

	internal void SetTextWrapGap(short A_0)
	{
		textWrapGap = A_0;
	}

	internal short GetFrameBorderGap()
	{
		return frameBorderGap;
	}

	internal void SetFrameBorderGap(short A_0)
	{
		frameBorderGap = A_0;
	}

	internal bool IsAutoResize()
	{
		return autoResize;
	}

	internal void SetAutoResize(bool A_0)
	{
		autoResize = A_0;
	}

	internal short GetVerticalSpacing()
	{
		return verticalSpacing;
	}

	internal void SetVerticalSpacing(short A_0)
	{
		verticalSpacing = A_0;
	}

	internal short GetHorizontalSpacing()
	{
		return horizontalSpacing;
	}

	internal void SetHorizontalSpacing(short A_0)
	{
		horizontalSpacing = A_0;
	}

	internal TableLayout(int A_0)
	{
		if (A_0 > 63)
		{
			throw new System.Exception(Spire.CompoundFile.Doc.ClipboardData.b("\u0003\u0010ÈÂ", 1));
		}
		columnCount = A_0;
		cells = new TableCell2[columnCount];
		cellFormats = new ShadingRecord[columnCount];
		tableFormat = new ShadingRecord();
		rowFormats = new RowFormat2[columnCount];
		defaultRowFormat = new RowFormat2();
		for (int i = 0; i < columnCount; i++)
		{
			cells[i] = new TableCell2();
			cellFormats[i] = new ShadingRecord();
			rowFormats[i] = new RowFormat2();
			rowFormats[i].pan(i);
		}
		columnBounds = new short[columnCount + 1];
		short num = 0;
		if (columnCount > 0)
		{
			num = (short)(8000 / columnCount);
		}
		columnBounds[0] = 0;
		for (int i = 1; i < columnCount + 1; i++)
		{
			columnBounds[i] = (short)(columnBounds[i - 1] + num);
		}
	}

	internal TableLayout(SprmCollection A_0)
	{
		ReadSprms(A_0);
	}

	internal TableLayout()
	{
	}

#if WELRITEC_DOC_WRITER_UNUSED // the .doc table sprms (TAP) writer: called only by PropertyCollection.SetCursor, whose one caller (the ParagraphProperties2.Outline setter) is set only by the out .doc writer (ChunkWriter)
	internal void WriteSprms(SprmCollection A_0)
	{
		A_0.__n5feceb66ffc86f38d952786c(38402, new byte[2] { 108, 0 });
		A_0.__n5feceb66ffc86f38d952786c(13316, IsAutoFitEnabled() ? (byte)1 : (byte)0);
		if (tableIndent != 0)
		{
			A_0.__n5feceb66ffc86f38d952786c(37895, tableIndent);
		}
		WriteBounds(A_0);
		short[] array5 = new short[columnCount];
		for (int i = 0; i < columnCount; i++)
		{
			array5[i] = cellFormats[i].ToInt16();
		}
		byte[] array6 = new byte[columnCount * 2];
		System.Buffer.BlockCopy((System.Array)array5, 0, (System.Array)array6, 0, array6.Length);
		A_0.__n5feceb66ffc86f38d952786c(54793, array6);
		if (headerRowRepeated)
		{
			A_0.__n5feceb66ffc86f38d952786c(22027, headerRowRepeated);
		}
		WriteCellFormats(A_0);
		WriteFramePosition(A_0);
		byte[] b = new byte[3];
		if (fixedWidth)
		{
			b[0] = 1;
		}
		else if (GetPreferredWidthUnit() == WelriTec.FtsWidth.Percentage)
		{
			b[0] = 2;
		}
		else
		{
			b[0] = 3;
		}
		byte[] bytes2 = BitConverter.GetBytes(GetPaddingWidth());
		if (!fixedWidth)
		{
			b[1] = bytes2[0];
			b[2] = bytes2[1];
		}
		A_0.__n5feceb66ffc86f38d952786c(62996, b);
		if (layoutMode == WelriTec.LayoutType.AutoFit)
		{
			A_0.__n5feceb66ffc86f38d952786c(13845, true);
		}
		else if (A_0.vhg(13845))
		{
			A_0.vhc(13845);
		}
		WriteCellAttributes(A_0);
		A_0.__n5feceb66ffc86f38d952786c(37918, GetHorizontalSpacing());
		if (GetFrameBorderGap() != 0)
		{
			A_0.__n5feceb66ffc86f38d952786c(37919, GetFrameBorderGap());
		}
		A_0.__n5feceb66ffc86f38d952786c(13413, !IsAutoResize());
		WriteRowFormats(A_0);
		if (styleIndex >= 0)
		{
			byte[] array2 = new byte[6] { 0, 1, 15, 3, 0, 0 };
			byte[] bytes = BitConverter.GetBytes((ushort)styleIndex);
			bytes.CopyTo(array2, 4);
			A_0.__n5feceb66ffc86f38d952786c(54835, array2);
		}
		WriteDefaultRowFormat(A_0);
		if (tableFormat != null && tableFormat.hpy() != System.Drawing.Color.Empty)
		{
			byte[] array = tableFormat.ToBytes();
			A_0.__n5feceb66ffc86f38d952786c(54880, array);
		}
	}
#endif

	internal void ReadSprms(SprmCollection A_0)
	{
		ReadCells(A_0);
		ReadCellFormats(A_0);
		ReadRowFormats(A_0);
		ReadDefaultRowGroup(A_0);
		WriteTableFrameSprms(A_0);
		SetAutoFitEnabled(A_0.vhg(13316, 0) == 1);
		byte[] array = A_0.vhi(54835);
		if (array != null && array.Length == 6)
		{
			styleIndex = BitConverter.ToUInt16(array, 4);
		}
		tableIndent = A_0.vhg(37895, (short)0);
		bool flag = A_0.vhg(13845, false);
		fixedWidth = flag;
		if (flag)
		{
			layoutMode = WelriTec.LayoutType.AutoFit;
		}
		else
		{
			layoutMode = WelriTec.LayoutType.Fixed;
		}
		headerRowRepeated = A_0.vhg(22027, false);
		ReadCellAttributes(A_0);
	}

	internal short GetColumnWidth(int A_0)
	{
		if (A_0 > columnBounds.Length - 2)
		{
			throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("\u0016\u0010ãÙüº\u0014", 12));
		}
		return (short)(columnBounds[A_0 + 1] - columnBounds[A_0]);
	}

	internal void SetColumnWidth(int A_0, short A_1)
	{
		if (A_0 > columnBounds.Length - 2)
		{
			throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("1\u0014ÓÏÞ¼Â", 3));
		}
		columnBounds[A_0 + 1] = (short)(A_1 + columnBounds[A_0]);
	}

	internal void ReadCells(SprmCollection A_0)
	{
		byte[] array = A_0.vhi(54792);
		if (array == null)
		{
			throw new System.ArgumentException();
		}
		columnCount = array[0];
		if (columnCount < 1)
		{
			throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("\u0003\u001fÞÙÔ¾ÒÅ¾", 13) + columnCount + Spire.CompoundFile.Doc.ClipboardData.b("ùÈÜ¹µÛ\u0011", 13));
		}
		cells = new TableCell2[columnCount];
		byte[] dst = new byte[(columnCount + 1) * 2];
		int num = 1 + 2 * (columnCount + 1);
		int num3 = 1 + 2 * (columnCount + 1);
		for (int num2 = 1; num2 < num3 && num2 < array.Length; num2++)
		{
			dst[num2 - 1] = array[num2];
		}
		columnBounds = new short[columnCount + 1];
		System.Buffer.BlockCopy((System.Array)dst, 0, (System.Array)columnBounds, 0, dst.Length);
		for (int i = 0; i < columnCount; i++)
		{
			if (num + cellRecordSize <= array.Length)
			{
				cells[i] = new TableCell2(array, num);
			}
			else
			{
				cells[i] = new TableCell2();
			}
			num += cellRecordSize;
		}
	}

	private void ReadCellFormats(SprmCollection A_0)
	{
		WordSprm wordSprm = A_0[54880];
		if (wordSprm != null)
		{
			tableFormat = new ShadingRecord();
			if (wordSprm.GetOperandBytes().Length == 2)
			{
				tableFormat = new ShadingRecord(wordSprm.GetOperandInt16());
			}
			else if (wordSprm.GetOperandBytes().Length == 10)
			{
				tableFormat.Parse(wordSprm.GetOperandBytes(), 0);
			}
		}
		cellFormats = new ShadingRecord[columnCount];
		for (int i = 0; i < cellFormats.Length; i++)
		{
			cellFormats[i] = new ShadingRecord();
		}
		int num = 0;
		byte[] array = A_0.vhi(54793);
		if (array != null)
		{
			for (int num2 = 0; num2 < columnCount && array.Length >= num + 2; num2++)
			{
				cellFormats[num2] = new ShadingRecord(BitConverter.ToInt16(array, num));
				num += 2;
			}
		}
		byte[] array2 = A_0.vhi(54896);
		array = A_0.vhi(54802);
		if (array2 != null)
		{
			array = array2;
		}
		if (array == null)
		{
			return;
		}
		num = 0;
		for (int num3 = 0; num3 < columnCount && array.Length > num; num3++)
		{
			cellFormats[num3].Parse(array, num);
			num += 10;
		}
	}

	private void ReadRowFormats(SprmCollection A_0)
	{
		rowFormats = new RowFormat2[columnCount];
		System.Collections.IEnumerator enumerator = A_0.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				WordSprm wordSprm = (WordSprm)enumerator.Current;
				if (wordSprm.GetRawValue() != 54834)
				{
					continue;
				}
				byte[] bytes = wordSprm.GetOperandBytes();
				if (bytes == null || bytes.Length < 2)
				{
					continue;
				}
				byte b = bytes[0];
				byte b2 = bytes[1];
				if (b >= rowFormats.Length)
				{
					continue;
				}
				if (rowFormats[b] == null)
				{
					rowFormats[b] = new RowFormat2(wordSprm);
				}
				else
				{
					rowFormats[b].pan(wordSprm);
				}
				for (int num = b + 1; num < b2 && num < rowFormats.Length; num++)
				{
					rowFormats[num] = rowFormats[b].pas();
					rowFormats[num].pan(num);
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	internal void ReadDefaultRowGroup(SprmCollection A_0)
	{
		System.Collections.IEnumerator enumerator = A_0.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				WordSprm wordSprm = (WordSprm)enumerator.Current;
				if (wordSprm.GetRawValue() != 54836)
				{
					continue;
				}
				if (defaultRowFormat != null)
				{
					defaultRowFormat.pan(wordSprm);
				}
				else
				{
					defaultRowFormat = new RowFormat2(wordSprm);
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	private void ReadCellAttributes(SprmCollection A_0)
	{
		uint[] A_2 = new uint[columnCount];
		uint[] A_3 = new uint[columnCount];
		uint[] A_4 = new uint[columnCount];
		uint[] A_5 = new uint[columnCount];
		ReadUInt32Array(A_0, 54810, ref A_2);
		ReadUInt32Array(A_0, 54811, ref A_3);
		ReadUInt32Array(A_0, 54812, ref A_4);
		ReadUInt32Array(A_0, 54813, ref A_5);
		if (A_2 != null && A_2.Length == columnCount && A_3 != null && A_3.Length == columnCount && A_4 != null && A_4.Length == columnCount && A_5 != null && A_5.Length == columnCount)
		{
			for (int i = 0; i < columnCount; i++)
			{
				cells[i].sii(A_2[i]);
				cells[i].__n6b86b273ff34fce19d6b804e(A_3[i]);
				cells[i].__n5feceb66ffc86f38d952786c(A_4[i]);
				cells[i].sie(A_5[i]);
			}
		}
	}

	private void ReadUInt32Array(SprmCollection A_0, int A_1, ref uint[] A_2)
	{
		byte[] array = A_0.vhi(A_1);
		if (array == null || array.Length != columnCount * 4 || columnCount <= 0)
		{
			return;
		}
		A_2 = new uint[columnCount];
		for (int i = 0; i < columnCount; i++)
		{
			uint num = BitConverter.ToUInt32(array, i * 4);
			A_2[i] = num;
		}
	}

#if WELRITEC_DOC_WRITER_UNUSED // sprmTDefTable writer: called only by WriteSprms (under the same #if)
	internal void WriteBounds(SprmCollection A_0)
	{
		byte[] array = null;
		if (columnCount != cells.Length)
		{
			columnCount = cells.Length;
		}
		if (columnCount == 0)
		{
			return;
		}
		int num = columnCount * (cellRecordSize + 2) + 3;
		array = new byte[num];
		byte[] array2 = new byte[columnBounds.Length * 2 + 2];
		int num2 = 1 + 2 * (columnCount + 1);
		System.Buffer.BlockCopy((System.Array)columnBounds, 0, (System.Array)array2, 0, columnBounds.Length * 2);
		array[0] = (byte)columnCount;
		array2.CopyTo((System.Array)array, 1);
		for (int i = 0; i < columnCount; i++)
		{
			NormalizeCellBorders(i);
			cells[i].dvw(array, num2);
			num2 += cellRecordSize;
		}
		A_0.__n5feceb66ffc86f38d952786c(54792, array);
	}
#endif

	internal bool AreColumnBoundsSet()
	{
		if (columnBounds == null || columnBounds.Length < 1)
		{
			return false;
		}
		short[] array = columnBounds;
		foreach (short num in array)
		{
			if (num != 0)
			{
				return false;
			}
		}
		return true;
	}

	private void WriteCellFormats(SprmCollection A_0)
	{
		int num = 0;
		int[] array = null;
		int num2 = 0;
		int num3 = 0;
		array = new int[3] { 54802, 54806, 54796 };
		while (num3 < columnCount)
		{
			num = cellBlockSize;
			if (columnCount - num3 < cellBlockSize)
			{
				num = columnCount - num3;
			}
			for (num2 = 0; num2 < array.Length; num2++)
			{
				WriteCellFormatBlock(A_0, array[num2], num3, num);
			}
			num3 += num;
		}
	}

	private void WriteCellFormatBlock(SprmCollection A_0, int A_1, int A_2, int A_3)
	{
		int num = A_2 + A_3;
		byte[] array = new byte[A_3 * 10];
		int num2 = 0;
		int num3 = A_2;
		while (num3 < num)
		{
			byte[] array2 = cellFormats[num3].ToBytes();
			array2.CopyTo(array, num2);
			num2 += 10;
			num3++;
		}
		A_0.__n5feceb66ffc86f38d952786c(A_1, array);
		if (A_1 == 54802)
		{
			A_0.__n5feceb66ffc86f38d952786c(54896, array);
		}
	}

	private void WriteRowFormats(SprmCollection A_0)
	{
		if (rowFormats == null)
		{
			return;
		}
		for (int num = 0; num < rowFormats.Length; num++)
		{
			if (rowFormats[num] != null && !rowFormats[num].par())
			{
				rowFormats[num].pan(A_0, 54834, num);
			}
		}
	}

	private void WriteDefaultRowFormat(SprmCollection A_0)
	{
		if (defaultRowFormat != null && !defaultRowFormat.par())
		{
			defaultRowFormat.pan(A_0, 54836, 0);
		}
	}

	private void WriteCellAttributes(SprmCollection A_0)
	{
		uint[] array = new uint[columnCount];
		uint[] array2 = new uint[columnCount];
		uint[] array3 = new uint[columnCount];
		uint[] array4 = new uint[columnCount];
		for (int num = 0; num < columnCount; num++)
		{
			array[num] = cells[num].sie();
			array2[num] = cells[num].sir();
			array3[num] = cells[num].sis();
			array4[num] = cells[num].sit();
		}
		WriteUInt32Array(A_0, 54810, array);
		WriteUInt32Array(A_0, 54811, array2);
		WriteUInt32Array(A_0, 54812, array3);
		WriteUInt32Array(A_0, 54813, array4);
	}

	private void WriteUInt32Array(SprmCollection A_0, int A_1, uint[] A_2)
	{
		byte[] array = null;
		if (columnCount <= 0)
		{
			return;
		}
		array = new byte[columnCount * 4];
		for (uint num2 = 0u; num2 < columnCount; num2++)
		{
			byte[] bytes = BitConverter.GetBytes(A_2[num2]);
			bytes.CopyTo(array, (int)(num2 * 4));
		}
		A_0.__n5feceb66ffc86f38d952786c(A_1, array);
	}

#if WELRITEC_DOC_WRITER_UNUSED // called only by WriteBounds (under the same #if); its TC border accessors sig/sii/siq/sib are settled by no twin
	private void NormalizeCellBorders(int A_0)
	{
		if (cells[A_0].sig().phv() == 255 && cells[A_0].sig().phx() == 255)
		{
			cells[A_0].sig().pid(byte.MaxValue);
			cells[A_0].sig().phz(byte.MaxValue);
		}
		if (cells[A_0].sii().phv() == 255 && cells[A_0].sii().phx() == 255)
		{
			cells[A_0].sii().pid(byte.MaxValue);
			cells[A_0].sii().phz(byte.MaxValue);
		}
		if (cells[A_0].siq().phv() == 255 && cells[A_0].siq().phx() == 255)
		{
			cells[A_0].siq().pid(byte.MaxValue);
			cells[A_0].siq().phz(byte.MaxValue);
		}
		if (cells[A_0].sib().phv() == 255 && cells[A_0].sib().phx() == 255)
		{
			cells[A_0].sib().pid(byte.MaxValue);
			cells[A_0].sib().phz(byte.MaxValue);
		}
	}
#endif

	private void WriteFramePosition(SprmCollection A_0)
	{
		if (!IsFrameLocked())
		{
			return;
		}
		byte b = (byte)((((byte)GetHorizontalAnchor() << 2) | (byte)GetVerticalAnchor()) << 4);
		A_0.__n5feceb66ffc86f38d952786c(13837, b);
		if (GetLeftTextDistance() > 0 && GetHorizontalFramePosition() == WelriTec.HorizontalPosition.Left)
		{
			A_0.__n5feceb66ffc86f38d952786c(37902, GetLeftTextDistance());
		}
		else if (GetHorizontalFramePosition() == WelriTec.HorizontalPosition.Center)
		{
			A_0.__n5feceb66ffc86f38d952786c(37902, (short)(-4));
		}
		else if (GetHorizontalFramePosition() == WelriTec.HorizontalPosition.Right)
		{
			A_0.__n5feceb66ffc86f38d952786c(37902, (short)(-8));
		}
		else if (GetHorizontalFramePosition() == WelriTec.HorizontalPosition.Inside)
		{
			A_0.__n5feceb66ffc86f38d952786c(37902, (short)(-12));
		}
		else if (GetHorizontalFramePosition() == WelriTec.HorizontalPosition.Outside)
		{
			A_0.__n5feceb66ffc86f38d952786c(37902, (short)(-16));
		}
		else
		{
			A_0.__n5feceb66ffc86f38d952786c(37902, GetLeftTextDistance());
		}
		if (GetTopTextDistance() > 0 && GetVerticalFramePosition() == WelriTec.VerticalPosition.None)
		{
			A_0.__n5feceb66ffc86f38d952786c(37903, GetTopTextDistance());
		}
		else if (GetVerticalFramePosition() == WelriTec.VerticalPosition.Top)
		{
			A_0.__n5feceb66ffc86f38d952786c(37903, (short)(-4));
		}
		else if (GetVerticalFramePosition() == WelriTec.VerticalPosition.Center)
		{
			A_0.__n5feceb66ffc86f38d952786c(37903, (short)(-8));
		}
		else if (GetVerticalFramePosition() == WelriTec.VerticalPosition.Bottom)
		{
			A_0.__n5feceb66ffc86f38d952786c(37903, (short)(-12));
		}
		else if (GetVerticalFramePosition() == WelriTec.VerticalPosition.Inside)
		{
			A_0.__n5feceb66ffc86f38d952786c(37903, (short)(-16));
		}
		else if (GetVerticalFramePosition() == WelriTec.VerticalPosition.Outside)
		{
			A_0.__n5feceb66ffc86f38d952786c(37903, (short)(-20));
		}
		else
		{
			A_0.__n5feceb66ffc86f38d952786c(37903, GetTopTextDistance());
		}
		A_0.__n5feceb66ffc86f38d952786c(37904, GetVerticalSpacing());
		if (GetTextWrapGap() != 0)
		{
			A_0.__n5feceb66ffc86f38d952786c(37905, GetTextWrapGap());
		}
	}

	internal void WriteTableFrameSprms(SprmCollection A_0)
	{
		System.Collections.IEnumerator enumerator = A_0.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				WordSprm wordSprm = (WordSprm)enumerator.Current;
				switch (wordSprm.GetOptionType())
				{
				case WelriTec.Core.Biff_Records.WordSprmOptionType.sprmTFrameLeft:
					SetFrameLocked(true);
					SetHorizontalOffset(wordSprm.GetOperandInt16());
					break;
				case WelriTec.Core.Biff_Records.WordSprmOptionType.sprmTFrameTop:
					SetFrameLocked(true);
					SetVerticalOffset(wordSprm.GetOperandInt16());
					break;
				case WelriTec.Core.Biff_Records.WordSprmOptionType.sprmTFromTextLeft:
					SetFrameLocked(true);
					SetVerticalSpacing(wordSprm.GetOperandInt16());
					break;
				case WelriTec.Core.Biff_Records.WordSprmOptionType.sprmTFromTextTop:
					SetFrameLocked(true);
					SetTextWrapGap(wordSprm.GetOperandInt16());
					break;
				case WelriTec.Core.Biff_Records.WordSprmOptionType.sprmTFromTextRight:
					SetFrameLocked(true);
					SetHorizontalSpacing(wordSprm.GetOperandInt16());
					break;
				case WelriTec.Core.Biff_Records.WordSprmOptionType.sprmTFromTextBottom:
					SetFrameLocked(true);
					SetFrameBorderGap(wordSprm.GetOperandInt16());
					break;
				case WelriTec.Core.Biff_Records.WordSprmOptionType.sprmTFNoAllowOverlap:
					SetFrameLocked(true);
					SetAutoResize(!wordSprm.IsOperandTrue());
					break;
				case WelriTec.Core.Biff_Records.WordSprmOptionType.sprmTPositionCode:
					SetFrameLocked(true);
					ReadPositionCode(wordSprm.GetOperandByte());
					break;
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	private void ReadPositionCode(byte A_0)
	{
		int num = A_0 >> 6;
		if (num == 1)
		{
			SetHorizontalAnchor(WelriTec.HorizontalRelation.Margin);
		}
		else if (num == 2)
		{
			SetHorizontalAnchor(WelriTec.HorizontalRelation.Page);
		}
		int num2 = (A_0 >> 4) & 3;
		if (num2 == 1)
		{
			SetVerticalAnchor(WelriTec.VerticalRelation.Page);
		}
		else if (num2 == 2)
		{
			SetVerticalAnchor(WelriTec.VerticalRelation.Paragraph);
		}
	}

	private void SetVerticalOffset(short A_0)
	{
		switch (A_0)
		{
		case -4:
			SetVerticalFramePosition(WelriTec.VerticalPosition.Top);
			break;
		case -8:
			SetVerticalFramePosition(WelriTec.VerticalPosition.Center);
			break;
		case -12:
			SetVerticalFramePosition(WelriTec.VerticalPosition.Bottom);
			break;
		case -16:
			SetVerticalFramePosition(WelriTec.VerticalPosition.Inside);
			break;
		case -20:
			SetVerticalFramePosition(WelriTec.VerticalPosition.Outside);
			break;
		default:
			SetTopTextDistance(A_0);
			break;
		}
	}

	private void SetHorizontalOffset(short A_0)
	{
		switch (A_0)
		{
		case -4:
			SetHorizontalFramePosition(WelriTec.HorizontalPosition.Center);
			break;
		case -8:
			SetHorizontalFramePosition(WelriTec.HorizontalPosition.Right);
			break;
		case -12:
			SetHorizontalFramePosition(WelriTec.HorizontalPosition.Inside);
			break;
		case -16:
			SetHorizontalFramePosition(WelriTec.HorizontalPosition.Outside);
			break;
		default:
			SetLeftTextDistance(A_0);
			break;
		}
	}
}
