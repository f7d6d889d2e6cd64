/*
 * Moves, rebases, resizes and measures a tree of layout nodes. MoveFloating and ShiftBounds
 * recurse through the children and apply per-element rules for floating pictures, absolutely
 * positioned tables, text boxes and frame paragraphs. Both finish by calling LayoutChildren, which
 * re-aligns every child against the child at currentIndex. ResizeBounds pushes shrunken widths or
 * heights down the tree, taking table-cell paddings and borders into account. A parent's dirty
 * flag is set from its children through SetParent.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class LayoutNode : IDisposable
{
	/// <summary>
	/// With no children this returns the node's own top. Otherwise it returns the smallest top
	/// among non-skipped children whose paragraph has a character Position of 0, so raised or
	/// lowered text is ignored. For example, tops 12 and 8 at position 0 plus a raised run at 5
	/// give 8. If no child qualifies, float.MaxValue is returned.
	/// </summary>
	internal float GetMinTop()
	{
		if (Children().Count <= 0)
		{
			return GetBounds().Top;
		}
		float num = float.MaxValue;
		foreach (LayoutNode item in Children())
		{
			if (item.GetElement().GetLayoutInfo().IsSkipped())
			{
				continue;
			}
			// The paragraph is either the element itself or the source item of a text run; any
			// other element yields null and is not counted.
			ParagraphBase paragraphBase = ((item.GetElement() is ParagraphBase) ? (item.GetElement() as ParagraphBase) : ((item.GetElement() is TextRun) ? ((item.GetElement() as TextRun).GetSourceItem() as ParagraphBase) : null));
			if (paragraphBase != null && paragraphBase.CharacterFormat.Position == 0f)
			{
				num = Math.Min(num, item.GetBounds().Top);
			}
		}
		return num;
	}

	/// <summary>
	/// A null node keeps the current parent. The dirty flag only travels upward to mark the parent
	/// dirty; it never clears it.
	/// </summary>
	public void SetParent(LayoutNode node)
	{
		if (node != null)
		{
			parent = node;
			if (!parent.IsDirty() && IsDirty())
			{
				parent.SetDirty(IsDirty());
			}
		}
	}

	/// <summary>
	/// A null context leaves the existing source unchanged.
	/// </summary>
	public void SetSource(LayoutContext context)
	{
		if (context != null)
		{
			source = context;
		}
	}

	/// <summary>
	/// True for pictures, and for tables that are text boxes, whose wrapping is neither Inline nor
	/// Behind. Plain tables are never counted as floating.
	/// </summary>
	private bool IsWrappedFloating(LayoutNode node)
	{
		if (node.GetElement() is DocPicture && (node.GetElement() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline && (node.GetElement() as DocPicture).TextWrappingStyle != TextWrappingStyle.Behind)
		{
			return true;
		}
		if (!(node.GetElement() is Table))
		{
			return false;
		}
		if (!(node.GetElement() as Table).IsTextBox || (node.GetElement() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			return false;
		}
		return !((node.GetElement() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind);
	}

	/// <summary>
	/// Only the children are moved, not this node's own bounds; skipped children stay in place.
	/// </summary>
	public void MoveChildren(double deltaX, double deltaY, bool followParagraph)
	{
		foreach (LayoutNode item in Children())
		{
			if (!item.GetElement().GetLayoutInfo().IsSkipped())
			{
				item.MoveAll(deltaX, deltaY, followParagraph);
			}
		}
	}

	/// <summary>
	/// MoveAll always passes forced as false, so a forced move does not carry through the tables or
	/// pictures it recurses into.
	/// </summary>
	public void MoveAll(double deltaX, double deltaY, bool followParagraph)
	{
		MoveFloating(deltaX, deltaY, followParagraph, false);
	}

	/// <summary>
	/// Translates bounds, and client bounds when they are not empty, then walks the children.
	/// </summary>
	public void MoveFloating(double deltaX, double deltaY, bool followParagraph, bool forced)
	{
		bounds = new RectangleF(new PointF((float)((double)bounds.X + deltaX), (float)((double)bounds.Y + deltaY)), bounds.Size);
		RectangleF rectangleF = GetClientBounds();
		if (!rectangleF.IsEmpty)
		{
			RectangleF rectangleF2 = GetClientBounds();
			float x = (float)((double)rectangleF2.X + deltaX);
			RectangleF rectangleF3 = GetClientBounds();
			SetClientBounds(new RectangleF(new PointF(x, (float)((double)rectangleF3.Y + deltaY)), GetClientBounds().Size));
		}
		for (int i = 0; i < Children().Count; i++)
		{
			// For a cell of a table that is not a text box, the cell position's top is kept equal
			// to the moved bounds.Y.
			if (cell is TableCell && !(cell as TableCell).OwnerRow.OwnerTable.IsTextBox)
			{
				(cell.GetPosition() as CellPosition).SetTop(bounds.Y);
			}
			LayoutNode child = Children()[i];
			if (child == null)
			{
				continue;
			}
			if (child.GetElement() is Table)
			{
				Table table = child.GetElement() as Table;
				// An absolutely positioned table moves only when it is anchored to the paragraph
				// and followParagraph is set. It moves horizontally only when it is an inline text
				// box; otherwise it stays where it is.
				if (((ITableHost)table).GetFormat().UseAbsolutePosition)
				{
					if (((ITableHost)table).GetFormat().TablePosition.VertRelationTo == VerticalRelation.Paragraph && followParagraph)
					{
						bool inlineTextBox = table.IsTextBox && (table.TextBox as WelriTec.Fields.TextBox).ShapeInfo != null && (table.TextBox as WelriTec.Fields.TextBox).ShapeInfo.TextWrappingStyle == TextWrappingStyle.Inline;
						child.MoveAll(inlineTextBox ? deltaX : 0.0, deltaY, followParagraph);
					}
					continue;
				}
			}
			if (child.GetElement() is TableCell)
			{
				// Cell fragments are RectangleF values, so each one is offset and then written
				// back into the list.
				for (int j = 0; j < child.Fragments().Count; j++)
				{
					RectangleF value = child.Fragments()[j];
					value.X = (float)((double)value.X + deltaX);
					value.Y = (float)((double)value.Y + deltaY);
					child.Fragments()[j] = value;
				}
			}
			if (child.GetElement() is DocPicture)
			{
				DocPicture docPicture = child.GetElement() as DocPicture;
				// A non-inline picture follows only vertically, and only for paragraph, line or
				// bottom-margin origins with followParagraph set.
				if (docPicture.TextWrappingStyle != TextWrappingStyle.Inline)
				{
					if ((docPicture.VerticalOrigin == VerticalOrigin.Paragraph || docPicture.VerticalOrigin == VerticalOrigin.Line || docPicture.VerticalOrigin == VerticalOrigin.BottomMarginArea) && followParagraph)
					{
						child.MoveAll(0.0, deltaY, followParagraph);
					}
					continue;
				}
			}
			// Frame paragraphs outside cells keep their position unless the move is forced or
			// FrameVerticalPos is 2.
			if (!forced && child.GetElement() is Paragraph && !(child.GetElement() as Paragraph).IsInCell && (child.GetElement() as Paragraph).Format.IsFrame && (child.GetElement() as Paragraph).Format.FrameVerticalPos != 2)
			{
				continue;
			}
			child.MoveFloating(deltaX, deltaY, followParagraph, forced);
		}
		LayoutChildren();
	}

	/// <summary>
	/// Subtracts origin to make coordinates relative, e.g. bounds at (100,50) with origin (20,10)
	/// become (80,40). When this node's bounds are empty, neither they nor the client bounds
	/// change.
	/// </summary>
	public void ShiftBounds(PointF origin)
	{
		RectangleF rectangleF = GetBounds();
		if (!rectangleF.IsEmpty)
		{
			RectangleF rectangleF2 = GetBounds();
			float x = rectangleF2.X - origin.X;
			RectangleF rectangleF3 = GetBounds();
			float y = rectangleF3.Y - origin.Y;
			RectangleF rectangleF4 = GetBounds();
			float width = rectangleF4.Width;
			RectangleF rectangleF5 = GetBounds();
			SetBounds(new RectangleF(x, y, width, rectangleF5.Height));
			RectangleF rectangleF6 = GetClientBounds();
			if (!rectangleF6.IsEmpty)
			{
				RectangleF rectangleF7 = GetClientBounds();
				float x2 = rectangleF7.X - origin.X;
				RectangleF rectangleF8 = GetClientBounds();
				float y2 = rectangleF8.Y - origin.Y;
				RectangleF rectangleF9 = GetClientBounds();
				float width2 = rectangleF9.Width;
				RectangleF rectangleF10 = GetClientBounds();
				SetClientBounds(new RectangleF(x2, y2, width2, rectangleF10.Height));
			}
		}
		for (int i = 0; i < Children().Count; i++)
		{
			// Children with their own children recurse; leaf children with empty bounds are left
			// alone.
			if (Children()[i].Children().Count > 0)
			{
				Children()[i].ShiftBounds(origin);
				continue;
			}
			RectangleF rectangleF12 = Children()[i].GetBounds();
			if (rectangleF12.IsEmpty)
			{
				continue;
			}
			LayoutNode child = Children()[i];
			RectangleF rectangleF13 = Children()[i].GetBounds();
			float num = rectangleF13.X - origin.X;
			RectangleF rectangleF14 = Children()[i].GetBounds();
			float num2 = rectangleF14.Y - origin.Y;
			RectangleF rectangleF15 = Children()[i].GetBounds();
			float width3 = rectangleF15.Width;
			RectangleF rectangleF16 = Children()[i].GetBounds();
			child.SetBounds(new RectangleF(num, num2, width3, rectangleF16.Height));
		}
		LayoutChildren();
	}

	/// <summary>
	/// Width is trimmed only when outerHeight is 0, and height is replaced only when outerWidth is
	/// 0, so a single call changes at most one dimension.
	/// </summary>
	public void ResizeBounds(float width, float height, float outerWidth, float outerHeight)
	{
		if (bounds.Width > width && outerHeight == 0f)
		{
			bounds = new RectangleF(bounds.X, bounds.Y, width, bounds.Height);
		}
		else if (bounds.Height > outerHeight && outerWidth == 0f)
		{
			bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, height);
		}
		for (int i = 0; i < Children().Count; i++)
		{
			LayoutNode child = Children()[i];
			float num = 0f;
			// This sums the widths of earlier wrapped paragraph siblings, which take up room in
			// the same row.
			for (int j = i - 1; j >= 0; j--)
			{
				LayoutNode previous = Children()[j];
				if (previous != null && IsTextWrapped(previous) && previous.GetElement() is ParagraphBase)
				{
					RectangleF rectangleF = previous.GetBounds();
					num += rectangleF.Width;
				}
			}
			if (child == null || !IsTextWrapped(child))
			{
				continue;
			}
			DocumentObject documentObject = child.GetElement() as DocumentObject;
			// Walks owners up to the nearest cell or table. Reaching a table first means the cell
			// adjustment is not applied.
			while (!(documentObject is TableCell) && documentObject != null && !(documentObject is Table))
			{
				documentObject = documentObject.Owner;
			}
			if (documentObject is TableCell && !(child.GetElement() is TableCell))
			{
				if (outerHeight != 0f)
				{
					height = outerHeight - (float)(((CellLayout)(documentObject as TableCell)).GetPosition().GetPaddings().GetVertical() + ((CellLayout)(documentObject as TableCell)).GetPosition().GetBorders().GetVertical());
				}
				else
				{
					// Example: outerWidth 200, padding plus borders 12, earlier siblings 50 gives
					// a width of 138. The changed width or height carries over to later children
					// in this loop.
					width = outerWidth - (float)(((CellLayout)(documentObject as TableCell)).GetPosition().GetPaddings().GetHorizontal() + ((CellLayout)(documentObject as TableCell)).GetPosition().GetBorders().GetHorizontal()) - num;
				}
			}
			if (width < 0f)
			{
				width = 0f;
			}
			child.ResizeBounds(width, height, outerWidth, outerHeight);
		}
	}

	/// <summary>
	/// Sets the width to exactly the sum of the child widths, so it can shrink; with no children it
	/// becomes 0.
	/// </summary>
	public void ComputeTotalWidth()
	{
		float num = 0f;
		for (int i = 0; i < Children().Count; i++)
		{
			RectangleF rectangleF = Children()[i].GetBounds();
			num += rectangleF.Width;
		}
		if (num != bounds.Width)
		{
			bounds.Width = num;
		}
	}

	/// <summary>
	/// Unlike ComputeTotalWidth, this only ever widens the bounds.
	/// </summary>
	private void ComputeWidthSum()
	{
		float num = 0f;
		for (int i = 0; i < Children().Count; i++)
		{
			RectangleF rectangleF = Children()[i].GetBounds();
			num += rectangleF.Width;
		}
		if (num > bounds.Width)
		{
			bounds.Width = num;
		}
	}

	/// <summary>
	/// Does nothing when currentIndex is out of range, which includes a node with no children.
	/// Otherwise every child gets the current child's Y plus the layout spacing as its offset.
	/// </summary>
	private void LayoutChildren()
	{
		if (currentIndex < 0 || currentIndex >= Children().Count)
		{
			return;
		}
		RectangleF rectangleF = Children()[currentIndex].GetBounds();
		AdjustTop(rectangleF.Y);
		offsetY = Children()[currentIndex].GetBounds().Y + (float)layout.GetSpacing();
		foreach (LayoutNode item in Children())
		{
			item.ApplyOffsetY(offsetY);
		}
	}
}
