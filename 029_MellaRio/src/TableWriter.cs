/*
 * Serializes one sheet's cell entries, their attached shapes, formula settings, text runs and page
 * references as nested binary records into a single stream. CollectItems is the main sequence: it
 * writes every entry, builds a list of BufferState items whose list positions serve as record
 * indexes, inserts the entries' shapes after the entries in Index order, writes those shapes,
 * appends formula items, and finally writes a StyleRecord whose start position it hands back to
 * the sheet. WriteCollection is a separate pass that writes message records for text-run adapters,
 * merge regions and shape data. All methods share the one writer, so the order of calls is the
 * order of bytes in the output. The values 4147 and 4148 are always written as matching pairs
 * around nested groups of records.
 */
using System;
using System.Collections;

internal class TableWriter
{
	/// <summary>
	/// Every record produced by this class goes to this one stream.
	/// </summary>
	private BinaryStreamWriter writer;

	private WorkbookContext workbook;

	private SheetContext sheet;

	/// <summary>
	/// Passed to operand writers so formulas and values are written relative to this sheet.
	/// </summary>
	private int sheetIndex;

	private Session session;

	internal TableWriter(BinaryStreamWriter stream, WorkbookContext workbookContext, int index, SheetContext sheetContext)
	{
		writer = stream;
		workbook = workbookContext;
		sheet = sheetContext;
		sheetIndex = index;
		// Read once here. WriteOpener and WriteFormat(ColorFormat) use this cached value, while
		// most other methods call workbook.rgj() again or pass Session.Biff8 directly.
		session = workbookContext.rgj();
	}

	/// <summary>
	/// A null format writes nothing. Otherwise it writes a color format record followed by whatever
	/// follow-up packet the overload below produces for it.
	/// </summary>
	private void WriteFormat(ColorFormat format)
	{
		if (format == null)
		{
			return;
		}
		ColorFormatRecord record = new ColorFormatRecord(session, workbook.rgk());
		record.stb(format);
		record.WriteTo(writer);
		WriteFormat(record);
	}

	/// <summary>
	/// Has three outcomes. A resolved source writes a packet built from its color info, plus a
	/// PropertyRecord2 inside a 4147/4148 pair when the fill is a gradient with a border. An
	/// unresolved but changed source writes a packet built from the source itself. Anything else
	/// writes nothing and returns null. No caller in this class uses the return value.
	/// </summary>
	private NotifyPacket WriteFormat(ColorFormatRecord record)
	{
		if (record == null)
		{
			return null;
		}
		NotifyPacket packet = null;
		if (record.Source().IsResolved())
		{
			CellFormat2 info = record.Source().ColorInfo();
			packet = new NotifyPacket();
			packet.zhi(info);
			packet.WriteTo(writer);
			CellFormat4 border = null;
			if (info.GetStatus() == FillKind4.Gradient)
			{
				border = info.GetBorderHandler().adus();
			}
			if (border != null)
			{
				writer.Write(4147);
				PropertyRecord2 property = new PropertyRecord2(border);
				property.WriteTo(writer);
				writer.Write(4148);
			}
		}
		else if (record.HasChanged())
		{
			packet = new NotifyPacket();
			packet.zhj(record.Source());
			packet.WriteTo(writer);
		}
		return packet;
	}

	/// <summary>
	/// A non-null font overrides the passed index. With no font and an index of -1, nothing is
	/// written. For example, font null, index 5 and no items writes a single UInt16Packet(5).
	/// </summary>
	private void WriteFontIndex(FontInfo2 font, int index, int length, ArrayList items)
	{
		if (font == null && index == -1)
		{
			return;
		}
		if (font != null)
		{
			index = font.Index();
		}
		// With items present, a range index is tried first. If it resolves, only that value is
		// written; otherwise the raw index is written followed by the range record.
		if (items != null && items.Count > 0)
		{
			IndexRangeRecord range = new IndexRangeRecord();
			int resolved = range.ResolveRangeIndex(length, index, items);
			if (resolved != -1)
			{
				UInt16Packet resolvedPacket = new UInt16Packet(resolved);
				resolvedPacket.WriteTo(writer);
				return;
			}
			UInt16Packet indexPacket = new UInt16Packet(index);
			indexPacket.WriteTo(writer);
			range.WriteTo(writer);
			return;
		}
		UInt16Packet packet = new UInt16Packet(index);
		packet.WriteTo(writer);
	}

