/*
 * Adjusts positioned layout items on a page: it shifts paragraph-anchored floating tables and
 * pictures vertically, pulls wrapped pictures back inside the page height, and resets text
 * wrapping across a layout tree. ClampToPage and ResetWrapping recurse through child items via
 * itl(). ColumnWrapper forwards bounds requests and item placement to its owning PageLayouter,
 * choosing which owner method to call by its isForward flag.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class PageLayouter : LayoutBase, IDisposable
{
	static PageLayouter()
	{
		IsInitialized = true;
	}

	/// <summary>
	/// Only floating items whose his() is true are moved. Of those, tables move only when
	/// absolutely positioned relative to the paragraph, and pictures only when not inline and
	/// vertically anchored to the paragraph, line or bottom margin area; everything else keeps its
	/// position.
	/// </summary>
	private void OffsetFloatingObjects(float offset)
	{
		if (RootBlock().lhh().Count > 0)
		{
			foreach (FloatingItem item in RootBlock().lhh())
			{
				if (!item.his())
				{
					continue;
				}
				LayoutItem2 content = item.hii();
				if ((object)content is Table)
				{
					Table table = (object)content as Table;
					if (((FloatingObject)table).__n4e07408562bedb8b60ce05c1().UseAbsolutePosition
						&& ((FloatingObject)table).__n4e07408562bedb8b60ce05c1().TablePosition.VertRelationTo == VerticalRelation.Paragraph)
					{
						OffsetRegion(item, offset);
					}
				}
				else if ((object)content is DocPicture)
				{
					DocPicture picture = (object)content as DocPicture;
					if (picture.TextWrappingStyle != TextWrappingStyle.Inline
						&& (picture.VerticalOrigin == VerticalOrigin.Paragraph
							|| picture.VerticalOrigin == VerticalOrigin.Line
							|| picture.VerticalOrigin == VerticalOrigin.BottomMarginArea))
					{
						OffsetRegion(item, offset);
					}
				}
			}
		}
	}

	private void OffsetRegion(FloatingItem item, float offset)
	{
		if (item == null)
		{
			return;
		}
		RectangleF bounds = item.hif();
		// Only Y changes, so a bounds Y of 100 with an offset of 20 becomes 120, with X and size
		// kept.
		item.hig(new RectangleF(new PointF(bounds.X, bounds.Y + offset), bounds.Size));
		// The cast to Region selects the Region overload of hig, so the rectangle set just above
		// is not replaced.
		item.hig((Region)null);
	}

	private void ClampToPage(LayoutItem item)
	{
		for (int i = 0; i < item.itl().Count; i++)
		{
			LayoutItem child = item.itl().iue(i);
			// Non-pictures and inline, behind or in-front pictures are descended into; other
			// wrapped pictures are checked against the page height and their children are not
			// visited.
			if (!((object)child.itk() is DocPicture)
				|| ((object)child.itk() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
				|| ((object)child.itk() as DocPicture).TextWrappingStyle == TextWrappingStyle.Behind
				|| ((object)child.itk() as DocPicture).TextWrappingStyle == TextWrappingStyle.InFrontOfText)
			{
				ClampToPage(child);
				continue;
			}
			DocPicture picture = (object)child.itk() as DocPicture;
			// HeightScale is a percentage, so a height of 200 at scale 50 gives 100.
			float height = picture.Height * picture.HeightScale / 100f;
			RectangleF bounds = child.itg();
			if (bounds.Y + height > RootBlock().lhl().PageSize.Height)
			{
				RectangleF current = child.itg();
				// Moves the picture up so its bottom sits on the page bottom. For example, a page
				// height of 792 and a scaled height of 100 give Y = 692. A picture taller than the
				// page is pinned to Y = 0.
				child.irv(new RectangleF(current.X, Math.Max(0f, RootBlock().lhl().PageSize.Height - height), current.Width, current.Height));
				continue;
			}
			RectangleF position = child.itg();
			// Reached only when the bottom already fits, so in practice this moves a picture with
			// negative Y to the page top.
			if (position.Y < 0f || height > RootBlock().lhl().PageSize.Height)
			{
				RectangleF current = child.itg();
				child.irv(new RectangleF(current.X, 0f, current.Width, current.Height));
			}
		}
	}

	/// <summary>
	/// Walks the whole tree, skipping null children. Tables that wrap text, or in-front text boxes,
	/// get their wrap flag cleared through eoe(false); any non-inline picture becomes Square.
	/// Recursion happens after each child is changed.
	/// </summary>
	internal void ResetWrapping(LayoutItem item)
	{
		for (int i = 0; i < item.itl().Count; i++)
		{
			LayoutItem child = item.itl().iue(i);
			if (child == null)
			{
				continue;
			}
			if ((object)child.itk() is Table)
			{
				Table table = (object)child.itk() as Table;
				if (table.TableFormat.WrapTextAround)
				{
					table.TableFormat.eoe(false);
				}
				if (table.IsTextBox && table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
				{
					table.TableFormat.eoe(false);
				}
			}
			if ((object)child.itk() is DocPicture)
			{
				DocPicture picture = (object)child.itk() as DocPicture;
				if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
				{
					picture.TextWrappingStyle = TextWrappingStyle.Square;
				}
			}
			ResetWrapping(child);
		}
	}

	/// <summary>
	/// Routes layout callbacks to the owning PageLayouter; Depth is stored for callers and not read
	/// here.
	/// </summary>
	internal class ColumnWrapper : LayoutBase
	{
		private PageLayouter layout;

		private bool isForward;

		private int depth;

		public int Depth
		{
			get
			{
				return depth;
			}
			set
			{
				depth = value;
			}
		}

		public PageLayouter Owner
		{
			get
			{
				return layout;
			}
		}

		public bool IsForward
		{
			get
			{
				return isForward;
			}
		}

		public ColumnWrapper(PageLayouter owner, bool isForward)
		{
			layout = owner;
			this.isForward = isForward;
		}

		public bool TryGetBounds(out RectangleF first, out RectangleF second, ref int counter, ref bool flag, bool option)
		{
			if (!isForward)
			{
				return layout.TryGetHeaderRects(out first, out second);
			}
			return layout.TryGetFooterRects(out first, out second);
		}

		public void ApplyItem(LayoutItem item)
		{
			if (!isForward)
			{
				layout.PlaceFooterItem(item);
				return;
			}
			layout.LayoutHeaderFooter(item);
		}

		/// <summary>
		/// Returns false for every input and leaves handled as it was.
		/// </summary>
		public bool ShouldSkip(LayoutNode node, LayoutStatus status, LayoutItem item, ref bool handled)
		{
			return false;
		}

		public void VisitItem(LayoutItem item)
		{
		}
	}
}
