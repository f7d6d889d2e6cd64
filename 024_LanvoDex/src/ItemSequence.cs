/*
 * Groups layout elements into a vertical sequence of lines and measures the spacing between them.
 * AddElement routes each incoming element: paragraphs and headers may merge into an existing
 * ParagraphFlow on the same line, text lines are wrapped as paragraphs, and nested groups are
 * flattened. The gap helpers all read anchor Y values of LineAt(i) in index order. UpdateWidth
 * combines those gaps, the parent sequence's gaps and item heights into a whole-number spacing.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
internal class ItemSequence : ElementGroup
{
	/// <summary>
	/// An incoming paragraph or header is only tested against existing lines when its overlap ratio
	/// with this sequence, in either direction, reaches this value.
	/// </summary>
	internal static float MinOverlapRatio;
	internal static float LineTolerance;
	static ItemSequence()
	{
		MinOverlapRatio = 0.75f;
		LineTolerance = 1.5f;
	}
	internal override void Render(RenderContext A_0)
	{
		base.Render(A_0);
		ElementRenderer.DrawFrame(A_0, Bounds(), ElementRenderer.FrameColor);
	}
	/// <summary>
	/// Returns false only for an element that is neither a paragraph, header, text line nor element
	/// group; everything else is stored, merged or flattened.
	/// </summary>
	internal override bool AddElement(LayoutElement A_0)
	{
		bool flag = true;
		if (A_0 is ParagraphFlow || A_0 is HeaderElement)
		{
			// The ratio is checked both ways, so it is enough for either element to mostly cover
			// the other.
			if (MeasureHelper.OverlapRatio(A_0, this) >= MinOverlapRatio || MeasureHelper.OverlapRatio(this, A_0) >= MinOverlapRatio)
			{
				bool added = false;
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						IPageNode node = (IPageNode)enumerator.Current;
						PointF anchor = node.Element().Anchor();
						if (!MeasureHelper.NearlyEqual(anchor.Y, A_0.Anchor().Y))
						{
							continue;
						}
						RectangleF bounds = node.Element().Bounds();
						// Children must match both anchor Y and top edge within a 1.5 tolerance;
						// otherwise the search goes on to the next child.
						if (!MeasureHelper.NearlyEqual(bounds.Y, A_0.Bounds().Y, 1.5))
						{
							continue;
						}
						// Only a ParagraphFlow can absorb the element, and the loop stops at the
						// first one that matches.
						if (node.Element() is ParagraphFlow)
						{
							((ParagraphFlow)node.Element()).AddElement(A_0);
							added = true;
							break;
						}
					}
				}
				finally
				{
					if (enumerator is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				// No matching paragraph on that line, so the element becomes a separate child of
				// this sequence.
				if (!added)
				{
					base.AddElement(A_0);
				}
			}
			else
			{
				base.AddElement(A_0);
			}
		}
		else
		{
			// Each child of a nested sequence is passed back through AddElement, so it can still
			// merge into this sequence's paragraphs.
			ItemSequence sequence = A_0 as ItemSequence;
			if (sequence != null)
			{
				IEnumerator enumerator = sequence.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						IPageNode node = (IPageNode)enumerator.Current;
						AddElement(node.Element());
					}
				}
				finally
				{
					if (enumerator is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
			}
			else
			{
				TextLine br = A_0 as TextLine;
				if (br != null)
				{
					// A bare text line is wrapped in its own paragraph and then goes through the
					// paragraph branch above.
					ParagraphFlow a_ = new ParagraphFlow(br);
					AddElement(a_);
				}
				else
				{
					ElementGroup jh = A_0 as ElementGroup;
					if (jh != null)
					{
						IEnumerator enumerator = jh.GetEnumerator();
						try
						{
							while (enumerator.MoveNext())
							{
								IPageNode node = (IPageNode)enumerator.Current;
								AddElement(node.Element());
							}
						}
						finally
						{
							if (enumerator is IDisposable disposable)
							{
								disposable.Dispose();
							}
						}
					}
					else
					{
						flag = false;
					}
				}
			}
		}
		return flag;
	}
	internal override void AddRange(ArrayList A_0)
	{
		IEnumerator enumerator = A_0.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutElement a_ = (LayoutElement)enumerator.Current;
				AddElement(a_);
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}
	/// <summary>
	/// Gives 0 unless there are at least three lines; otherwise the mean line gap is divided by
	/// Weight().
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal float UpdateArea()
	{
		double x = 0.0;
		if (ElementCount() > 2)
		{
			x = Statistics.Mean(UpdateOrigin());
			x /= (double)Weight();
		}
		return (float)x;
	}
	internal ArrayList ComputeGaps(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > ElementCount())
		{
			throw new ArgumentException("" + ToString());
		}
		ArrayList arrayList = new ArrayList();
		int num = A_1 - A_0 - 1;
		int i = 0;
		while (i < num)
		{
			PointF pointF = LineAt(i + A_0 + 1).Anchor();
			float y = pointF.Y;
			PointF pointF2 = LineAt(i + A_0).Anchor();
			double value = y - pointF2.Y;
			arrayList.Add(value);
			checked
			{
				i++;
			}
		}
		return arrayList;
	}
	/// <summary>
	/// Lists the Y distance from each line's anchor to the next one's; anchors at 10, 22, 34 give
	/// [12, 12], and fewer than two lines give an empty list.
	/// </summary>
	internal ArrayList UpdateOrigin()
	{
		ArrayList arrayList = new ArrayList();
		if (ElementCount() > 1)
		{
			PointF pointF = LineAt(0).Anchor();
			float num = (float)pointF.Y;
			int i = 1;
			while (i < ElementCount())
			{
				PointF pointF2 = LineAt(i).Anchor();
				double num3 = (float)pointF2.Y;
				double num4 = num3 - (double)num;
				arrayList.Add(num4);
				num = (float)num3;
				checked
				{
					i++;
				}
			}
		}
		return arrayList;
	}
	internal int IndexOf(LayoutElement A_0)
	{
		int num = 1;
		while (num < ElementCount())
		{
			PointF y = LineAt(num).Anchor();
			if (y.Y == A_0.Anchor().Y)
			{
				return num - 1;
			}
			num++;
		}
		return -1;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal float UpdateWidth()
	{
		double num = 0.0;
		if (ElementCount() > 1)
		{
			num = Statistics.Mean(UpdateOrigin());
			// Rounds the mean to the nearest half; a mean of 12.3 gives 24.6, then 25, then 12.5,
			// and the int cast at the end returns 12.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (Parent() != null)
		{
			ItemSequence jr2 = Parent() as ItemSequence;
			if (jr2 != null)
			{
				// A single-line sequence borrows its spacing from the parent, using the gap that
				// ends at its own line or the parent's overall spacing.
				ArrayList gaps = jr2.UpdateOrigin();
				int index = jr2.IndexOf(this);
				if (index > -1)
				{
					num = (double)gaps[index];
				}
				else
				{
					num = jr2.UpdateWidth();
				}
				// If the borrowed gap is under 6 and this sequence is more than 1 taller than it,
				// its own height is used.
				if (num < 6.0)
				{
					RectangleF Y = Bounds();
					if ((double)Y.Height - num > 1.0)
					{
						num = Bounds().Height;
					}
				}
			}
		}
		// If there is still no spacing, a single line uses its tallest item plus 0.5, or 1 for a
		// header item, and 12 is used when nothing else applies.
		if (num == 0.0)
		{
			if (ElementCount() == 1)
			{
				for (int i = 0; i < LineAt(0).ItemCount(); i++)
				{
					HeaderElement header = LineAt(0).ElementAt(i) as HeaderElement;
					if (header != null)
					{
						num = Math.Max(num, 1.0);
					}
					else
					{
						num = Math.Max(num, LineAt(0).ElementAt(i).Bounds().Height + 0.5);
					}
				}
			}
			if (num == 0.0)
			{
				num = 12.0;
			}
		}
		if (num < 0.0)
		{
			return 0;
		}
		return (int)num;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal HorizontalAlignmentEnum Refresh()
	{
		return DefaultAlignment();
	}
	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
	/// <summary>
	/// Uses the width of the first line, or 0 for an empty sequence.
	/// </summary>
	internal float UpdateCenter()
	{
		if (ElementCount() == 0)
		{
			return 0f;
		}
		ElementList als = LineAt(0);
		return als.Width();
	}
}