	/// <summary>
	/// Entries occupy items[0..Count-1], so an entry's list index equals its position in puh().
	/// Shapes are inserted after them, and formula items (kind 2) are appended last.
	/// </summary>
	internal ArrayList CollectItems()
	{
		ArrayList items = new ArrayList();
		for (int i = 0; i < sheet.puh().Count; i++)
		{
			WriteEntry(sheet.puh().aicp(i), i);
			items.Add(new BufferState(sheet.puh().aicp(i), 0));
		}
		for (int i = 0; i < sheet.puh().Count; i++)
		{
			CellEntry entry = sheet.puh().aicp(i);
			if (entry.PeekStyleList() != null && entry.PeekStyleList().Count > 0)
			{
				InsertStyles(entry, i, items, sheet.puh().Count);
			}
		}
		// This must run after all insertions, because each shape writes its final list position as
		// its range index.
		WriteStyleItems(items, sheet.puh().Count);
		for (int i = 0; i < sheet.puh().Count; i++)
		{
			CellEntry entry = sheet.puh().aicp(i);
			// Writes arpm before arpk for each entry. Each call can append up to two items.
			WriteRecord(entry.arpm(), i, items);
			WriteRecord(entry.arpk(), i, items);
		}
		StyleRecord style = new StyleRecord(sheet);
		// The position is captured before WriteTo, so avea marks where the style record starts.
		style.avea = writer.GetPosition();
		style.WriteTo(writer);
		sheet.ptd(style);
		return items;
	}

	/// <summary>
	/// Null settings or alignment None write nothing. For kind 0, one header is written per present
	/// formula: Formula as Plus (complete) and ArrayFormula as Minus (not complete). For any other
	/// kind, Both is split into a Plus header and a Minus header, and a single alignment gives one
	/// header. Each temporary alignment is set before its header is written, and the original
	/// alignment is restored at the end.
	/// </summary>
	internal void WriteRecord(CellFormulaSettings settings, int index, ArrayList items)
	{
		if (settings == null)
		{
			return;
		}
		if (settings.Alignment() == ValueKind9.None)
		{
			return;
		}
		if (settings.Kind() == 0)
		{
			ValueKind9 alignment = settings.Alignment();
			if (settings.Formula() != null)
			{
				settings.SetAlignment(ValueKind9.Plus);
				// items.Count is read before AddItem, so the header records the slot the new item
				// is about to take. For example, with 5 items present, the header gets 5 and the
				// item lands at index 5.
				WriteRecordHeader(settings, workbook.rgk(), index, settings.Formula(), items.Count);
				AddItem(settings, 2, true, items);
			}
			if (settings.ArrayFormula() != null)
			{
				settings.SetAlignment(ValueKind9.Minus);
				WriteRecordHeader(settings, workbook.rgk(), index, settings.ArrayFormula(), items.Count);
				AddItem(settings, 2, false, items);
			}
			settings.SetAlignment(alignment);
			return;
		}
		if (settings.Alignment() != ValueKind9.Both)
		{
			WriteRecordHeader(settings, workbook.rgk(), index, null, items.Count);
			AddItem(settings, 2, settings.Alignment() == ValueKind9.Plus, items);
			return;
		}
		settings.SetAlignment(ValueKind9.Plus);
		WriteRecordHeader(settings, workbook.rgk(), index, null, items.Count);
		AddItem(settings, 2, true, items);
		settings.SetAlignment(ValueKind9.Minus);
		WriteRecordHeader(settings, workbook.rgk(), index, null, items.Count);
		AddItem(settings, 2, false, items);
		settings.SetAlignment(ValueKind9.Both);
	}

