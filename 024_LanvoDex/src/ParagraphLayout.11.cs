/*
 * ParagraphLayout groups text lines and block elements into rows. An incoming item is merged into
 * an existing text line when their tops match and their vertical extents overlap, and nested
 * paragraphs, sources and collections are broken up into their single items. The measuring methods
 * read row tops in row order: GetYDeltas gives the differences between successive tops, which
 * AverageGap and LineHeight average. LineHeight falls back to the parent paragraph's gap, then to
 * the single row's element heights, then to 12. ComputeOffsets collects each row's edge distances
 * from the paragraph bounds, but only when no row holds a block element.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal partial class ParagraphLayout : IElementCollection {

	internal override void Write(PageWriter writer)
	{
		base.Write(writer);
		ElementWriter.WriteBounds(writer, GetBounds(), ElementWriter.BoundsStyle);
	}

	internal override bool Append(LayoutItem item)
	{
		bool bRet = true;

		if (item is TextLine || item is BlockElement)
		{
			// Overlap is tested in both argument orders, so it does not matter which of the two
			// covers the other; below MinSpacing the item becomes a new row.
			if (Geometry.VerticalOverlap(item, this) >= MinSpacing || Geometry.VerticalOverlap(this, item) >= MinSpacing)
			{
				bool merged = false;

				foreach (ElementNode node in this)
				{
					PointF nodeTopLeft = node.GetContent().GetTopLeft();
					// A row qualifies only if its top is close to the item's top and its bounds Y
					// is within 1.5. Only a text-line row takes the item, and the first such row
					// wins.
					if (!Geometry.AreClose(nodeTopLeft.Y, item.GetTopLeft().Y))
						continue;

					RectangleF nodeBounds = node.GetContent().GetBounds();
					if (!Geometry.AreClose(nodeBounds.Y, item.GetBounds().Y, 1.5))
						continue;

					if (node.GetContent() is TextLine)
					{
						((IElementCollection)(TextLine)node.GetContent()).Append(item);
						merged = true;
						break;
					}
				}

				if (!merged)
					base.Append(item);
			}
			else
				base.Append(item);
		}
		else
		{
			// Each content of a nested paragraph or collection re-enters Append one at a time, so
			// each one gets the merge test. The results of these recursive calls are ignored, and
			// false is returned only for an unsupported item type.
			ParagraphLayout layout = item as ParagraphLayout;
			if (layout != null)
			{
				foreach (ElementNode node in layout)
					Append(node.GetContent());
			}
			else
			{
				LayoutSource source = item as LayoutSource;
				if (source != null)
				{
					TextLine line = new TextLine(source);
					Append(line);
				}
				else
				{
					IElementCollection collection = item as IElementCollection;
					if (collection != null)
					{
						foreach (ElementNode node in collection)
							Append(node.GetContent());
					}
					else
						bRet = false;
				}
			}
		}

		return bRet;
	}

	internal override void AppendRange(ArrayList lines)
	{
		foreach (LayoutItem node in lines)
			Append(node);
	}

	internal float AverageGap()
	{
		double dLineSpacing;

		if (GetCount() > 2)
		{
			dLineSpacing = MathUtil.Average(GetYDeltas());
			// This runs only with more than two rows, so there are at least two deltas to average.
			dLineSpacing /= GetSpacingFactor();
		}
		else
			dLineSpacing = 0;

		return (float) dLineSpacing;
	}

	internal ArrayList GetYDeltas(int start, int end)
	{
		ArrayList lefts;

		if (start < 0 || end > GetCount())
			throw new ArgumentException(string.Concat(PdfNamedAction.b("", 17), ToString()));

		lefts = new ArrayList();
		// The end index is exclusive: start 0 and end 4 gives 3 deltas, covering rows 0 to 3.
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			double dDiff = GetItem(i + start + 1).GetTopLeft().Y - GetItem(i + start).GetTopLeft().Y;
			lefts.Add(dDiff);
		}

		return lefts;
	}

	internal ArrayList GetYDeltas()
	{
		ArrayList gaps = new ArrayList();

		if (GetCount() > 1)
		{
			double dPrev = GetItem(0).GetTopLeft().Y;

			for (int n = 1; n < GetCount(); n++)
			{
				double dCur = GetItem(n).GetTopLeft().Y;
				double dDiff = dCur - dPrev;
				gaps.Add(dDiff);
				dPrev = dCur;
			}
		}

		return gaps;
	}

	internal int IndexOfRow(LayoutItem item)
	{
		// The loop starts at row 1 and returns n - 1, which matches the GetYDeltas index of the
		// gap that ends at that row. Row 0 is never matched.
		for (int n = 1; n < GetCount(); n++)
		{
			double dCurrTop = GetItem(n).GetTopLeft().Y;

			if (dCurrTop == item.GetTopLeft().Y)
				return n - 1;
		}

		return -1;
	}

	internal float LineHeight()
	{
		double dRet = 0.0;

		if (GetCount() > 1)
		{
			ArrayList gaps = GetYDeltas();
			dRet = MathUtil.Average(gaps);
			// The average is rounded to the nearest half: 13.3 becomes 26.6, then 27, then 13.5.
			// The int cast at the return then truncates this to 13.
			dRet *= 2.0;
			dRet = Math.Round(dRet);
			dRet /= 2.0;
		}
		else if (GetParent() != null)
		{
			ParagraphLayout previous = GetParent() as ParagraphLayout;
			if (previous != null)
			{
				ArrayList gaps = previous.GetYDeltas();
				int index = previous.IndexOfRow(this);

				if (index > -1)
					dRet = (double)gaps[index];
				else
					dRet = previous.LineHeight();

				// If the gap is under 6 and this paragraph is more than 1 taller than that, its
				// own height is used instead.
				if (dRet < 6.0 && GetBounds().Height - dRet > 1.0)
					dRet = GetBounds().Height;
			}
		}

		if (dRet == 0.0)
		{
			if (GetCount() == 1)
			{
				for (int n = 0; n < GetItem(0).GetElementCount(); n++)
				{
					// A block element counts as height 1, and any other element counts as its
					// height plus 0.5.
					if (GetItem(0).GetItem(n) is BlockElement)
						dRet = Math.Max(dRet, 1.0);
					else
						dRet = Math.Max(dRet, GetItem(0).GetItem(n).GetBounds().Height + 0.5);
				}
			}

			if (dRet == 0.0)
				dRet = 12.0;
		}

		// A negative value, from rows whose tops go upward, is returned as 0.
		if (dRet < 0.0)
			return 0;

		return (int)dRet;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	private bool ComputeOffsets(out ArrayList leftOffsets, out ArrayList positionOffsets, out ArrayList rightOffsets)
	{
		bool bRet = true;
		leftOffsets = new ArrayList();
		positionOffsets = new ArrayList();
		rightOffsets = new ArrayList();

		for (int row = 0; row < GetCount(); row++)
		{
			for (int n = 0; n < GetItem(row).GetElementCount(); n++)
			{
				if (GetItem(row).GetItem(n) is BlockElement)
				{
					bRet = false;
					break;
				}
			}
		}

		if (!bRet)
			return bRet;

		bRet = false;
		for (int row = 0; row < GetCount(); row++)
		{
			leftOffsets.Add(Math.Abs((double)GetItem(row).GetBounds().Left - GetBounds().Left));

			// The last row is left out of the right and position offsets unless it is the only
			// row. The result is true only if at least one such offset was added.
			if (row != GetCount() - 1 || GetCount() == 1)
			{
				rightOffsets.Add(Math.Abs((double)GetItem(row).GetBounds().Right - GetBounds().Right));
				positionOffsets.Add(Math.Abs((double)GetItem(row).GetPosition().X - GetPosition().X));
				bRet = true;
			}
		}

		return bRet;
	}

	public ParagraphLayout() {}

	static ParagraphLayout()
	{
		// These thresholds are used by Append's overlap and closeness tests.
		MinSpacing = .75f;
		SnapTolerance = 1.5f;
	}
}
