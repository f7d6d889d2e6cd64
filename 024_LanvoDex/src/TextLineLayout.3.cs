/*
 * Groups text elements into lines and derives line spacing from the children's vertical positions.
 * Add routes each incoming element by type: text runs are merged into an existing MixedStyleRun at
 * the same height or kept as new children, paragraphs are wrapped in a MixedStyleRun, and other
 * item sinks are flattened by re-adding their items one at a time. The spacing methods read child
 * Y locations in child order. RequiredHeight falls back to the parent layout's deltas, then to
 * child heights, then to 12.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class TextLineLayout : IItemSink
{
	internal override void Render(RenderContext context)
	{
		base.Render(context);
		PaintHelper.DrawBounds(context, Bounds(), PaintHelper.BoundsPen);
	}

	internal override bool Add(ElementBase element)
	{
		bool result = true;
		if (element is MixedStyleRun || element is TextElement2)
		{
			// Merging is tried only when SizeRatio reaches MinRatio in either order; otherwise the
			// element becomes a separate child.
			if (MathUtil.SizeRatio(element, this) >= MinRatio || MathUtil.SizeRatio(this, element) >= MinRatio)
			{
				bool merged = false;
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ItemWrapper wrapper = (ItemWrapper)enumerator.Current;
						PointF location = wrapper.Item().Location();
						// A candidate must match both the location Y and, within 1.5, the bounds
						// top. Only the first matching MixedStyleRun receives the element.
						if (!MathUtil.NearlyEqual(location.Y, element.Location().Y))
						{
							continue;
						}
						RectangleF bounds = wrapper.Item().Bounds();
						if (!MathUtil.NearlyEqual(bounds.Y, element.Bounds().Y, 1.5))
						{
							continue;
						}
						if (!(wrapper.Item() is MixedStyleRun))
						{
							continue;
						}
						((MixedStyleRun)wrapper.Item()).Add(element);
						merged = true;
						break;
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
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
			return result;
		}

		// Nested layouts are flattened by re-adding each item through this method, so each item
		// can still merge with this layout's runs.
		TextLineLayout layout = element as TextLineLayout;
		if (layout != null)
		{
			IEnumerator lines = layout.GetEnumerator();
			try
			{
				while (lines.MoveNext())
				{
					ItemWrapper wrapper = (ItemWrapper)lines.Current;
					Add(wrapper.Item());
				}
			}
			finally
			{
				IDisposable disposable = lines as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return result;
		}

		ParagraphElement paragraph = element as ParagraphElement;
		if (paragraph != null)
		{
			// The paragraph is wrapped first so that later text on the same line can be merged
			// into it.
			MixedStyleRun run = new MixedStyleRun(paragraph);
			Add((ElementBase)run);
			return result;
		}

		IItemSink sink = element as IItemSink;
		if (sink == null)
		{
			// The only false result: the element is not a text run, layout or paragraph, and it
			// holds no items.
			return false;
		}
		IEnumerator items = sink.GetEnumerator();
		try
		{
			while (items.MoveNext())
			{
				ItemWrapper wrapper = (ItemWrapper)items.Current;
				Add(wrapper.Item());
			}
		}
		finally
		{
			IDisposable disposable = items as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	internal override void AddRange(ArrayList elements)
	{
		foreach (ElementBase element in elements)
		{
			Add(element);
		}
	}

	internal float AverageGap()
	{
		double gap;
		// Needs at least three children, that is two Y deltas. The average delta divided by
		// NominalHeight gives spacing relative to the nominal height.
		if (ChildCount() > 2)
		{
			gap = UnitConverter.Average(GetYDeltas());
			gap /= NominalHeight();
		}
		else
		{
			gap = 0.0;
		}
		return (float)gap;
	}

	internal ArrayList GetLineGaps(int first, int last)
	{
		// last is exclusive, so it may equal ChildCount. For example, first 0 and last 3 give two
		// gaps: child1 minus child0 and child2 minus child1.
		if (first < 0 || last > ChildCount())
		{
			throw new ArgumentException(string.Concat(LanvoDex.Actions.PdfNamedAction.DecodeString("江汀汅檞㚢㦰氲漲包⦲橧沅㢱", 18), ToString()));
		}
		ArrayList gaps = new ArrayList();
		int count = last - first - 1;
		for (int i = 0; i < count; i++)
		{
			double gap = GetChild(i + first + 1).Location().Y - GetChild(i + first).Location().Y;
			gaps.Add(gap);
		}
		return gaps;
	}

	internal ArrayList GetYDeltas()
	{
		ArrayList result = new ArrayList();
		// Fewer than two children gives an empty list; otherwise there is one delta per adjacent
		// pair.
		if (ChildCount() <= 1)
		{
			return result;
		}
		double previous = GetChild(0).Location().Y;
		for (int i = 1; i < ChildCount(); i++)
		{
			double y = GetChild(i).Location().Y;
			result.Add(y - previous);
			previous = y;
		}
		return result;
	}

	internal int IndexOfLine(ElementBase element)
	{
		// The search starts at child 1 and returns i - 1, the GetYDeltas index of the delta ending
		// at the matching child. A match on child 0 is never reported, and Y must match exactly.
		for (int i = 1; i < ChildCount(); i++)
		{
			PointF location = GetChild(i).Location();
			if (location.Y == element.Location().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float RequiredHeight()
	{
		double result = 0.0;
		if (ChildCount() > 1)
		{
			ArrayList deltas = GetYDeltas();
			result = UnitConverter.Average(deltas);
			// Rounds the average to the nearest half: 13.3 becomes 26.6, then 27, then 13.5, and
			// the final int cast gives 13.
			result *= 2.0;
			result = Math.Round(result);
			result /= 2.0;
		}
		else if (Parent() != null)
		{
			TextLineLayout parent = Parent() as TextLineLayout;
			if (parent != null)
			{
				ArrayList deltas = parent.GetYDeltas();
				int index = parent.IndexOfLine(this);
				// If this layout is not found among the parent's lines, the parent's own required
				// height is used instead.
				if (index <= -1)
				{
					result = parent.RequiredHeight();
				}
				else
				{
					result = (double)deltas[index];
				}
				// A delta under 6 that is more than 1 below this layout's own height is replaced
				// by that height.
				if (result < 6.0 && Bounds().Height - result > 1.0)
				{
					result = Bounds().Height;
				}
			}
		}
		if (result == 0.0)
		{
			if (ChildCount() == 1)
			{
				// With one child, non-text items count as their height plus 0.5, and text items
				// count as at least 1.
				for (int i = 0; i < GetChild(0).ElementCount(); i++)
				{
					TextElement2 text = GetChild(0).GetChild(i) as TextElement2;
					if (text == null)
					{
						result = Math.Max(result, GetChild(0).GetChild(i).Bounds().Height + 0.5);
					}
					else
					{
						result = Math.Max(result, 1.0);
					}
				}
			}
			if (result == 0.0)
			{
				result = 12.0;
			}
		}
		// Negative results are clamped to 0. The int cast truncates toward zero.
		if (result < 0.0)
		{
			return 0;
		}
		return (int)result;
	}

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
	{
		return DefaultAlignment();
	}

	private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum DefaultAlignment()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
	}

	public TextLineLayout()
	{
	}

	static TextLineLayout()
	{
		MinRatio = 0.75f;
		MaxRatio = 1.5f;
	}
}