	/// <summary>
	/// Always uses Session.Biff8 rather than the cached session. Writes four value records numbered
	/// 0 to 3, except that slot 1 carries the formula operand when a formula is given.
	/// </summary>
	internal void WriteRecordHeader(CellFormulaSettings settings, ColorPalette2 palette, int index, FormulaBase formula, int itemIndex)
	{
		Opener opener = new Opener(Session.Biff8);
		opener.nhv(settings);
		opener.WriteTo(writer);
		writer.Write(4147);
		for (int i = 0; i < 4; i++)
		{
			CellValueRecord2 value = new CellValueRecord2();
			if (i == 1 && formula != null)
			{
				value.WriteOperand(1, formula, sheetIndex, writer, 0);
			}
			else
			{
				value.WriteByteValue(i);
				value.WriteTo(writer);
			}
		}
		CellRangeRecord2 range = new CellRangeRecord2();
		range.WriteIndex(itemIndex);
		range.WriteTo(writer);
		writer.Write(4147);
		FlagBlock flags = new FlagBlock();
		flags.WriteTo(writer);
		PixelColorPacket pixels = new PixelColorPacket(Session.Biff8, palette);
		// Pixel data is filled only when aolw() is false, but the packet is written in both cases.
		if (!settings.aolw())
		{
			pixels.WritePixels((ElementRecord)settings, false);
		}
		pixels.WriteTo(writer);
		ColorFormatRecord colorFormat = new ColorFormatRecord(Session.Biff8, palette);
		colorFormat.WriteTo(writer);
		Flusher flusher = new Flusher();
		flusher.WriteTo(writer);
		ColorRecord color = new ColorRecord(Session.Biff8, palette);
		color.WriteTo(writer);
		writer.Write(4148);
		WordRecord word = new WordRecord();
		// Stores the owning entry's index plus one, so entry 0 is written as 1.
		word.SetWord((ushort)(index + 1));
		word.WriteTo(writer);
		Footer2 footer = new Footer2();
		footer.akkq(settings);
		footer.WriteTo(writer);
		writer.Write(4148);
	}

	/// <summary>
	/// Every call in this class passes kind 2. Entries use kind 0 and shapes use kind 1, and those
	/// items are created directly.
	/// </summary>
	private void AddItem(object item, byte kind, bool isComplete, ArrayList items)
	{
		BufferState state = new BufferState(item, kind);
		state.IsComplete = isComplete;
		items.Add(state);
	}

	private void WriteEntry(CellEntry entry, int index)
	{
		WriteOpener(entry);
		// This opening value is closed by the final 4148 in WriteOperands, not within this method.
		writer.Write(4147);
		CellValueRecord2 value = new CellValueRecord2();
		value.WriteOperands(sheet, entry, workbook, sheetIndex, writer);
		WriteOperands(entry, index, entry.RowIndex(), entry.ValueKind());
	}

	private void WriteOpener(CellEntry entry)
	{
		Opener opener = new Opener(session);
		opener.nhv(entry, entry.ValueKind());
		opener.WriteTo(writer);
	}

	/// <summary>
	/// Text-run adapters are written only when they have state, have a format or are locked, using
	/// the tab's Version as position. Merge regions use 65535.
	/// </summary>
	internal void WriteCollection(SheetContext sheetContext)
	{
		for (int i = 0; i < sheetContext.puh().Count; i++)
		{
			CellEntry entry = sheetContext.puh().aicp(i);
			if (entry.PeekTextRun() != null)
			{
				for (int j = 0; j < entry.TextRun().Count(); j++)
				{
					TabState tab = entry.TextRun().GetAt(j);
					if (tab.CurrentAdapter() != null && (tab.CurrentAdapter().HasAnyStateOrFormat() || tab.CurrentAdapter().Locked()))
					{
						WriteMessage(tab.CurrentAdapter(), i, tab.Version);
					}
				}
			}
			if (entry.PeekMergeRegion() != null && entry.PeekMergeRegion().HasAnyStateOrFormat())
			{
				WriteMessage(entry.PeekMergeRegion(), i, 65535);
			}
		}
		// Shape numbering starts after the entries and advances for every shape in entry order,
		// including shapes that have no shape data and so write nothing.
		int shapeIndex = sheetContext.puh().Count;
		for (int i = 0; i < sheetContext.puh().Count; i++)
		{
			CellEntry entry = sheetContext.puh().aicp(i);
			if (entry.PeekStyleList() == null || entry.StyleList().Count == 0)
			{
				continue;
			}
			for (int j = 0; j < entry.StyleList().Count; j++)
			{
				SpreadsheetShape shape = entry.StyleList().fst(j);
				if (shape.CurrentShapeData() != null)
				{
					WriteMessage(shape.EnsureShapeData(), shapeIndex, 65535);
				}
				shapeIndex++;
			}
		}
	}

