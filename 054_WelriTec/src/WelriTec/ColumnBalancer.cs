/*
 * Lays out a section's content and, when the current item needs column balancing, pulls the
 * trailing items of the current column back out so they can be laid out again in a shorter area.
 * LayoutChildren chooses between the plain path, PlaceCurrentItem, and the balancing path; the
 * balancing path ends with UpdateClientArea. PlaceCurrentItem adds the current selection to
 * GeometryHelper's children, lays it out, and then calls AdjustBlockSpacing. AdjustBlockSpacing
 * shrinks the LayoutHelper client bounds by footnote or reserved heights. The children list and
 * wrapRects are shared state and are changed in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

namespace WelriTec
{
	internal partial class ColumnBalancer : LayoutBase2
	{
		/// <summary>
		/// Balances columns only when the selection asks for it and the container's content is a
		/// Section, either directly or as the body of a LayoutNode; in every other case the item is
		/// placed as usual.
		/// </summary>
		protected void LayoutChildren(LayoutBase2 A_0)
		{
			if (!this.CurrentSelection.RequiresColumnBalance())
			{
				this.PlaceCurrentItem(A_0);
				return;
			}
			if (!(this.GeometryHelper.GetContent() is Section) && !(this.GeometryHelper.GetContent() is LayoutNode && (this.GeometryHelper.GetContent() as LayoutNode).GetBody() is Section))
			{
				this.PlaceCurrentItem(A_0);
				return;
			}
			// Walks the children from last to first, so list[0] ends up as the last matching child
			// and the final entry as the earliest.
			List<LayoutItem> list = new List<LayoutItem>();
			for (int num = this.GeometryHelper.ChildItems().Count - 1; num >= 0; num--)
			{
				if (this.GetFontResolver().RootBlock().ContainsRect(this.GeometryHelper.ChildItems().GetItem(num).GetBounds()))
				{
					list.Add(this.GeometryHelper.ChildItems().GetItem(num));
				}
			}
			// When no child lies inside the root block, an existing child list means the selection
			// is placed unsplit. An empty child list resets the area to the full page size.
			if (list.Count <= 0)
			{
				if (this.GeometryHelper.ChildItems().Count != 0)
				{
					this.CurrentSelection.IsSplit(false);
					this.PlaceCurrentItem(A_0);
					return;
				}
				this.Status = LayoutStatus.None;
				List<RectangleF> list2 = new List<RectangleF>();
				// Removes wrap rectangles that lie inside the root block so they are not reused.
				// They are collected first because wrapRects cannot be changed while it is being
				// enumerated.
				for (int num2 = this.wrapRects.Count - 1; num2 >= 0; num2--)
				{
					if (this.GetFontResolver().RootBlock().ContainsRect(this.wrapRects[num2]))
					{
						list2.Add(this.wrapRects[num2]);
					}
				}
				foreach (RectangleF rect in list2)
				{
					this.wrapRects.Remove(rect);
				}
				list2.Clear();
				this.GeometryHelper.SetLayouted(true);
				this.UpdateClientArea(new RectangleF(this.GeometryHelper.GetBounds().X, this.GeometryHelper.GetBounds().Y, (float)this.PageSetup().Width(), (float)this.PageSetup().Height()));
				return;
			}
			float num3 = list[0].GetBounds().Height;
			// Every child from the earliest matching one to the end is taken out, including any
			// non-matching children in between.
			int num4 = this.GeometryHelper.ChildItems().IndexOf(list[list.Count - 1]);
			int num5 = this.GeometryHelper.ChildItems().Count - 1;
			list.Clear();
			for (int num6 = num5; num6 >= num4; num6--)
			{
				list.Add(this.GeometryHelper.ChildItems().GetItem(num6));
			}
			// The height taken up by the removed items runs from the top of the earliest one to
			// the container's bottom. For example, bottom 600 and top 400 give 200.
			num3 = this.GeometryHelper.GetBounds().Bottom - list[list.Count - 1].GetBounds().Top;
			// Floating objects and footnotes are processed before the children are removed, while
			// their items are still attached.
			this.ProcessFloatingObjects(this.CurrentSelection, true);
			this.ProcessFootnotes(this.CurrentSelection, true);
			foreach (LayoutItem layoutItem in list)
			{
				this.ProcessFootnotes(layoutItem, true);
				this.ProcessFloatingObjects(layoutItem, true);
				this.GeometryHelper.ChildItems().RemoveItem(layoutItem);
			}
			LayoutItem2 content = list[list.Count - 1].GetContent();
			int num7 = -1;
			if (this.GeometryHelper.GetContent() is Section)
			{
				num7 = (content as DocumentBase).ColumnIndex();
			}
			// A section supplies its own column index. Otherwise the column is moved back one step
			// for each removed item, counting from ColumnCount.
			this.SetCurrentColumn((num7 > -1) ? num7 : (this.ColumnCount() - list.Count));
			LayoutItem lastItem = (this.GeometryHelper.ChildItems().Count > 0) ? this.GeometryHelper.ChildItems().GetItem(this.GeometryHelper.ChildItems().Count - 1) : null;
			PointF location = list[list.Count - 1].GetBounds().Location;
			Paragraph paragraph = null;
			if (lastItem != null)
			{
				if (lastItem.GetContent() is Paragraph)
				{
					paragraph = lastItem.GetContent() as Paragraph;
				}
				else if (lastItem.GetContent() is LayoutNode)
				{
					paragraph = (lastItem.GetContent() as LayoutNode).GetBody() as Paragraph;
				}
			}
			float afterSpacing = (paragraph != null) ? paragraph.Format.AfterSpacing : 0f;
			// The new area starts below the last remaining child plus its paragraph's after
			// spacing. If no child remains, it starts at the earliest removed item's top.
			float top = (lastItem != null) ? (lastItem.GetBounds().Bottom + afterSpacing) : location.Y;
			if (paragraph != null)
			{
				// The after spacing is added to the used height as well, so with 10 spacing the
				// 200 above becomes 210.
				num3 += afterSpacing;
			}
			PointF location2 = this.GeometryHelper.GetBounds().Location;
			float left = location2.X;
			// Keeps the area from starting above the container when every child has been removed.
			float y = (this.GeometryHelper.ChildItems().Count == 0 && location.Y < location2.Y) ? location2.Y : top;
			// A split container reserves no bottom spacing. Otherwise the leftover height is kept
			// free and clamped at zero. For example, 500 − 210 gives 290, and with an available
			// height of 700 and a reserved height of 20 the new area is 700 − 290 − 20 = 390 tall.
			float bottomSpacing = this.GeometryHelper.IsSplit() ? 0f : (this.GeometryHelper.GetBounds().Height - num3);
			if (bottomSpacing <= 0f)
			{
				bottomSpacing = 0f;
			}
			SizeF size = new SizeF((float)this.PageSetup().Width(), (float)(this.PageSetup().AvailableHeight() - bottomSpacing - this.GetFontResolver().RootBlock().ReservedHeight()));
			RectangleF clientArea = new RectangleF(new PointF(left, y), size);
			this.Status = LayoutStatus.None;
			list.Clear();
			List<RectangleF> list3 = new List<RectangleF>();
			for (int num8 = this.wrapRects.Count - 1; num8 >= 0; num8--)
			{
				if (this.GetFontResolver().RootBlock().ContainsRect(this.wrapRects[num8]))
				{
					list3.Add(this.wrapRects[num8]);
				}
			}
			foreach (RectangleF rect2 in list3)
			{
				this.wrapRects.Remove(rect2);
			}
			list3.Clear();
			this.GeometryHelper.SetLayouted(true);
			this.UpdateClientArea(clientArea);
		}

		private void PlaceCurrentItem(LayoutBase2 A_0)
		{
			// A section with columns restarts the container's bounds at the selection's location
			// with zero size before the selection is added.
			if ((this.CurrentSelection.GetContent() is Section || (this.CurrentSelection.GetContent() is LayoutNode && (this.CurrentSelection.GetContent() as LayoutNode).GetBody() is Section)) && this.CurrentSelection.GetContent().GetLayoutInfo().HasColumns())
			{
				this.GeometryHelper.SetBounds(new RectangleF(this.CurrentSelection.GetBounds().Location, default(SizeF)));
			}
			this.GeometryHelper.ChildItems().AddItem(this.CurrentSelection);
			if (this.CurrentSelection.GetContent() is Paragraph)
			{
				// Paragraphs take the owner's client bounds as their starting bounds.
				this.CurrentSelection.SetBounds(this.Owner().GetArea().GetClientBounds());
			}
			this.GeometryHelper.SetState(this.CurrentSelection.GetState());
			this.LayoutCurrentItem();
			this.ArrangeParagraphLines(A_0);
			this.AdjustBlockSpacing(this.GetFontResolver(), A_0);
		}

		/// <summary>
		/// Only one branch runs per call. A footnote takes priority, then a paragraph with reserved
		/// height, then a table with reserved height.
		/// </summary>
		protected virtual void AdjustBlockSpacing(FontResolver A_0, LayoutBase2 A_1)
		{
			float num = 0f;
			if (A_0.RootBlock().FootnoteAreas().Count > 0 && A_1.CurrentItem().GetContent() is Footnote && (A_1.CurrentItem().GetContent() as Footnote).FootnoteType == FootnoteType.Footnote)
			{
				A_0.RootBlock().FootnoteAreas().LastArea().Append(A_1.CurrentItem());
				num = A_0.RootBlock().FootnoteHeight();
				// The first footnote area adds 12 to its height, so footnote height 30 reserves
				// 42.
				if (A_0.RootBlock().FootnoteAreas().Count == 1)
				{
					num += 12f;
				}
				CellRunList cellRunList = this.GeometryHelper.GetContent().GetLayoutInfo() as CellRunList;
				// The footnote height is added to the container's running reserved height, even
				// when the footnote's paragraph is in a cell.
				cellRunList.SetReservedHeight(cellRunList.GetReservedHeight() + num);
				// Footnotes from paragraphs inside cells do not shrink the client bounds.
				if ((A_1.CurrentItem().GetContent() as Footnote).OwnerParagraph.IsInCell)
				{
					return;
				}
				RectangleF rectangle = new RectangleF(this.LayoutHelper.ClientBounds().Location, new SizeF(this.LayoutHelper.ClientBounds().Width, this.LayoutHelper.ClientBounds().Height - num));
				this.LayoutHelper.SetClientBounds(rectangle);
				return;
			}
			if (A_1.CurrentItem().GetContent() is Paragraph || (A_1.CurrentItem().GetContent() is LayoutNode && (A_1.CurrentItem().GetContent() as LayoutNode).GetBody() is Paragraph))
			{
				if ((A_1.CurrentItem().GetContent().GetLayoutInfo() as CellRunList).HasReservedHeight())
				{
					Paragraph paragraph;
					if (A_1.CurrentItem().GetContent() is Paragraph)
					{
						paragraph = A_1.CurrentItem().GetContent() as Paragraph;
					}
					else if (A_1.CurrentItem().GetContent() is LayoutNode)
					{
						paragraph = (A_1.CurrentItem().GetContent() as LayoutNode).GetBody() as Paragraph;
					}
					else
					{
						paragraph = null;
					}
					// Paragraphs inside cells, or items without a paragraph, keep their bounds.
					if (paragraph == null || paragraph.IsInCell)
					{
						return;
					}
					RectangleF rectangle2 = new RectangleF(this.LayoutHelper.ClientBounds().Location, new SizeF(this.LayoutHelper.ClientBounds().Width, this.LayoutHelper.ClientBounds().Height - (A_1.CurrentItem().GetContent().GetLayoutInfo() as CellRunList).GetReservedHeight()));
					this.LayoutHelper.SetClientBounds(rectangle2);
					return;
				}
			}
			if (A_1.CurrentItem().GetContent() is Table && (A_1.CurrentItem().GetContent().GetLayoutInfo() as CellRunList).HasReservedHeight())
			{
				Table table = A_1.CurrentItem().GetContent() as Table;
				if (table != null)
				{
					RectangleF rectangle3 = new RectangleF(this.LayoutHelper.ClientBounds().Location, new SizeF(this.LayoutHelper.ClientBounds().Width, this.LayoutHelper.ClientBounds().Height - (A_1.CurrentItem().GetContent().GetLayoutInfo() as CellRunList).GetReservedHeight()));
					this.LayoutHelper.SetClientBounds(rectangle3);
				}
			}
		}

		/// <summary>
		/// Returns false only for a text-box table whose wrapping style is not Inline; every other
		/// item is laid out inline.
		/// </summary>
		private bool ShouldLayoutInline()
		{
			if (this.CurrentSelection.GetContent() is Table)
			{
				Table table = this.CurrentSelection.GetContent() as Table;
				if (table.IsTextBox)
				{
					TextBoxFormat textBoxFormat = table.TextBoxFormat;
					if (textBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
