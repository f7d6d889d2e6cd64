/*
 * Writes one table cell's formatting through the DocumentWriter taken from the context.
 * ApplyCellFormat creates a new ShapeRecord4 in the record field and fills it with
 * ApplyAttributes, once from the cell's own format and again from the FormatRevision2 stored under
 * key 10010 if one was found. It then writes the collected values between a jhn call and a jhp
 * call. ApplyAttributes reads key/value entries, keeps a count in record.Index, and then works out
 * the title, the borders and the paddings. Any border side the cell leaves empty is taken from the
 * row, then the table, then the table style.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class TableCellFormatter
{
	/// <summary>
	/// Supplies the writer through zsf() and the nxp() check that decides whether record.dec is
	/// written.
	/// </summary>
	private readonly DocumentContext2 context;

	/// <summary>
	/// Shared by every private method here, so each one relies on ApplyCellFormat having created it
	/// first.
	/// </summary>
	private ShapeRecord4 record;

	internal TableCellFormatter(DocumentContext2 A_0)
	{
		context = A_0;
	}

	internal void ApplyCellFormat(TableCell A_0)
	{
		DocumentWriter writer = context.zsf();
		// A new record for each cell, so values from the previous cell are not carried over.
		record = new ShapeRecord4();
		ApplyAttributes(A_0, A_0.CellFormat);
		if (record.Border != null)
		{
			// Second pass over the revision's attributes: entries found there overwrite values
			// from the first pass, and Index keeps counting across both passes.
			ApplyAttributes(A_0, record.Border.GetAttributes());
		}
		writer.jhn(BookmarkStart.b("", 8));
		Color backColor = A_0.CellFormat.BackColor;
		if (backColor.Name != BookmarkStart.b("", 8))
		{
			writer.pvq(BookmarkStart.b("", 8), ToHexColor(A_0.CellFormat.BackColor));
		}
		writer.pvq(BookmarkStart.b("", 8), record.Title);
		record.Format.adhm(writer);
		// record.dec is written only when nxp() returns false.
		if (!context.zsc().nxp())
		{
			writer.pvq(BookmarkStart.b("", 8), record.dec);
		}
		// A null result means key 3180 is absent and nothing is written; otherwise the value is
		// unboxed to bool, and the writer gets one of two values.
		object noWrap = A_0.CellFormat.dbs(3180);
		if (noWrap != null)
		{
			DocumentWriter p = writer;
			string text = BookmarkStart.b("", 8);
			string value;
			if ((bool)noWrap)
			{
				value = BookmarkStart.b("", 8);
			}
			else
			{
				value = BookmarkStart.b("", 8);
			}
			p.pvq(text, value);
		}
		writer.jhp(BookmarkStart.b("", 8));
	}

	/// <summary>
	/// Masking with 0xFFFFFF drops the alpha byte and keeps red, green and blue; for example,
	/// opaque red 0xFFFF0000 becomes 0xFF0000 before it is formatted and prefixed.
	/// </summary>
	private string ToHexColor(Color A_0)
	{
		return BookmarkStart.b("", 18) + (A_0.ToArgb() & 0xFFFFFF).ToString(BookmarkStart.b("", 18));
	}

	/// <summary>
	/// Index goes up for every non-null entry and comes back down for keys that do not count:
	/// borders, paddings, unknown keys, and an orientation with no name. For example, non-null
	/// entries 1, 3060 and 9999 leave Index one higher.
	/// </summary>
	private void ApplyAttributes(TableCell A_0, WelriTec.Formatting.WordAttrCollection A_1)
	{
		// These defaults apply when key 3060 or 3050 is absent.
		WelriTec.Documents.VerticalAlignment a = WelriTec.Documents.VerticalAlignment.Bottom;
		WelriTec.Fields.Shape.TextOrientation b = WelriTec.Fields.Shape.TextOrientation.Horizontal;
		// Records whether key 3060 gave a vertical alignment; ApplyAlignmentTitle uses it to
		// correct Index.
		bool flag = false;
		for (int i = 0; i < A_1.Count; i++)
		{
			int key = A_1.jdd(i);
			object prop = A_1.jde(i);
			if (prop == null)
			{
				continue;
			}
			record.Index++;
			switch (key)
			{
			case 1:
			{
				WelriTec.Documents.Borders s = prop as WelriTec.Documents.Borders;
				// Only sides that are neither default nor EqualsDefined are taken; the others stay
				// null so ApplyBorders can fill them in.
				if (!s.Top.IsDefault && !s.Top.EqualsDefined)
				{
					record.Format.adhh.joe = s.Top;
				}
				if (!s.Bottom.IsDefault && !s.Bottom.EqualsDefined)
				{
					record.Format.adhi.joe = s.Bottom;
				}
				if (!s.Left.IsDefault && !s.Left.EqualsDefined)
				{
					record.Format.adhj.joe = s.Left;
				}
				if (!s.Right.IsDefault && !s.Right.EqualsDefined)
				{
					record.Format.adhk.joe = s.Right;
				}
				record.Index--;
				break;
			}
			case 2:
			{
				WelriTec.Formatting.Paddings paddings = prop as WelriTec.Formatting.Paddings;
				record.Format.adhh.jnz = UnitConverter4.ntf(paddings.Top);
				record.Format.adhi.jnz = UnitConverter4.ntf(paddings.Bottom);
				record.Format.adhj.jnz = UnitConverter4.ntf(paddings.Left);
				record.Format.adhk.jnz = UnitConverter4.ntf(paddings.Right);
				record.Index--;
				break;
			}
			case 3050:
				// The orientation is kept for the title even when TextOrientationToName gives no
				// name.
				b = (WelriTec.Fields.Shape.TextOrientation)prop;
				record.dec = CharacterCodes.TextOrientationToName((WelriTec.Fields.Shape.TextOrientation)prop);
				if (record.dec == null)
				{
					record.Index--;
				}
				break;
			case 3060:
				flag = true;
				a = (WelriTec.Documents.VerticalAlignment)prop;
				break;
			case 3170:
				record.Name = UnitConverter4.ntc((TabInfo)prop);
				break;
			case 10010:
				record.Border = (FormatRevision2)prop;
				break;
			default:
				record.Index--;
				break;
			}
		}
		// These steps run after the loop so that they see every entry; ApplyBorders fills only the
		// sides the loop left null.
		ApplyAlignmentTitle(A_0, a, b, flag);
		ApplyBorders(A_0);
		ApplyPaddings(A_0, (WelriTec.Formatting.CellFormat)A_1);
	}

	/// <summary>
	/// The title comes from the vertical alignment, the orientation and the horizontal alignment of
	/// the paragraph returned by ayj(). The two checks make Index count one entry for a title
	/// exactly when there is one.
	/// </summary>
	private void ApplyAlignmentTitle(TableCell A_0, WelriTec.Documents.VerticalAlignment A_1, WelriTec.Fields.Shape.TextOrientation A_2, bool A_3)
	{
		Paragraph paragraph = A_0.ayj();
		if (paragraph != null)
		{
			record.Title = CharacterCodes.AlignmentToName(A_1, A_2, paragraph.Format.HorizontalAlignment, A_3);
		}
		// An explicit alignment that produced no title takes back the count added for key 3060.
		if (!SupportUtils.HasText(record.Title) && A_3)
		{
			record.Index--;
		}
		// A title produced from default alignment had no counted entry, so one is added.
		if (SupportUtils.HasText(record.Title) && !A_3)
		{
			record.Index++;
		}
	}

	/// <summary>
	/// Each side comes from the cell when its key is set (3070 top, 3080 bottom, 3090 left, 3100
	/// right) and from the row otherwise.
	/// </summary>
	private void ApplyPaddings(TableCell A_0, WelriTec.Formatting.CellFormat A_1)
	{
		WelriTec.Formatting.RowFormat a = A_0.OwnerRow.RowFormat;
		float top = A_1.HasKey(3070) ? A_1.Paddings.Top : a.Paddings.Top;
		float bottom = A_1.HasKey(3080) ? A_1.Paddings.Bottom : a.Paddings.Bottom;
		float left = A_1.HasKey(3090) ? A_1.Paddings.Left : a.Paddings.Left;
		float right = A_1.HasKey(3100) ? A_1.Paddings.Right : a.Paddings.Right;
		// If the horizontal padding would fill the cell, it is dropped; for example, width 10 with
		// left 6 and right 5 gives 11, so both become 0 while top and bottom stay as they are.
		if (A_1.CellWidth <= left + right)
		{
			left = (right = 0f);
		}
		record.Format.adhh.jnz = UnitConverter4.ntf(top);
		record.Format.adhi.jnz = UnitConverter4.ntf(bottom);
		record.Format.adhj.jnz = UnitConverter4.ntf(left);
		record.Format.adhk.jnz = UnitConverter4.ntf(right);
	}

	/// <summary>
	/// Each side that is still null is filled from the row, then from the table. Inner edges take
	/// Vertical or Horizontal and outer edges take Top, Bottom, Left or Right.
	/// </summary>
	private void ApplyBorders(TableCell A_0)
	{
		WelriTec.Formatting.RowFormat a = A_0.OwnerRow.RowFormat;
		if (!a.Borders.IsDefault && record.Format.adhh.joe == null && A_0.OwnerRow != null)
		{
			record.Format.adhh.joe = a.Borders.Top;
		}
		if (!a.Borders.IsDefault && record.Format.adhi.joe == null && A_0.OwnerRow != null)
		{
			record.Format.adhi.joe = a.Borders.Bottom;
		}
		if (!a.Borders.IsDefault && record.Format.adhj.joe == null && A_0.OwnerRow != null)
		{
			// At row level a nonzero apm() selects the inner Vertical border; otherwise the outer
			// Left border is used.
			if (A_0.apm() != 0)
			{
				record.Format.adhj.joe = a.Borders.Vertical;
			}
			else
			{
				record.Format.adhj.joe = a.Borders.Left;
			}
		}
		if (!a.Borders.IsDefault && record.Format.adhk.joe == null && A_0.OwnerRow != null)
		{
			// Only the row's last cell gets the outer Right border; every other cell gets
			// Vertical.
			if (A_0 != A_0.OwnerRow.LastCell)
			{
				record.Format.adhk.joe = a.Borders.Vertical;
			}
			else
			{
				record.Format.adhk.joe = a.Borders.Right;
			}
		}

		// The table's inner-edge tests come before its outer-edge tests; for a given side the two
		// conditions exclude each other, so each side takes at most one of them.
		WelriTec.Formatting.RowFormat b = A_0.OwnerRow.OwnerTable.TableFormat;
		if (!b.Borders.IsDefault && record.Format.adhh.joe == null && A_0.OwnerRow.OwnerTable != null && A_0.OwnerRow != A_0.OwnerRow.OwnerTable.FirstRow)
		{
			record.Format.adhh.joe = b.Borders.Horizontal;
		}
		if (!b.Borders.IsDefault && record.Format.adhi.joe == null && A_0.OwnerRow.OwnerTable != null && A_0.OwnerRow != A_0.OwnerRow.OwnerTable.LastRow)
		{
			record.Format.adhi.joe = b.Borders.Horizontal;
		}
		if (!b.Borders.IsDefault && record.Format.adhj.joe == null && A_0.OwnerRow.OwnerTable != null && A_0 != A_0.OwnerRow.Cells[0])
		{
			record.Format.adhj.joe = b.Borders.Vertical;
		}
		if (!b.Borders.IsDefault && record.Format.adhk.joe == null && A_0.OwnerRow.OwnerTable != null && A_0 != A_0.OwnerRow.Cells[A_0.OwnerRow.Cells.Count - 1])
		{
			record.Format.adhk.joe = b.Borders.Vertical;
		}
		if (!b.Borders.IsDefault && record.Format.adhh.joe == null && A_0.OwnerRow.OwnerTable != null && A_0.OwnerRow == A_0.OwnerRow.OwnerTable.FirstRow)
		{
			record.Format.adhh.joe = b.Borders.Top;
		}
		if (!b.Borders.IsDefault && record.Format.adhi.joe == null && A_0.OwnerRow.OwnerTable != null && A_0.OwnerRow == A_0.OwnerRow.OwnerTable.LastRow)
		{
			record.Format.adhi.joe = b.Borders.Bottom;
		}
		if (!b.Borders.IsDefault && record.Format.adhj.joe == null && A_0.OwnerRow.OwnerTable != null && A_0 == A_0.OwnerRow.Cells[0])
		{
			record.Format.adhj.joe = b.Borders.Left;
		}
		if (!b.Borders.IsDefault && record.Format.adhk.joe == null && A_0.OwnerRow.OwnerTable != null && A_0 == A_0.OwnerRow.Cells[A_0.OwnerRow.Cells.Count - 1])
		{
			record.Format.adhk.joe = b.Borders.Right;
		}

		// The table style is consulted only when the table's borders are default or NoBorder and
		// the cell's own borders are default.
		if ((b.Borders.IsDefault || b.Borders.NoBorder) && A_0.CellFormat.Borders.IsDefault && A_0.OwnerRow.OwnerTable.TableStyle != null)
		{
			WelriTec.Formatting.RowFormat c = A_0.OwnerRow.OwnerTable.TableStyle.__n4e07408562bedb8b60ce05c1();
			if (record.Format.adhh.joe == null && A_0.OwnerRow.OwnerTable != null && A_0.OwnerRow != A_0.OwnerRow.OwnerTable.FirstRow)
			{
				record.Format.adhh.joe = c.Borders.Horizontal;
			}
			if (record.Format.adhi.joe == null && A_0.OwnerRow.OwnerTable != null && A_0.OwnerRow != A_0.OwnerRow.OwnerTable.LastRow)
			{
				record.Format.adhi.joe = c.Borders.Horizontal;
			}
			if (record.Format.adhj.joe == null && A_0.OwnerRow.OwnerTable != null && A_0 != A_0.OwnerRow.Cells[0])
			{
				record.Format.adhj.joe = c.Borders.Vertical;
			}
			if (record.Format.adhk.joe == null && A_0.OwnerRow.OwnerTable != null && A_0 != A_0.OwnerRow.Cells[A_0.OwnerRow.Cells.Count - 1])
			{
				record.Format.adhk.joe = c.Borders.Vertical;
			}
			if (record.Format.adhh.joe == null && A_0.OwnerRow.OwnerTable != null && A_0.OwnerRow == A_0.OwnerRow.OwnerTable.FirstRow)
			{
				record.Format.adhh.joe = c.Borders.Top;
			}
			if (record.Format.adhi.joe == null && A_0.OwnerRow.OwnerTable != null && A_0.OwnerRow == A_0.OwnerRow.OwnerTable.LastRow)
			{
				record.Format.adhi.joe = c.Borders.Bottom;
			}
			if (record.Format.adhj.joe == null && A_0.OwnerRow.OwnerTable != null && A_0 == A_0.OwnerRow.Cells[0])
			{
				record.Format.adhj.joe = c.Borders.Left;
			}
			if (record.Format.adhk.joe == null && A_0.OwnerRow.OwnerTable != null && A_0 == A_0.OwnerRow.Cells[A_0.OwnerRow.Cells.Count - 1])
			{
				record.Format.adhk.joe = c.Borders.Right;
			}
		}
		// Called once all four sides have been resolved.
		record.Format.adhm(true, false);
	}
}
