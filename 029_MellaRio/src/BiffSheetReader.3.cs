/*
 * Reads a nested block of records from a record stream into a workbook context, then finishes its
 * setup. ParseRecord reads a header holding four 16-bit bounds and then loops over record ids.
 * Each known id goes to a reader that fills the current target property set, and unknown ids are
 * skipped by reading their length and seeking past them. ProcessRecords later refines the stored
 * kind from the cell and style counts, applies builder or adxt flags to cell comments, and calls
 * LayoutItems when groupIndex is nonzero.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class BiffSheetReader
{
	private void ProcessRecords()
	{
		if (!adxp)
		{
			workbookContext.prv().GetAnimator().muq((LockState)1);
			workbookContext.prv().GetBindingTracker().aojl(false);
		}
		// The starting kind comes from the styles. The branches below replace it only in a few
		// exact cases; for example, 3 cells, 1 style and kind 37 become 65, but only when
		// poz[0].aici() is true.
		TokenKind3 kind = workbookContext.Styles().kov(false).aicc();
		int styleCount = workbookContext.Styles().Count;
		if (workbookContext.Cells().Count == 3 && styleCount == 1 && kind == (TokenKind3)37)
		{
			if (workbookContext.poz[0].aici())
			{
				kind = (TokenKind3)65;
			}
		}
		else if (workbookContext.Cells().Count == 4)
		{
			if (styleCount == 1)
			{
				if (kind == (TokenKind3)37 && workbookContext.Styles[0].aicq())
				{
					kind = (TokenKind3)66;
				}
			}
			else if (styleCount == 2 && !workbookContext.Styles[0].aicg() && workbookContext.Styles[1].aicg() && kind == (TokenKind3)14 && workbookContext.Styles[1].aicc() == (TokenKind3)37)
			{
				kind = (TokenKind3)67;
			}
		}
		else if (workbookContext.Cells().Count == 5)
		{
			if (styleCount == 2 && !workbookContext.Styles[0].aicg() && workbookContext.Styles[1].aicg() && kind == (TokenKind3)14 && workbookContext.Styles[1].aicc() == (TokenKind3)37 && workbookContext.Styles[1].aicq())
			{
				kind = (TokenKind3)68;
			}
		}
		// The kind is stored whether or not a branch changed it.
		workbookContext.pqy(kind);
		foreach (SheetCell cell in workbookContext.Cells)
		{
			if (cell.FormulaObject != null && cell.ExistingValidation != null)
			{
				cell.ExistingValidation.ilz();
			}
		}
		if (workbookContext.prn() != null && workbookContext.prn().Count != 0)
		{
			foreach (CellStyle9 picture in workbookContext.Pictures)
			{
				if (picture.Mode() != (Alignment5)2)
				{
					picture.GetView().atzc().eez((Alignment5)2);
					picture.SetMode((Alignment5)1);
				}
			}
		}
		if (activeObject != null || adxt != 0)
		{
			// The builder starts as activeObject. Each non-null adxs entry either ORs its frc
			// flags into it or, when no builder exists yet, becomes the builder itself.
			CellBuilder builder = activeObject;
			if (adxs != null)
			{
				if (adxs[0] != null)
				{
					if (builder != null)
					{
						builder.abiq().frc |= ((CellBuilder)adxs[0]).abiq().frc;
					}
					else
					{
						builder = (CellBuilder)adxs[0];
					}
				}
				if (adxs[1] != null)
				{
					if (builder != null)
					{
						builder.abiq().frc |= ((CellBuilder)adxs[1]).abiq().frc;
					}
					else
					{
						builder = (CellBuilder)adxs[1];
					}
				}
			}
			for (int index = 0; index < cellEntries.Count; index++)
			{
				CellEntry entry = (CellEntry)cellEntries[index];
				// Only entries whose aohq is 0 are handled here.
				if (entry.aohq != 0)
				{
					continue;
				}
				SheetCell cell = (SheetCell)entry.aohp;
				bool skip = false;
				if (auxRecords != null)
				{
					// An auxRecords item whose fqz equals this entry's index and whose fra is
					// 65535 excludes the entry.
					for (int i = 0; i < auxRecords.Count; i++)
					{
						ListEntry item = (ListEntry)auxRecords[i];
						if (item.fqz == index && item.fra == 65535)
						{
							skip = true;
							break;
						}
					}
				}
				if (skip)
				{
					continue;
				}
				AttributeSet comments = cell.Comments;
				// When a builder exists, it alone handles the comments, and the adxt bits are not
				// applied.
				if (builder != null)
				{
					builder.abin(comments, -1, auxRecords);
					continue;
				}
				// Bits 1, 2, 16 and 32 map to edges 1 to 4, so adxt = 17 sets edges 1 and 3.
				bool flag = (adxt & 1) != 0;
				if (flag)
				{
					comments.abku((BorderEdge2)1, flag);
				}
				flag = (adxt & 2) != 0;
				if (flag)
				{
					comments.abku((BorderEdge2)2, flag);
				}
				flag = (adxt & 16) != 0;
				if (flag)
				{
					comments.abku((BorderEdge2)3, flag);
				}
				flag = (adxt & 32) != 0;
				if (flag)
				{
					comments.abku((BorderEdge2)4, flag);
				}
			}
		}
		workbookContext.pqg = groupIndex;
		if (groupIndex != 0)
		{
			LayoutItems();
		}
		if (SegmentCollection2.IsNumericCode(workbookContext.Layout))
		{
			// muq with state 0 runs only when there is no trailer; mvc runs in both cases.
			if (!hasTrailer)
			{
				workbookContext.Shapes.muq((LockState)0);
			}
			workbookContext.pta().mvc(workbookContext.Shapes);
		}
	}

	private void LayoutItems()
	{
		// Numbers entries in two passes: first every entry with aohq 0, then every entry with aohq
		// 1, so the second group always follows the first. Each CellRecord gets its position minus
		// the cell count. With three cells and three entries in the first pass, the first record
		// gets position 3 and ariv(0).
		int position = 0;
		for (int index = 0; index < cellEntries.Count; index++)
		{
			CellEntry entry = (CellEntry)cellEntries[index];
			if (entry.aohq != 0)
			{
				continue;
			}
			if (entry.aohv != null)
			{
				entry.aohv.rvc(position);
			}
			position++;
		}
		int cellCount = workbookContext.Cells().Count;
		for (int index = 0; index < cellEntries.Count; index++)
		{
			CellEntry entry = (CellEntry)cellEntries[index];
			if (entry.aohq != 1)
			{
				continue;
			}
			if (entry.aohv != null)
			{
				entry.aohv.rvc(position);
			}
			CellRecord record = (CellRecord)entry.aohp;
			record.ariv(position - cellCount);
			position++;
		}
	}

	private void ParseRecord()
	{
		ReadNextRecord();
		// In the header, byte 0 equal to 1 sets isFirst, which later swaps the border targets and
		// is passed to several readers. The bounds are 16-bit values at offsets 2, 6, 10 and 14.
		bool isFirst = recordData[0] == 1;
		int left = BitConverter.ToInt16(recordData, 2);
		int top = BitConverter.ToInt16(recordData, 6);
		int right = BitConverter.ToInt16(recordData, 10);
		int bottom = BitConverter.ToInt16(recordData, 14);
		workbookContext.prv().yqp(left, top, right, bottom);
		CellProperties target = null;
		int depth = 0;
		Color color = Color.Empty;
		bool hasColor = true;
		CellBuilder builder = null;
		while (true)
		{
			// Handled ids continue straight to the next id; every other id falls through to the
			// length read and skip at the bottom of the loop.
			recordId = recordStream.ReadUInt16(adxe);
			ushort id = recordId;
			if (id > 2206)
			{
				if (id > 4134)
				{
					switch (id)
					{
					case 4147:
						// Id 4147 raises the depth and 4148 lowers it, so the method returns at
						// the close that matches the first open.
						depth++;
						EndSectionC();
						continue;
					case 4148:
						EndSectionD();
						depth--;
						if (depth == 0)
						{
							return;
						}
						continue;
					case 4149:
						ReadCellValueRecord();
						continue;
					case 4174:
						ReadTextRecord(target);
						continue;
					case 4175:
						ReadLayoutOffsets((LayerState)workbookContext.prv(), !isFirst);
						continue;
					case 4194:
						ReadCellValue(target);
						continue;
					}
				}
				else if (id == 4116)
				{
					ParseStructure(isFirst);
					continue;
				}
				else
				{
					switch (id)
					{
					case 4125:
						ReadNextRecord();
						hasColor = true;
						color = Color.Empty;
						// Selector 0 or 1 picks a pair of borders depending on isFirst, and 2
						// picks psb(). Any other value keeps the previous target.
						switch (recordData[0])
						{
						case 0:
							target = isFirst ? workbookContext.RightBorder : workbookContext.TopBorder;
							break;
						case 1:
							target = isFirst ? workbookContext.LeftBorder : workbookContext.BottomBorder;
							break;
						case 2:
							target = workbookContext.psb();
							break;
						}
						target.rzh(true);
						continue;
					case 4126:
						// The color read here stays in use for later 4134 records until the next
						// 4125 clears it.
						color = ReadColor(target, out hasColor);
						continue;
					case 4127:
						WriteNumericValue(target);
						continue;
					case 4128:
						ReadFlags(target);
						continue;
					case 4129:
						ReadCellRecord(target);
						continue;
					case 4133:
						builder = new CellBuilder(formatContext, workbookContext);
						ReadBlock(builder, true);
						if (builder.abir() != null)
						{
							builder.abin(workbookContext, isFirst);
						}
						continue;
					case 4134:
					{
						int fontIndex = ReadRecordIndex();
						// An index of -1 leaves the target untouched. The font's color is
						// overridden only when it does not already match the remembered color.
						if (fontIndex != -1)
						{
							target.ryy().ahzn(fontIndex);
							ColumnBounds bounds = FindEntryByKey(fontIndex);
							target.ryy().ahzq(bounds != null);
							FontFormat font = GetFormat(fontIndex);
							if (!IsColorMatch(font, color))
							{
								target.ryy().ahzk().Color = color;
							}
						}
						continue;
					}
					}
				}
			}
			else if (id > 574)
			{
				switch (id)
				{
				case 2134:
					ReadSizeRecord(target);
					continue;
				case 2135:
					builder = ParseNode(target, false);
					if (builder.abiq() != null)
					{
						builder.abin(target, target.Comment, pendingRecords);
					}
					continue;
				}
				// Id 2206 is collected only at depth 2; at other depths it is skipped like an
				// unknown record.
				if (id == 2206 && depth == 2)
				{
					if (target.Entries == null)
					{
						target.Entries = new ArrayList();
					}
					target.Entries.Add(ReadPayloadBytes());
					continue;
				}
			}
			else if (id == 10 || id == 574)
			{
				// Ids 10 and 574 end parsing with an error, so the block must close before either
				// one appears.
				throw new IOException("record count not found");
			}
			recordLength = recordStream.ReadUInt16(adxe);
			recordStream.SeekRelative(recordLength);
		}
	}

	private byte[] ReadPayloadBytes()
	{
		ReadNextRecord();
		// The 32-bit length at offset 12 must fit in the bytes after offset 16. A 20-byte record
		// allows lengths 0 to 4.
		int length = BitConverter.ToInt32(recordData, 12);
		if (length < 0 || length > recordData.Length - 16)
		{
			throw new IOException("invalid payload length");
		}
		byte[] payload = new byte[length];
		Array.Copy(recordData, 16, payload, 0, length);
		return payload;
	}

	internal static bool IsColorMatch(FontFormat font, Color color)
	{
		// A non-empty color is compared directly. An empty color matches only when the effective
		// index is -1 or above 56, so index 10 gives false and the caller sets the font color to
		// Color.Empty.
		if (!color.IsEmpty)
		{
			return font.Color().Equals(color);
		}
		if (font.EffectiveColorIndex() == -1)
		{
			return true;
		}
		return font.EffectiveColorIndex() > 56;
	}

	private FontFormat GetFormat(int index)
	{
		return formatContext.FontAtRecordIndex(index);
	}

	private ColumnBounds FindEntryByKey(int key)
	{
		// A linear search that returns the first child row whose sheetIndex equals the key, or
		// null if none does.
		foreach (ColumnBounds bounds in workbookContext.ChildRows)
		{
			if (bounds.sheetIndex == key)
			{
				return bounds;
			}
		}
		return null;
	}
}
