/*
 * Repositions right- and center-aligned items that follow a frame on a laid-out line, and detects
 * a leading non-line break. LayoutWrappedObjects makes a right-aligned pass, then a center-aligned
 * pass, then calls ArrangeCells, ArrangeParagraphs and AlignParagraph in that order. Both passes
 * share one offset, so the center pass starts from the last offset the right pass set.
 * HasBreakInCell only inspects the first child of the line it is given.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : PageLayouter, IDisposable
{
	internal bool HasBreakInCell(LayoutItem line)
	{
		if (line == null || line.itl().Count <= 0)
		{
			return false;
		}
		// Only the first child's children are scanned; a line with no children, or whose first
		// child is empty, yields false.
		LayoutItem first = line.itl().iue(0);
		if (first.itl().Count <= 0)
		{
			return false;
		}
		for (int i = 0; i < first.itl().Count; i++)
		{
			LayoutItem child = first.itl().iue(i);
			Break pageBreak = child.itk() as Break;
			// A page or column break that is not marked IsInCell counts only if it comes before
			// any visible content.
			if (pageBreak != null && pageBreak.BreakType != BreakType.LineBreak && !pageBreak.hg().IsInCell)
			{
				return true;
			}
			RectangleF bounds = child.itg();
			// Any non-break item wider than zero (rounded to two decimals) ends the scan with
			// false, so a break after such an item is never reported.
			if (Math.Round((double)bounds.Width, 2) > 0.0 && child.itk() != null && !(child.itk() is Break))
			{
				return false;
			}
		}
		return false;
	}

	internal void LayoutWrappedObjects(LayoutItem line)
	{
		if (line == null)
		{
			return;
		}
		// The offset is never reset between the two passes.
		float offset = 0f;
		int start = 0;
		bool runClosed = true;
		for (int i = 0; i < line.itl().Count; i++)
		{
			LayoutItem current = line.itl().iue(i);
			FrameLayoutContext frame = current.itk().__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
			// Any item that is not right-aligned, or carries a frame context, closes the pending
			// run. Every item from start through i is then shifted by the current offset, except
			// frame items and pictures placed in front of or behind text.
			if (current.isx() != AlignmentMode.Right || frame != null)
			{
				while (start <= i)
				{
					LayoutItem shifted = line.itl().iue(start);
					DocPicture picture = shifted.itk() as DocPicture;
					if (shifted.isx() == AlignmentMode.Right && !(shifted.itk().__n6b86b273ff34fce19d6b804e() is FrameLayoutContext) && (picture == null || (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText && picture.TextWrappingStyle != TextWrappingStyle.Behind)))
					{
						RectangleF bounds = shifted.itg();
						shifted.irv(new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
					}
					runClosed = true;
					start++;
				}
			}
			else if (runClosed && i >= 1)
			{
				start = i;
				runClosed = false;
				FrameLayoutContext previous = line.itl().iue(i - 1).itk().__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
				if (previous == null)
				{
					offset = 0f;
				}
				else
				{
					// The run's width is measured from its first item's X to the Right of the item
					// FindNextIndex returns.
					int endIndex = FindNextIndex(line, start);
					float runWidth = line.itl().iue(endIndex).itg().Right - line.itl().iue(start).itg().X;
					Section section = CurrentParagraph.adne();
					int compatibility = section.Document.Settings.zid();
					float rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
					// When zid() returns 15 or more and the frame's evd() lies past the page's
					// right text edge, kr is given the space up to that edge instead.
					if (compatibility >= 15 && previous.km.evd() > rightEdge)
					{
						previous.kr(rightEdge - line.itl().iue(start).itg().X);
					}
					// A nonzero ks() is used as the available space; otherwise the space runs from
					// the run's start to the frame's evd().
					float available = previous.ks() != 0f ? previous.ks() : previous.km.evd() - line.itl().iue(start).itg().X;
					RectangleF previousBounds = line.itl().iue(i - 1).itg();
					// Example: if 100 is available and the run is 40 wide, the offset is 60. The
					// preceding item's width is set to 60, and each run item moves right by 60.
					if (Math.Round((double)runWidth, 2) <= Math.Round((double)available, 2) || Math.Round((double)rightEdge) <= Math.Round((double)line.itl().iue(endIndex).itg().Right))
					{
						offset = available - runWidth >= 0f ? available - runWidth : 0f;
						line.itl().iue(i - 1).irv(new RectangleF(previousBounds.X, previousBounds.Y, offset, previousBounds.Height));
					}
					else if (available > 0f)
					{
						offset = available;
						line.itl().iue(i - 1).irv(new RectangleF(previousBounds.X, previousBounds.Y, offset, previousBounds.Height));
					}
					else
					{
						offset = 0f;
					}
				}
			}
			// At the last item, any run that is still open is flushed with the same shift rules.
			if (i == line.itl().Count - 1)
			{
				while (start <= i)
				{
					LayoutItem shifted = line.itl().iue(start);
					DocPicture picture = shifted.itk() as DocPicture;
					if (shifted.isx() == AlignmentMode.Right && !(shifted.itk().__n6b86b273ff34fce19d6b804e() is FrameLayoutContext) && (picture == null || (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText && picture.TextWrappingStyle != TextWrappingStyle.Behind)))
					{
						RectangleF bounds = shifted.itg();
						shifted.irv(new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
					}
					runClosed = true;
					start++;
				}
				// A trailing frame aligned to the right is widened so that it reaches its evd().
				if (frame != null && frame.km.evc() == AlignmentMode.Right)
				{
					RectangleF bounds = current.itg();
					current.irv(new RectangleF(bounds.X, bounds.Y, frame.km.evd() - bounds.X, bounds.Height));
				}
			}
		}
		bool centerRunClosed = true;
		int centerStart = 0;
		for (int i = 0; i < line.itl().Count; i++)
		{
			LayoutItem current = line.itl().iue(i);
			FrameLayoutContext frame = current.itk().__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
			if (current.isx() != AlignmentMode.Center || frame != null)
			{
				while (centerStart <= i)
				{
					LayoutItem shifted = line.itl().iue(centerStart);
					if (shifted.isx() == AlignmentMode.Center && !(shifted.itk().__n6b86b273ff34fce19d6b804e() is FrameLayoutContext))
					{
						RectangleF bounds = shifted.itg();
						shifted.irv(new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
					}
					centerStart++;
				}
				centerRunClosed = true;
			}
			else if (centerRunClosed)
			{
				centerStart = i;
				centerRunClosed = false;
				if (i > 0)
				{
					FrameLayoutContext previous = line.itl().iue(i - 1).itk().__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
					int endIndex = FindNextIndex(line, centerStart);
					// Centering places the run's midpoint at the frame's evd(), so only half the
					// run width is subtracted.
					float halfWidth = (line.itl().iue(endIndex).itg().Right - line.itl().iue(centerStart).itg().X) / 2f;
					float frameSpace = previous != null ? previous.km.evd() - line.itl().iue(centerStart).itg().X : 0f;
					if (previous != null && halfWidth < frameSpace)
					{
						// Example: frame space 100 and run width 60 give an offset of 70. If the
						// run would then end at 570 but the right edge is 540, the offset drops to
						// 40. It is never allowed to go below zero.
						offset = frameSpace - halfWidth;
						Section section = CurrentParagraph.adne();
						float rightEdge = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
						if (previous.km.evd() < rightEdge)
						{
							// A frame ending inside the text area lowers the limit by the value
							// ipf() returns on the line's context.
							rightEdge -= (float)line.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipf();
						}
						float runRight = line.itl().iue(endIndex).itg().Right + offset;
						if (runRight > rightEdge)
						{
							offset -= runRight - rightEdge;
							offset = offset < 0f ? 0f : offset;
						}
						RectangleF previousBounds = line.itl().iue(centerStart - 1).itg();
						line.itl().iue(centerStart - 1).irv(new RectangleF(previousBounds.X, previousBounds.Y, offset, previousBounds.Height));
					}
				}
			}
			if (i == line.itl().Count - 1)
			{
				while (centerStart <= i)
				{
					LayoutItem shifted = line.itl().iue(centerStart);
					if (shifted.isx() == AlignmentMode.Center && !(shifted.itk().__n6b86b273ff34fce19d6b804e() is FrameLayoutContext))
					{
						RectangleF bounds = shifted.itg();
						shifted.irv(new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
					}
					centerStart++;
				}
				centerRunClosed = true;
				if (frame != null && frame.km.evc() == AlignmentMode.Center)
				{
					RectangleF bounds = current.itg();
					current.irv(new RectangleF(bounds.X, bounds.Y, frame.km.evd() - bounds.X, bounds.Height));
				}
			}
		}
		ArrangeCells(line);
		ArrangeParagraphs(line);
		AlignParagraph(line);
	}

	private void AlignParagraph(LayoutItem line)
	{
		Paragraph paragraph = null;
		if (line.itk() is Paragraph)
		{
			paragraph = line.itk() as Paragraph;
		}
		else if (line.itk() is LayoutNode && (line.itk() as LayoutNode).cqd() is Paragraph)
		{
			paragraph = (line.itk() as LayoutNode).cqd() as Paragraph;
		}
		// Only a paragraph for which adnc() is true is realigned; left and justified alignment are
		// left untouched.
		if (paragraph == null || !paragraph.adnc())
		{
			return;
		}
		double space = MeasureTrailingSpace(line);
		switch (paragraph.Format.HorizontalAlignment)
		{
		case HorizontalAlignment.Center:
			// Centering moves the line by half the trailing space, while right alignment passes
			// the whole space to irv.
			space /= 2.0;
			line.irv(space, 0.0, true);
			break;
		case HorizontalAlignment.Right:
			line.irv(this, space);
			break;
		}
	}
}
