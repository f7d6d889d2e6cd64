/*
 * Works out cell heights and column spans during table layout. MeasureFloatingHeight takes a
 * cell's layout box and measures its height, stretching it for wrapped pictures and tables.
 * HasFloatingPicture scans a box's lines for such pictures. CollectCellOffsets builds a sorted
 * list of rounded cumulative cell edges, cached in table.Offsets. ApplyRowColspans walks every
 * cell through ApplyCellColspan and FindOffsetIndex to turn that list into Colspan values. Because
 * the cached list is the same object, the Clear at the end also empties table.Offsets.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RenderFormat : LayoutBase
{
	/// <summary>
	/// Only boxes whose element is a TableCell, or a CellLayout wrapping one, are measured child by
	/// child. Their children are treated as rows and the rows' children as content. Otherwise, or
	/// when nothing is found, the box's own bounds are used.
	/// </summary>
	private float MeasureFloatingHeight(LayoutBox box)
	{
		RectangleF rect = new RectangleF();
		if (box != null)
		{
			object element = box.GetElement();
			bool isCell = element is TableCell || (element is CellLayout && (element as CellLayout).GetElement() is TableCell);
			if (isCell)
			{
				int rowCount = box.GetChildren().Count;
				for (int i = 0; i < rowCount; i++)
				{
					foreach (LayoutBox child in box.GetChildren()[i].GetChildren())
					{
						if (child.GetElement() is Paragraph && child.GetChildren().Count > 0)
						{
							// A paragraph box may nest its line in a first child that is also a
							// Paragraph; that inner box is measured instead.
							LayoutBox line = child.GetChildren()[0].GetElement() is Paragraph ? child.GetChildren()[0] : child;
							RectangleF lineRect = line.GetBounds();
							float bottom = line.GetBounds().Bottom;
							int itemCount = line.GetChildren().Count;
							for (int j = 0; j < itemCount; j++)
							{
								object item = line.GetChildren()[j].GetElement();
								bool include = false;
								// Only pictures kept in the cell with a wrapping style that is not
								// Inline, Behind or InFrontOfText can push the bottom down. Tables
								// count unless they are text boxes placed behind or in front of
								// text.
								if (item is DocPicture)
								{
									DocPicture picture = item as DocPicture;
									include = picture.TextWrappingStyle != TextWrappingStyle.Inline
										&& picture.TextWrappingStyle != TextWrappingStyle.Behind
										&& picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
										&& picture.LayoutInCell;
								}
								else if (item is Table)
								{
									Table table = item as Table;
									include = !table.IsTextBox
										|| (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
											&& table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText);
								}
								if (include)
								{
									bottom = Math.Max(bottom, line.GetChildren()[j].GetBounds().Bottom);
								}
							}
							lineRect = new RectangleF(lineRect.Location, new SizeF(lineRect.Width, bottom - lineRect.Top));
							// RectangleF.IsEmpty is true for zero width or height, so a
							// zero-height first line is replaced rather than merged. Later merges
							// keep the first rectangle's top-left corner.
							if (rect.IsEmpty)
							{
								rect = lineRect;
							}
							else
							{
								rect = new RectangleF(rect.Location, new SizeF(Math.Max(rect.Width, lineRect.Width), Math.Max(rect.Bottom, lineRect.Bottom) - rect.Top));
							}
						}
						else if (rect.IsEmpty)
						{
							rect = child.GetBounds();
						}
						else
						{
							rect = new RectangleF(rect.Location, new SizeF(Math.Max(rect.Width, child.GetBounds().Width), Math.Max(rect.Bottom, child.GetBounds().Bottom) - rect.Top));
						}
					}
				}
			}
		}
		if (rect.IsEmpty && box != null)
		{
			rect = box.GetBounds();
		}
		return rect.Height;
	}

	/// <summary>
	/// The X position is the row's X minus its left padding and left spacing. Y and height start at
	/// zero, so only the bounds produced by the layout and arrange calls give the final size.
	/// </summary>
	private RectangleF GetCellBounds(int RowIndex, int CellIndex)
	{
		RowLayoutInfo tableRowLayout = ((LayoutKey) this.ParentContext.GetItem(RowIndex, CellIndex)).GetValue() as RowLayoutInfo;
		RectangleF rect = new RectangleF();
		rect.X = (float) (tableRowLayout.GetRowX() - tableRowLayout.GetPaddings().GetLeft() - tableRowLayout.GetSpacing().GetLeft());
		rect.Width = this.BuildCellBounds(tableRowLayout != null && tableRowLayout.IsHeaderRow(), RowIndex, CellIndex).GetBounds().Width;
		LayoutBox s = new LayoutBox((LayoutKey) this.ParentContext.GetItem(RowIndex, CellIndex));
		LayoutBase format = LayoutBase.Create(s.GetElement(), this.layoutContext, (float) ColumnLayout.GetResolution());
		LayoutBox p = format.Layout(rect);
		p.Arrange(rect);
		return p.GetBounds();
	}

	/// <summary>
	/// Returns false as soon as any paragraph line, direct or wrapped in a CellLayout, holds a
	/// picture kept in the cell with non-inline wrapping. It returns true otherwise, including for
	/// a box with no children.
	/// </summary>
	private bool HasFloatingPicture(LayoutBox box)
	{
		for (int i = 0; i < box.GetChildren().Count; i++)
		{
			for (int j = 0; j < box.GetChildren()[i].GetChildren().Count; j++)
			{
				LayoutBox line = box.GetChildren()[i].GetChildren()[j];
				bool isParagraph;
				if (line.GetElement() is Paragraph)
				{
					isParagraph = true;
				}
				else if (line.GetElement() is CellLayout)
				{
					isParagraph = (line.GetElement() as CellLayout).GetElement() is Paragraph;
				}
				else
				{
					isParagraph = false;
				}
				if (!isParagraph)
				{
					continue;
				}
				for (int k = 0; k < line.GetChildren().Count; k++)
				{
					DocPicture picture = line.GetChildren()[k].GetElement() as DocPicture;
					if (picture != null && picture.LayoutInCell && picture.TextWrappingStyle != TextWrappingStyle.Inline)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// An existing non-empty table.Offsets is returned as is, without recomputing.
	/// </summary>
	private System.Collections.ArrayList CollectCellOffsets(WelriTec.Table table)
	{
		TableRow row;
		float num2;
		int num3;
		TableCell cell;
		float layoutWidth;
		if (table.Offsets.Count > 0)
		{
			return table.Offsets;
		}
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		int rowCount = table.Rows.Count;
		for (int j = 0; j < rowCount; j++)
		{
			row = table.Rows[j];
			num2 = 0f;
			int cellCount = row.Cells.Count;
			for (num3 = 0; num3 < cellCount; num3++)
			{
				cell = row.Cells[num3];
				layoutWidth = (float) Math.Round((double) cell.LayoutWidth);
				num2 = (float) Math.Round((double) (num2 + layoutWidth));
				// A value already in the list is still added when the list holds fewer entries
				// than the cells seen so far in this row.
				if (!list.Contains(num2) || list.Count < (num3 + 1))
				{
					list.Add(num2);
				}
			}
		}
		list.Sort();
		table.Offsets = list;
		return list;
	}

	private void ApplyRowColspans(Table table)
	{
		System.Collections.ArrayList list = this.CollectCellOffsets(table);
		int rowCount = table.Rows.Count;
		for (int i = 0; i < rowCount; i++)
		{
			TableRow row = table.Rows[i];
			float offset = 0f;
			int cellCount = row.Cells.Count;
			for (int j = 0; j < cellCount; j++)
			{
				TableCell cell = row.Cells[j];
				this.ApplyCellColspan(list, offset, cell);
				offset += (float) Math.Round(cell.LayoutWidth);
			}
		}
		list.Clear();
	}

	private void ApplyCellColspan(System.Collections.ArrayList offsets, float offset, TableCell cell)
	{
		offset = (float) Math.Round(offset);
		float width = (float) Math.Round(cell.LayoutWidth);
		int colspan = FindOffsetIndex(offsets, offset, width);
		cell.Colspan = colspan;
		if (colspan > 1)
		{
			cell.CellFormat.HorizontalMerge = CellMerge.Start;
		}
	}

	/// <summary>
	/// Offsets holds right edges. A cell starting at 0 finds no entry and keeps index -1. Any other
	/// start that is missing throws. Example: with offsets [30, 60, 90], a cell starting at 0 with
	/// width 60 reaches 60 - 30 &gt; 0.005, so the count becomes 2; it then reaches 60 - 60, which
	/// stops it and gives a colspan of 2.
	/// </summary>
	private int FindOffsetIndex(System.Collections.ArrayList offset, float offsetValue, float width)
	{
		int index = -1;
		for (int attempts = 4; attempts > 0; attempts--)
		{
			index = offset.IndexOf((float) Math.Round(offsetValue));
			if (index != -1)
			{
				break;
			}
		}
		if (index < 0 && offsetValue > 0f)
		{
			throw new InvalidOperationException();
		}
		int num = 1;
		float num2 = offsetValue + width;
		while (offset.Count > (index + num))
		{
			if ((num2 - ((float) offset[index + num])) > 0.005f)
			{
				num += 1;
				continue;
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// Summing starts at the first entry equal to startValue and adds index entries. For example,
	/// [30, 60, 90] with index 2 and startValue 30 gives 90. If startValue is absent the result is
	/// 0. An index below 1 sums to the end of the list.
	/// </summary>
	private float SumWidthsToIndex(System.Collections.ArrayList offset, int index, float startValue)
	{
		bool flag = false;
		float sum = 0f;
		int num = 1;
		foreach (object value in offset)
		{
			if ((float) value == startValue)
			{
				flag = true;
			}
			if (!flag)
			{
				continue;
			}
			sum += (float) value;
			if (index == num)
			{
				break;
			}
			num++;
		}
		return sum;
	}

	/// <summary>
	/// Works like CollectCellOffsets but without rounding or caching. Duplicates are dropped only
	/// on exact float equality.
	/// </summary>
	private System.Collections.ArrayList CollectRowOffsets(WelriTec.Table table)
	{
		TableRow row;
		float num2;
		int num3;
		TableCell cell;
		float layoutWidth;
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		int rowCount = table.Rows.Count;
		for (int i = 0; i < rowCount; i++)
		{
			row = table.Rows[i];
			num2 = 0f;
			int cellCount = row.Cells.Count;
			for (num3 = 0; num3 < cellCount; num3++)
			{
				cell = row.Cells[num3];
				layoutWidth = cell.LayoutWidth;
				num2 += layoutWidth;
				if (!list.Contains(num2))
				{
					list.Add(num2);
				}
			}
		}
		list.Sort();
		return list;
	}
}