	/// <summary>
	/// The point index is always 65535 here. The entry index and row index fill the other two
	/// fields.
	/// </summary>
	internal void WriteOperands(CellEntry entry, int index, int rowIndex, FunctionId function)
	{
		bool useFlag = entry.PeekFormat() != null && entry.EnsureFormat().myu;
		WriteDataFormat(65535, index, rowIndex, useFlag);
		writer.Write(4147);
		FlagBlock flags = new FlagBlock();
		if (ShapeCollection2.IsPictureLike(entry.ValueKind()))
		{
			flags.SetFlagsByKind(entry.Alignment());
		}
		flags.WriteTo(writer);

		// hasFormat is true when the entry has a format that is not mzc() or has a merge region.
		// Failing both, it also becomes true when CurrentRecord().aiei() exists and is not mzc()
		// and format properties are present.
		bool hasFormat = entry.PeekFormat() != null && !entry.EnsureFormat().mzc();
		hasFormat |= entry.PeekMergeRegion() != null;
		if (entry.CurrentRecord().aiei() != null && !entry.CurrentRecord().aiei().mzc() && !hasFormat)
		{
			hasFormat = entry.PeekFormatProperties() != null;
		}

		ElementRecord range = entry.PeekRange();
		// When hasFormat holds, each optional section below falls back to a value from
		// CurrentRecord(), and the packet is written even if that value is also null.
		if (range == null && hasFormat)
		{
			range = entry.CurrentRecord().aiem();
		}
		if (range != null || hasFormat)
		{
			PixelColorPacket pixels = new PixelColorPacket(workbook.rgj(), workbook.rgk());
			if (range != null)
			{
				pixels.WritePixels(range, index);
			}
			pixels.WriteTo(writer);
		}

		ColorFormat color = entry.PeekFormatData();
		if (color == null && hasFormat)
		{
			color = entry.CurrentRecord().aien();
		}
		if (color != null || hasFormat)
		{
			ColorFormatRecord colorRecord = new ColorFormatRecord(workbook.rgj(), workbook.rgk());
			if (color != null)
			{
				colorRecord.stb(color);
			}
			colorRecord.WriteTo(writer);
			if (color != null)
			{
				WriteFormat(colorRecord);
			}
		}

		if (entry.CurrentRecord().aieo() != null)
		{
			Flusher flusher = new Flusher();
			flusher.amvv(entry.CurrentRecord().aieo());
			flusher.WriteTo(writer);
		}

		if (entry.IsFilled() || entry.IsMergeTarget() || entry.IsLocked())
		{
			OptionsRecord options = new OptionsRecord(entry.IsFilled(), entry.IsLocked(), entry.IsMergeTarget());
			options.WriteTo(writer);
		}

		ShapeStyle7 style = entry.PeekFormatProperties();
		if (style == null && hasFormat)
		{
			style = entry.CurrentRecord().aiel();
		}
		if (style != null || hasFormat)
		{
			ColorRecord fill = new ColorRecord(workbook.rgj(), workbook.rgk());
			if (style != null)
			{
				fill.WriteFillColor(style, index);
			}
			fill.WriteTo(writer);
		}

		if (entry.PeekMergeRegion() != null && entry.PeekMergeRegion().HasAnyState())
		{
			SheetFlagsRecord sheetFlags = new SheetFlagsRecord();
			sheetFlags.BuildFlags(entry.PeekMergeRegion(), workbook.rgj());
			sheetFlags.WriteTo(writer);
		}

		bool hasObject = false;
		// An attached object opens extra records here; its matching ViewRecord2 close is written
		// only after the references below.
		if (entry.PeekFormat() != null && entry.PeekFormat().myn != null)
		{
			hasObject = true;
			ConfigPacket begin = new ConfigPacket();
			begin.WriteQuad(12, 0, index, 0);
			begin.WriteTo(writer);
			ConfigPacket end = new ConfigPacket();
			end.WriteQuad(14, index, 65535, 0);
			end.WriteTo(writer);
			ObjectPacket data = new ObjectPacket();
			data.BuildShortPacket(0, entry.PeekFormat().myn);
			data.WriteTo(writer);
			ViewRecord2 view = new ViewRecord2();
			view.WriteBounds(14, 0, 0, 0);
			view.WriteTo(writer);
		}
		writer.Write(4148);

		if (entry.PeekTextRun() != null && entry.PeekTextRun().Count() > 0)
		{
			WriteTextRuns(entry, index, function);
		}

		// Written as a raw record: id, length 2, then the entry's record index as 16 bits.
		writer.WriteInt16(4165);
		writer.WriteInt16(2);
		writer.Write((short)entry.RecordIndex());

		if (sheet.puu() != null && sheet.puu().yul() != null && sheet.put().yuj().Count != 0)
		{
			PageCollection pages = sheet.put().yuj();
			FunctionId kind = entry.ValueKind();
			// For these kinds, or for a sole hidden entry, all references are written at their own
			// level, and only from entry 0 so they appear once. Other entries write just their own
			// reference at level 65535, if it is finished or has a current font.
			if (ShapeCollection2.IsTextBased(kind) || ShapeCollection2.IsCommentShape(kind) || ShapeCollection2.IsGroupType(kind) || (sheet.puh().Count == 1 && entry.IsHidden()))
			{
				if (index == 0)
				{
					foreach (CellRef reference in pages)
					{
						WriteReference(reference, reference.get_Level());
					}
				}
			}
			else
			{
				CellRef reference = pages.Find(index);
				if (reference != null && (reference.get_Finished() || reference.FindCurrent() != null))
				{
					WriteReference(reference, 65535);
				}
			}
		}

		if (hasObject)
		{
			ViewRecord2 close = new ViewRecord2();
			close.WriteBounds(12, 0, 0, 0);
			close.WriteTo(writer);
		}
		writer.Write(4148);
	}

