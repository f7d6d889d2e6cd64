/*
 * Positions the children of one laid-out line after its tab stops, then applies the paragraph's
 * right or center alignment to the whole line. AlignTabSegments makes two passes over the line's
 * children, one for right-justified tabs and one for centered tabs. Each pass resizes the tab box
 * before a segment and shifts the segment's boxes by a running offset, and then AdjustTabSegments,
 * AdjustTrailingSegments and ApplyParagraphAlignment run in that order. GetRemainingWidth measures
 * the free space up to the line's right bound. FindTrimBoundary and IsTrimmable step over trailing
 * blank or floating items so that trailing spaces do not count as content.
 */
using System;
using System.Drawing;
namespace WelriTec;

internal partial class ParagraphLayout : ParagraphLayoutBase, IDisposable
{
	/// <summary>
	/// A null line box is ignored. A segment is a run of non-tab children that carry a Right or
	/// Centered justification, and the tab box at index segmentStart - 1 is widened so the run
	/// lands at its tab stop.
	/// </summary>
	internal void AlignTabSegments(BoundsBox lineBox)
	{
		if (lineBox != null)
		{
			// The offset is computed once, when a segment opens, and is reused by the later
			// iterations that move that segment's boxes. The centered pass reuses the same
			// variable and resets it at each new segment.
			float offset = 0f;
			int segmentStart = 0;
			bool newSegment = true;
			int segmentEnd = 0;
			for (int i = 0; i < lineBox.Children.Count; i++)
			{
				FrameLayoutContext context = lineBox.Children.GetItem(i).Element.GetLayoutInfo() as FrameLayoutContext;
				if (lineBox.Children.GetItem(i).GetTabJustification() == WelriTec.Documents.TabJustification.Right && context == null)
				{
					// The index must be at least 1 because the tab that owns the segment is the
					// child at i - 1. A right-justified child at index 0 has no tab to size.
					if (newSegment && i >= 1)
					{
						segmentStart = i;
						newSegment = false;
						FrameLayoutContext tabContext = lineBox.Children.GetItem(i - 1).Element.GetLayoutInfo() as FrameLayoutContext;
						if (tabContext != null)
						{
							segmentEnd = FindSegmentEnd(lineBox, segmentStart);
							float segmentRight = lineBox.Children.GetItem(segmentEnd).Bounds.Right;
							float segmentWidth = segmentRight - lineBox.Children.GetItem(segmentStart).Bounds.X;
							WelriTec.Section section = base.paragraph.GetOwnerSection();
							byte compatibilityMode = section.Document.Settings.GetCompatibilityMode();
							float pageRight = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
							// In compatibility mode 15 or higher, a tab stop past the page's right
							// edge is clamped. For example, with the page right at 500 and the
							// segment starting at X 300, the tab width becomes 200.
							if (compatibilityMode >= 15 && tabContext.TabStop.GetPosition() > pageRight)
							{
								tabContext.SetTabWidth(pageRight - lineBox.Children.GetItem(segmentStart).Bounds.X);
							}
							// A tab width of 0 means no width has been set, so the distance from
							// the segment start to the tab stop is used instead. For example, a
							// stop at 400 and a segment at X 250 give 150.
							float tabWidth = ((tabContext.GetTabWidth() == 0f) ? (tabContext.TabStop.GetPosition() - lineBox.Children.GetItem(segmentStart).Bounds.X) : tabContext.GetTabWidth());
							BoundsBox tabBox;
							RectangleF tabBounds;
							// The widths are compared at two decimals. If the segment is wider
							// than the tab and still ends inside the page, the offset is the whole
							// tab width. Otherwise the offset is tabWidth - segmentWidth, floored
							// at 0, so the segment's right edge meets the stop. For example, 150 -
							// 60 gives an offset of 90.
							if (!(Math.Round(segmentWidth, 2) <= Math.Round(tabWidth, 2)) && Math.Round(pageRight) > Math.Round(lineBox.Children.GetItem(segmentEnd).Bounds.Right))
							{
								if (tabWidth > 0f)
								{
									offset = tabWidth;
									tabBox = lineBox.Children.GetItem(segmentStart - 1);
									tabBounds = tabBox.Bounds;
									tabBox.Bounds = new RectangleF(tabBounds.X, tabBounds.Y, offset, tabBounds.Height);
								}
								else
								{
									offset = 0f;
								}
							}
							else
							{
								offset = ((!(tabWidth - segmentWidth >= 0f)) ? 0f : (tabWidth - segmentWidth));
								tabBox = lineBox.Children.GetItem(segmentStart - 1);
								tabBounds = tabBox.Bounds;
								tabBox.Bounds = new RectangleF(tabBounds.X, tabBounds.Y, offset, tabBounds.Height);
							}
						}
						else
						{
							offset = 0f;
						}
					}
				}
				else
				{
					// Any other child closes the pending run. Boxes from segmentStart through i
					// move by the offset, except tab boxes and pictures in front of or behind
					// text. segmentStart then passes i, so no box is shifted twice.
					while (segmentStart <= i)
					{
						BoundsBox item = lineBox.Children.GetItem(segmentStart);
						if ((item.GetTabJustification() == WelriTec.Documents.TabJustification.Right || i <= segmentEnd) && !(item.Element.GetLayoutInfo() is FrameLayoutContext) && (!(item.Element is WelriTec.Fields.DocPicture picture) || (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)))
						{
							RectangleF bounds = item.Bounds;
							item.Bounds = new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height);
						}
						newSegment = true;
						segmentStart++;
					}
				}
				// On the last child, the boxes not yet flushed move by the offset, and this time
				// only the right-justified ones. A trailing right tab is then stretched to end
				// exactly at its stop position.
				if (i == lineBox.Children.Count - 1)
				{
					for (; segmentStart <= i; segmentStart++)
					{
						BoundsBox item = lineBox.Children.GetItem(segmentStart);
						if (item.GetTabJustification() == WelriTec.Documents.TabJustification.Right && !(item.Element.GetLayoutInfo() is FrameLayoutContext) && (!(item.Element is WelriTec.Fields.DocPicture picture) || (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)))
						{
							RectangleF bounds = item.Bounds;
							item.Bounds = new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height);
						}
						newSegment = true;
					}
					if (lineBox.Children.GetItem(i).Element.GetLayoutInfo() is FrameLayoutContext lastContext && lastContext.TabStop.GetJustification() == WelriTec.Documents.TabJustification.Right)
					{
						BoundsBox lastBox = lineBox.Children.GetItem(i);
						RectangleF lastBounds = lastBox.Bounds;
						lastBox.Bounds = new RectangleF(lastBounds.X, lastBounds.Y, lastContext.TabStop.GetPosition() - lastBounds.X, lastBounds.Height);
					}
				}
			}
			// The centered pass uses the same flush scheme, but here the offset puts the segment's
			// midpoint on the tab stop.
			bool newCenterSegment = true;
			int centerStart = 0;
			for (int i = 0; i < lineBox.Children.Count; i++)
			{
				FrameLayoutContext context = lineBox.Children.GetItem(i).Element.GetLayoutInfo() as FrameLayoutContext;
				if (lineBox.Children.GetItem(i).GetTabJustification() == WelriTec.Documents.TabJustification.Centered && context == null)
				{
					if (newCenterSegment)
					{
						centerStart = i;
						newCenterSegment = false;
						offset = 0f;
						if (i > 0 && lineBox.Children.GetItem(i - 1).Element.GetLayoutInfo() is FrameLayoutContext)
						{
							FrameLayoutContext tabContext = lineBox.Children.GetItem(i - 1).Element.GetLayoutInfo() as FrameLayoutContext;
							int centerEnd = FindSegmentEnd(lineBox, centerStart);
							float centerRight = lineBox.Children.GetItem(centerEnd).Bounds.Right;
							float halfWidth = (centerRight - lineBox.Children.GetItem(centerStart).Bounds.X) / 2f;
							float available = tabContext.TabStop.GetPosition() - lineBox.Children.GetItem(centerStart).Bounds.X;
							// For example, a segment from X 200 to 300 has halfWidth 50. A stop at
							// 280 gives available 80 and an offset of 30, so the midpoint moves
							// from 250 to 280. If half the segment does not fit before the stop,
							// the offset stays 0.
							if (halfWidth < available)
							{
								offset = available - halfWidth;
								float rightLimit = 0f;
								// Inside a table cell, the limit is the right edge of the line's
								// third ancestor box minus the cell's right padding. Elsewhere it
								// is the page's right edge.
								if (base.paragraph.IsInCell && lineBox.Parent.Parent != null)
								{
									float cellPadding = base.paragraph.GetOwnerCell().CellFormat.Paddings.Right;
									rightLimit = lineBox.Parent.Parent.Parent.Bounds.Right - cellPadding;
								}
								else
								{
									WelriTec.Section section = base.paragraph.GetOwnerSection();
									rightLimit = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
								}
								if (tabContext.TabStop.GetPosition() < rightLimit)
								{
									rightLimit -= (float)lineBox.Element.GetLayoutInfo().GetMargins().GetRight();
								}
								float shiftedRight = lineBox.Children.GetItem(centerEnd).Bounds.Right + offset;
								// The offset is pulled back so the shifted end does not pass the
								// limit, and it never goes below 0. For example, an end at 300
								// with offset 30 reaches 330; with a limit of 320 the offset
								// becomes 20.
								if (shiftedRight > rightLimit)
								{
									offset -= shiftedRight - rightLimit;
									offset = ((!(offset < 0f)) ? offset : 0f);
								}
								BoundsBox tabBox = lineBox.Children.GetItem(centerStart - 1);
								RectangleF tabBounds = tabBox.Bounds;
								tabBox.Bounds = new RectangleF(tabBounds.X, tabBounds.Y, offset, tabBounds.Height);
							}
						}
					}
				}
				else
				{
					// The flush matches the right pass, but only Centered non-tab boxes move.
					while (centerStart <= i)
					{
						BoundsBox item = lineBox.Children.GetItem(centerStart);
						if (item.GetTabJustification() == WelriTec.Documents.TabJustification.Centered && !(item.Element.GetLayoutInfo() is FrameLayoutContext))
						{
							RectangleF bounds = item.Bounds;
							item.Bounds = new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height);
						}
						centerStart++;
					}
					newCenterSegment = true;
				}
				if (i == lineBox.Children.Count - 1)
				{
					for (; centerStart <= i; centerStart++)
					{
						BoundsBox item = lineBox.Children.GetItem(centerStart);
						if (item.GetTabJustification() == WelriTec.Documents.TabJustification.Centered && !(item.Element.GetLayoutInfo() is FrameLayoutContext))
						{
							RectangleF bounds = item.Bounds;
							item.Bounds = new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height);
						}
					}
					newCenterSegment = true;
					if (lineBox.Children.GetItem(i).Element.GetLayoutInfo() is FrameLayoutContext lastContext && lastContext.TabStop.GetJustification() == WelriTec.Documents.TabJustification.Centered)
					{
						BoundsBox lastBox = lineBox.Children.GetItem(i);
						RectangleF lastBounds = lastBox.Bounds;
						lastBox.Bounds = new RectangleF(lastBounds.X, lastBounds.Y, lastContext.TabStop.GetPosition() - lastBounds.X, lastBounds.Height);
					}
				}
			}
			// Paragraph alignment runs last because it shifts the whole line based on the final
			// tab positions.
			AdjustTabSegments(lineBox);
			AdjustTrailingSegments(lineBox);
			ApplyParagraphAlignment(lineBox);
		}
	}

	/// <summary>
	/// The paragraph is read from the line's element directly or through an ElementWrapper. Right
	/// alignment hands the free width to AlignRight, Center shifts by half of it, and any other
	/// alignment leaves the line unchanged.
	/// </summary>
	private void ApplyParagraphAlignment(BoundsBox lineBox)
	{
		WelriTec.Documents.Paragraph paragraph = lineBox.Element as WelriTec.Documents.Paragraph ?? ((lineBox.Element is ElementWrapper wrapper) ? (wrapper.GetWrappedElement() as WelriTec.Documents.Paragraph) : null);
		if (paragraph != null && paragraph.NeedsAlignment())
		{
			_ = paragraph.Format;
			double remainingWidth = GetRemainingWidth(lineBox, fromStart: false);
			switch (paragraph.Format.HorizontalAlignment)
			{
			case WelriTec.Documents.HorizontalAlignment.Right:
				lineBox.AlignRight(this, remainingWidth);
				break;
			case WelriTec.Documents.HorizontalAlignment.Center:
				remainingWidth /= 2.0;
				lineBox.Shift(remainingWidth, 0.0, true);
				break;
			}
		}
	}

	/// <summary>
	/// The result is the right bound minus the right edge of the content minus the line's right
	/// margin. Every call also lowers the stored right bound by that margin.
	/// </summary>
	internal double GetRemainingWidth(BoundsBox lineBox, bool fromStart)
	{
		LineLayoutInfo lineInfo = lineBox.Element.GetLayoutInfo() as LineLayoutInfo;
		double remainingWidth = 0.0;
		float contentRight = 0f;
		int count = lineBox.Children.Count;
		if (count > 0)
		{
			// The first and last children are flagged as line start and line end before measuring.
			lineBox.Children.GetItem(0).SetLineStart(value: true);
			lineBox.Children.GetItem(count - 1).SetLineEnd(value: true);
		}
		if (count > 1)
		{
			bool trimTrailing = false;
			for (int i = 0; i < count; i++)
			{
				BoundsBox item = lineBox.Children.GetItem(i);
				// Inline text-box tables, text-box shapes and inline pictures record their right
				// edge. Because they are not text-like, the check below then skips the rest of the
				// loop for them.
				if (item.Element is WelriTec.Table && (item.Element as WelriTec.Table).IsTextBox && ((item.Element as WelriTec.Table).TextBox as WelriTec.Fields.TextBox).ShapeInfo != null && (item.Element as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
				{
					contentRight = item.Bounds.Right;
				}
				if (item.Element is TextBoxShape && (item.Element as TextBoxShape).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
				{
					contentRight = item.Bounds.Right;
				}
				if (item.Element is WelriTec.Fields.DocPicture && (item.Element as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
				{
					contentRight = item.Bounds.Right;
				}
				// Only text ranges, range wrappers, symbols, OLE objects and bookmark markers go
				// on to affect the content edge.
				if (!(item.Element is WelriTec.Fields.TextRange) && !(item.Element is RangeWrapper) && !(item.Element is WelriTec.Fields.Symbol) && !(item.Element is WelriTec.Fields.DocOleObject) && !(item.Element is WelriTec.BookmarkStart) && !(item.Element is WelriTec.BookmarkEnd))
				{
					continue;
				}
				if (lineInfo.GetTabFlowMode() == TabFlowMode.Aligned || lineInfo.GetTabFlowMode() == TabFlowMode.Centered)
				{
					FrameLayoutContext context = item.Element.GetLayoutInfo() as FrameLayoutContext;
					// In aligned or centered tab flow, a right or centered tab whose segment
					// reaches the last child makes the content end where its tab stop ends. If
					// that point lies past the last child's right edge, the scan stops and keeps
					// that value.
					if (context != null && (item.GetTabJustification() == WelriTec.Documents.TabJustification.Right || item.GetTabJustification() == WelriTec.Documents.TabJustification.Centered))
					{
						int segmentEnd = i;
						if (i < count - 1)
						{
							segmentEnd = FindSegmentEnd(lineBox, i + 1);
						}
						float tabWidth = ((!(context.GetTabWidth() == 0f)) ? context.GetTabWidth() : (context.TabStop.GetPosition() - item.Bounds.X));
						if (segmentEnd == count - 1)
						{
							contentRight = item.Bounds.Left + tabWidth;
							if (!(contentRight <= lineBox.Children.GetItem(lineBox.Children.Count - 1).Bounds.Right))
							{
								break;
							}
						}
					}
				}
				else if (lineInfo.GetTabFlowMode() == TabFlowMode.Trimmed && !fromStart)
				{
					// In trimmed flow, when measuring from the end, the scan stops at the first
					// text-like item. The trailing-space boundary then sets the content edge
					// instead.
					trimTrailing = true;
					break;
				}
				// For a negative width, Left is the larger edge, so the content edge never moves
				// left of the box.
				if (item.Bounds.Width < 0f)
				{
					contentRight = item.Bounds.Left;
				}
				else
				{
					contentRight = item.Bounds.Right;
				}
			}
			if (trimTrailing)
			{
				// The scan walks backward from the last child past trailing spaces, floating
				// shapes and markers.
				int lastIndex = FindTrimBoundary(lineBox.Children, lineBox.Children.GetItem(count - 1), false);
				contentRight = lineBox.Children.GetItem(lastIndex).Bounds.Right;
			}
			remainingWidth = lineBox.GetRightBound() - contentRight - lineInfo.GetMargins().GetRight();
		}
		else
		{
			// With one child or none, the line box's own right edge is treated as the content
			// edge.
			remainingWidth = lineBox.GetRightBound() - lineBox.Bounds.Right - lineInfo.GetMargins().GetRight();
		}
		lineBox.SetRightBound((float)(lineBox.GetRightBound() - lineInfo.GetMargins().GetRight()));
		return remainingWidth;
	}

	/// <summary>
	/// The walk moves forward or backward while items are trimmable. If it runs off the end of the
	/// line, it falls back to the start box, so an all-blank line returns the start box's index.
	/// </summary>
	internal int FindTrimBoundary(BoundsGroup items, BoundsBox start, bool fromStart)
	{
		BoundsBox current = start;
		while (current != null && IsTrimmable(current, fromStart))
		{
			current = (fromStart ? current.Next : current.Previous);
		}
		if (current == null)
		{
			current = start;
		}
		return items.IndexOf(current);
	}

	/// <summary>
	/// A text-like item counts as trimmable only when trimming spaces on the chosen side leaves
	/// nothing. For example, "   " and an empty string are trimmable, while "a " and "abc" are not,
	/// and null text is not. Floating shapes, bookmarks and breaks are trimmable, and other
	/// elements are not.
	/// </summary>
	private bool IsTrimmable(BoundsBox box, bool fromStart)
	{
		WelriTec.Fields.TextRange textRange = box.Element as WelriTec.Fields.TextRange;
		RangeWrapper rangeWrapper = box.Element as RangeWrapper;
		char[] trimChars = new char[1] { ' ' };
		if (rangeWrapper == null)
		{
			// A text form field with no text range after it is trimmable. This test comes before
			// the general Field test, which returns false.
			if (box.Element is WelriTec.Fields.TextFormField && (box.Next == null || !(box.Next.Element is WelriTec.Fields.TextRange)))
			{
				return true;
			}
			if (box.Element is WelriTec.Fields.Field)
			{
				return false;
			}
			if (textRange != null)
			{
				string text = ((ITextSource)textRange).GetText();
				if (text != null)
				{
					string trimmed = (fromStart ? text.TrimStart(trimChars) : text.TrimEnd(trimChars));
					if (text != trimmed || string.IsNullOrEmpty(text))
					{
						if (trimmed.Length > 0)
						{
							return false;
						}
						return true;
					}
				}
				return false;
			}
			if (box.Element is global::ShapeObject)
			{
				global::ShapeObject shapeObject = box.Element as global::ShapeObject;
				if (shapeObject.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText && shapeObject.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
				{
					return false;
				}
				return true;
			}
			if (!(box.Element is WelriTec.BookmarkStart) && !(box.Element is WelriTec.BookmarkEnd) && !(box.Element is WelriTec.Break))
			{
				return false;
			}
			return true;
		}
		// Wrapped ranges follow the same all-spaces rule as plain text ranges.
		string wrappedText = ((ITextContent)rangeWrapper).GetText();
		if (wrappedText != null)
		{
			string trimmedWrapped = (fromStart ? wrappedText.TrimStart(trimChars) : wrappedText.TrimEnd(trimChars));
			if (wrappedText != trimmedWrapped || string.IsNullOrEmpty(wrappedText))
			{
				if (trimmedWrapped.Length > 0)
				{
					return false;
				}
				return true;
			}
		}
		return false;
	}
}
