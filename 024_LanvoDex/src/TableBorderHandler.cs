/*
 * Holds the six borders of a table (top, left, bottom, right, inside horizontal, inside vertical)
 * read from a table-borders sprm, and writes them as PDF entries into an ElementContainer2.
 * ReadBorderSprms cuts the sprm's raw bytes into six fixed-size records and stores them through
 * SetBorder in index order. WriteBorders hands each present border to WriteBorderMerged. That
 * method weighs the cell's place in its row, the row's place in the table and the merge states of
 * this cell and the cell below, then calls WriteBorderValue zero, one or two times. GetChildren
 * exposes the six borders as named items, and GetChildNodes returns none.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableBorderHandler : PropertyBase
{
	/// <summary>
	/// The six borders are filled by SetBorder indexes 0 to 5 in this field order; any may stay
	/// null and is then skipped by WriteBorders.
	/// </summary>
	private BorderElement topBorder;

	private BorderElement leftBorder;

	private BorderElement bottomBorder;

	private BorderElement rightBorder;

	private BorderElement insideHBorder;

	private BorderElement insideVBorder;

	/// <summary>
	/// Maps index 0..5 to top, left, bottom, right, inside horizontal and inside vertical, which is
	/// the order ReadBorderSprms reads records; any other index is ignored.
	/// </summary>
	private void SetBorder(int index, BorderElement border)
	{
		switch (index)
		{
		case 0:
			this.topBorder = border;
			return;
		case 1:
			this.leftBorder = border;
			return;
		case 2:
			this.bottomBorder = border;
			return;
		case 3:
			this.rightBorder = border;
			return;
		case 4:
			this.insideHBorder = border;
			return;
		case 5:
			this.insideVBorder = border;
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Returns false and changes nothing for any other sprm; for the two border sprms it returns
	/// true and replaces all six borders.
	/// </summary>
	internal bool ReadBorderSprms(PrlEntry prl)
	{
		byte[] array = null;
		bool result = true;
		int num2 = 0;
		SprmEnum sprmEnum = (SprmEnum)prl.Sprm.aafc();
		if (sprmEnum == SprmEnum.sprmTTableBorders80)
		{
			// Each border record is 4 bytes for the older sprm and 8 bytes for the newer one.
			num2 = 4;
		}
		else if (sprmEnum == SprmEnum.sprmTTableBorders)
		{
			num2 = 8;
		}
		else
		{
			result = false;
		}
		if (num2 > 0)
		{
			// Record i starts at 1 + i * size, past the first byte. With size 8 the last record
			// ends at byte 48, so RawData needs at least 49 bytes (25 for size 4), or Array.Copy
			// throws.
			for (int num = 0; num < 6; num++)
			{
				// A new array for each record, so every BorderElement receives its own bytes.
				array = new byte[num2];
				Array.Copy(prl.RawData, 1 + num * num2, array, 0, num2);
				this.SetBorder(num, new BorderElement(array));
			}
		}
		return result;
	}

	/// <summary>
	/// Returns no child nodes; the borders are exposed only through GetChildren.
	/// </summary>
	public ChildNode[] GetChildNodes()
	{
		return new ChildNode[0];
	}

	/// <summary>
	/// Lists all six borders in field order, including null ones.
	/// </summary>
	public NamedActionItem[] GetChildren()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new NamedActionItem(PdfNamedAction.b("", 5), this.topBorder));
		arrayList.Add(new NamedActionItem(PdfNamedAction.b("", 5), this.leftBorder));
		arrayList.Add(new NamedActionItem(PdfNamedAction.b("", 5), this.bottomBorder));
		arrayList.Add(new NamedActionItem(PdfNamedAction.b("", 5), this.rightBorder));
		arrayList.Add(new NamedActionItem(PdfNamedAction.b("", 5), this.insideHBorder));
		arrayList.Add(new NamedActionItem(PdfNamedAction.b("", 5), this.insideVBorder));
		return (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
	}

	/// <summary>
	/// Each non-null border goes through WriteBorderMerged with force false, so the position and
	/// merge checks there decide the output; the order is inside vertical, inside horizontal, top,
	/// left, right, bottom.
	/// </summary>
	internal void WriteBorders(ElementContainer2 container, RenderContext renderContext, AttributeNode table, DocumentPartSet row, CellInfo cell)
	{
		if (this.insideVBorder != null)
		{
			WriteBorderMerged(container, this.insideVBorder, false, table, row, cell, PdfNamedAction.b("", 16));
		}
		if (this.insideHBorder != null)
		{
			WriteBorderMerged(container, this.insideHBorder, false, table, row, cell, PdfNamedAction.b("", 16));
		}
		if (this.topBorder != null)
		{
			WriteBorderMerged(container, this.topBorder, false, table, row, cell, PdfNamedAction.b("", 16));
		}
		if (this.leftBorder != null)
		{
			WriteBorderMerged(container, this.leftBorder, false, table, row, cell, PdfNamedAction.b("", 16));
		}
		if (this.rightBorder != null)
		{
			WriteBorderMerged(container, this.rightBorder, false, table, row, cell, PdfNamedAction.b("", 16));
		}
		if (this.bottomBorder != null)
		{
			WriteBorderMerged(container, this.bottomBorder, false, table, row, cell, PdfNamedAction.b("", 16));
		}
	}

	/// <summary>
	/// Builds one entry named name, sets its value through agof according to style (unlisted styles
	/// take the default case), and adds it to container.
	/// </summary>
	internal static void WriteBorderStyle(ElementContainer2 container, string name, BorderElement.WborderValues style)
	{
		PdfEntry entry = new PdfEntry(name);
		switch (style)
		{
		case BorderElement.WborderValues.Nil:
		case BorderElement.WborderValues.None:
			entry.agof(PdfNamedAction.b("", 9));
			break;
		case BorderElement.WborderValues.Double:
			entry.agof(PdfNamedAction.b("", 9));
			break;
		case BorderElement.WborderValues.Dotted:
		case BorderElement.WborderValues.Dot_dot_dash:
		case BorderElement.WborderValues.Basic_black_dots:
		case BorderElement.WborderValues.Coupon_cutout_dots:
			entry.agof(PdfNamedAction.b("", 9));
			break;
		case BorderElement.WborderValues.Dashed:
		case BorderElement.WborderValues.Dot_dash:
		case BorderElement.WborderValues.Dash_small_gap:
		case BorderElement.WborderValues.Dash_dot_stroked:
		case BorderElement.WborderValues.Basic_black_dashes:
		case BorderElement.WborderValues.Basic_white_dashes:
		case BorderElement.WborderValues.Coupon_cutout_dashes:
			entry.agof(PdfNamedAction.b("", 9));
			break;
		case BorderElement.WborderValues.Three_d_emboss:
			entry.agof(PdfNamedAction.b("", 9));
			break;
		case BorderElement.WborderValues.Three_d_engrave:
			entry.agof(PdfNamedAction.b("", 9));
			break;
		case BorderElement.WborderValues.Outset:
			entry.agof(PdfNamedAction.b("", 9));
			break;
		case BorderElement.WborderValues.Inset:
			entry.agof(PdfNamedAction.b("", 9));
			break;
		case BorderElement.WborderValues.Single:
		case BorderElement.WborderValues.Thick:
		case BorderElement.WborderValues.Apples:
		case BorderElement.WborderValues.Arched_scallops:
		case BorderElement.WborderValues.Baby_pacifier:
		case BorderElement.WborderValues.Baby_rattle:
		case BorderElement.WborderValues.Balloons_3_colors:
		case BorderElement.WborderValues.Balloons_hot_air:
		case BorderElement.WborderValues.Basic_black_squares:
		case BorderElement.WborderValues.Basic_thin_lines:
		default:
			entry.agof(PdfNamedAction.b("", 9));
			break;
		}
		container.AddDrawing(entry);
	}

	/// <summary>
	/// Writes up to three entries under "/name/": the style, then agpu()'s value when agpu() is not
	/// null, then agpv() divided by 16.
	/// </summary>
	internal static void WriteBorderValue(ElementContainer2 container, string name, BorderElement border)
	{
		WriteBorderStyle(container, "/" + name + "/", border.agps());
		if (border.agpu() != null)
		{
			container.AddDrawing(new PdfEntry("/" + name + "/", border.agpu().__n5feceb66ffc86f38d952786c()));
		}
		// A value of uint.MaxValue skips this entry.
		if (border.agpv() != uint.MaxValue)
		{
			// Example: agpv() of 12 gives 0.75 before formatting.
			container.AddDrawing(new PdfEntry("/" + name + "/", NumberFormatter.FormatDecimalWithSuffix((float)border.agpv() / 16f)));
		}
	}

	/// <summary>
	/// The flags below feed the side branches: flag means the cell is not first in its row, and
	/// flag2 means the row is not first in the table. flag3 depends on the cell's lead merge, and
	/// flag4 on the trail merge of the cell beneath.
	/// </summary>
	internal static void WriteBorderMerged(ElementContainer2 container, BorderElement border, bool force, AttributeNode table, DocumentPartSet row, CellInfo cell, string side)
	{
		// IndexOf gives -1 when the cell is absent, which also leaves flag false.
		bool flag = row.ChildItems().IndexOf(cell) > 0;
		bool flag2 = table.aijq().IndexOf(row) > 0;
		bool flag3;
		// For the last cell, flag3 is true only on Restart; for any other cell it is true on
		// NullValue or Restart.
		if (row.ChildItems().IndexOf(cell) >= row.ChildItems().Count - 1)
		{
			flag3 = cell.apvc().GetLeadMerge() == TableCellFormatter.WMergeType.Restart;
		}
		else if (cell.apvc().GetLeadMerge() == TableCellFormatter.WMergeType.NullValue)
		{
			flag3 = true;
		}
		else
		{
			flag3 = cell.apvc().GetLeadMerge() == TableCellFormatter.WMergeType.Restart;
		}
		// flag4 stays false on the last row; otherwise it is true when the cell below has a trail
		// merge of NullValue or Restart.
		bool flag4 = false;
		if (table.aijq().IndexOf(row) < table.aijq().Count - 1)
		{
			// Uses the cell at the same index in the next row, so that row must have a cell at
			// this index.
			CellInfo cellBelow = (CellInfo)((DocumentPartSet)table.aijq()[table.aijq().IndexOf(row) + 1]).ChildItems()[row.ChildItems().IndexOf(cell)];
			if (cellBelow.apvc().GetTrailMerge() == TableCellFormatter.WMergeType.NullValue)
			{
				flag4 = true;
			}
			else
			{
				flag4 = cellBelow.apvc().GetTrailMerge() == TableCellFormatter.WMergeType.Restart;
			}
		}
		// Writes nothing when the row has at most one cell, once for the first cell, twice when
		// flag3 holds, and once otherwise.
		if (side == PdfNamedAction.b("", 3))
		{
			if (cell == null || row.ChildItems().Count <= 1)
			{
				return;
			}
			if (!flag)
			{
				WriteBorderValue(container, PdfNamedAction.b("", 3), border);
				return;
			}
			if (flag3)
			{
				WriteBorderValue(container, PdfNamedAction.b("", 3), border);
				WriteBorderValue(container, PdfNamedAction.b("", 3), border);
				return;
			}
			WriteBorderValue(container, PdfNamedAction.b("", 3), border);
			return;
		}
		// The row counterpart: nothing for a one-row table, once for the first row, twice when
		// flag4 holds, and once otherwise.
		if (side == PdfNamedAction.b("", 3))
		{
			if (cell == null || table.aijq().Count <= 1)
			{
				return;
			}
			if (!flag2)
			{
				WriteBorderValue(container, PdfNamedAction.b("", 3), border);
				return;
			}
			if (flag4)
			{
				WriteBorderValue(container, PdfNamedAction.b("", 3), border);
				WriteBorderValue(container, PdfNamedAction.b("", 3), border);
				return;
			}
			WriteBorderValue(container, PdfNamedAction.b("", 3), border);
			return;
		}
		// Written when forced or for the first row.
		if (side == PdfNamedAction.b("", 3))
		{
			if (force || !flag2)
			{
				WriteBorderValue(container, PdfNamedAction.b("", 3), border);
			}
			return;
		}
		// Written when forced or when flag3 is false.
		if (side == PdfNamedAction.b("", 3))
		{
			if (force || !flag3)
			{
				WriteBorderValue(container, PdfNamedAction.b("", 3), border);
			}
			return;
		}
		// Written when forced or when flag4 is false, which includes every cell of the last row.
		if (side == PdfNamedAction.b("", 3))
		{
			if (force || !flag4)
			{
				WriteBorderValue(container, PdfNamedAction.b("", 3), border);
			}
			return;
		}
		// Written when forced or for the first cell in its row.
		if (side == PdfNamedAction.b("", 3))
		{
			if (force || !flag)
			{
				WriteBorderValue(container, PdfNamedAction.b("", 3), border);
			}
		}
	}
}
