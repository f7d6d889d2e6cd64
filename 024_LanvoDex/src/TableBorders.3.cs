/*
 * Reads a table-borders property record into six borders and writes them out as cell border
 * entries, taking horizontal and vertical cell merges into account. ParseSprm fills the fields
 * through SetBorder by position. WriteBorders hands each non-null border to WriteBorderWithMerge,
 * which uses the cell's place in its row and table to decide whether that edge is written.
 * WriteBorderProperties then emits the style, color and width entries.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableBorders : ActionBase4
{
	private Border2 top;

	private Border2 left;

	private Border2 bottom;

	private Border2 right;

	private Border2 insideHorizontal;

	private Border2 insideVertical;

	/// <summary>
	/// Positions 0 to 5 map to top, left, bottom, right, inside horizontal and inside vertical,
	/// matching their order in the operand data. Any other index is ignored.
	/// </summary>
	private void SetBorder(int index, Border2 border)
	{
		switch (index)
		{
		case 0:
			top = border;
			break;
		case 1:
			left = border;
			break;
		case 2:
			bottom = border;
			break;
		case 3:
			right = border;
			break;
		case 4:
			insideHorizontal = border;
			break;
		case 5:
			insideVertical = border;
			break;
		}
	}

	internal bool ParseSprm(SprmRecord record)
	{
		bool result = true;
		int borderSize = 0;
		SprmEnum sprmEnum = (SprmEnum)record.Sprm.aaff();
		// The older record form packs each border into 4 bytes and the newer one into 8. Any other
		// record returns false and leaves the borders unchanged.
		if (sprmEnum == SprmEnum.sprmTTableBorders80)
		{
			borderSize = 4;
		}
		else if (sprmEnum == SprmEnum.sprmTTableBorders)
		{
			borderSize = 8;
		}
		else
		{
			result = false;
		}
		if (borderSize > 0)
		{
			for (int i = 0; i < 6; i++)
			{
				byte[] data = new byte[borderSize];
				// The first operand byte is skipped, so with 8-byte borders the bottom border (i =
				// 2) is copied from bytes 17 through 24. Operand data shorter than 1 + 6 × size
				// makes Array.Copy throw.
				Array.Copy(record.OperandData, 1 + i * borderSize, data, 0, borderSize);
				SetBorder(i, new Border2(data));
			}
		}
		return result;
	}

	public ChildNode[] GetChildNodes()
	{
		return new ChildNode[0];
	}

	public FormField[] GetSubElements()
	{
		// All six entries share one name and keep the top, left, bottom, right, inside order. Null
		// borders are included as they are.
		string name = LanvoDex.Actions.PdfNamedAction.b("嵡嵣", 9);
		ArrayList elements = new ArrayList();
		elements.Add(new FormField(name, top));
		elements.Add(new FormField(name, left));
		elements.Add(new FormField(name, bottom));
		elements.Add(new FormField(name, right));
		elements.Add(new FormField(name, insideHorizontal));
		elements.Add(new FormField(name, insideVertical));
		return (FormField[])elements.ToArray(typeof(FormField));
	}

	internal void WriteBorders(ElementWriter writer, RenderContext2 context, StreamObject table, ContentNode row, Cell2 cell)
	{
		// Borders are written in the order inside vertical, inside horizontal, top, left, right,
		// bottom. None is forced, so each edge goes through the merge checks, and null borders are
		// skipped.
		if (insideVertical != null)
		{
			WriteBorderWithMerge(writer, insideVertical, false, table, row, cell, LanvoDex.Actions.PdfNamedAction.b("嬅嘄", 7));
		}
		if (insideHorizontal != null)
		{
			WriteBorderWithMerge(writer, insideHorizontal, false, table, row, cell, LanvoDex.Actions.PdfNamedAction.b("哅噄㽆兊", 7));
		}
		if (top != null)
		{
			WriteBorderWithMerge(writer, top, false, table, row, cell, LanvoDex.Actions.PdfNamedAction.b("吕嘷啙", 7));
		}
		if (left != null)
		{
			WriteBorderWithMerge(writer, left, false, table, row, cell, LanvoDex.Actions.PdfNamedAction.b("呉啍嘛", 7));
		}
		if (right != null)
		{
			WriteBorderWithMerge(writer, right, false, table, row, cell, LanvoDex.Actions.PdfNamedAction.b("氅噋䕌", 7));
		}
		if (bottom != null)
		{
			WriteBorderWithMerge(writer, bottom, false, table, row, cell, LanvoDex.Actions.PdfNamedAction.b("䕈嵃兂", 7));
		}
	}

	internal static void WriteBorderStyle(ElementWriter writer, string name, Border2.WborderValues style)
	{
		// Style values are grouped into cases, and any value not listed falls to the default
		// branch. Exactly one value is set on the entry, which is then written once.
		ActionEntry entry = new ActionEntry(name);
		Border2.WborderValues wborderValues = style;
		switch (wborderValues)
		{
		case Border2.WborderValues.Nil:
		case Border2.WborderValues.None:
			entry.agot(LanvoDex.Actions.PdfNamedAction.b("沼", 12));
			break;
		case Border2.WborderValues.Single:
		case Border2.WborderValues.Thick:
		case Border2.WborderValues.Apples:
		case Border2.WborderValues.Arched_scallops:
		case Border2.WborderValues.Baby_pacifier:
		case Border2.WborderValues.Baby_rattle:
		case Border2.WborderValues.Balloons_3_colors:
		case Border2.WborderValues.Balloons_hot_air:
		case Border2.WborderValues.Basic_black_squares:
		case Border2.WborderValues.Basic_thin_lines:
			entry.agot(LanvoDex.Actions.PdfNamedAction.b("沼", 12));
			break;
		case Border2.WborderValues.Double:
			entry.agot(LanvoDex.Actions.PdfNamedAction.b("沼", 12));
			break;
		case Border2.WborderValues.Dotted:
		case Border2.WborderValues.Dot_dot_dash:
		case Border2.WborderValues.Coupon_cutout_dots:
		case Border2.WborderValues.Basic_black_dots:
			entry.agot(LanvoDex.Actions.PdfNamedAction.b("沼", 12));
			break;
		case Border2.WborderValues.Dashed:
		case Border2.WborderValues.Dot_dash:
		case Border2.WborderValues.Coupon_cutout_dashes:
		case Border2.WborderValues.Dash_small_gap:
		case Border2.WborderValues.Dash_dot_stroked:
		case Border2.WborderValues.Basic_black_dashes:
		case Border2.WborderValues.Basic_white_dashes:
			entry.agot(LanvoDex.Actions.PdfNamedAction.b("沼", 12));
			break;
		case Border2.WborderValues.Three_d_emboss:
			entry.agot(LanvoDex.Actions.PdfNamedAction.b("沼", 12));
			break;
		case Border2.WborderValues.Three_d_engrave:
			entry.agot(LanvoDex.Actions.PdfNamedAction.b("沼", 12));
			break;
		case Border2.WborderValues.Outset:
			entry.agot(LanvoDex.Actions.PdfNamedAction.b("沼", 12));
			break;
		case Border2.WborderValues.Inset:
			entry.agot(LanvoDex.Actions.PdfNamedAction.b("沼", 12));
			break;
		default:
			entry.agot(LanvoDex.Actions.PdfNamedAction.b("沼", 12));
			break;
		}
		writer.akem(entry);
	}

	internal static void WriteBorderProperties(ElementWriter writer, string name, Border2 border)
	{
		WriteBorderStyle(writer, LanvoDex.Actions.PdfNamedAction.b("莡", 17) + name + LanvoDex.Actions.PdfNamedAction.b("嬡", 17), border.agqg());
		if (border.agqi() != null)
		{
			writer.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("莡", 17) + name + LanvoDex.Actions.PdfNamedAction.b("嬡", 17), border.agqi().__n5feceb66ffc86f38d952786c()));
		}
		// uint.MaxValue marks an unset width. Otherwise the stored value is in sixteenths, so 24
		// is written as 1.5.
		if (border.agqj() != uint.MaxValue)
		{
			writer.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("莡", 17) + name + LanvoDex.Actions.PdfNamedAction.b("嬡", 17), NumberFormatter2.FormatValue((float)border.agqj() / 16f)));
		}
	}

	internal static void WriteBorderWithMerge(ElementWriter writer, Border2 border, bool force, StreamObject table, ContentNode row, Cell2 cell, string side)
	{
		// Position flags come from the cell's index in its row and the row's index in the table,
		// where index 0 means first.
		bool isNotFirstCell = row.GetChildren().IndexOf(cell) > 0;
		bool isNotFirstRow = table.aikb().IndexOf(row) > 0;
		bool horizontalStart;
		bool verticalStart = false;
		// A cell that is not last and has no horizontal merge counts as a horizontal start.
		// Otherwise only a Restart merge does, so the last unmerged cell of a row gets false.
		if (row.GetChildren().IndexOf(cell) < row.GetChildren().Count - 1 && cell.apvq().HorizontalMerge == CellPropertyWriter.WMergeType.NullValue)
		{
			horizontalStart = true;
		}
		else
		{
			horizontalStart = cell.apvq().HorizontalMerge == CellPropertyWriter.WMergeType.Restart;
		}
		// On any row but the last, the cell in the same column of the next row decides: no
		// vertical merge, or a Restart, sets verticalStart. On the last row it stays false.
		if (table.aikb().IndexOf(row) < table.aikb().Count - 1)
		{
			Cell2 nextCell = (Cell2)((ContentNode)table.aikb()[table.aikb().IndexOf(row) + 1]).GetChildren()[row.GetChildren().IndexOf(cell)];
			if (nextCell.apvq().VerticalMerge == CellPropertyWriter.WMergeType.NullValue)
			{
				verticalStart = true;
			}
			else
			{
				verticalStart = nextCell.apvq().VerticalMerge == CellPropertyWriter.WMergeType.Restart;
			}
		}
		switch (side)
		{
		case "v":
			// Inside vertical borders apply only to rows with more than one cell. A non-first cell
			// that is a horizontal start gets two entries; other cells get one.
			if (cell != null && row.GetChildren().Count > 1)
			{
				if (isNotFirstCell)
				{
					if (horizontalStart)
					{
						WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("氣", 14), border);
						WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("氣", 14), border);
					}
					else
					{
						WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("氣", 14), border);
					}
				}
				else
				{
					WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("氣", 14), border);
				}
			}
			break;
		case "h":
			if (cell != null && table.aikb().Count > 1)
			{
				if (isNotFirstRow)
				{
					if (verticalStart)
					{
						WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("気", 14), border);
						WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("気", 14), border);
					}
					else
					{
						WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("気", 14), border);
					}
				}
				else
				{
					WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("気", 14), border);
				}
			}
			break;
		case "t":
			// Unless force is set, outer edges are written only where the flags allow: top on the
			// first row and left on the first cell. Right and bottom are written where the
			// respective start flag is false.
			if (force || !isNotFirstRow)
			{
				WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("洣", 14), border);
			}
			break;
		case "r":
			if (force || !horizontalStart)
			{
				WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("潣", 14), border);
			}
			break;
		case "b":
			if (force || !verticalStart)
			{
				WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("橣", 14), border);
			}
			break;
		case "l":
			if (force || !isNotFirstCell)
			{
				WriteBorderProperties(writer, LanvoDex.Actions.PdfNamedAction.b("浣", 14), border);
			}
			break;
		}
	}
}
