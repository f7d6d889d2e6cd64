/*
 * Adjusts the horizontal layout of a laid-out line for right and centered tab stops, and aligns
 * whole lines for some paragraphs. ᜌ makes two passes over the line's children. Each pass gathers
 * consecutive items marked with the tab justification whose own layout info is not a
 * TabLayoutInfo, computes one offset when the group starts, sets the width of the item just before
 * the group to that offset, and shifts the group's items right by it when the group ends. After
 * both passes, ᜌ calls ᜇ, ᜆ and ᜊ in that order. ᜎ and ᜂ are standalone queries used outside ᜌ.
 */
using System;
using System.Drawing;
using System.Linq;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

using WelriTec;
	internal partial class spr᪺ : RendererBase, IDisposable
	{
		/// <summary>
		/// Walks up the Owner chain and returns the argument itself if it is a Section or
		/// TableCell, else the nearest such owner, or null when the chain runs out or the input is
		/// null.
		/// </summary>
		private DocumentObject ᜂ(DocumentObject documentObject)
		{
			DocumentObject current = documentObject;
			while (current != null && !(current is Section) && !(current is TableCell))
			{
				current = current.Owner;
			}
			return current;
		}

		/// <summary>
		/// Scans the children of the first child of the line in order. It returns true only if a
		/// Break that is not a LineBreak, and whose ᝌ().IsInCell is false, comes before any
		/// non-break item with visible width.
		/// </summary>
		internal bool ᜎ(spr᪁ line)
		{
			// A null line, or an empty first level or second level, yields false before any
			// indexing.
			if (line == null || line.ᜈ().Count <= 0 || line.ᜈ().ᜀ(0).ᜈ().Count <= 0)
			{
				return false;
			}
			for (int i = 0; i < line.ᜈ().ᜀ(0).ᜈ().Count; i++)
			{
				spr᪁ item = line.ᜈ().ᜀ(0).ᜈ().ᜀ(i);
				if (item.dph() != null && item.dph() is Break
					&& (item.dph() as Break).BreakType != BreakType.LineBreak
					&& !(item.dph() as Break).ᝌ().IsInCell)
				{
					return true;
				}
				RectangleF bounds = item.dpe();
				// Rounding to two decimals makes a width such as 0.004 count as zero, so that item
				// does not stop the scan.
				if (Math.Round((double)bounds.Width, 2) > 0d && item.dph() != null && !(item.dph() is Break))
				{
					return false;
				}
			}
			return false;
		}

		internal void ᜌ(spr᪁ line)
		{
			if (line == null)
			{
				return;
			}
			// offset is computed when a group starts and applied when it is flushed, so it must
			// outlive single iterations. The centered pass reads it too.
			float offset = 0f;
			// pendingIndex is the first item not yet flushed; canStartGroup ensures only the first
			// item of a consecutive right-justified group computes the offset.
			int pendingIndex = 0;
			bool canStartGroup = true;
			for (int index = 0; index < line.ᜈ().Count; index++)
			{
				TabLayoutInfo ownerLayout = line.ᜈ().ᜀ(index).dph().GetLayoutInfo() as TabLayoutInfo;
				if (line.ᜈ().ᜀ(index).doz() == WelriTec.Documents.TabJustification.Right && ownerLayout == null)
				{
					// The group needs a preceding item whose width can be set, so a group at index
					// 0 keeps offset at its current value.
					if (canStartGroup && index >= 1)
					{
						pendingIndex = index;
						canStartGroup = false;
						TabLayoutInfo previousLayout = line.ᜈ().ᜀ(index - 1).dph().GetLayoutInfo() as TabLayoutInfo;
						if (previousLayout == null)
						{
							offset = 0f;
						}
						else
						{
							// The index returned by ᜀ is taken as the group's last item; the
							// group's width runs from the first item's X to that item's right
							// edge.
							int lastRunIndex = ᜀ(line, pendingIndex);
							float groupWidth = line.ᜈ().ᜀ(lastRunIndex).dpe().Right - line.ᜈ().ᜀ(pendingIndex).dpe().X;
							Section section = bzw.GetOwnerSection();
							int compatibilityMode = section.Document.Settings.ᜂ();
							float rightBoundary = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
							// With a compatibility value of 15 or more, a tab set past the right
							// boundary (client width plus left margin) is clamped by setting the
							// spacing to the distance from the group start to that boundary.
							if (compatibilityMode >= 15 && previousLayout.currentTab.GetPosition() > rightBoundary)
							{
								previousLayout.SetSpacing(rightBoundary - line.ᜈ().ᜀ(pendingIndex).dpe().X);
							}
							// For example, with the tab at 400, the group starting at X 300 and a
							// group width of 60, availableWidth is 100. The else branch then gives
							// offset 40, so the group spans 340 to 400 and ends on the tab.
							float availableWidth = previousLayout.GetSpacing() != 0f
								? previousLayout.GetSpacing()
								: previousLayout.currentTab.GetPosition() - line.ᜈ().ᜀ(pendingIndex).dpe().X;
							// If the group is wider than the space and its right edge stays short
							// of the boundary, the whole available width becomes the offset. A
							// non-positive width gives 0.
							if (Math.Round((double)groupWidth, 2) > Math.Round((double)availableWidth, 2)
								&& !(Math.Round((double)rightBoundary) <= Math.Round((double)line.ᜈ().ᜀ(lastRunIndex).dpe().Right)))
							{
								if (availableWidth > 0f)
								{
									offset = availableWidth;
									RectangleF previousBounds = line.ᜈ().ᜀ(pendingIndex - 1).dpe();
									line.ᜈ().ᜀ(pendingIndex - 1).ᜁ(new RectangleF(previousBounds.X, previousBounds.Y, offset, previousBounds.Height));
								}
								else
								{
									offset = 0f;
								}
							}
							else
							{
								offset = availableWidth - groupWidth >= 0f ? availableWidth - groupWidth : 0f;
								RectangleF previousBounds = line.ᜈ().ᜀ(pendingIndex - 1).dpe();
								line.ᜈ().ᜀ(pendingIndex - 1).ᜁ(new RectangleF(previousBounds.X, previousBounds.Y, offset, previousBounds.Height));
							}
						}
					}
				}
				else
				{
					// Any other item flushes every pending item up to and including itself, then
					// lets the next right-justified item start a new group.
					while (pendingIndex <= index)
					{
						spr᪁ item = line.ᜈ().ᜀ(pendingIndex);
						// Only right-aligned runs not owned by a TabLayoutInfo move. Pictures in front of
						// or behind text keep their position because they do not flow with the
						// line.
						if (item.doz() == WelriTec.Documents.TabJustification.Right && !(item.dph().GetLayoutInfo() is TabLayoutInfo))
						{
							DocPicture picture = item.dph() as DocPicture;
							if (picture == null
								|| (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText && picture.TextWrappingStyle != TextWrappingStyle.Behind))
							{
								RectangleF bounds = item.dpe();
								item.ᜁ(new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
							}
						}
						canStartGroup = true;
						pendingIndex++;
					}
				}
				// The last item flushes whatever is still pending, because no later item will do
				// it.
				if (index == line.ᜈ().Count - 1)
				{
					while (pendingIndex <= index)
					{
						spr᪁ item = line.ᜈ().ᜀ(pendingIndex);
						if (item.doz() == WelriTec.Documents.TabJustification.Right && !(item.dph().GetLayoutInfo() is TabLayoutInfo))
						{
							DocPicture picture = item.dph() as DocPicture;
							if (picture == null
								|| (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText && picture.TextWrappingStyle != TextWrappingStyle.Behind))
							{
								RectangleF bounds = item.dpe();
								item.ᜁ(new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
							}
						}
						canStartGroup = true;
						pendingIndex++;
					}
					TabLayoutInfo lastLayout = line.ᜈ().ᜀ(index).dph().GetLayoutInfo() as TabLayoutInfo;
					// If the last item carries a right tab, its width is stretched to the tab
					// position; for example, X 350 and a tab at 400 give a width of 50.
					if (lastLayout != null && lastLayout.currentTab.GetJustification() == WelriTec.Documents.TabJustification.Right)
					{
						RectangleF lastBounds = line.ᜈ().ᜀ(index).dpe();
						line.ᜈ().ᜀ(index).ᜁ(new RectangleF(lastBounds.X, lastBounds.Y, lastLayout.currentTab.GetPosition() - lastBounds.X, lastBounds.Height));
					}
				}
			}

			// This pass mirrors the right-tab pass but uses half the group's width, so the group's
			// middle lands on the tab. For example, with the tab at 300, the start at 200 and a
			// width of 80, the offset is 100 - 40 = 60 and the group spans 260 to 340.
			bool canStartCenterGroup = true;
			int centerIndex = 0;
			for (int current = 0; current < line.ᜈ().Count; current++)
			{
				TabLayoutInfo centerOwner = line.ᜈ().ᜀ(current).dph().GetLayoutInfo() as TabLayoutInfo;
				if (line.ᜈ().ᜀ(current).doz() == WelriTec.Documents.TabJustification.Centered && centerOwner == null)
				{
					if (canStartCenterGroup)
					{
						centerIndex = current;
						canStartCenterGroup = false;
						// A centered group at index 0 computes no new offset.
						if (current > 0)
						{
							TabLayoutInfo previousLayout = line.ᜈ().ᜀ(current - 1).dph().GetLayoutInfo() as TabLayoutInfo;
							int lastRunIndex = ᜀ(line, centerIndex);
							float halfWidth = (line.ᜈ().ᜀ(lastRunIndex).dpe().Right - line.ᜈ().ᜀ(centerIndex).dpe().X) / 2f;
							float centerWidth = previousLayout.currentTab.GetPosition() - line.ᜈ().ᜀ(centerIndex).dpe().X;
							// When half the width is not less than the space to the tab, offset is
							// left as it was.
							if (halfWidth < centerWidth)
							{
								offset = centerWidth - halfWidth;
								Section section = bzw.GetOwnerSection();
								float rightLimit = section.PageSetup.ClientWidth + section.PageSetup.Margins.Left;
								// For a tab inside the right limit, the limit is reduced by a
								// value read from the line's layout info.
								if (previousLayout.currentTab.GetPosition() < rightLimit)
								{
									rightLimit -= (float)line.dph().GetLayoutInfo().ᜡ().ᜇ();
								}
								float groupRight = line.ᜈ().ᜀ(lastRunIndex).dpe().Right + offset;
								// The offset is cut back so that the group's right edge stops at
								// the limit, and it never goes below zero.
								if (groupRight > rightLimit)
								{
									offset -= groupRight - rightLimit;
									offset = offset < 0f ? 0f : offset;
								}
								RectangleF previousBounds = line.ᜈ().ᜀ(centerIndex - 1).dpe();
								line.ᜈ().ᜀ(centerIndex - 1).ᜁ(new RectangleF(previousBounds.X, previousBounds.Y, offset, previousBounds.Height));
							}
						}
					}
				}
				else
				{
					while (centerIndex <= current)
					{
						spr᪁ item = line.ᜈ().ᜀ(centerIndex);
						if (item.doz() == WelriTec.Documents.TabJustification.Centered && !(item.dph().GetLayoutInfo() is TabLayoutInfo))
						{
							RectangleF bounds = item.dpe();
							item.ᜁ(new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
						}
						centerIndex++;
					}
					canStartCenterGroup = true;
				}
				if (current == line.ᜈ().Count - 1)
				{
					while (centerIndex <= current)
					{
						spr᪁ item = line.ᜈ().ᜀ(centerIndex);
						if (item.doz() == WelriTec.Documents.TabJustification.Centered && !(item.dph().GetLayoutInfo() is TabLayoutInfo))
						{
							RectangleF bounds = item.dpe();
							item.ᜁ(new RectangleF(bounds.X + offset, bounds.Y, bounds.Width, bounds.Height));
						}
						centerIndex++;
					}
					canStartCenterGroup = true;
					TabLayoutInfo lastLayout = line.ᜈ().ᜀ(current).dph().GetLayoutInfo() as TabLayoutInfo;
					if (lastLayout != null && lastLayout.currentTab.GetJustification() == WelriTec.Documents.TabJustification.Centered)
					{
						RectangleF lastBounds = line.ᜈ().ᜀ(current).dpe();
						line.ᜈ().ᜀ(current).ᜁ(new RectangleF(lastBounds.X, lastBounds.Y, lastLayout.currentTab.GetPosition() - lastBounds.X, lastBounds.Height));
					}
				}
			}

			ᜇ(line);
			ᜆ(line);
			ᜊ(line);
		}

		/// <summary>
		/// Finds the paragraph either directly or through sprẍ.ᜁ(), and acts only when
		/// paragraph.ᜩ() is true.
		/// </summary>
		private void ᜊ(spr᪁ line)
		{
			Paragraph paragraph;
			if (line.dph() is Paragraph)
			{
				paragraph = line.dph() as Paragraph;
			}
			else if (line.dph() is sprẍ && (line.dph() as sprẍ).ᜁ() is Paragraph)
			{
				paragraph = (line.dph() as sprẍ).ᜁ() as Paragraph;
			}
			else
			{
				paragraph = null;
			}
			if (paragraph == null || !paragraph.ᜩ())
			{
				return;
			}
			double offset = ᜋ(line);
			// Centered paragraphs move by half of the value from ᜋ, right-aligned ones by all of
			// it, and any other alignment leaves the line unchanged.
			switch (paragraph.Format.HorizontalAlignment)
			{
				case HorizontalAlignment.Center:
					offset /= 2d;
					line.ᜁ(offset, 0d, true);
					break;
				case HorizontalAlignment.Right:
					line.ᜁ(this, offset);
					break;
			}
		}
	}
