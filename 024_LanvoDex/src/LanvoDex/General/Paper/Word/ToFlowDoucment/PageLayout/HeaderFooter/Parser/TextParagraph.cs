/*
 * Groups text lines and inline objects into a paragraph and derives line metrics from the vertical
 * positions of its child lines. Add normalizes its input: runs are wrapped into lines, nested
 * paragraphs and other containers are flattened, and indented pieces that sit on an existing
 * line's row are merged into that line. GetLineHeight and GetLineSpacingRate both build on
 * GetLineDistances. A one-line paragraph borrows its height from the preceding paragraph's
 * distances through GetDistanceIndex.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageLayout.HeaderFooter.Parser
{
	internal class TextParagraph : ContainerElement
	{
		private static readonly float IndentTolerance = 0.75f;

		private static readonly float LineTolerance = 1.5f;

		internal override void Paint(PaintContext context)
		{
			base.Paint(context);
			DebugPainter.DrawRectangle(context, GetBounds(), DebugPainter.ParagraphColor);
		}

		internal override bool Add(PageElementBase element)
		{
			bool added = true;
			if (element is TextLine || element is InlineObject)
			{
				// Only an element offset horizontally from the paragraph by at least
				// IndentTolerance, measured either way, is checked for merging; all other lines
				// and inline objects are appended as new children.
				if (LayoutMath.GetHorizontalOffset(element, this) >= IndentTolerance || LayoutMath.GetHorizontalOffset(this, element) >= IndentTolerance)
				{
					bool merged = false;
					foreach (ContentNode node in this)
					{
						// A match needs the same location Y and a bounds Y within 1.5, and the
						// existing child must be a TextLine; the element then joins that row
						// instead of starting a new line.
						if (LayoutMath.AreEqual(node.GetElement().GetLocation().Y, element.GetLocation().Y)
							&& LayoutMath.AreEqual(node.GetElement().GetBounds().Y, element.GetBounds().Y, 1.5)
							&& node.GetElement() is TextLine)
						{
							((TextLine)node.GetElement()).Add(element);
							merged = true;
							break;
						}
					}
					if (!merged)
					{
						base.Add(element);
					}
				}
				else
				{
					base.Add(element);
				}
				return added;
			}
			// Nested paragraphs, and other containers further down, are flattened by re-adding
			// each child, so their children go through the same line and merge rules.
			TextParagraph paragraph = element as TextParagraph;
			if (paragraph != null)
			{
				foreach (ContentNode node in paragraph)
				{
					Add(node.GetElement());
				}
				return added;
			}
			TextRun run = element as TextRun;
			if (run != null)
			{
				TextLine line = new TextLine(run);
				Add((PageElementBase)line);
				return added;
			}
			ContainerElement container = element as ContainerElement;
			// Anything that is not a line, inline object, paragraph, run or container is rejected,
			// and Add returns false.
			if (container == null)
			{
				added = false;
				return added;
			}
			foreach (ContentNode node in container)
			{
				Add(node.GetElement());
			}
			return added;
		}

		internal override void AddRange(ArrayList elements)
		{
			foreach (PageElementBase element in elements)
			{
				Add(element);
			}
		}

		/// <summary>
		/// This needs more than two lines. The typical line distance is divided by the first line
		/// height, so a distance of 18 over a height of 12 gives 1.5; two or fewer lines give 0.
		/// </summary>
		internal float GetLineSpacingRate()
		{
			double rate;
			if (GetLineCount() > 2)
			{
				rate = LineStatistics.GetTypical(GetLineDistances());
				rate /= GetFirstLineHeightValue();
			}
			else
			{
				rate = 0d;
			}
			return (float)rate;
		}

		internal ArrayList GetLineDistances(int start, int end)
		{
			if (start < 0 || end > GetLineCount())
			{
				throw new ArgumentException(PdfNamedAction.b("", 17) + ToString());
			}
			ArrayList arrayList = new ArrayList();
			int count = end - start - 1;
			for (int i = 0; i < count; i++)
			{
				double distance = GetChild(i + start + 1).GetLocation().Y - GetChild(i + start).GetLocation().Y;
				arrayList.Add(distance);
			}
			return arrayList;
		}

		internal ArrayList GetLineDistances()
		{
			ArrayList arrayList = new ArrayList();
			if (GetLineCount() <= 1)
			{
				return arrayList;
			}
			// Each entry is the top-to-top gap between neighbouring lines, so tops of 10, 24 and
			// 38 give 14 and 14; fewer than two lines give an empty list.
			double previousTop = GetChild(0).GetLocation().Y;
			for (int i = 1; i < GetLineCount(); i++)
			{
				double top = GetChild(i).GetLocation().Y;
				arrayList.Add(top - previousTop);
				previousTop = top;
			}
			return arrayList;
		}

		internal int GetDistanceIndex(PageElementBase element)
		{
			// The loop starts at 1 because the first line has no gap before it. The returned i-1
			// indexes the GetLineDistances entry that ends at the matching line, and the Y
			// comparison is exact.
			for (int i = 1; i < GetLineCount(); i++)
			{
				if (GetChild(i).GetLocation().Y == element.GetLocation().Y)
				{
					return i - 1;
				}
			}
			return -1;
		}

		internal float GetLineHeight()
		{
			double height = 0d;
			if (GetLineCount() > 1)
			{
				ArrayList distances = GetLineDistances();
				height = LineStatistics.GetTypical(distances);
				// Rounds the typical distance to the nearest half point, and the final int cast
				// then truncates: 13.3 becomes 13.5 and is returned as 13.
				height *= 2d;
				height = Math.Round(height);
				height /= 2d;
			}
			else if (GetPrevious() != null)
			{
				TextParagraph previous = GetPrevious() as TextParagraph;
				if (previous != null)
				{
					ArrayList distances = previous.GetLineDistances();
					// If this paragraph's top matches one of the previous paragraph's lines, that
					// gap is used; otherwise the previous paragraph's own line height is used.
					int index = previous.GetDistanceIndex(this);
					if (index <= -1)
					{
						height = previous.GetLineHeight();
					}
					else
					{
						height = (double)distances[index];
					}
					// A borrowed height below 6 that is more than 1 under this paragraph's bounds
					// height is replaced by the bounds height.
					if (height < 6d && GetBounds().Height - height > 1d)
					{
						height = GetBounds().Height;
					}
				}
			}
			if (height == 0d)
			{
				if (GetLineCount() == 1)
				{
					// Fallback for a single line: the tallest child plus 0.5, with inline objects
					// counting as 1. If nothing can be measured, the default is 12.
					for (int i = 0; i < GetChild(0).GetChildCount(); i++)
					{
						InlineObject inlineObject = GetChild(0).GetChild(i) as InlineObject;
						if (inlineObject == null)
						{
							height = Math.Max(height, GetChild(0).GetChild(i).GetBounds().Height + 0.5);
						}
						else
						{
							height = Math.Max(height, 1d);
						}
					}
				}
				if (height == 0d)
				{
					height = 12d;
				}
			}
			if (height < 0d)
			{
				return 0;
			}
			return (int)height;
		}

		internal HorizontalAlignmentEnum GetHorizontalAlignment()
		{
			return GetPharaphAlignmentForTwoLines();
		}

		private HorizontalAlignmentEnum GetPharaphAlignmentForTwoLines()
		{
			return HorizontalAlignmentEnum.Left;
		}

		/// <summary>
		/// Returns false if any line holds an inline object. Otherwise it collects each line's
		/// left-edge distance from the paragraph, plus right-edge and center distances for every
		/// line but the last, or for the only line if there is just one. It returns true once any
		/// right or center entry is added.
		/// </summary>
		private bool GetLeftCeterRightDistanceForLines(out ArrayList ldis, out ArrayList cdis, out ArrayList rdis)
		{
			bool result = true;
			ldis = new ArrayList();
			cdis = new ArrayList();
			rdis = new ArrayList();
			for (int i = 0; i < GetLineCount(); i++)
			{
				for (int j = 0; j < GetChild(i).GetChildCount(); j++)
				{
					if (GetChild(i).GetChild(j) is InlineObject)
					{
						result = false;
						break;
					}
				}
			}
			if (!result)
			{
				return result;
			}
			result = false;
			for (int i = 0; i < GetLineCount(); i++)
			{
				ldis.Add(Math.Abs((double)GetChild(i).GetBounds().Left - GetBounds().Left));
				if (i != GetLineCount() - 1 || GetLineCount() == 1)
				{
					rdis.Add(Math.Abs((double)GetChild(i).GetBounds().Right - GetBounds().Right));
					cdis.Add(Math.Abs((double)GetChild(i).GetCenterPoint().X - GetCenterPoint().X));
					result = true;
				}
			}
			return result;
		}
	}
}