	/// <summary>
	/// A finished reference writes only the reply message. Otherwise a two-level nested block
	/// follows, and both levels are closed at the end.
	/// </summary>
	private void WriteReference(CellRef reference, int level)
	{
		ReplyMessage reply = new ReplyMessage(reference.get_Finished(), level);
		reply.WriteTo(writer);
		if (reference.get_Finished())
		{
			return;
		}
		writer.Write(4147);
		ChannelPacket channel = new ChannelPacket(workbook.rgj());
		channel.akkn(reference.BuildBuffer());
		channel.akkn(reference.get_Filter());
		channel.WriteTo(writer);
		writer.Write(4147);
		ShapeAnchorRecord anchor = new ShapeAnchorRecord(false);
		anchor.WriteTo(writer);
		WriteFontIndex(reference.FindCurrent(), reference.get_Position(), 0, null);
		CellValueRecord2 value = new CellValueRecord2();
		value.WriteEmpty();
		value.WriteTo(writer);
		writer.Write(4148);
		writer.Write(4148);
	}

	private void WriteTextRuns(CellEntry entry, int index, FunctionId function)
	{
		ItemList4 runs = entry.PeekTextRun();
		// Dirty tabs are skipped. Each written tab uses its Version as point index and the entry
		// index for both series fields.
		for (int i = 0; i < entry.PeekTextRun().Count(); i++)
		{
			TabState tab = runs.GetAt(i);
			if (tab.IsDirty())
			{
				continue;
			}
			WriteDataFormat(tab.Version, index, index, tab.EnsureSnapshot().myu);
			writer.Write(4147);
			FlagBlock flags = new FlagBlock();
			flags.SetFlagsByKind(entry.CurrentValue());
			flags.WriteTo(writer);
			PixelColorPacket pixels = new PixelColorPacket(workbook.rgj(), workbook.rgk());
			pixels.WritePixels(tab.Bounds(), false);
			pixels.WriteTo(writer);
			WriteFormat(tab.Anchor());
			Flusher flusher = new Flusher();
			if (tab.ActiveLayer() != null)
			{
				flusher.amvv(tab.ActiveLayer());
			}
			flusher.WriteTo(writer);
			ColorRecord fill = new ColorRecord(workbook.rgj(), workbook.rgk());
			fill.WriteFillColor(tab.Appearance(), index);
			fill.WriteTo(writer);
			if (tab.CurrentAdapter() != null && tab.CurrentAdapter().HasAnyState())
			{
				SheetFlagsRecord sheetFlags = new SheetFlagsRecord();
				sheetFlags.BuildFlags(tab.CurrentAdapter(), workbook.rgj());
				sheetFlags.WriteTo(writer);
			}
			writer.Write(4148);
		}
	}

