/*
 * Converts one table cell's binary property records (sprms) from a Word document into cell
 * settings, then hands them to the writer. ApplySprms must run first: it walks the cell's sprm
 * group, keeps only the records whose cell range covers the given cell index, and from the final
 * width works out how many grid columns the cell spans. BuildAttributes then exposes the stored
 * values as a fixed list, and WriteCellProperties emits the non-null ones into a content node. For
 * the horizontal merge it walks the rest of the row through InsertHorizontalMerge.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableCellProperties : ElementBase
{
	/// <summary>
	/// NullValue is the field default and means no merge, so WriteCellProperties skips the
	/// horizontal merge step.
	/// </summary>
	internal enum WMergeType
	{
		[System.ComponentModel.Description("continue")]
		Continue = 0,

		[System.ComponentModel.Description("restart")]
		Restart,

		[System.ComponentModel.Description("null value")]
		NullValue,
	}

	private PreferredWidth preferredWidth;

	private MergeSpan gridSpan;

	private BorderSet2 borders;

	private CellShading shading;

	private CellMargin noWrap;

	private CellWidthInfo margins;

	private TextDirectionSetting textDirection;

	private CellMargin fitText;

	private CellJustification verticalAlignment;

	private WMergeType horizontalMerge = WMergeType.NullValue;

	private WMergeType verticalMerge = WMergeType.NullValue;

	public MergeSpan GridSpan
	{
		get
		{
			return gridSpan;
		}

		set
		{
			gridSpan = value;
		}
	}

	public WMergeType HorizontalMerge
	{
		get
		{
			return horizontalMerge;
		}

		set
		{
			horizontalMerge = value;
		}
	}

	public WMergeType VerticalMerge
	{
		get
		{
			return verticalMerge;
		}

		set
		{
			verticalMerge = value;
		}
	}

	public TextDirectionSetting TextDirection
	{
		get
		{
			return textDirection;
		}

		set
		{
			textDirection = value;
		}
	}

	/// <summary>
	/// Sprms are applied in the order GetSprms returns them, so a later record overwrites an
	/// earlier one. For example, a sprmTCellWidth after sprmTDefTable replaces the width taken from
	/// the grid. Margins are rebuilt on every call, while the other fields are assigned only when a
	/// matching record appears, so they otherwise keep their earlier values.
	/// </summary>
	internal void ApplySprms(WordDocument document, SprmGroup sprmGroup, int cellIndex, int gridColumn, short[] gridWidths)
	{
		// With no width record, the cell ends up with width 0 of type Dxa.
		short cellWidth = 0;
		CellProperties.WidthType widthFts = CellProperties.WidthType.ftsDxa;
		margins = new CellWidthInfo();

		foreach (Sprm prm in sprmGroup.GetSprms())
		{
			byte[] args = prm.GetOperand();
			switch ((SprmEnum)prm.GetOpCode().GetValue())
			{
				case SprmEnum.sprmTCellPadding:
					// The padding value is read as a 16-bit integer at offset 5, so the operand
					// needs at least 7 bytes.
					if (args.Length < 7)
					{
						break;
					}
					short padding = BitConverter.ToInt16(args, 5);
					// args[1] and args[2] bound a half-open cell range: with 0 and 3, cells 0, 1
					// and 2 match.
					if (cellIndex >= args[1] && cellIndex < args[2])
					{
						byte sides = args[3];
						if ((sides & 1) == 1)
						{
							margins.SetTop(new PreferredWidth(PreferredWidth.OmltableWidthPropertyType.Dxa, padding));
						}
						if ((sides & 2) == 2)
						{
							margins.SetLeft(new PreferredWidth(PreferredWidth.OmltableWidthPropertyType.Dxa, padding));
						}
						if ((sides & 4) == 4)
						{
							margins.SetBottom(new PreferredWidth(PreferredWidth.OmltableWidthPropertyType.Dxa, padding));
						}
						if ((sides & 8) == 8)
						{
							margins.SetTop(new PreferredWidth(PreferredWidth.OmltableWidthPropertyType.Dxa, padding));
						}
					}
					break;

				case SprmEnum.sprmTCellWidth:
					// Here too, args[1]..args[2] select the cells. args[3] gives the width type
					// and bytes 4–5 give the width.
					if (args.Length >= 6 && cellIndex >= args[1] && cellIndex < args[2])
					{
						widthFts = (CellProperties.WidthType)args[3];
						cellWidth = BitConverter.ToInt16(args, 4);
					}
					break;

				case SprmEnum.sprmTFitText:
					// This record has no leading byte, so the range sits at args[0]..args[1] and
					// the value at args[2].
					if (args.Length >= 3 && cellIndex >= args[0] && cellIndex < args[1])
					{
						fitText = new CellMargin((int)args[2]);
					}
					break;

				case SprmEnum.sprmTVertAlign:
					if (args.Length >= 4 && cellIndex >= args[1] && cellIndex < args[2])
					{
						// Codes other than 0–2 leave any earlier alignment unchanged.
						switch (args[3])
						{
							case 0:
								verticalAlignment = new CellJustification(CellJustification.OmlverticalJustificationType.Top);
								break;

							case 1:
								verticalAlignment = new CellJustification(CellJustification.OmlverticalJustificationType.Center);
								break;

							case 2:
								verticalAlignment = new CellJustification(CellJustification.OmlverticalJustificationType.Bottom);
								break;

							default:
								break;
						}
					}
					break;

				case SprmEnum.sprmTSetBrc:
					if (args.Length >= 12 && cellIndex >= args[1] && cellIndex < args[2])
					{
						// One 8-byte border description, copied from offset 4, is applied to every
						// side whose bit is set in args[3]. Each matching record replaces the
						// whole border set, so sides from an earlier record are dropped.
						byte[] borderBytes = new byte[8];
						borders = new BorderSet2();
						Array.Copy(args, 4, borderBytes, 0, 8);
						byte bordersToApply = args[3];

						if ((bordersToApply & 1) == 1)
						{
							borders.SetTop(new BorderLine(borderBytes));
						}
						if ((bordersToApply & 2) == 2)
						{
							borders.SetLeft(new BorderLine(borderBytes));
						}
						if ((bordersToApply & 4) == 4)
						{
							borders.SetBottom(new BorderLine(borderBytes));
						}
						if ((bordersToApply & 8) == 8)
						{
							borders.SetRight(new BorderLine(borderBytes));
						}
						if ((bordersToApply & 16) == 16)
						{
							borders.SetTopLeftToBottomRight(new BorderLine(borderBytes));
						}
						if ((bordersToApply & 32) == 32)
						{
							borders.SetTopRightToBottomLeft(new BorderLine(borderBytes));
						}
					}
					break;

				case SprmEnum.sprmTDefTable:
					PropertyTable defTable = new PropertyTable();
					BinaryReader streamDefTable = new BinaryReader(new MemoryStream(args));
					defTable.Read(streamDefTable);

					// The width is the gap between two adjacent grid positions, so position
					// cellIndex+1 must exist as well as the entry.
					if (cellIndex < 0 || cellIndex >= ((ICollection)defTable.GetEntries()).Count || cellIndex + 1 >= ((ICollection)defTable.GetGridPositions()).Count)
					{
						break;
					}

					TablePropertyEntry entry = (TablePropertyEntry)defTable.GetEntries()[cellIndex];
					// For example, grid positions {0, 1440, 2880} give cell 1 a width of 2880 −
					// 1440 = 1440.
					cellWidth = (short)((short)defTable.GetGridPositions()[cellIndex + 1] - (short)defTable.GetGridPositions()[cellIndex]);
					widthFts = entry.GetCellProperties().GetWidthType();

					switch (entry.GetCellProperties().GetVerticalAlign())
					{
						case CellProperties.VerticalAlign.vaTop:
							verticalAlignment = new CellJustification(CellJustification.OmlverticalJustificationType.Top);
							break;

						case CellProperties.VerticalAlign.vaCenter:
							verticalAlignment = new CellJustification(CellJustification.OmlverticalJustificationType.Center);
							break;

						case CellProperties.VerticalAlign.vaBottom:
							verticalAlignment = new CellJustification(CellJustification.OmlverticalJustificationType.Bottom);
							break;

						default:
							break;
					}

					switch (entry.GetCellProperties().GetTextFlow())
					{
						case CellProperties.TextFlow.grpfTFlrtb:
							textDirection = new TextDirectionSetting(TextDirectionSetting.WtextDirectionValue.Lr_tb);
							break;

						case CellProperties.TextFlow.grpfTFtbrl:
							textDirection = new TextDirectionSetting(TextDirectionSetting.WtextDirectionValue.Tb_rl);
							break;

						case CellProperties.TextFlow.grpfTFbtlr:
							textDirection = new TextDirectionSetting(TextDirectionSetting.WtextDirectionValue.Bt_lr);
							break;

						case CellProperties.TextFlow.grpfTFlrtbv:
							textDirection = new TextDirectionSetting(TextDirectionSetting.WtextDirectionValue.Lr_tb_v);
							break;

						case CellProperties.TextFlow.grpfTFtbrlv:
							textDirection = new TextDirectionSetting(TextDirectionSetting.WtextDirectionValue.Tb_rl_v);
							break;

						default:
							break;
					}

					switch (entry.GetCellProperties().GetVerticalMerge())
					{
						case CellProperties.VerticalMergeFlag.fvmMerge:
							verticalMerge = WMergeType.Continue;
							break;

						case CellProperties.VerticalMergeFlag.fvmRestart:
							verticalMerge = WMergeType.Restart;
							break;

						default:
							break;
					}

					fitText = new CellMargin(entry.GetCellProperties().GetFitText());
					noWrap = new CellMargin(entry.GetCellProperties().GetNoWrap());
					break;

				case SprmEnum.sprmTDefTableShd:
					UpdateShading(args, cellIndex);
					break;

				case SprmEnum.sprmTDefTableShd2nd:
					// These two records are called with cellIndex reduced by 21 and by 43, so
					// lower cells give a negative index and UpdateShading returns without setting
					// shading.
					UpdateShading(args, cellIndex - 21);
					break;

				case SprmEnum.sprmTDefTableShd3rd:
					UpdateShading(args, cellIndex - 43);
					break;

				default:
					break;
			}
		}

		// The Dxa and DxaSys types, and any unlisted type, all map to Dxa.
		PreferredWidth.OmltableWidthPropertyType widthPropertyType = PreferredWidth.OmltableWidthPropertyType.Dxa;
		switch (widthFts)
		{
			case CellProperties.WidthType.ftsNil:
				widthPropertyType = PreferredWidth.OmltableWidthPropertyType.Nil;
				break;

			case CellProperties.WidthType.ftsAuto:
				widthPropertyType = PreferredWidth.OmltableWidthPropertyType.Auto;
				break;

			case CellProperties.WidthType.ftsPercent:
				widthPropertyType = PreferredWidth.OmltableWidthPropertyType.Pct;
				break;

			case CellProperties.WidthType.ftsDxa:
			case CellProperties.WidthType.ftsDxaSys:
				widthPropertyType = PreferredWidth.OmltableWidthPropertyType.Dxa;
				break;

			default:
				break;
		}

		preferredWidth = new PreferredWidth(widthPropertyType, cellWidth);

		// The loop adds grid columns until they cover the cell width. For example, widths {1000,
		// 1000, 1000}, column 0 and cellWidth 2500 give sums 1000, 2000, then 3000 ≥ 2500, so span
		// is 3. A gridColumn past the array, or a width that fits, keeps span 1.
		int span = 1;
		if (gridColumn < gridWidths.Length && cellWidth > gridWidths[gridColumn])
		{
			int spannedWidth = gridWidths[gridColumn];
			for (int column = gridColumn + 1; column < gridWidths.Length; column++)
			{
				span++;
				spannedWidth += gridWidths[column];
				if (spannedWidth >= cellWidth)
				{
					break;
				}
			}
		}
		gridSpan = new MergeSpan(span);

		// When no padding side was set, margins becomes null so WriteCellProperties and the
		// attribute list see it as absent.
		if (ElementAttribute.CountSet(margins) == 0)
		{
			margins = null;
		}
	}

	/// <summary>
	/// arr is read as a run of 4-byte shading records and paramIndex picks one of them. A negative
	/// index, or an array shorter than one record, leaves shading unchanged.
	/// </summary>
	private void UpdateShading(byte[] arr, int paramIndex)
	{
		byte[] bArr = new byte[4];
		if (paramIndex < 0 || arr.Length < bArr.Length)
		{
			return;
		}
		// An index past the end falls back to the first record. With a 12-byte array, index 2
		// copies bytes 8–11, while index 5 needs 24 bytes and so copies bytes 0–3.
		if ((paramIndex + 1) * bArr.Length > arr.Length)
		{
			paramIndex = 0;
		}
		Array.Copy(arr, paramIndex * bArr.Length, bArr, 0, bArr.Length);
		shading = new CellShading(bArr);
	}

	/// <summary>
	/// A cell property set has no child elements.
	/// </summary>
	public ElementChild[] BuildChildren()
	{
		return new ElementChild[0];
	}

	ElementChild[] ElementBase.GetChildren()
	{
		return this.BuildChildren();
	}

	/// <summary>
	/// The attributes come in a fixed order, and null fields are added as they are.
	/// </summary>
	public ElementAttribute[] BuildAttributes()
	{
		ArrayList pArr = new ArrayList();

		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), preferredWidth));
		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), gridSpan));
		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), (Enum)horizontalMerge));
		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), (Enum)verticalMerge));
		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), borders));
		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), shading));
		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), noWrap));
		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), margins));
		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), textDirection));
		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), fitText));
		pArr.Add(new ElementAttribute(PdfNamedAction.b("", 17), verticalAlignment));

		return (ElementAttribute[])pArr.ToArray(typeof(ElementAttribute));
	}

	ElementAttribute[] ElementBase.GetAttributes()
	{
		return this.BuildAttributes();
	}

	/// <summary>
	/// The method recurses rightward through the row, adding one to spanCount per cell. It adds an
	/// item only when it runs past the last cell (cell == null). It stops silently at a cell with
	/// null properties or with HorizontalMerge set to Restart. For example, in a three-cell row
	/// called from cell 0, if cells 1 and 2 are not Restart, it writes the count 3.
	/// </summary>
	private void InsertHorizontalMerge(ContentNode node, int spanCount, TableCell cell, bool continuing, CellStyleContext style, TableRow row, int level)
	{
		if (cell == null)
		{
			node.AddItem(new NodeItem(PdfNamedAction.b("", 8), spanCount.ToString()));
			return;
		}

		if (!continuing || cell.GetProperties() == null || cell.GetProperties().HorizontalMerge == WMergeType.Restart)
		{
			return;
		}

		int indexCells = row.GetCells().IndexOf(cell);
		TableCell nextCell = null;
		if (indexCells < row.GetCells().Count - 1)
		{
			nextCell = (TableCell)row.GetCells()[indexCells + 1];
		}
		InsertHorizontalMerge(node, spanCount + 1, nextCell, true, style, row, level);
	}

	/// <summary>
	/// The order of the writes sets the order of the items in the node. Each null part is skipped,
	/// and after ApplySprms gridSpan is always set.
	/// </summary>
	internal void WriteCellProperties(ContentNode node, WriteContext context, CellStyleContext style, TableRow row, TableCell cell)
	{
		if (verticalAlignment != null)
		{
			verticalAlignment.Write(node, context);
		}

		if (borders != null)
		{
			borders.Write(node, context, style, row, cell);
		}

		if (shading != null)
		{
			shading.Write(node);
		}

		if (gridSpan != null)
		{
			node.AddItem(new NodeItem(PdfNamedAction.b("", 3), gridSpan.GetCount().ToString()));
		}

		if (margins != null)
		{
			margins.Write(node);
		}

		if (horizontalMerge != WMergeType.NullValue)
		{
			// The merge walk begins at the cell to the right of this one with a count of 1. For
			// the last cell in the row, it writes the count at once.
			int indexCells = row.GetCells().IndexOf(cell);
			TableCell nextCell = null;
			if (indexCells < row.GetCells().Count - 1)
			{
				nextCell = (TableCell)row.GetCells()[indexCells + 1];
			}
			InsertHorizontalMerge(node, 1, nextCell, true, style, row, 0);
		}
	}

	public TableCellProperties()
	{}
}
