/*
 * Groups page elements into a paragraph and measures its lines for flow-document conversion.
 * AddChild sorts incoming elements: text paragraphs and figures are merged into an overlapping
 * text paragraph child or kept directly, while nested paragraphs, columns and other containers are
 * flattened into it. The line-distance helpers feed LineSpacingRatio and LineSpacing. LineSpacing
 * falls back to the parent paragraph's distances when this paragraph has one line or none, which
 * may recurse up the parent chain.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Core.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Graphics.Fonts;
using LanvoDex;
using LanvoDex.Utilities;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Base
{
    internal class PdfParagraph : PdfContainer
    {
        //
		// static fields
		//
		internal static float EM1;

		/// <summary>
		/// Overlap ratio, in either direction, at or above which AddChild tries to merge a text
		/// paragraph or figure into an existing child.
		/// </summary>
		internal static float EM2;

        //
        // static constructor
        //
		static PdfParagraph()
		{
			EM1 = 1.5f;
			EM2 = 0.75f;
		}

        //
        // constructors
        //
		public PdfParagraph()
        {
        }

        //
        // properties
        //

		/// <summary>
		/// Average distance between lines divided by the font size.
		/// </summary>
		internal float LineSpacingRatio
		{
			get
			{
				double ratio;
				// More than two lines means at least two distances to average; e.g. distances 12
				// and 12 with font size 10 give 1.2.
				if (GetLinesCount() > 2)
				{
					ratio = StatisticHelper.Average(GetLineDistances());
					ratio /= GetFontSize();
				}
				else
				{
					ratio = 0d;
				}
				return (float)ratio;
			}
		}

		/// <summary>
		/// Line spacing of the paragraph, truncated to a whole number.
		/// </summary>
		internal float LineSpacing
		{
			get
			{
				double spacing = 0d;
				if (GetLinesCount() > 1)
				{
					ArrayList distances = GetLineDistances();
					spacing = StatisticHelper.Average(distances);
					spacing *= 2d;
					// Doubling, rounding and halving snaps the average to the nearest half; the
					// int cast then truncates, e.g. 13.3 becomes 13.5 and then 13.
					spacing = Math.Round(spacing);
					spacing /= 2d;
				}
				else if (GetParent() != null)
				{
					PdfParagraph parent = GetParent() as PdfParagraph;
					if (parent != null)
					{
						ArrayList distances = parent.GetLineDistances();
						int index = parent.GetLineDistanceIndex(this);
						// When no parent line sits at this paragraph's height, the parent's own
						// spacing is used instead.
						if (index <= -1)
						{
							spacing = parent.LineSpacing;
						}
						else
						{
							spacing = (double)distances[index];
						}
						// A spacing under 6 is replaced by this paragraph's height when that
						// height exceeds it by more than 1.
						if (spacing < 6d && GetBounds().Height - spacing > 1d)
						{
							spacing = GetBounds().Height;
						}
					}
				}

				if (spacing == 0d)
				{
					// With a single line, the spacing is the tallest non-figure element plus 0.5;
					// a figure counts as only 1.
					if (GetLinesCount() == 1)
					{
						for (int i = 0; i < GetLine(0).GetCount(); i++)
						{
							PdfFigure figure = GetLine(0).GetElement(i) as PdfFigure;
							if (figure == null)
							{
								spacing = Math.Max(spacing, GetLine(0).GetElement(i).GetBounds().Height + 0.5);
							}
							else
							{
								spacing = Math.Max(spacing, 1d);
							}
						}
					}
					if (spacing == 0d)
					{
						// Default of 12 when nothing above gave a spacing.
						spacing = 12d;
					}
				}

				if (spacing < 0d)
				{
					return 0;
				}
				return (int)spacing;
			}
		}

		internal HorizontalAlignmentEnum HorizontalAlignment
		{
			get
			{
				return this.DetectHorizontalAlignment();
			}
		}

        //
        // methods
        //

		/// <summary>
		/// Visit the specified visitor.
		/// </summary>
		/// <param name="visitor">Visitor.</param>
		internal override void Visit(IPdfVisitor visitor)
		{
			base.Visit(visitor);
			VisitorHelper.VisitBounds(visitor, this.GetBounds(), VisitorHelper.ParagraphStyle);
		}

		/// <summary>
		/// Adds a child, nesting it into an overlapping text paragraph where possible.
		/// </summary>
		/// <param name="childToArrange">Child to arrange.</param>
		/// <returns>false if the child could not be taken in.</returns>
		internal override bool AddChild(IPdfType childToArrange)
		{
			bool result = true;
			// Both kinds are handled here; a column is first wrapped in a text paragraph and then
			// re-enters this branch.
			if (childToArrange is PdfTextParagraph || childToArrange is PdfFigure)
			{
				if (GeometryHelper.OverlapRatio(childToArrange, this) >= EM2
					|| GeometryHelper.OverlapRatio(this, childToArrange) >= EM2)
				{
					bool added = false;
					foreach (ArrangedElement item in this)
					{
						PointF itemPosition = item.GetElement().GetPosition();
						// A merge target needs a nearly equal position Y and a bounds Y within 1.5
						// of the child's, and must be a text paragraph; the first match wins.
						if (!GeometryHelper.NearlyEqual(itemPosition.Y, childToArrange.GetPosition().Y))
						{
							continue;
						}
						RectangleF itemBounds = item.GetElement().GetBounds();
						if (!GeometryHelper.NearlyEqual(itemBounds.Y, childToArrange.GetBounds().Y, 1.5))
						{
							continue;
						}
						if (!(item.GetElement() is PdfTextParagraph))
						{
							continue;
						}
						((PdfTextParagraph)item.GetElement()).AddChild(childToArrange);
						added = true;
						break;
					}
					if (!added)
					{
						// With no matching child, the overlapping element is added to this
						// paragraph directly.
						base.AddChild(childToArrange);
					}
					return result;
				}
				base.AddChild(childToArrange);
				return result;
			}

			PdfParagraph paragraph = childToArrange as PdfParagraph;
			if (paragraph != null)
			{
				// Nested paragraphs and containers are flattened: each of their elements is
				// re-added through this method, so the same sorting rules apply recursively.
				foreach (ArrangedElement item in paragraph)
				{
					this.AddChild(item.GetElement());
				}
				return result;
			}

			PdfColumn column = childToArrange as PdfColumn;
			if (column != null)
			{
				PdfTextParagraph textParagraph = new PdfTextParagraph(column);
				this.AddChild(textParagraph);
				return result;
			}

			PdfContainer container = childToArrange as PdfContainer;
			if (container != null)
			{
				foreach (ArrangedElement item in container)
				{
					this.AddChild(item.GetElement());
				}
				return result;
			}

			// Types matched by none of the branches are refused.
			result = false;
			return result;
		}

		internal override void AddChildren(ArrayList children)
		{
			foreach (IPdfType child in children)
			{
				this.AddChild(child);
			}
		}

		/// <summary>
		/// Distances between the tops of neighbouring lines from start to end.
		/// </summary>
		/// <param name="start">Index of the first line.</param>
		/// <param name="end">Index after the last line.</param>
		internal ArrayList GetLineDistances(int start, int end)
		{
			// end is exclusive and may equal the line count; start at 0 and end at 4 give three
			// distances, and end at or below start + 1 gives none.
			if (start < 0 || end > GetLinesCount())
			{
				throw new ArgumentException(string.Concat(PdfNamedAction.DecodeMessage("", 14), ToString()));
			}
			ArrayList distances = new ArrayList();
			int count = end - start - 1;
			for (int i = 0; i < count; i++)
			{
				PointF next = GetLine(i + start + 1).GetPosition();
				PointF current = GetLine(i + start).GetPosition();
				double distance = next.Y - current.Y;
				distances.Add(distance);
			}
			return distances;
		}

		/// <summary>
		/// Distances between the tops of all neighbouring lines.
		/// </summary>
		internal ArrayList GetLineDistances()
		{
			ArrayList distances = new ArrayList();
			// Each entry is the Y distance from one line's position to the next, so n lines give n
			// - 1 entries and fewer than two lines give an empty list.
			if (GetLinesCount() > 1)
			{
				double previous = GetLine(0).GetPosition().Y;
				for (int i = 1; i < GetLinesCount(); i++)
				{
					double current = GetLine(i).GetPosition().Y;
					double distance = current - previous;
					distances.Add(distance);
					previous = current;
				}
			}
			return distances;
		}

		/// <summary>
		/// Index in the line distances of the line at the same height as the element, or -1.
		/// </summary>
		internal int GetLineDistanceIndex(IPdfType element)
		{
			for (int i = 1; i < GetLinesCount(); i++)
			{
				PointF linePosition = GetLine(i).GetPosition();
				double lineY = linePosition.Y;
				if (lineY == element.GetPosition().Y)
				{
					return i - 1;
				}
			}
			return -1;
		}

		private HorizontalAlignmentEnum DetectHorizontalAlignment()
		{
			// No line geometry is inspected; Left is returned every time.
			return HorizontalAlignmentEnum.Left;
		}

		/// <summary>
		/// Collects the offsets of each line from the paragraph edges.
		/// </summary>
		/// <returns>false if a line holds a figure or no line gave right offsets.</returns>
		private bool TryGetLineOffsets(out ArrayList leftOffsets, out ArrayList startOffsets, out ArrayList rightOffsets)
		{
			bool result = true;
			leftOffsets = new ArrayList();
			startOffsets = new ArrayList();
			rightOffsets = new ArrayList();
			for (int lineIndex = 0; lineIndex < GetLinesCount(); lineIndex++)
			{
				for (int elementIndex = 0; elementIndex < GetLine(lineIndex).GetCount(); elementIndex++)
				{
					// Any figure makes the method return false with all three lists left empty.
					if (GetLine(lineIndex).GetElement(elementIndex) is PdfFigure)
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
			for (int i = 0; i < GetLinesCount(); i++)
			{
				double lineLeft = GetLine(i).GetBounds().Left;
				leftOffsets.Add(Math.Abs(lineLeft - GetBounds().Left));
				// Left offsets are taken for every line, but right and start offsets skip the last
				// line unless it is the only one, since a paragraph's last line is often shorter.
				if (i != GetLinesCount() - 1 || GetLinesCount() == 1)
				{
					double lineRight = GetLine(i).GetBounds().Right;
					rightOffsets.Add(Math.Abs(lineRight - GetBounds().Right));
					double lineStart = GetLine(i).GetMinXY().X;
					startOffsets.Add(Math.Abs(lineStart - GetMinXY().X));
					result = true;
				}
			}
			// True once at least one line gave right and start offsets, so a paragraph with no
			// lines yields false.
			return result;
		}
    }
}
