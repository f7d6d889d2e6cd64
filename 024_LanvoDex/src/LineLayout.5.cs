/*
 * Gathers text elements into one line container and derives vertical spacing from its children's
 * positions. ProcessChildren routes each incoming element: a TextLine or TextBlock2 is merged into
 * an existing TextLine at a matching height when it scores high enough against this layout, a
 * TextBlock is wrapped in a new TextLine, and nested layouts and containers are flattened entry by
 * entry. VisitAll feeds a whole list through that routing. ComputeYDeltas underlies AverageGap and
 * TotalHeight, and TotalHeight falls back to a parent layout, the first child's parts, or 12 when
 * it has too few entries.
 */
using System;
using System.Collections;
using System.Drawing;
using HorizontalAlignmentEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum;
using WordRecg = LanvoDex.General.Paper.Word.ToFlowDoucment.Interface.WordRecg;

internal class LineLayout : ContainerElement
{
	private static float OverlapThreshold = 0.75f;

	internal override void AcceptVisitor(sprḼ visitor)
	{
		base.AcceptVisitor(visitor);
		WordRecg.ᜀ(visitor, Bounds, WordRecg.ᜃ);
	}

	internal override bool ProcessChildren(Element element)
	{
		bool result = true;
		if (element is TextLine || element is TextBlock2)
		{
			// The score is tested in both directions, so either element covering the other is
			// enough to try merging into an existing TextLine.
			if (sprឺ.ᜑ(element, this) >= OverlapThreshold || sprឺ.ᜑ(this, element) >= OverlapThreshold)
			{
				bool flag = false;
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						spr᪲ entry = (spr᪲)enumerator.Current;
						PointF pointF = entry.ᜇ().Location;
						if (!sprឺ.ᜀ(pointF.Y, element.Location.Y))
						{
							continue;
						}
						RectangleF rectangleF = entry.ᜇ().Bounds;
						if (!sprឺ.ᜀ(rectangleF.Y, element.Bounds.Y, 1.5))
						{
							continue;
						}
						// Only the first entry passing both vertical tests and being a TextLine
						// takes the element; the others go to the base class.
						if (entry.ᜇ() is TextLine)
						{
							((ContainerElement)(TextLine)entry.ᜇ()).ProcessChildren(element);
							flag = true;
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
				if (!flag)
				{
					base.ProcessChildren(element);
				}
			}
			else
			{
				base.ProcessChildren(element);
			}
			return result;
		}
		LineLayout layout = element as LineLayout;
		if (layout != null)
		{
			foreach (spr᪲ item in layout)
			{
				ProcessChildren(item.ᜇ());
			}
			return result;
		}
		TextBlock textBlock = element as TextBlock;
		if (textBlock != null)
		{
			TextLine line = new TextLine(textBlock);
			ProcessChildren(line);
			return result;
		}
		ContainerElement container = element as ContainerElement;
		if (container != null)
		{
			foreach (spr᪲ item in container)
			{
				ProcessChildren(item.ᜇ());
			}
		}
		else
		{
			// Only an element that is none of the handled kinds and not a container reports false.
			result = false;
		}
		return result;
	}

	internal override void VisitAll(ArrayList elements)
	{
		IEnumerator enumerator = elements.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Element element = (Element)enumerator.Current;
				ProcessChildren(element);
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

	internal float AverageGap
	{
		get
		{
			double num = 0.0;
			if (eia() > 2)
			{
				// Used only when eia() exceeds 2, so at least two Y deltas feed Statistics.ᜀ;
				// otherwise the gap is 0.
				num = Statistics.ᜀ(ComputeYDeltas()) / (double)Padding;
			}
			return (float)num;
		}
	}

	internal ArrayList ComputeGaps(int start, int end)
	{
		if (start < 0 || end > eia())
		{
			throw new ArgumentException("" + ToString());
		}
		ArrayList arrayList = new ArrayList();
		// Yields end - start - 1 Y differences between neighbours, for example start 1 and end 4
		// give Y(2)-Y(1) and Y(3)-Y(2); end at most start+1 gives an empty list.
		int num = end - start - 1;
		for (int i = 0; i < num; i++)
		{
			PointF next = ᜀ(i + start + 1).Location;
			PointF pointF = ᜀ(i + start).Location;
			double value = next.Y - pointF.Y;
			arrayList.Add(value);
		}
		return arrayList;
	}

	internal ArrayList ComputeYDeltas()
	{
		ArrayList arrayList = new ArrayList();
		// Y values 10, 24, 38 give deltas 14 and 14, and fewer than two entries give an empty
		// list.
		if (eia() > 1)
		{
			PointF pointF = ᜀ(0).Location;
			double previous = pointF.Y;
			for (int i = 1; i < eia(); i++)
			{
				pointF = ᜀ(i).Location;
				double y = pointF.Y;
				double num = y - previous;
				arrayList.Add(num);
				previous = y;
			}
		}
		return arrayList;
	}

	internal int IndexOfLine(Element element)
	{
		// Index 0 is never compared; a match at i returns i-1, which is the position in
		// ComputeYDeltas of the delta ending at that entry. Y must match exactly.
		for (int i = 1; i < eia(); i++)
		{
			PointF pointF = ᜀ(i).Location;
			float y = pointF.Y;
			pointF = element.Location;
			if (y == pointF.Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float TotalHeight
	{
		get
		{
			double num = 0.0;
			if (eia() > 1)
			{
				ArrayList arrayList = ComputeYDeltas();
				num = Statistics.ᜀ(arrayList);
				// Rounds to the nearest half unit with banker's rounding, such as 13.3 to 13.5,
				// before the final int cast truncates it to 13.
				num *= 2.0;
				num = Math.Round(num);
				num /= 2.0;
			}
			else if (ᜦ() != null)
			{
				LineLayout parent = ᜦ() as LineLayout;
				if (parent != null)
				{
					ArrayList deltas = parent.ComputeYDeltas();
					int index = parent.IndexOfLine(this);
					if (index <= -1)
					{
						num = parent.TotalHeight;
					}
					else
					{
						num = (double)deltas[index];
					}
					// A delta under 6 that is more than 1 below this layout's own height is
					// replaced by that height.
					if (num < 6.0 && Bounds.Height - num > 1.0)
					{
						num = Bounds.Height;
					}
				}
			}
			if (num == 0.0)
			{
				if (eia() == 1)
				{
					// Non-TextBlock2 parts count their height plus 0.5 and TextBlock2 parts count
					// 1, taking the largest.
					for (int i = 0; i < ᜀ(0).ᜌ(); i++)
					{
						TextBlock2 block = ᜀ(0).ᜀ(i) as TextBlock2;
						if (block == null)
						{
							num = Math.Max(num, ᜀ(0).ᜀ(i).Bounds.Height + 0.5);
						}
						else
						{
							num = Math.Max(num, 1.0);
						}
					}
				}
				if (num == 0.0)
				{
					num = 12.0;
				}
			}
			// Negative results are clamped to 0, and positive ones are truncated toward zero.
			if (num < 0.0)
			{
				return 0;
			}
			return (int)num;
		}
	}

	internal HorizontalAlignmentEnum Alignment
	{
		get
		{
			return DefaultAlignment();
		}
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
}
