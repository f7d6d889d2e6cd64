/*
 * Holds six table border descriptions (top, left, bottom, right, inside horizontal and inside
 * vertical), filled from a binary property record and written out as content items. TryReadSprm
 * picks a per-border byte size from the opcode and slices the operand into six BorderInfo values
 * through SetBorder, whose index order matches the field order. GetEntries exposes the same six
 * borders as child elements. WriteBorders passes each non-null border to WriteBorderElement, which
 * decides from the cell's position and merge state whether to write it through
 * WriteBorderAttributes and WriteBorderStyle.
 */
using System;

internal class TableBorders : ElementBase
{
	/// <summary>
	/// Each border field stays null until TryReadSprm reads a recognized record, and WriteBorders
	/// skips null borders.
	/// </summary>
	private BorderInfo topBorder;

	private BorderInfo leftBorder;

	private BorderInfo bottomBorder;

	private BorderInfo rightBorder;

	private BorderInfo insideHorizontalBorder;

	private BorderInfo insideVerticalBorder;

	/// <summary>
	/// Indexes 0 to 5 map to top, left, bottom, right, inside horizontal and inside vertical; any
	/// other index is ignored.
	/// </summary>
	private void SetBorder(int index, BorderInfo border)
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

	internal bool TryReadSprm(SprmData sprm)
	{
		bool result = true;
		int size = 0;
		byte[] array = null;
		// The opcode value is cast straight to the enum, so a code with no matching case falls to
		// the default branch.
		LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum code = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)sprm.GetOpcode().GetValue();
		switch (code)
		{
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80:
			size = 4;
			break;
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders:
			size = 8;
			break;
		// An unrecognized record leaves every field unchanged and makes the method return false.
		default:
			result = false;
			break;
		}
		if (size > 0)
		{
			// Byte 0 of the operand is skipped and the six borders follow back to back, so border
			// i starts at 1 + i * size. With 8-byte borders the last one spans bytes 41 to 48, so
			// the operand needs at least 49 bytes (25 with 4-byte borders), or Array.Copy throws.
			for (int i = 0; i < 6; i++)
			{
				// A fresh array is allocated on each pass, so no two BorderInfo instances are
				// handed the same buffer.
				array = new byte[size];
				Array.Copy(sprm.GetOperand(), 1 + i * size, array, 0, size);
				SetBorder(i, new BorderInfo(array));
			}
		}
		return result;
	}

	/// <summary>
	/// Reports no attributes; the borders are exposed only as child elements.
	/// </summary>
	public ElementAttribute[] GetSubEntries()
	{
		return new ElementAttribute[0];
	}

	ElementAttribute[] ElementBase.GetAttributes()
	{
		return GetSubEntries();
	}

	public ChildElement[] GetEntries()
	{
		// Entries are added in field order with null borders included, so the result always has
		// six elements.
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("[L\u0007@@FM|F\u0001", 1), topBorder));
		arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("[L\u0007@@FM|F\u0001", 1), leftBorder));
		arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("[L\u0007@@FM|F\u0001", 1), bottomBorder));
		arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("[L\u0007@@FM|F\u0001", 1), rightBorder));
		arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("[L\u0007@@FM|F\u0001", 1), insideHorizontalBorder));
		arrayList.Add(new ChildElement(LanvoDex.Actions.PdfNamedAction.Decode("[L\u0007@@FM|F\u0001", 1), insideVerticalBorder));
		return (ChildElement[])arrayList.ToArray(typeof(ChildElement));
	}

	ChildElement[] ElementBase.GetChildElements()
	{
		return GetEntries();
	}

	/// <summary>
	/// Borders are written in the order inside vertical, inside horizontal, top, left, right,
	/// bottom, skipping null ones and never forcing.
	/// </summary>
	internal void WriteBorders(ContentNode node, TableFormat format, CellStyleContext context, TableRow row, TableCell cell)
	{
		if (insideVerticalBorder != null)
		{
			WriteBorderElement(node, insideVerticalBorder, false, context, row, cell, LanvoDex.Actions.PdfNamedAction.Decode("Rؐ?ؘ؎B؋HD\u001d؞?ؐR؋", 12));
		}
		if (insideHorizontalBorder != null)
		{
			WriteBorderElement(node, insideHorizontalBorder, false, context, row, cell, LanvoDex.Actions.PdfNamedAction.Decode("Rؐ?ؘ؎B؋HD\u001d؞?ؐR؋", 12));
		}
		if (topBorder != null)
		{
			WriteBorderElement(node, topBorder, false, context, row, cell, LanvoDex.Actions.PdfNamedAction.Decode("Rؐ?ؘ؎B؋HD\u001d؞?ؐR؋", 12));
		}
		if (leftBorder != null)
		{
			WriteBorderElement(node, leftBorder, false, context, row, cell, LanvoDex.Actions.PdfNamedAction.Decode("Rؐ?ؘ؎B؋HD\u001d؞?ؐR؋", 12));
		}
		if (rightBorder != null)
		{
			WriteBorderElement(node, rightBorder, false, context, row, cell, LanvoDex.Actions.PdfNamedAction.Decode("Rؐ?ؘ؎B؋HD\u001d؞?ؐR؋", 12));
		}
		if (bottomBorder != null)
		{
			WriteBorderElement(node, bottomBorder, false, context, row, cell, LanvoDex.Actions.PdfNamedAction.Decode("Rؐ?ؘ؎B؋HD\u001d؞?ؐR؋", 12));
		}
	}

	internal static void WriteBorderStyle(ContentNode node, string name, BorderInfo.WborderValues style)
	{
		// Exactly one item is added per call. Styles grouped under one case share that case's
		// value, and any style not listed takes the default branch.
		ContentItem item = new ContentItem(name);
		switch (style)
		{
		case BorderInfo.WborderValues.Nil:
		case BorderInfo.WborderValues.None:
			item.SetValue(LanvoDex.Actions.PdfNamedAction.Decode("EW\f˨˨", 8));
			break;
		case BorderInfo.WborderValues.Double:
			item.SetValue(LanvoDex.Actions.PdfNamedAction.Decode("EW\f˨˨", 8));
			break;
		case BorderInfo.WborderValues.Dotted:
		case BorderInfo.WborderValues.Dot_dot_dash:
		case BorderInfo.WborderValues.Basic_black_dots:
		case BorderInfo.WborderValues.Coupon_cutout_dots:
			item.SetValue(LanvoDex.Actions.PdfNamedAction.Decode("EW\f˨˨", 8));
			break;
		case BorderInfo.WborderValues.Dashed:
		case BorderInfo.WborderValues.Dot_dash:
		case BorderInfo.WborderValues.Dash_small_gap:
		case BorderInfo.WborderValues.Dash_dot_stroked:
		case BorderInfo.WborderValues.Basic_black_dashes:
		case BorderInfo.WborderValues.Basic_white_dashes:
		case BorderInfo.WborderValues.Coupon_cutout_dashes:
			item.SetValue(LanvoDex.Actions.PdfNamedAction.Decode("EW\f˨˨", 8));
			break;
		case BorderInfo.WborderValues.Three_d_emboss:
			item.SetValue(LanvoDex.Actions.PdfNamedAction.Decode("EW\f˨˨", 8));
			break;
		case BorderInfo.WborderValues.Three_d_engrave:
			item.SetValue(LanvoDex.Actions.PdfNamedAction.Decode("EW\f˨˨", 8));
			break;
		case BorderInfo.WborderValues.Outset:
			item.SetValue(LanvoDex.Actions.PdfNamedAction.Decode("EW\f˨˨", 8));
			break;
		case BorderInfo.WborderValues.Inset:
			item.SetValue(LanvoDex.Actions.PdfNamedAction.Decode("EW\f˨˨", 8));
			break;
		case BorderInfo.WborderValues.Single:
		case BorderInfo.WborderValues.Thick:
		case BorderInfo.WborderValues.Apples:
		case BorderInfo.WborderValues.Arched_scallops:
		case BorderInfo.WborderValues.Baby_pacifier:
		case BorderInfo.WborderValues.Baby_rattle:
		case BorderInfo.WborderValues.Balloons_3_colors:
		case BorderInfo.WborderValues.Balloons_hot_air:
		case BorderInfo.WborderValues.Basic_black_squares:
		case BorderInfo.WborderValues.Basic_thin_lines:
		// Single, Thick, the listed art borders and every unlisted style end here.
		default:
			item.SetValue(LanvoDex.Actions.PdfNamedAction.Decode("EW\f˨˨", 8));
			break;
		}
		node.AddItem(item);
	}

	internal static void WriteBorderAttributes(ContentNode node, string name, BorderInfo border)
	{
		// The style item comes first and is always written; the two items after it are optional.
		WriteBorderStyle(node, LanvoDex.Actions.PdfNamedAction.Decode("", 8) + name + LanvoDex.Actions.PdfNamedAction.Decode("", 8), border.Style());
		// A color item is written only when BorderInfo supplies a color.
		if (border.Color2() != null)
		{
			node.AddItem(new ContentItem(LanvoDex.Actions.PdfNamedAction.Decode("", 8) + name + LanvoDex.Actions.PdfNamedAction.Decode("", 8), border.Color2().ToHex()));
		}
		// uint.MaxValue marks an absent value. Otherwise the value is divided by 16 before
		// formatting, so 24 becomes 1.5.
		if (border.Index2() != uint.MaxValue)
		{
			node.AddItem(new ContentItem(LanvoDex.Actions.PdfNamedAction.Decode("", 8) + name + LanvoDex.Actions.PdfNamedAction.Decode("", 8), FormatUtil.FormatFloat((float)border.Index2() / 16f)));
		}
	}

	/// <summary>
	/// Each branch compares name with a string from Decode and returns when it matches, so at most
	/// one branch acts. Only the last four branches read force.
	/// </summary>
	internal static void WriteBorderElement(ContentNode node, BorderInfo border, bool force, CellStyleContext context, TableRow row, TableCell cell, string name)
	{
		// Positions come from list indexes, so a cell or row at index 0 has no predecessor.
		bool hasPreviousCell = row.GetCells().IndexOf(cell) > 0;
		bool hasPreviousRow = context.GetRows().IndexOf(row) > 0;
		bool mergedAcross;
		// mergedAcross is true for a non-last cell whose horizontal merge is NullValue; otherwise
		// it is true only when the merge is Restart. For example, the last cell with NullValue
		// gives false.
		if (row.GetCells().IndexOf(cell) < row.GetCells().Count - 1 && cell.GetProperties().HorizontalMerge() == TableCellProperties.WMergeType.NullValue)
		{
			mergedAcross = true;
		}
		else
		{
			mergedAcross = cell.GetProperties().HorizontalMerge() == TableCellProperties.WMergeType.Restart;
		}
		bool mergedDown = false;
		// mergedDown checks the cell at the same index in the next row, which must exist. In the
		// last row it stays false.
		if (context.GetRows().IndexOf(row) < context.GetRows().Count - 1)
		{
			TableCell cellBelow = (TableCell)((TableRow)context.GetRows()[context.GetRows().IndexOf(row) + 1]).GetCells()[row.GetCells().IndexOf(cell)];
			// Either NullValue or Restart on the cell below sets mergedDown; any other merge value
			// leaves it false.
			if (cellBelow.GetProperties().VerticalMerge() == TableCellProperties.WMergeType.NullValue)
			{
				mergedDown = true;
			}
			else
			{
				mergedDown = cellBelow.GetProperties().VerticalMerge() == TableCellProperties.WMergeType.Restart;
			}
		}
		if (name == LanvoDex.Actions.PdfNamedAction.Decode("~)\u0010\bYF", 19))
		{
			// This branch writes nothing for a null cell or a one-cell row. It writes one set of
			// attributes for a first cell, two for a mergedAcross cell and one for any other cell.
			if (cell == null || row.GetCells().Count <= 1)
			{
				return;
			}
			if (!hasPreviousCell)
			{
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
				return;
			}
			if (mergedAcross)
			{
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
			}
			else
			{
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
			}
			return;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.Decode("~)\u0010\bYF", 19))
		{
			// This branch mirrors the one above over rows, using hasPreviousRow and mergedDown and
			// skipping single-row tables.
			if (cell == null || context.GetRows().Count <= 1)
			{
				return;
			}
			if (!hasPreviousRow)
			{
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
				return;
			}
			if (mergedDown)
			{
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
			}
			else
			{
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
			}
			return;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.Decode("~)\u0010\bYF", 19))
		{
			// The remaining branches each write one set of attributes when force is set or their
			// own position test holds: no previous row here, then not mergedAcross, not
			// mergedDown, and no previous cell.
			if (force || !hasPreviousRow)
			{
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
			}
			return;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.Decode("~)\u0010\bYF", 19))
		{
			if (force || !mergedAcross)
			{
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
			}
			return;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.Decode("~)\u0010\bYF", 19))
		{
			if (force || !mergedDown)
			{
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
			}
			return;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.Decode("~)\u0010\bYF", 19))
		{
			if (force || !hasPreviousCell)
			{
				WriteBorderAttributes(node, LanvoDex.Actions.PdfNamedAction.Decode("&K\u0004\u0006[ZMLM\u0001", 19), border);
			}
		}
	}
}
