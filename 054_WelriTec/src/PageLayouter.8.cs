/*
 * Handles several page layout steps: footnote and endnote numbering under each section's restart
 * rule, recording column break heights for balancing, collecting item heights, and placing header
 * and footer items. The three lists breakHeights, breakFlags and breakBottoms are parallel: every
 * insert touches all three at the same index, so they stay the same length. ProcessBreakItem and
 * FitItemToColumn add entries, and ComputeMaxHeight reduces the heights to balancedHeight and may
 * set isColumnFlow. LayoutHeaderFooter first moves pictures and frames in ArrangeFrames, which
 * gathers padded wrap rectangles, then ApplyWrapRegions copies those rectangles onto anchored
 * floating items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class PageLayouter : LayoutBase, IDisposable
{
	/// <summary>
	/// Every page from startIndex to the end gets the same start number, read from the current
	/// section's layout info.
	/// </summary>
	private void RefreshPages(int startIndex)
	{
		for (int i = startIndex; i < pages.Count; i++)
		{
			PageItem page = pages[i];
			page.SetFootnoteNumber((currentSection as LayoutItem2).GetLayoutInfo().GetStartNumber(), true);
		}
	}

	/// <summary>
	/// Section options take the document's defaults through ApplyBase before the rule is read.
	/// Endnotes reset to 0 only on a section restart. For footnotes, a section restart resets to 0,
	/// a page restart leaves the page alone, and any other rule carries footnoteNumber on.
	/// </summary>
	private void ApplyNoteOptions(bool isFootnote, int footnoteNumber)
	{
		FootEndnoteOptions options;
		if (!isFootnote)
		{
			options = (CurrentSection() as Section).EndnoteOptions;
			options.ApplyBase((document as Document).EndnoteOptions);
			if (options.RestartRule == FootnoteRestartRule.RestartSection)
			{
				currentPage.SetEndnoteNumber(0);
			}
			return;
		}

		options = (CurrentSection() as Section).FootnoteOptions;
		options.ApplyBase((document as Document).FootnoteOptions);
		if (options.RestartRule == FootnoteRestartRule.RestartSection)
		{
			currentPage.SetFootnoteNumber(0);
		}
		else if (options.RestartRule != FootnoteRestartRule.RestartPage)
		{
			currentPage.SetFootnoteNumber(footnoteNumber);
		}
	}

	/// <summary>
	/// The last true flag wins. With flags [false, true, false, true], columnIndex becomes 4 and
	/// accumulatedHeight becomes breakBottoms[3]. Returns false when the section is null, no new
	/// column is asked for, or no flag is set.
	/// </summary>
	private bool FitItemToColumn(ISection section, LayoutItem item, bool isNewColumn)
	{
		bool isLayouted = false;
		if (section != null && isNewColumn)
		{
			columnsBalanced = true;
			// Kept before the reset so that the appended entry records where the column stood.
			float previousColumnTopPos = accumulatedHeight;
			columnIndex = 0;
			accumulatedHeight = 0f;
			for (int i = 0; i < breakFlags.Count; i++)
			{
				if (breakFlags[i])
				{
					columnIndex = i + 1;
					accumulatedHeight = breakBottoms[i];
					isLayouted = true;
				}
			}

			if (isLayouted)
			{
				RectangleF rectangleBound1 = item.GetBounds();
				breakHeights.Insert(breakHeights.Count, rectangleBound1.Height);
				breakFlags.Insert(breakFlags.Count, false);
				breakBottoms.Insert(breakBottoms.Count, previousColumnTopPos);
				ComputeMaxHeight();
			}
		}

		return isLayouted;
	}

	/// <summary>
	/// Applies only when there are at least two header/footer items and columns are not yet
	/// balanced. Entries go in at columnIndex - 1, so columnIndex must be at least 1 here, or
	/// List.Insert throws.
	/// </summary>
	private bool ProcessBreakItem(LayoutItem item, bool isBreak, bool checkBreak)
	{
		if (RootBlock().GetHeaderFooterItems().Count >= 2 && isBreak && !columnsBalanced)
		{
			isBreak = false;
			LayoutItem lastItem = item;
			// Walks down the last child at each level to find what ended the item.
			while (lastItem.GetChildren().Count != 0)
			{
				lastItem = lastItem.GetChildren().GetItem(lastItem.GetChildren().Count - 1);
			}

			object owner = lastItem.GetOwner();
			if (!(owner is Break))
			{
				breakHeights.Insert(columnIndex - 1, item.GetBounds().Height);
				breakFlags.Insert(columnIndex - 1, false);
				breakBottoms.Insert(columnIndex - 1, accumulatedHeight);
				return isBreak;
			}

			Break breakItem = owner as Break;
			// Only page and column breaks are recorded with a true flag, and only a page break
			// sets isColumnFlow. Any other break type returns false and records nothing.
			if (breakItem.BreakType == BreakType.PageBreak || breakItem.BreakType == BreakType.ColumnBreak)
			{
				isBreak = true;
				breakHeights.Insert(columnIndex - 1, item.GetBounds().Height);
				breakFlags.Insert(columnIndex - 1, true);
				breakBottoms.Insert(columnIndex - 1, accumulatedHeight);
				isColumnFlow = breakItem.BreakType == BreakType.PageBreak;
			}
			return isBreak;
		}

		// Outside the balancing case, isBreak survives only when checkBreak is true.
		if (!checkBreak)
		{
			isBreak = false;
		}
		return isBreak;
	}

	/// <summary>
	/// Each height is capped at availableHeight before taking the maximum. With availableHeight 500
	/// and heights [120, 640], the result is 500. With currentBottom 0, the check is 0 + 500 + 10
	/// &gt;= 500, so flow is set. This method sets isColumnFlow but never clears it.
	/// </summary>
	private void ComputeMaxHeight()
	{
		balancedHeight = 0f;

		foreach (float y in breakHeights)
		{
			balancedHeight = Math.Max(balancedHeight, Math.Min(availableHeight, y));
		}

		if (currentBottom + balancedHeight + 10f >= availableHeight)
		{
			isColumnFlow = true;
		}
	}

	/// <summary>
	/// Adds the item's own height, then hands each child to CollectItemHeights, which looks one
	/// level further down.
	/// </summary>
	void LayoutBase.MeasureItem(LayoutItem item)
	{
		accumulatedHeight2 += item.GetBounds().Height;
		for (int i = 0; i < item.GetChildren().Count; i++)
		{
			CollectItemHeights(item.GetChildren().GetItem(i));
		}
	}

	private void CollectItemHeights(LayoutItem item)
	{
		for (int i = 0; i < item.GetChildren().Count; i++)
		{
			LayoutItem child = item.GetChildren().GetItem(i);
			object owner = child.GetOwner();
			// Children owned by anything other than a paragraph or table add nothing.
			if (!(owner is Paragraph) && !(owner is Table))
			{
				continue;
			}

			// An absolutely positioned table adds its whole height to columnWidths, which is
			// created on first use, and its children are not visited.
			if (owner is Table && (owner as FloatingObject).GetFormat().UseAbsolutePosition)
			{
				if (columnWidths == null)
				{
					columnWidths = new List<float>();
				}
				columnWidths.Add(child.GetBounds().Height);
				continue;
			}

			for (int j = 0; j < child.GetChildren().Count; j++)
			{
				columnHeights.Insert(columnHeights.Count, child.GetChildren().GetItem(j).GetBounds().Height);
			}
		}
	}

	/// <summary>
	/// Because the comparison is strict, ties keep the earlier index: widths [200, 150, 150] give
	/// 1. The section must have at least one column.
	/// </summary>
	private int FindMinColumnIndex()
	{
		int columnNumber = 0;
		float width = CurrentSection().Columns[0].Width;
		for (int i = 1; i < CurrentSection().Columns.Count; i++)
		{
			if (CurrentSection().Columns[i].Width < width)
			{
				columnNumber = i;
				width = CurrentSection().Columns[i].Width;
			}
		}
		return columnNumber;
	}

	/// <summary>
	/// As with the minimum, ties keep the first index: widths [150, 200, 200] give 1.
	/// </summary>
	private int FindMaxColumnIndex()
	{
		int maxColumn = 0;
		float width = CurrentSection().Columns[0].Width;
		for (int i = 1; i < CurrentSection().Columns.Count; i++)
		{
			if (CurrentSection().Columns[i].Width > width)
			{
				maxColumn = i;
				width = CurrentSection().Columns[i].Width;
			}
		}
		return maxColumn;
	}

	/// <summary>
	/// Rectangles are filled only while no header/footer item is registered. Otherwise both are
	/// Empty and the result is false.
	/// </summary>
	internal bool TryGetHeaderRects(out RectangleF bodyRect, out RectangleF headerRect)
	{
		headerRect = RootBlock().GetHeaderFooterItems().Count != 0 ? RectangleF.Empty : RootBlock().GetHeaderRect();
		bodyRect = RootBlock().GetHeaderFooterItems().Count != 0 ? RectangleF.Empty : RootBlock().GetHeaderBodyRect();

		return !headerRect.Equals(RectangleF.Empty);
	}

	/// <summary>
	/// The item is registered first. If its bottom passes the page height minus the bottom margin
	/// by more than the 0.005 tolerance, its height is cut to what MeasureBodyHeight allows.
	/// </summary>
	internal void PlaceFooterItem(LayoutItem item)
	{
		RootBlock().GetHeaderFooterItems().AddItem(item);

		RectangleF boundsOfLastItem = item.GetBounds();

		if (FloatComparer.Compare(boundsOfLastItem.Bottom, RootBlock().GetPageSetup().PageSize.Height - RootBlock().GetPageSetup().Margins.Bottom, 0.005F) > 0)
		{
			item.SetBounds(new RectangleF(boundsOfLastItem.Location, new SizeF(boundsOfLastItem.Width, MeasureBodyHeight(item))));
		}
	}

	/// <summary>
	/// Returns 0 for null or for an item that already fits. Otherwise it sums child heights in
	/// order and stops at the first child whose bottom reaches the limit. With a limit of 720 and
	/// children with bottoms 300, 700 and 730 and heights 300, 400 and 30, the result is 700.
	/// </summary>
	private float MeasureBodyHeight(LayoutItem item)
	{
		float height = 0f;

		RectangleF rectangleF;
		if (item != null)
		{
			rectangleF = item.GetBounds();
			if (FloatComparer.Compare(rectangleF.Bottom, RootBlock().GetPageSetup().PageSize.Height - RootBlock().GetPageSetup().Margins.Bottom, 0.005F) > 0)
			{
				foreach (LayoutItem r in item.GetChildren())
				{
					rectangleF = r.GetBounds();

					if (FloatComparer.Compare(rectangleF.Bottom, RootBlock().GetPageSetup().PageSize.Height - RootBlock().GetPageSetup().Margins.Bottom, 0.005F) >= 0)
					{
						break;
					}
					height += rectangleF.Height;
				}
			}
		}
		return height;
	}

	/// <summary>
	/// Filled only when exactly one header/footer item is registered.
	/// </summary>
	internal bool TryGetFooterRects(out RectangleF bodyRect, out RectangleF footerRect)
	{
		footerRect = RootBlock().GetHeaderFooterItems().Count != 1 ? RectangleF.Empty : RootBlock().GetFooterRect();
		bodyRect = RootBlock().GetHeaderFooterItems().Count != 1 ? RectangleF.Empty : RootBlock().GetFooterBodyRect();

		return !footerRect.Equals(RectangleF.Empty);
	}

	internal void LayoutHeaderFooter(LayoutItem item)
	{
		ResetWrapping(item);
		RectangleF rectangleBound1 = item.GetBounds();

		// An item 40 tall moves up by 40, and OffsetFloatingObjects shifts floating objects by the
		// same amount.
		float bottomValue = -rectangleBound1.Height;

		item.Offset(0d, bottomValue, true);
		item.ApplyPageSetup(RootBlock().GetPageSetup());
		RootBlock().GetHeaderFooterItems().AddItem(item);

		ClampToPage(item);

		OffsetFloatingObjects(bottomValue);
		int compatibilityVersion = RootBlock().GetCompatibilityVersion();
		// Text-anchored pictures and frames are adjusted only for compatibility versions below 12.
		if (compatibilityVersion < 12)
		{
			float top = item.GetBounds().Top;
			float footerDistance = RootBlock().GetPageSetup().FooterDistance;
			Dictionary<DocPicture, RectangleF> frames = new Dictionary<DocPicture, RectangleF>();
			ArrangeFrames(item, top, footerDistance, frames);
			ApplyWrapRegions(frames);
		}
	}

	/// <summary>
	/// Recurses through every descendant. Items can only move up: the new Y is min(Y, bottomBounds
	/// + headerDistance - height). With top 700, distance 36 and a picture 50 tall at Y 720, the
	/// new Y is min(720, 686) = 686. A new dictionary made for a null block stays local to this
	/// call.
	/// </summary>
	private void ArrangeFrames(LayoutItem item, float bottomBounds, float headerDistance, Dictionary<DocPicture, RectangleF> block)
	{
		if (item == null)
		{
			return;
		}

		if (block == null)
		{
			block = new Dictionary<DocPicture, RectangleF>();
		}

		int i = 0;
		while (i < item.GetChildren().Count)
		{
			LayoutItem insertItem = item.GetChildren().GetItem(i);
			if (insertItem == null)
			{
				i++;
				continue;
			}

			object owner = insertItem.GetOwner();
			if (owner is DocPicture)
			{
				DocPicture picture = owner as DocPicture;
				if (picture.TextWrappingStyle != TextWrappingStyle.Behind
					&& picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
					&& picture.TextWrappingStyle != TextWrappingStyle.Inline
					&& (picture.VerticalOrigin == VerticalOrigin.Line || picture.VerticalOrigin == VerticalOrigin.Paragraph))
				{
					RectangleF position = insertItem.GetBounds();
					float newYPos = Math.Min(position.Y, bottomBounds + headerDistance - position.Height);
					insertItem.SetBounds(new RectangleF(new PointF(position.X, newYPos), position.Size));
					position = insertItem.GetBounds();

					// The first rectangle for a picture is kept, grown on each side by its wrap
					// distances.
					if (!block.ContainsKey(picture))
					{
						block.Add(picture, new RectangleF(position.X - picture.WrapDistanceLeft,
							position.Y - picture.WrapDistanceTop,
							position.Width + picture.WrapDistanceLeft + picture.WrapDistanceRight,
							position.Height + picture.WrapDistanceBottom + picture.WrapDistanceTop));
					}
				}
			}
			else if (owner is Paragraph && (owner as Paragraph).Format.IsFrame)
			{
				Paragraph paragraph = owner as Paragraph;
				if (paragraph.Format.FrameVerticalAnchor == FrameVertAnchor.Text)
				{
					RectangleF rect = insertItem.GetBounds();
					float newYPos = Math.Min(rect.Y, bottomBounds + headerDistance - rect.Height);
					float offset = newYPos - insertItem.GetBounds().Y;
					if (offset != 0f)
					{
						// Offset moves the whole frame item, children included, by the difference.
						insertItem.Offset(0d, offset, false);
					}
				}
			}

			ArrangeFrames(insertItem, bottomBounds, headerDistance, block);
			i++;
		}
	}

	/// <summary>
	/// Returns early when there are no floating items or no rectangles. Only anchored items owned
	/// by a picture in the map get the padded rectangle, and their clip region is cleared.
	/// </summary>
	private void ApplyWrapRegions(Dictionary<DocPicture, RectangleF> frames)
	{
		if (RootBlock().GetFloatingItems().Count <= 0)
		{
			return;
		}
		if (frames == null || frames.Count <= 0)
		{
			return;
		}

		foreach (FloatingItem frame in RootBlock().GetFloatingItems())
		{
			if (!frame.IsAnchored())
			{
				continue;
			}

			object owner = frame.GetOwner();
			if (!(owner is DocPicture))
			{
				continue;
			}

			DocPicture picture = owner as DocPicture;
			if (frames.ContainsKey(picture))
			{
				RectangleF bounds = frames[picture];
				frame.SetBounds(new RectangleF(bounds.Location, bounds.Size));
				frame.SetClipRegion(null);
			}
		}
	}
}
