/*
 * Groups layout elements into lines by vertical position and derives line metrics from them.
 * ProcessNode merges a block or inline element that overlaps the column enough into an existing
 * block at the same Y, and otherwise adds it as a new entry. It unwraps nested columns, runs and
 * containers recursively. ComputeGaps yields the Y distances between lines, which Spacing and
 * LineHeight average; LineHeight falls back on the parent column or on child heights.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TextColumn : LayoutContainer
{
	/// <summary>
	/// Minimum overlap ratio, checked in either direction, for an element to be merged into an
	/// existing line block.
	/// </summary>
	internal static float overlapThreshold = 0.75f;

	internal static float lineTolerance = 1.5f;

	internal override void Paint(PaintContext context)
	{
		base.Paint(context);
		Renderer.DrawOutline(context, Bounds, Renderer.ColumnPen);
	}

	internal override bool ProcessNode(LayoutElement node)
	{
		bool result = true;
		if (node is ElementBlock || node is InlineElement)
		{
			// Either ratio suffices, so a small element inside the column and a wide element over
			// it both qualify.
			if (FloatComparer.OverlapRatio(node, this) >= overlapThreshold || FloatComparer.OverlapRatio(this, node) >= overlapThreshold)
			{
				bool added = false;
				// The first block whose location Y is close to the node's and whose bounds top is
				// within 1.5 takes the node, and the search stops.
				foreach (LayoutEntry entry in this)
				{
					PointF location = entry.Element().Location;
					if (!FloatComparer.AreClose(location.Y, node.Location.Y))
					{
						continue;
					}
					RectangleF bounds = entry.Element().Bounds;
					if (!FloatComparer.AreClose(bounds.Y, node.Bounds.Y, 1.5))
					{
						continue;
					}
					if (!(entry.Element() is ElementBlock))
					{
						continue;
					}
					((LayoutContainer)(ElementBlock)entry.Element()).ProcessNode(node);
					added = true;
					break;
				}
				if (!added)
				{
					base.ProcessNode(node);
				}
			}
			else
			{
				base.ProcessNode(node);
			}
			return result;
		}

		// Nested columns are flattened: each of their entries is processed against this column.
		TextColumn column = node as TextColumn;
		if (column != null)
		{
			foreach (LayoutEntry entry in column)
			{
				ProcessNode(entry.Element());
			}
			return result;
		}

		TextRun run = node as TextRun;
		if (run != null)
		{
			// A bare run is wrapped in a block so it takes the block path above.
			ElementBlock block = new ElementBlock(run);
			ProcessNode(block);
			return result;
		}

		LayoutContainer container = node as LayoutContainer;
		// Elements that are not containers are rejected with false; every other path returns true.
		if (container == null)
		{
			result = false;
			return result;
		}
		foreach (LayoutEntry entry in container)
		{
			ProcessNode(entry.Element());
		}
		return result;
	}

	internal override void ProcessAll(ArrayList nodes)
	{
		foreach (LayoutElement node in nodes)
		{
			ProcessNode(node);
		}
	}

	internal float Spacing
	{
		get
		{
			double spacing;
			// Needs more than two lines; the mean gap is then divided by ElementCount, so gaps 10
			// and 14 over 4 elements give 3.
			if (LineCount() > 2)
			{
				spacing = MathUtil.Mean(ComputeGaps());
				spacing /= ElementCount();
			}
			else
			{
				spacing = 0d;
			}
			return (float)spacing;
		}
	}

	internal ArrayList ComputeDeltas(int start, int end)
	{
		if (start >= 0 && end <= LineCount())
		{
			ArrayList deltas = new ArrayList();
			int count = end - start - 1;
			for (int i = 0; i < count; i++)
			{
				double delta = GetLine(i + start + 1).Location.Y - GetLine(i + start).Location.Y;
				deltas.Add(delta);
			}
			return deltas;
		}
		throw new ArgumentException(string.Concat(PdfResetAction.DecodeString("탘鋚ꭜ摞퉠퓢ꭤ仦晨ダ猪菬헮", 1), ToString()));
	}

	internal ArrayList ComputeGaps()
	{
		ArrayList gaps = new ArrayList();
		if (LineCount() <= 1)
		{
			return gaps;
		}
		double previous = GetLine(0).Location.Y;
		// Gap i-1 is the Y of line i minus the Y of line i-1, so n lines give n-1 gaps.
		for (int i = 1; i < LineCount(); i++)
		{
			double current = GetLine(i).Location.Y;
			double gap = current - previous;
			gaps.Add(gap);
			previous = current;
		}
		return gaps;
	}

	internal int IndexOf(LayoutElement node)
	{
		for (int i = 1; i < LineCount(); i++)
		{
			PointF location = GetLine(i).Location;
			if (location.Y == node.Location.Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float LineHeight
	{
		get
		{
			double height = 0d;
			if (LineCount() > 1)
			{
				ArrayList gaps = ComputeGaps();
				height = MathUtil.Mean(gaps);
				// Rounds the mean gap to the nearest half: 13.3 becomes 26.6, then 27, then 13.5,
				// which the final cast truncates to 13.
				height *= 2d;
				height = Math.Round(height);
				height /= 2d;
			}
			else if (Parent() != null)
			{
				TextColumn parent = Parent() as TextColumn;
				if (parent != null)
				{
					ArrayList parentGaps = parent.ComputeGaps();
					int index = parent.IndexOf(this);
					if (index > -1)
					{
						height = (double)parentGaps[index];
					}
					else
					{
						height = parent.LineHeight;
					}
					// A borrowed height under 6 that is more than 1 below this column's own height
					// is replaced by Bounds.Height.
					if (height < 6d && Bounds.Height - height > 1d)
					{
						height = Bounds.Height;
					}
				}
			}
			if (height == 0d)
			{
				if (LineCount() == 1)
				{
					// The tallest non-inline child's height plus 0.5 is used; inline children
					// count as at least 1.
					for (int i = 0; i < GetLine(0).ChildCount(); i++)
					{
						InlineElement inline = GetLine(0).GetChild(i) as InlineElement;
						if (inline == null)
						{
							height = Math.Max(height, GetLine(0).GetChild(i).Bounds.Height + 0.5);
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
			// Negative heights clamp to 0; otherwise the fraction is truncated.
			if (height < 0d)
			{
				return 0;
			}
			return (int)height;
		}
	}

	internal HorizontalAlignmentEnum Alignment
	{
		get
		{
			return GetDefaultAlignment();
		}
	}

	private HorizontalAlignmentEnum GetDefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
}