	/// <summary>
	/// Each shape is placed at the first position after start whose shape has a greater Index. Ties
	/// go after existing shapes, so insertion order is kept. For example, with Indexes 2 and 5
	/// present, a new shape with Index 5 is placed after the existing 5. The cast relies on every
	/// item at or after start being a shape at this point.
	/// </summary>
	private void InsertStyles(CellEntry entry, int entryIndex, ArrayList items, int start)
	{
		CellEntryList shapes = entry.PeekStyleList();
		for (int i = 0; i < shapes.Count; i++)
		{
			SpreadsheetShape shape = shapes.fst(i);
			BufferState state = new BufferState(shape, 1);
			state.Offset = entryIndex;
			// Offset holds the owning entry's index, and aoke holds the shape's position within
			// that entry's list.
			state.aoke = i;
			int position = start;
			while (position < items.Count && shape.Index() >= ((SpreadsheetShape)((BufferState)items[position]).Payload).Index())
			{
				position++;
			}
			if (position >= items.Count)
			{
				items.Add(state);
			}
			else
			{
				items.Insert(position, state);
			}
		}
	}

	private void WriteStyleItems(ArrayList items, int start)
	{
		for (int index = start; index < items.Count; index++)
		{
			BufferState state = (BufferState)items[index];
			SpreadsheetShape shape = (SpreadsheetShape)state.Payload;
			CellEntry entry = shape.HostSheet();
			entry.ValueKind();
			Opener opener = new Opener(Session.Biff8);
			opener.nhv(shape);
			opener.WriteTo(writer);
			writer.Write(4147);
			for (int i = 0; i < 4; i++)
			{
				CellValueRecord2 value = new CellValueRecord2();
				value.WriteByteValue(i);
				value.WriteTo(writer);
				// A caption is written after the first value record only for shapes that are not
				// active.
				if (i == 0 && !shape.IsActive())
				{
					UnicodeStringRecord caption = new UnicodeStringRecord(Session.Biff8, shape.Caption());
					caption.WriteTo(writer);
				}
			}
			CellRangeRecord2 range = new CellRangeRecord2();
			range.WriteRange(index, state.aoke);
			range.WriteTo(writer);
			writer.Write(4147);
			FlagBlock flags = new FlagBlock();
			flags.WriteTo(writer);
			PixelColorPacket pixels = new PixelColorPacket(workbook.rgj(), workbook.rgk());
			if (!shape.aolw())
			{
				pixels.WritePixels((ElementRecord)shape, false);
			}
			pixels.WriteTo(writer);
			ColorFormatRecord colorFormat = new ColorFormatRecord(workbook.rgj(), workbook.rgk());
			colorFormat.WriteTo(writer);
			Flusher flusher = new Flusher();
			flusher.WriteTo(writer);
			ColorRecord color = new ColorRecord(workbook.rgj(), workbook.rgk());
			color.WriteTo(writer);
			writer.Write(4148);
			WordRecord word = new WordRecord();
			word.SetWord((ushort)(state.Offset + 1));
			word.WriteTo(writer);
			DataPointRecord dataPoint = new DataPointRecord();
			dataPoint.WriteDataPoint(shape);
			dataPoint.WriteTo(writer);

			if (sheet.puu() != null && sheet.puu().yul() != null && sheet.put().yuj().Count != 0)
			{
				PageCollection pages = sheet.put().yuj();
				FunctionId kind = entry.ValueKind();
				bool skip = ShapeCollection2.IsTextBased(kind) || ShapeCollection2.IsCommentShape(kind) || ShapeCollection2.IsGroupType(kind) || (sheet.puh().Count == 1 && entry.IsHidden());
				if (!skip)
				{
					// Shape references are looked up by Index offset by the entry count, matching
					// how shapes are numbered after entries.
					CellRef reference = pages.Find(shape.Index() + start);
					if (reference != null && (reference.get_Finished() || reference.FindCurrent() != null))
					{
						WriteReference(reference, 65535);
					}
				}
			}
			writer.Write(4148);
		}
	}

	private void WriteDataFormat(int pointIndex, int seriesIndex, int seriesOrder, bool flag)
	{
		// Eight bytes follow: three 16-bit values and a 16-bit flag of 1 or 0. The casts keep
		// 65535 unchanged.
		writer.WriteInt16(4102);
		writer.WriteInt16(8);
		writer.Write((ushort)pointIndex);
		writer.Write((ushort)seriesIndex);
		writer.Write((ushort)seriesOrder);
		if (flag)
		{
			writer.WriteInt16(1);
			return;
		}
		writer.WriteInt16(0);
	}

