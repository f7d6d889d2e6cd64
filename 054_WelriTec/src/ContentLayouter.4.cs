/*
 * Positions, sizes and queries a layout node's items, the collection returned by ᜈ(). MoveBy and
 * MoveChildren lead into MoveContent, which shifts pageBounds and dph() and then recurses into
 * each item. Absolutely positioned tables and non-inline pictures move only vertically, and only
 * when moveAnchored is set and they are anchored to a paragraph, line or bottom margin.
 * AdjustPositions subtracts an offset through the same tree. Both MoveContent and AdjustPositions
 * end in ArrangeRows, which recomputes Offset from the item at CurrentIndex. ArrangeCells and the
 * two width helpers size pageBounds from the items' dpg() rectangles.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Collections;


internal partial class ContentLayouter : IDisposable
{
	/// <summary>
	/// Returns dpg().Top when there are no items; otherwise returns the smallest dpg().Top among
	/// items that resolve to a ParagraphBase, either directly or through a FieldRun's ᜂ(). If no
	/// item qualifies, float.MaxValue comes back.
	/// </summary>
	internal float GetMinTop()
	{
		if (ᜈ().Count <= 0)
		{
			return dpg().Top;
		}
		float num2 = float.MaxValue;
		foreach (var item in ᜈ())
		{
			if (item.dpj().ᜁ().ᜅ())
			{
				continue;
			}
			ParagraphBase paragraphBase;
			if (item.dpj() is ParagraphBase)
			{
				paragraphBase = (object)item.dpj() as ParagraphBase;
			}
			else if (item.dpj() is FieldRun && ((object)item.dpj() as FieldRun).ᜂ() is ParagraphBase)
			{
				paragraphBase = (object)((object)item.dpj() as FieldRun).ᜂ() as ParagraphBase;
			}
			else
			{
				paragraphBase = null;
			}
			// Text with a nonzero CharacterFormat.Position is left out of the minimum.
			if (paragraphBase != null && paragraphBase.CharacterFormat.Position == 0f)
			{
				num2 = Math.Min(num2, item.dpg().Top);
			}
		}
		return num2;
	}

	/// <summary>
	/// A null child is ignored and leaves ChildNode unchanged. ChildNode.ᜀ(true) is called only
	/// when the child's ᜋ() is false and this node's ᜋ() is true.
	/// </summary>
	public void SetChild(ContentLayouter child)
	{
		if (child == null)
		{
			return;
		}
		ChildNode = child;
		if (ChildNode.ᜋ())
		{
			return;
		}
		if (ᜋ())
		{
			ChildNode.ᜀ(ᜋ());
		}
	}

	public void SetContext(LayoutContext context)
	{
		if (context != null)
		{
			Context = context;
		}
	}

	/// <summary>
	/// Returns true for a picture, or a text-box table, whose wrapping is neither Inline nor
	/// Behind; every other case returns false.
	/// </summary>
	private bool IsBehindText(ContentLayouter layouter)
	{
		if (layouter.dpj() is DocPicture)
		{
			DocPicture picture = (object)layouter.dpj() as DocPicture;
			if (picture.TextWrappingStyle != TextWrappingStyle.Inline && picture.TextWrappingStyle != TextWrappingStyle.Behind)
			{
				return true;
			}
		}
		if (!(layouter.dpj() is Table))
		{
			return false;
		}
		Table table = (object)layouter.dpj() as Table;
		if (!table.IsTextBox || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			return false;
		}
		return table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind;
	}

	public void MoveChildren(double offsetX, double offsetY, bool moveAnchored)
	{
		// The count is read once, so the loop covers only the items present when it starts.
		int count = ᜈ().Count;
		int num = 0;
		while (num < count)
		{
			ContentLayouter obj = ᜈ().ᜀ(num);
			if (!obj.dpj().ᜁ().ᜅ())
			{
				obj.MoveBy(offsetX, offsetY, moveAnchored);
			}
			num++;
		}
	}

	public void MoveBy(double offsetX, double offsetY, bool moveAnchored)
	{
		MoveContent(offsetX, offsetY, moveAnchored, false);
	}

	public void MoveContent(double offsetX, double offsetY, bool moveAnchored, bool ignoreFrames)
	{
		pageBounds = new RectangleF(new PointF((float)(pageBounds.X + offsetX), (float)(pageBounds.Y + offsetY)), pageBounds.Size);
		RectangleF rectangleF = dph();
		// An empty dph() rectangle is left as it is rather than given an offset origin.
		if (!rectangleF.IsEmpty)
		{
			ᜀ(new RectangleF(new PointF((float)(dph().X + offsetX), (float)(dph().Y + offsetY)), dph().Size));
		}
		for (int num = 0; num < ᜈ().Count; num++)
		{
			// For a cell of an ordinary table (not a text box), the row position is given the new
			// pageBounds.Y before each item is handled.
			if ((object)ParentCell is TableCell && !((object)ParentCell as TableCell).OwnerRow.OwnerTable.IsTextBox)
			{
				((object)ParentCell.ᜁ() as RowPosition).ᜅ(pageBounds.Y);
			}
			ContentLayouter obj = ᜈ().ᜀ(num);
			if (obj == null)
			{
				continue;
			}
			if (obj.dpj() is Table)
			{
				Table table = (object)obj.dpj() as Table;
				// An absolutely positioned table is never recursed into with the full offset. Its
				// content moves only when moveAnchored is set and the table is anchored to a
				// paragraph: an inline-wrapped text box moves by both offsets, and any other such
				// table moves vertically only.
				if (((IFloatingObject)table).ᜃ().UseAbsolutePosition)
				{
					bool anchoredToParagraph = ((IFloatingObject)table).ᜃ().TablePosition.VertRelationTo == VerticalRelation.Paragraph;
					if (table.IsTextBox)
					{
						WelriTec.Fields.TextBox textBox = (object)table.TextBox as WelriTec.Fields.TextBox;
						if (textBox.ShapeInfo != null && textBox.ShapeInfo.TextWrappingStyle == TextWrappingStyle.Inline && anchoredToParagraph && moveAnchored)
						{
							obj.MoveBy(offsetX, offsetY, moveAnchored);
							continue;
						}
					}
					if (anchoredToParagraph && moveAnchored)
					{
						obj.MoveBy(0.0, offsetY, moveAnchored);
					}
					continue;
				}
			}
			if (obj.dpj() is TableCell)
			{
				for (int i = 0; i < obj.ᜐ().Count; i++)
				{
					// RectangleF is a struct, so each cell rectangle is copied, shifted and
					// written back into the list.
					RectangleF cellBounds = obj.ᜐ()[i];
					cellBounds.X = (float)(cellBounds.X + offsetX);
					cellBounds.Y = (float)(cellBounds.Y + offsetY);
					obj.ᜐ()[i] = cellBounds;
				}
			}
			if (obj.dpj() is DocPicture)
			{
				DocPicture docPicture = (object)obj.dpj() as DocPicture;
				if (docPicture.TextWrappingStyle != TextWrappingStyle.Inline)
				{
					// Floating pictures follow the vertical offset only when anchored to a
					// paragraph, a line or the bottom margin and moveAnchored is set; otherwise
					// they stay put.
					if ((docPicture.VerticalOrigin == VerticalOrigin.Paragraph || docPicture.VerticalOrigin == VerticalOrigin.Line || docPicture.VerticalOrigin == VerticalOrigin.BottomMarginArea) && moveAnchored)
					{
						obj.MoveBy(0.0, offsetY, moveAnchored);
					}
					continue;
				}
			}
			if (!ignoreFrames && obj.dpj() is Paragraph)
			{
				Paragraph paragraph = (object)obj.dpj() as Paragraph;
				// Unless ignoreFrames is set, a framed paragraph outside a cell whose
				// FrameVerticalPos is not 2 keeps its position.
				if (!paragraph.IsInCell && paragraph.Format.IsFrame && paragraph.Format.FrameVerticalPos != 2)
				{
					continue;
				}
			}
			obj.MoveContent(offsetX, offsetY, moveAnchored, ignoreFrames);
		}
		ArrangeRows();
	}

	/// <summary>
	/// Shifts by minus offset, so an offset of (10,5) turns a rectangle at (100,50) into one at
	/// (90,45). Items that have their own items recurse, while leaf items shift only dpg(). Nothing
	/// moves when this node's dpg() is empty, but ArrangeRows still runs.
	/// </summary>
	public void AdjustPositions(PointF offset)
	{
		RectangleF rectangleF = dpg();
		if (!rectangleF.IsEmpty)
		{
			RectangleF rectangleF2 = dpg();
			RectangleF rectangleF3 = dpg();
			RectangleF rectangleF4 = dpg();
			ᜁ(new RectangleF(rectangleF2.X - offset.X, rectangleF3.Y - offset.Y, rectangleF4.Width, dpg().Height));
			RectangleF rectangleF5 = dph();
			if (!rectangleF5.IsEmpty)
			{
				rectangleF5 = dph();
				RectangleF rectangleF6 = dph();
				RectangleF rectangleF7 = dph();
				ᜀ(new RectangleF(rectangleF6.X - offset.X, rectangleF7.Y - offset.Y, rectangleF5.Width, dph().Height));
			}
			int num = 0;
			while (num < ᜈ().Count)
			{
				if (ᜈ().ᜀ(num).ᜈ().Count > 0)
				{
					ᜈ().ᜀ(num).AdjustPositions(offset);
				}
				else
				{
					rectangleF = ᜈ().ᜀ(num).dpg();
					if (!rectangleF.IsEmpty)
					{
						rectangleF = ᜈ().ᜀ(num).dpg();
						float x = rectangleF.X - offset.X;
						rectangleF = ᜈ().ᜀ(num).dpg();
						float y = rectangleF.Y - offset.Y;
						rectangleF = ᜈ().ᜀ(num).dpg();
						float width = rectangleF.Width;
						rectangleF = ᜈ().ᜀ(num).dpg();
						ᜈ().ᜀ(num).ᜁ(new RectangleF(x, y, width, rectangleF.Height));
					}
				}
				num++;
			}
		}
		ArrangeRows();
	}

	public void ArrangeCells(float width, float height, float availableWidth, float availableHeight)
	{
		// Width is narrowed only when availableHeight is 0; otherwise height is narrowed only when
		// availableWidth is 0.
		if (pageBounds.Width > width && availableHeight == 0f)
		{
			pageBounds = new RectangleF(pageBounds.X, pageBounds.Y, width, pageBounds.Height);
		}
		else if (pageBounds.Height > height && availableWidth == 0f)
		{
			pageBounds = new RectangleF(pageBounds.X, pageBounds.Y, pageBounds.Width, height);
		}
		int num = 0;
		while (num < ᜈ().Count)
		{
			ContentLayouter obj = ᜈ().ᜀ(num);
			float num2 = 0f;
			// Adds up the widths of earlier ParagraphBase items that pass ShouldSkip, so those
			// items reduce the width given to later ones.
			for (int num3 = num - 1; num3 >= 0; num3--)
			{
				ContentLayouter sibling = ᜈ().ᜀ(num3);
				if (sibling != null && ShouldSkip(sibling) && sibling.dpj() is ParagraphBase)
				{
					num2 += sibling.dpg().Width;
				}
			}
			if (obj != null && ShouldSkip(obj))
			{
				DocumentObject docObject = (object)obj.dpj() as DocumentObject;
				while (docObject != null && !(docObject is TableCell) && !(docObject is Table))
				{
					docObject = docObject.Owner;
				}
				if (docObject is TableCell && !(obj.dpj() is TableCell))
				{
					// The parameters are overwritten here and keep their new values for the items
					// that follow. For example, availableWidth 200 with ᜅ() values of 5 and 5 and
					// 30 of earlier widths gives 160, and a negative result is clamped to 0.
					CellLayout cellLayout = (CellLayout)(docObject as TableCell);
					if (availableHeight != 0f)
					{
						height = availableHeight - (float)(cellLayout.ᜁ().ᜡ().ᜆ() + cellLayout.ᜁ().ᜠ().ᜆ());
					}
					else
					{
						width = availableWidth - (float)(cellLayout.ᜁ().ᜡ().ᜅ() + cellLayout.ᜁ().ᜠ().ᜅ()) - num2;
					}
				}
				if (width < 0f)
				{
					width = 0f;
				}
				obj.ArrangeCells(width, height, availableWidth, availableHeight);
			}
			num++;
		}
	}

	/// <summary>
	/// Grows pageBounds.Width to the sum of the items' widths but never shrinks it.
	/// </summary>
	private void ClampWidth()
	{
		float num2 = 0f;
		int count = ᜈ().Count;
		for (int i = 0; i < count; i++)
		{
			RectangleF rectangleF = ᜈ().ᜀ(i).dpg();
			num2 += rectangleF.Width;
		}
		if (num2 > pageBounds.Width)
		{
			pageBounds.Width = num2;
		}
	}

	/// <summary>
	/// Sets pageBounds.Width to exactly the sum of the items' widths, so items of 40 and 60 give
	/// 100 whether the width was 80 or 120.
	/// </summary>
	public void SumChildWidths()
	{
		float num2 = 0f;
		int count = ᜈ().Count;
		for (int i = 0; i < count; i++)
		{
			RectangleF rectangleF = ᜈ().ᜀ(i).dpg();
			num2 += rectangleF.Width;
		}
		if (num2 != pageBounds.Width)
		{
			pageBounds.Width = num2;
		}
	}

	/// <summary>
	/// Does nothing when CurrentIndex falls outside the items. Otherwise Offset is that item's
	/// dpg().Y plus dns.ᜇ(), and every item receives Offset through ᜄ().
	/// </summary>
	private void ArrangeRows()
	{
		if (CurrentIndex < 0 || CurrentIndex >= ᜈ().Count)
		{
			return;
		}
		ᜀ(ᜈ().ᜀ(CurrentIndex).dpg().Y);
		Offset = ᜈ().ᜀ(CurrentIndex).dpg().Y + (float)dns.ᜇ();
		foreach (var item in ᜈ())
		{
			item.ᜄ(Offset);
		}
	}
}
