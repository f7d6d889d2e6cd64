/*
 * Lays out frame paragraphs and rebuilds page content after a hidden block. LayoutFrameElements
 * adds a block to the active widget, trims children of exact-height frames, and hands laid-out
 * frames to ApplyFrameHeight. ApplyFrameHeight shifts the widget by its FrameY code before
 * WrapFrameParagraph records and tracks a wrap region. The floatingBounds and floatingWrapStyles
 * lists are shared, and RelayoutSections later prunes floatingBounds. Elsewhere, a frame index
 * (hty) is stepped, layouter states are dispatched, and trailing page children are stripped before
 * relaying out the freed area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.Layouting;

internal partial class ColumnBalancer : LayoutBase
{
	private void LayoutFrameElements(FrameLayoutState A_0, LayoutBlock A_1)
	{
		if (A_1 == null)
		{
			return;
		}
		if (A_0 == FrameLayoutState.None)
		{
			return;
		}
		// The frame paragraph is the owner itself, or the paragraph parent of a ChildWindow owner;
		// a Table owner then overrides both with the first paragraph of its first cell.
		Paragraph LParagraph;
		if (A_1.Owner() is Paragraph)
		{
			LParagraph = A_1.Owner() as Paragraph;
		}
		else if (A_1.Owner() is ChildWindow && (A_1.Owner() as ChildWindow).Parent is Paragraph)
		{
			LParagraph = (A_1.Owner() as ChildWindow).Parent as Paragraph;
		}
		else
		{
			LParagraph = null;
		}
		if (A_1.Owner() is Table)
		{
			LParagraph = (A_1.Owner() as Table).Rows[0].Cells[0].Paragraphs[0];
		}
		// The block joins the widget first, so the widget bounds read below already include it.
		eje().ActiveWidget().AddNode(A_1);
		if (A_1.Children().Count > 0
			&& A_1.Children()[0].Owner() is Paragraph
			&& LParagraph != null
			&& LParagraph.Format.IsFrame
			&& LParagraph.Format.FrameHeightRule == FrameSizeRule.Exact)
		{
			RectangleF LBounds = eje().ActiveWidget().GetBounds();
			// Both heights are rounded to two decimals, so 50.004 against 50.0 compares as 50.0
			// against 50.0 and no trim happens.
			if (Math.Round((double)LBounds.Height, 2) > Math.Round((double)LParagraph.Format.FrameHeightEx, 2))
			{
				float LHeight = LParagraph.Format.FrameHeightEx - eje().ActiveWidget().GetBounds().Height;
				int LCount = A_1.Children().Count;
				for (int i = 0; i < LCount; i++)
				{
					LayoutBlock LChild = A_1.Children()[i];
					RectangleF LChildBounds = LChild.Bounds();
					LChild.Bounds(new RectangleF(LChildBounds.Location, new SizeF(LChildBounds.Width, LHeight)));
				}
			}
		}
		// Only a fully laid-out frame gets its FrameY shift and wrap region.
		if (A_0 == FrameLayoutState.Layouted && LParagraph != null && LParagraph.Format.IsFrame)
		{
			ApplyFrameHeight(LParagraph);
		}
	}

	private void WrapFrameParagraph(Paragraph A_0, RectangleF A_1)
	{
		if (A_0 == null)
		{
			return;
		}
		// The bounds and wrap style are stored before any cell check, so every call adds one entry
		// to each list, even when it returns early.
		floatingBounds.Add(A_1);
		if (A_0.Format.WrapFrameAround)
		{
			floatingWrapStyles.Add(TextWrappingStyle.Square);
		}
		else
		{
			floatingWrapStyles.Add(TextWrappingStyle.TopAndBottom);
		}
		DocumentObject LOwner = A_0;
		// In a cell, the walk climbs owners to the nearest Table. No region is tracked if none is
		// found or the table wraps text around itself.
		if (A_0.IsInCell)
		{
			while (LOwner != null && !(LOwner is Table))
			{
				LOwner = LOwner.Owner;
			}
			if (!(LOwner is Table))
			{
				return;
			}
			if ((LOwner as Table).TableFormat.WrapTextAround)
			{
				return;
			}
		}
		ParagraphFormat LFormat = A_0.Format;
		RectangleF LFrame = CalculateParagraphBounds(A_0, A_1);
		// With an exact width, the computed frame width replaces the given width. Outside a cell,
		// the computed X is used too.
		if (A_0.Format.FrameWidthRule == FrameSizeRule.Exact)
		{
			if (!A_0.IsInCell)
			{
				A_1 = new RectangleF(new PointF(LFrame.X, A_1.Y), new SizeF(LFrame.Width, A_1.Height));
			}
			else
			{
				A_1 = new RectangleF(A_1.Location, new SizeF(LFrame.Width, A_1.Height));
			}
		}
		WrapShape LRegion = new WrapShape();
		RectangleF LWrapped = A_1;
		float LLeftDistance;
		// Distances are scaled by 1/20, so 180 gives 9 on each side. The rectangle grows by twice
		// that in width, or height for the vertical distance.
		if (LFormat.FrameHorizontalDistanceFromText != 0)
		{
			LLeftDistance = LFormat.FrameHorizontalDistanceFromText / 20f;
		}
		else
		{
			LLeftDistance = 0f;
		}
		float LTopDistance;
		if (LFormat.FrameVerticalDistanceFromText != 0)
		{
			LTopDistance = LFormat.FrameVerticalDistanceFromText / 20f;
		}
		else
		{
			LTopDistance = 0f;
		}
		LWrapped = new RectangleF(LWrapped.X - LLeftDistance, LWrapped.Y - LTopDistance, LWrapped.Width + LLeftDistance * 2f, LWrapped.Height + LTopDistance * 2f);
		LRegion.SetBounds(LWrapped);
		LRegion.SetIsVisible(true);
		// Square wrapping needs WrapFrameAround plus either a width rule other than AtLeast or a
		// drop cap. Otherwise it falls back to TopAndBottom.
		if (LFormat.WrapFrameAround
			&& (A_0.Format.FrameWidthRule != FrameSizeRule.AtLeast || A_0.Format.DropCapPosition != DropCapPosition2.None))
		{
			LRegion.GetStyle().SetWrapping(TextWrappingStyle.Square);
			LRegion.GetStyle().SetWrapping(TextWrappingType.Both);
		}
		else
		{
			LRegion.GetStyle().SetWrapping(TextWrappingStyle.TopAndBottom);
			LRegion.GetStyle().SetWrapping(TextWrappingType.Both);
		}
		eje().GetActiveItem().Track(LRegion);
	}

	protected virtual void ResetFrameOffset(short A_0)
	{
	}

	private void ApplyFrameHeight(Paragraph A_0)
	{
		RectangleF LBBOX = eje().ActiveWidget().GetBounds();
		ParagraphFormat LFormat = A_0.Format;
		float LFrameHeight;
		// The shift uses the exact frame height when set, else the widget's measured height.
		if (LFormat.IsFrame && LFormat.FrameHeightRule == FrameSizeRule.Exact)
		{
			LFrameHeight = LFormat.FrameHeightEx;
		}
		else
		{
			LFrameHeight = LBBOX.Height;
		}
		short LFrameY = LFormat.FrameY;
		// For FrameY -20 or -12 the widget moves up by the full height (30 gives -30); for -8 by
		// half (-15). Other values leave it in place.
		if (LFrameY == -20 || LFrameY == -12)
		{
			eje().ActiveWidget().ShiftBy(0d, (double)(-LFrameHeight), true, true);
		}
		else if (LFrameY == -8)
		{
			eje().ActiveWidget().ShiftBy(0d, (double)(-LFrameHeight / 2f), true, true);
		}
		// Wrapping runs after the shift so the region uses the moved bounds.
		WrapFrameParagraph(A_0, eje().ActiveWidget().GetBounds());
	}

	private void ApplyFrameOffset(short A_0)
	{
		// Same FrameY codes as ApplyFrameHeight, but measured and moved on CurrentBlock alone.
		RectangleF LBBOX = CurrentBlock.Bounds();
		if (A_0 == -20 || A_0 == -12)
		{
			CurrentBlock.Move(0d, (double)(-LBBOX.Height), true);
		}
		else if (A_0 == -8)
		{
			CurrentBlock.Move(0d, (double)(-LBBOX.Height / 2f), true);
		}
	}

	protected virtual void FinishLayout()
	{
	}

	protected bool MoveNextFrame()
	{
		// The index only advances from 0 to Count-2. With Count 3, hty 1 becomes 2 and returns
		// true, while hty 2 resets to -1 and returns false. From -1 it never starts.
		if (hty <= -1 || hty >= Document.Count - 1)
		{
			hty = -1;
			return false;
		}
		hty++;
		return true;
	}

	protected void CreateLayoutArea(LayoutElement2 A_0)
	{
		// The child window is bound to the current hty, so MoveNextFrame must be called first to
		// pick a frame.
		childArea = new ChildWindow(Document, A_0, hty);
	}

	protected void DispatchLayoutState(LayoutBase A_0)
	{
		int LLabelKey = 10;
		LayoutState LLS = A_0.ejb();
		// Each layouter state is routed to its handler; Unknown is copied into eip.
		switch (LLS)
		{
			case LayoutState.NotFitted:
				LayoutRemainingItems(A_0);
				PageBounds.Label = Spire.CompoundFile.Doc.ClipboardData.b("", LLabelKey);
				break;
			case LayoutState.Fitted:
				SplitElement(A_0);
				break;
			case LayoutState.Splitted:
				PageBounds.Label = Spire.CompoundFile.Doc.ClipboardData.b("", LLabelKey);
				LayoutRemainder(A_0);
				break;
			case LayoutState.Unknown:
				eip = LayoutState.Unknown;
				break;
			case LayoutState.Breaked:
				FindSplitPosition(A_0);
				break;
		}
	}

	protected virtual void ProcessLayouter(LayoutBase A_0)
	{
		RectangleF LBounds = LayoutGeometry.GetBounds();
		// Floating frame paragraphs and standalone tables lay out against the section's clip
		// bounds, not the usual geometry.
		bool LStandalone = (A_0.GetOwner() is Paragraph && IsFloatingFrameParagraph(A_0.GetOwner() as Paragraph))
			|| (A_0.GetOwner() is Table && IsStandaloneTable(A_0.GetOwner() as Table));
		if (LStandalone)
		{
			LBounds = (LayoutContext as SectionLayouter).ClipBounds;
		}
		if (A_0 is PictureLayouter)
		{
			(A_0 as PictureLayouter).Target(this);
		}
		CurrentBlock = A_0.Relayout(LBounds);
	}

	protected void RelayoutSections(LayoutBase A_0)
	{
		if (!CurrentBlock.IsHidden)
		{
			LayoutCurrentElement(A_0);
			return;
		}
		bool LInSection = PageBounds.Owner() is Section
			|| (PageBounds.Owner() is ChildWindow && (PageBounds.Owner() as ChildWindow).Parent is Section);
		if (!LInSection)
		{
			LayoutCurrentElement(A_0);
			return;
		}

		// Scanning from the last child gathers every child for which the active item reports
		// visible items, highest index first.
		List<LayoutBlock> LListWEInHeaders = new List<LayoutBlock>();
		for (int Num = PageBounds.Children().Count - 1; Num >= 0; Num--)
		{
			if (eje().GetActiveItem().HasVisibleItems(PageBounds.Children()[Num].Bounds()))
			{
				LListWEInHeaders.Add(PageBounds.Children()[Num]);
			}
		}
		if (LListWEInHeaders.Count <= 0)
		{
			CurrentBlock.IsHidden = false;
			LayoutCurrentElement(A_0);
			return;
		}

		// The rebuilt list runs from the last child down to the lowest hit, removing the whole
		// tail. With five children and hits at 3 and 1, children 4, 3, 2 and 1 go.
		int LFirstIndex = PageBounds.Children().IndexOf(LListWEInHeaders[0]);
		int LLastIndex = PageBounds.Children().IndexOf(LListWEInHeaders[LListWEInHeaders.Count - 1]);
		int LStartIndex;
		if (LFirstIndex == PageBounds.Children().Count - 1)
		{
			LStartIndex = LFirstIndex;
		}
		else
		{
			LStartIndex = PageBounds.Children().Count - 1;
		}
		LListWEInHeaders.Clear();
		for (int Num = LStartIndex; Num >= LLastIndex; Num--)
		{
			LListWEInHeaders.Add(PageBounds.Children()[Num]);
		}

		RectangleF LBBOX = PageBounds.Bounds();
		float LBottom = LBBOX.Bottom;
		RectangleF LLastLWEInHeaderBBOX = LListWEInHeaders[LListWEInHeaders.Count - 1].Bounds();
		// Removed height runs from the page bottom up to the top of the lowest removed block.
		float LRemovedHeight = LBottom - LLastLWEInHeaderBBOX.Top;
		foreach (LayoutBlock LWEInHeader in LListWEInHeaders)
		{
			PageBounds.Children().Remove(LWEInHeader);
		}

		// The current index is pulled back by the number of removed children, so they are laid out
		// again.
		SetCurrentIndex(CurrentIndex - LListWEInHeaders.Count);
		RectangleF LWEInHeaderBBOX = LListWEInHeaders[LListWEInHeaders.Count - 1].Bounds();
		PointF LLocation = LWEInHeaderBBOX.Location;
		RectangleF LWidgetBBOX = PageBounds.Bounds();
		PointF LWidgetLocation = LWidgetBBOX.Location;
		float LLeftLimit = LWidgetLocation.X;
		float LTop;
		// New content starts where the earliest removed block sat. If nothing remains and that
		// block sat above the page top, it starts at the page top.
		if (PageBounds.Children().Count == 0 && LLocation.Y < LWidgetLocation.Y)
		{
			LTop = LWidgetLocation.Y;
		}
		else
		{
			LTop = LLocation.Y;
		}

		float LUsedHeight;
		// The remaining used height is clamped at zero and counts as zero for a hidden page. The
		// free area is the geometry height minus it.
		if (!PageBounds.IsHidden)
		{
			LUsedHeight = PageBounds.Bounds().Height - LRemovedHeight;
		}
		else
		{
			LUsedHeight = 0f;
		}
		if (LUsedHeight <= 0f)
		{
			LUsedHeight = 0f;
		}

		SizeF LSize = new SizeF((float)LayoutGeometry.GetWidth(), (float)(LayoutGeometry.GetHeight() - LUsedHeight));
		RectangleF LArea = new RectangleF(new PointF(LLeftLimit, LTop), LSize);
		eip = LayoutState.Unknown;
		LListWEInHeaders.Clear();
		LListWEInHeaders = null;

		List<RectangleF> LWrappedFrames = new List<RectangleF>();
		// Floating frames that hit visible items are dropped from floatingBounds before the
		// relayout; floatingWrapStyles keeps its entries.
		for (int Num = floatingBounds.Count - 1; Num >= 0; Num--)
		{
			if (eje().GetActiveItem().HasVisibleItems(floatingBounds[Num]))
			{
				LWrappedFrames.Add(floatingBounds[Num]);
			}
		}
		foreach (RectangleF LFrame in LWrappedFrames)
		{
			floatingBounds.Remove(LFrame);
		}
		LWrappedFrames.Clear();
		LWrappedFrames = null;
		PageBounds.IsHidden = true;
		Relayout(LArea);
	}
}