	internal void WriteMessage(CellFormat3 format, int index, int position)
	{
		ChannelPacket channel = new ChannelPacket(workbook.rgj());
		channel.akkn(format);
		channel.WriteTo(writer);
		writer.Write(4147);
		ShapeAnchorRecord anchor = new ShapeAnchorRecord(false);
		anchor.WriteBoundsSimple(format);
		anchor.WriteTo(writer);
		// Children are used for range resolution only when both children and text are non-empty,
		// with the text length passed as the range length.
		if (format.Children() != null && format.Children().Count > 0 && format.Text() != null && format.Text().Length > 0)
		{
			WriteFontIndex(format.RootNode(), format.GetIndex(), format.Text().Length, format.Children());
		}
		else
		{
			WriteFontIndex(format.RootNode(), format.GetIndex(), 0, null);
		}
		CellValueRecord2 value = new CellValueRecord2();
		value.WriteCellValue(format, workbook, workbook.rgj(), format.abmm);
		value.WriteTo(writer);
		if (!format.OwnedByRow() && !string.IsNullOrEmpty(format.Text()))
		{
			UnicodeStringRecord text = new UnicodeStringRecord(workbook.rgj(), format.Text());
			text.WriteTo(writer);
		}
		// The body is written only when the format does not need a refresh and has pending
		// changes.
		if (!format.GetNeedsRefresh() && format.HasPendingChanges())
		{
			WriteBody(format);
		}
		StatusPacket3 status = new StatusPacket3();
		status.SetFlags(4, index, position);
		status.WriteTo(writer);
		bool needsRecalc = format.NeedsRecalc();
		bool hasData = format.abme != null;
		// The font and data records are bracketed by a ConfigPacket and a closing ViewRecord2
		// whenever either of them is present.
		if (needsRecalc || hasData)
		{
			ConfigPacket config = new ConfigPacket();
			config.WriteQuad(2, 5, position, index);
			config.WriteTo(writer);
		}
		if (needsRecalc)
		{
			FontRecord2 font = new FontRecord2();
			font.WriteFont(format);
			font.WriteTo(writer);
		}
		if (hasData)
		{
			// A key of 0 is used for auto-sized formats. Otherwise Left XOR Top XOR 1 is used; for
			// example, Left 3 and Top 5 give 3^5 = 6, then 6^1 = 7.
			int key = 0;
			if (!format.GetIsAutoSized())
			{
				key = format.GetLeft() ^ format.GetTop();
				key ^= 1;
			}
			// This overwrites bytes 12 to 15 of abme in place, so abme must hold at least 16 bytes
			// or Array.Copy throws.
			Array.Copy(BitConverter.GetBytes(key), 0, format.abme, 12, 4);
			int length = format.abme.Length;
			// The buffer is a 4-byte header followed by the data. Only the first two bytes of the
			// length are copied; for example, 20 bytes of data give a 24-byte buffer with 20 in
			// bytes 2 and 3 on a little-endian platform.
			byte[] buffer = new byte[length + 4];
			buffer[0] = 157;
			buffer[1] = 8;
			Array.Copy(BitConverter.GetBytes(length), 0, buffer, 2, 2);
			Array.Copy(format.abme, 0, buffer, 4, length);
			writer.Write(buffer);
		}
		if (needsRecalc || hasData)
		{
			ViewRecord2 view = new ViewRecord2();
			view.WriteBounds(2, 0, 0, 0);
			view.WriteTo(writer);
		}
		writer.Write(4148);
	}

	/// <summary>
	/// The option packet takes 3 for a fixed core and 2 otherwise. The nested block holds the
	/// surface pixels and the layer's color format, and the format part writes nothing when the
	/// layer is null.
	/// </summary>
	internal void WriteBody(ViewNode node)
	{
		OptionPacket option;
		if (node.GetIsFixedCore())
		{
			option = new OptionPacket(3);
		}
		else
		{
			option = new OptionPacket(2);
		}
		option.ApplyOption(node);
		option.WriteTo(writer);
		writer.Write(4147);
		PixelColorPacket pixels = new PixelColorPacket(workbook.rgj(), workbook.rgk());
		pixels.WritePixels(node.GetSurface(), false);
		pixels.WriteTo(writer);
		WriteFormat(node.GetLayer());
		writer.Write(4148);
	}
}
