/*
 * Reads six table borders from a sprm operand and writes them through an action writer.
 * ReadBorderSprm picks a per-border byte size from the sprm code, slices the operand into six
 * Border objects and stores them through SetBorder's index order. WriteBorders hands each non-null
 * field to WriteBorderRun. That method works out whether the cell has neighbours from its position
 * in the row, the row's position in buffer.aild() and the merge state of the cells. It then
 * decides how many times WriteBorderValue emits the border's pairs.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class TableBorders : ElementBase
{
	private Border topBorder;

	private Border leftBorder;

	private Border bottomBorder;

	private Border rightBorder;

	private Border insideHorizontalBorder;

	private Border insideVerticalBorder;

	/// <summary>
	/// Maps operand position to field: 0 top, 1 left, 2 bottom, 3 right, 4 inside horizontal, 5
	/// inside vertical; any other index is ignored.
	/// </summary>
	private void SetBorder(int index, Border border)
	{
		switch (index)
		{
		case 0:
			topBorder = border;
			break;
		case 1:
			leftBorder = border;
			break;
		case 2:
			bottomBorder = border;
			break;
		case 3:
			rightBorder = border;
			break;
		case 4:
			insideHorizontalBorder = border;
			break;
		case 5:
			insideVerticalBorder = border;
			break;
		}
	}

	/// <summary>
	/// Returns true only for the two table-borders sprm codes; any other sprm leaves every field
	/// untouched and returns false.
	/// </summary>
	internal bool ReadBorderSprm(Sprm sprm)
	{
		bool result = true;
		int size = 0;
		LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)sprm.Descriptor().aagf();
		if (sprmEnum == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80)
		{
			// The older code carries 4 bytes per border, the newer one 8.
			size = 4;
		}
		else if (sprmEnum == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders)
		{
			size = 8;
		}
		else
		{
			result = false;
		}
		if (size > 0)
		{
			for (int i = 0; i < 6; i++)
			{
				byte[] array = new byte[size];
				// Operand byte 0 is skipped, then each border takes a contiguous run: with size 8,
				// border i starts at 1 + 8i, so the inside vertical border (i = 5) spans bytes 41
				// to 48. The operand must hold at least 1 + 6 * size bytes, or Array.Copy throws.
				Array.Copy(sprm.OperandBytes(), 1 + i * size, array, 0, size);
				SetBorder(i, new Border(array));
			}
		}
		return result;
	}

	/// <summary>
	/// No child nodes are reported; the borders appear only through GetChildren.
	/// </summary>
	public ChildNode[] __n5feceb66ffc86f38d952786c()
	{
		return new ChildNode[0];
	}

	/// <summary>
	/// Lists the six borders in field order, each under the same label; null fields are passed into
	/// ActionItem as they are.
	/// </summary>
	public ActionItem[] GetChildren()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ActionItem(PdfNamedAction.b("", 0), topBorder));
		arrayList.Add(new ActionItem(PdfNamedAction.b("", 0), leftBorder));
		arrayList.Add(new ActionItem(PdfNamedAction.b("", 0), bottomBorder));
		arrayList.Add(new ActionItem(PdfNamedAction.b("", 0), rightBorder));
		arrayList.Add(new ActionItem(PdfNamedAction.b("", 0), insideHorizontalBorder));
		arrayList.Add(new ActionItem(PdfNamedAction.b("", 0), insideVerticalBorder));
		return (ActionItem[])arrayList.ToArray(typeof(ActionItem));
	}

	/// <summary>
	/// Only non-null borders are written, inside borders first, then top, left, right and bottom,
	/// each with alwaysWrite false.
	/// </summary>
	internal void WriteBorders(ActionWriter writer, WriteContext context, ByteBuffer buffer, TableRow row, CellRecord cell)
	{
		if (insideVerticalBorder != null)
		{
			WriteBorderRun(writer, insideVerticalBorder, false, buffer, row, cell, PdfNamedAction.b("", 1));
		}
		if (insideHorizontalBorder != null)
		{
			WriteBorderRun(writer, insideHorizontalBorder, false, buffer, row, cell, PdfNamedAction.b("", 1));
		}
		if (topBorder != null)
		{
			WriteBorderRun(writer, topBorder, false, buffer, row, cell, PdfNamedAction.b("", 1));
		}
		if (leftBorder != null)
		{
			WriteBorderRun(writer, leftBorder, false, buffer, row, cell, PdfNamedAction.b("", 1));
		}
		if (rightBorder != null)
		{
			WriteBorderRun(writer, rightBorder, false, buffer, row, cell, PdfNamedAction.b("", 1));
		}
		if (bottomBorder != null)
		{
			WriteBorderRun(writer, bottomBorder, false, buffer, row, cell, PdfNamedAction.b("", 1));
		}
	}

	/// <summary>
	/// Groups the style values into families (none, double, dotted, dashed, emboss, engrave,
	/// outset, inset and a default for single, thick, art and unlisted styles), sets one value on a
	/// pair named by name, then writes that pair.
	/// </summary>
	internal static void WriteBorderStyle(ActionWriter writer, string name, Border.WborderValues style)
	{
		ActionPair pair = new ActionPair(name);
		switch (style)
		{
		case Border.WborderValues.Nil:
		case Border.WborderValues.None:
			pair.agpr(PdfNamedAction.b("", 6));
			break;
		case Border.WborderValues.Double:
			pair.agpr(PdfNamedAction.b("", 6));
			break;
		case Border.WborderValues.Dotted:
		case Border.WborderValues.Dot_dot_dash:
		case Border.WborderValues.Basic_black_dots:
		case Border.WborderValues.Coupon_cutout_dots:
			pair.agpr(PdfNamedAction.b("", 6));
			break;
		case Border.WborderValues.Dashed:
		case Border.WborderValues.Dot_dash:
		case Border.WborderValues.Dash_small_gap:
		case Border.WborderValues.Dash_dot_stroked:
		case Border.WborderValues.Basic_black_dashes:
		case Border.WborderValues.Basic_white_dashes:
		case Border.WborderValues.Coupon_cutout_dashes:
			pair.agpr(PdfNamedAction.b("", 6));
			break;
		case Border.WborderValues.Three_d_emboss:
			pair.agpr(PdfNamedAction.b("", 6));
			break;
		case Border.WborderValues.Three_d_engrave:
			pair.agpr(PdfNamedAction.b("", 6));
			break;
		case Border.WborderValues.Outset:
			pair.agpr(PdfNamedAction.b("", 6));
			break;
		case Border.WborderValues.Inset:
			pair.agpr(PdfNamedAction.b("", 6));
			break;
		case Border.WborderValues.Single:
		case Border.WborderValues.Thick:
		case Border.WborderValues.Apples:
		case Border.WborderValues.Arched_scallops:
		case Border.WborderValues.Baby_pacifier:
		case Border.WborderValues.Baby_rattle:
		case Border.WborderValues.Balloons_3_colors:
		case Border.WborderValues.Balloons_hot_air:
		case Border.WborderValues.Basic_black_squares:
		case Border.WborderValues.Basic_thin_lines:
		default:
			pair.agpr(PdfNamedAction.b("", 6));
			break;
		}
		writer.akff(pair);
	}

	internal static void WriteBorderValue(ActionWriter writer, string name, Border border)
	{
		// Each property name is built by placing name between two fixed fragments.
		WriteBorderStyle(writer, PdfNamedAction.b("", 14) + name + PdfNamedAction.b("", 14), border.agre());
		// The second pair is written only when agrg returns a non-null object, using that object's
		// node form.
		if (border.agrg() != null)
		{
			writer.akff(new ActionPair(PdfNamedAction.b("", 14) + name + PdfNamedAction.b("", 14), border.agrg().__n5feceb66ffc86f38d952786c()));
		}
		// uint.MaxValue suppresses the third pair; otherwise the raw value is divided by 16, so 24
		// becomes 1.5, before CoordinateFactory.amnv converts it.
		if (border.agrh() != uint.MaxValue)
		{
			writer.akff(new ActionPair(PdfNamedAction.b("", 14) + name + PdfNamedAction.b("", 14), CoordinateFactory.amnv((float)border.agrh() / 16f)));
		}
	}

	/// <summary>
	/// Derives four neighbour flags from positions in row.Children() and buffer.aild(). The side
	/// then decides the writes: shared edges get one or two WriteBorderValue calls, and outer edges
	/// are written only when alwaysWrite is set or the neighbour is missing.
	/// </summary>
	internal static void WriteBorderRun(ActionWriter writer, Border border, bool alwaysWrite, ByteBuffer buffer, TableRow row, CellRecord cell, string side)
	{
		// An index above 0 means the cell or row is not first; an index of -1 for an absent item
		// also counts as having no predecessor.
		bool hasCellBefore = row.Children().IndexOf(cell) > 0;
		bool hasRowBefore = buffer.aild().IndexOf(row) > 0;
		bool hasCellAfter;
		// A following cell counts when the cell is not last and has no horizontal merge, or when
		// it restarts a merge; a last cell with Restart gives true, and a cell that continues a
		// merge gives false.
		if (row.Children().IndexOf(cell) < row.Children().Count - 1 && cell.apwg().get_HorizontalMerge() == TableCellProperties.WMergeType.NullValue)
		{
			hasCellAfter = true;
		}
		else
		{
			hasCellAfter = cell.apwg().get_HorizontalMerge() == TableCellProperties.WMergeType.Restart;
		}
		bool hasCellBelow = false;
		// The cell below is looked up at the same child index in the next row; with no next row,
		// hasCellBelow stays false.
		if (buffer.aild().IndexOf(row) < buffer.aild().Count - 1)
		{
			CellRecord cellBelow = (CellRecord)((TableRow)buffer.aild()[buffer.aild().IndexOf(row) + 1]).Children()[row.Children().IndexOf(cell)];
			// The cell below counts when it has no vertical merge or starts one; a continuing
			// vertical merge gives false.
			if (cellBelow.apwg().get_VerticalMerge() == TableCellProperties.WMergeType.NullValue)
			{
				hasCellBelow = true;
			}
			else
			{
				hasCellBelow = cellBelow.apwg().get_VerticalMerge() == TableCellProperties.WMergeType.Restart;
			}
		}
		if (side == PdfNamedAction.b("", 9))
		{
			// Nothing is written for a row with a single cell.
			if (cell == null || row.Children().Count <= 1)
			{
				return;
			}
			if (hasCellBefore)
			{
				// Cells with neighbours on both sides get two writes, others get one.
				if (hasCellAfter)
				{
					WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
					WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
				}
				else
				{
					WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
				}
			}
			else
			{
				WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
			}
		}
		else if (side == PdfNamedAction.b("", 9))
		{
			// Vertical counterpart: nothing for a single-row buffer, two writes with a row above
			// and a cell below, one otherwise.
			if (cell == null || buffer.aild().Count <= 1)
			{
				return;
			}
			if (hasRowBefore)
			{
				if (hasCellBelow)
				{
					WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
					WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
				}
				else
				{
					WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
				}
			}
			else
			{
				WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
			}
		}
		else if (side == PdfNamedAction.b("", 9))
		{
			// Outer-edge branches write only with alwaysWrite or when the matching neighbour flag
			// is false.
			if (alwaysWrite || !hasRowBefore)
			{
				WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
			}
		}
		else if (side == PdfNamedAction.b("", 9))
		{
			if (alwaysWrite || !hasCellAfter)
			{
				WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
			}
		}
		else if (side == PdfNamedAction.b("", 9))
		{
			if (alwaysWrite || !hasCellBelow)
			{
				WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
			}
		}
		else if (side == PdfNamedAction.b("", 9))
		{
			if (alwaysWrite || !hasCellBefore)
			{
				WriteBorderValue(writer, PdfNamedAction.b("", 9), border);
			}
		}
	}
}
