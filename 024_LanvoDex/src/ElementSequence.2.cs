/*
 * Collects flow elements into an ordered sequence of entries, flattening nested sequences and
 * sinks and wrapping each TextRun as a ScriptedText. A ScriptedText or LineBreak is merged into an
 * existing ScriptedText entry when the spr៉ checks match; otherwise the base class appends it as a
 * new entry. The Y positions of the entries feed ComputeDeltas, which Spacing and LayoutHeight
 * reduce with Stats.ᜀ. LayoutHeight falls back in turn to the parent sequence, then to the first
 * entry's children, then to 12.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementSequence : IElementSink
{
	/// <summary>
	/// Set to 0.75 by the static constructor; VisitItem merges only when spr៉.ᜑ reaches this value
	/// in either argument order.
	/// </summary>
	internal static readonly float OverlapThreshold;

	internal static readonly float HeightTolerance;

	public ElementSequence()
	{
	}

	static ElementSequence()
	{
		OverlapThreshold = 0.75f;
		HeightTolerance = 1.5f;
	}

	internal override void Accept(sprἽ visitor)
	{
		base.Accept(visitor);
		ElementRenderer.ᜀ(visitor, GetBounds(), ElementRenderer.ᜃ);
	}

	/// <summary>
	/// Returns false only for an element that is none of ScriptedText, LineBreak, ElementSequence,
	/// TextRun or IElementSink. Recursive results are discarded, so an unsupported nested child
	/// still yields true here.
	/// </summary>
	internal override bool VisitItem(FlowElement element)
	{
		bool result = true;
		if (!(element is ScriptedText) && !(element is LineBreak))
		{
			// Nested sequences are flattened: each child is visited on its own instead of the
			// sequence becoming one entry.
			ElementSequence sequence = element as ElementSequence;
			if (sequence != null)
			{
				foreach (IFlowItem item in sequence)
				{
					VisitItem(item.ᜇ());
				}
				return result;
			}
			TextRun run = element as TextRun;
			if (run != null)
			{
				// The TextRun is wrapped and re-entered, so it then takes the ScriptedText path
				// below.
				ScriptedText scripted = new ScriptedText(run);
				VisitItem(scripted);
				return result;
			}
			IElementSink sink = element as IElementSink;
			if (sink == null)
			{
				return false;
			}
			foreach (IFlowItem item in sink)
			{
				VisitItem(item.ᜇ());
			}
			return result;
		}
		// Below the threshold in both orders, the element becomes a new entry without any merge
		// search.
		if (!(spr៉.ᜑ(element, this) >= OverlapThreshold) && !(spr៉.ᜑ(this, element) >= OverlapThreshold))
		{
			base.VisitItem(element);
			return result;
		}
		bool merged = false;
		// The first entry whose location Y matches and whose bounds Y is within 1.5, and which
		// holds a ScriptedText, receives the element; if none qualifies, it is appended.
		foreach (IFlowItem item in this)
		{
			PointF location = item.ᜇ().GetLocation();
			if (!spr៉.ᜀ(location.Y, element.GetLocation().Y))
			{
				continue;
			}
			RectangleF bounds = item.ᜇ().GetBounds();
			if (!spr៉.ᜀ(bounds.Y, element.GetBounds().Y, 1.5))
			{
				continue;
			}
			if (!(item.ᜇ() is ScriptedText))
			{
				continue;
			}
			((IElementSink)item.ᜇ()).VisitItem(element);
			merged = true;
			break;
		}
		if (!merged)
		{
			base.VisitItem(element);
		}
		return result;
	}

	internal override void VisitAll(ArrayList elements)
	{
		foreach (FlowElement element in elements)
		{
			VisitItem(element);
		}
	}

	[SpecialName]
	internal float Spacing()
	{
		double spacing;
		// With two or fewer entries the result is 0; otherwise Stats.ᜀ of the Y deltas is divided
		// by GetPadding().
		if (gwp() > 2)
		{
			spacing = Stats.ᜀ(ComputeDeltas());
			spacing /= GetPadding();
		}
		else
		{
			spacing = 0.0;
		}
		return (float)spacing;
	}

	internal ArrayList ComputeGaps(int start, int end)
	{
		// end is exclusive and may equal gwp(); start is only checked against being negative.
		if (start < 0 || end > gwp())
		{
			throw new ArgumentException(PdfNamedAction.b("", 2) + ToString());
		}
		ArrayList gaps = new ArrayList();
		// Gives one gap per adjacent pair in [start, end): start 2 and end 5 give Y3−Y2 and Y4−Y3,
		// and end at most start+1 gives an empty list.
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			PointF next = ᜀ(i + start + 1).GetLocation();
			PointF current = ᜀ(i + start).GetLocation();
			double gap = next.Y - current.Y;
			gaps.Add(gap);
		}
		return gaps;
	}

	internal ArrayList ComputeDeltas()
	{
		ArrayList deltas = new ArrayList();
		if (gwp() <= 1)
		{
			return deltas;
		}
		// Each delta is Y(i) − Y(i−1), so Y values 10, 22, 34 give 12, 12, and the list has gwp()
		// − 1 items.
		double previous = ᜀ(0).GetLocation().Y;
		for (int i = 1; i < gwp(); i++)
		{
			double y = ᜀ(i).GetLocation().Y;
			double delta = y - previous;
			deltas.Add(delta);
			previous = y;
		}
		return deltas;
	}

	internal int IndexOf(FlowElement element)
	{
		// Starts at 1 and returns i − 1, so the result indexes the ComputeDeltas item that ends at
		// the matching entry. Entry 0 is never matched, and the Y values must be exactly equal.
		for (int i = 1; i < gwp(); i++)
		{
			PointF location = ᜀ(i).GetLocation();
			if (location.Y == element.GetLocation().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	[SpecialName]
	internal float LayoutHeight()
	{
		double height = 0.0;
		if (gwp() > 1)
		{
			height = Stats.ᜀ(ComputeDeltas());
			// Rounds to the nearest half: 12.3 becomes 24.6, then 25, then 12.5. Math.Round's
			// default midpoint-to-even rule turns 12.25 into 12.
			height *= 2.0;
			height = Math.Round(height);
			height /= 2.0;
		}
		else if (ᜧ() != null)
		{
			ElementSequence parent = ᜧ() as ElementSequence;
			if (parent != null)
			{
				ArrayList deltas = parent.ComputeDeltas();
				// A miss takes the parent's own LayoutHeight, while a hit takes the delta leading
				// into this sequence's row.
				int index = parent.IndexOf(this);
				if (index <= -1)
				{
					height = parent.LayoutHeight();
				}
				else
				{
					height = (double)deltas[index];
				}
				// A parent value under 6 that is more than 1 below this sequence's own bounds
				// height is replaced by that height.
				if (height < 6.0 && GetBounds().Height - height > 1.0)
				{
					height = GetBounds().Height;
				}
			}
		}
		if (height == 0.0)
		{
			if (gwp() == 1)
			{
				// With a single entry, takes the tallest child bounds height plus 0.5, with a
				// LineBreak counting as 1.
				for (int i = 0; i < ᜀ(0).mat(); i++)
				{
					LineBreak lineBreak = ᜀ(0).ᜀ(i) as LineBreak;
					if (lineBreak == null)
					{
						height = Math.Max(height, ᜀ(0).ᜀ(i).GetBounds().Height + 0.5);
					}
					else
					{
						height = Math.Max(height, 1.0);
					}
				}
			}
			if (height == 0.0)
			{
				// Default used when no other step produced a height.
				height = 12.0;
			}
		}
		if (height < 0.0)
		{
			return 0;
		}
		// The cast truncates, so 12.5 is returned as 12.
		return (int)height;
	}

	[SpecialName]
	internal HorizontalAlignmentEnum Alignment()
	{
		return DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		// Alignment is always Left.
		return HorizontalAlignmentEnum.Left;
	}

	internal float FirstSectionHeight()
	{
		if (gwp() == 0)
		{
			return 0f;
		}
		ElementCollection2 first = ᜀ(0);
		return first.ᜉ();
	}
}
