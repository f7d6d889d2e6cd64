/*
 * Collects text runs and line elements into a container, merging an incoming element into an
 * existing text run on the same row when it overlaps the container enough, and flattening nested
 * containers and groups into their leaf elements. The vertical gaps between consecutive child
 * groups drive the spacing and content-height estimates. With at most one group, ContentHeight
 * falls back to the parent container's gaps, then to element heights, then to 12.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementContainer : PageElementGroup
{
	internal override void Render(DrawingContext context)
	{
		base.Render(context);
		DrawingHelper.DrawRectangle(context, this.Bounds, DrawingHelper.ContainerPen);
	}

	internal override bool AddElement(PageElementBase element)
	{
		bool result = true;
		if (element is TextRun || element is ILineElement)
		{
			// Overlap is tested in both directions, so either one lying mostly inside the other
			// passes the 0.75 threshold; a passing element joins the first text run whose location
			// and top edge are close to its own, with 1.5 passed as the top-edge tolerance.
			if (ElementMetrics.OverlapRatio(element, this) >= OverlapThreshold || ElementMetrics.OverlapRatio(this, element) >= OverlapThreshold)
			{
				bool added = false;
				foreach (ElementRef item in this)
				{
					if (ElementMetrics.AreClose(item.Element.Location.Y, element.Location.Y) && ElementMetrics.AreClose(item.Element.Bounds.Y, element.Bounds.Y, 1.5) && item.Element is TextRun)
					{
						((TextRun)item.Element).AddElement(element);
						added = true;
						break;
					}
				}
				if (!added)
				{
					base.AddElement(element);
				}
			}
			else
			{
				base.AddElement(element);
			}
			return result;
		}
		ElementContainer container = element as ElementContainer;
		if (container != null)
		{
			foreach (ElementRef item in container)
			{
				this.AddElement(item.Element);
			}
			return result;
		}
		TextElement textElement = element as TextElement;
		if (textElement != null)
		{
			TextRun textRun = new TextRun(textElement);
			this.AddElement(textRun);
			return result;
		}
		PageElementGroup group = element as PageElementGroup;
		if (group != null)
		{
			foreach (ElementRef item in group)
			{
				this.AddElement(item.Element);
			}
			return result;
		}
		// Any other kind of element is rejected and not stored.
		return false;
	}

	internal override void AddRange(ArrayList elements)
	{
		foreach (object obj in elements)
		{
			PageElementBase element = (PageElementBase)obj;
			this.AddElement(element);
		}
	}

	internal float Spacing
	{
		get
		{
			double a;
			if (this.Count > 2)
			{
				a = MathHelper.Average(this.ComputeRowDeltas());
				// Needs more than two groups; for example, groups at Y 10, 24 and 38 give gaps 14
				// and 14, and their average 14 is divided by AverageSize.
				a /= this.AverageSize;
			}
			else
			{
				a = 0.0;
			}
			return (float)a;
		}
	}

	internal ArrayList ComputeDeltas(int start, int end)
	{
		if (start < 0)
		{
			throw new ArgumentException("" + this.ToString());
		}
		if (end > this.Count)
		{
			throw new ArgumentException("" + this.ToString());
		}
		ArrayList arrayList = new ArrayList();
		// One gap per adjacent pair in [start, end); start 1 and end 4 give Y2-Y1 and Y3-Y2.
		int num = end - start - 1;
		for (int i = 0; i < num; i++)
		{
			double value = this.GetGroup(i + start + 1).Location.Y - this.GetGroup(i + start).Location.Y;
			arrayList.Add(value);
		}
		return arrayList;
	}

	internal ArrayList ComputeRowDeltas()
	{
		ArrayList arrayList = new ArrayList();
		if (this.Count > 1)
		{
			double num = (double)this.GetGroup(0).Location.Y;
			for (int i = 1; i < this.Count; i++)
			{
				double value = (double)this.GetGroup(i).Location.Y - num;
				arrayList.Add(value);
				num = (double)this.GetGroup(i).Location.Y;
			}
		}
		return arrayList;
	}

	internal int FindBreakIndex(PageElementBase element)
	{
		for (int i = 1; i < this.Count; i++)
		{
			if ((double)this.GetGroup(i).Location.Y == (double)element.Location.Y)
			{
				// Returns the index of the gap in ComputeRowDeltas that leads into the matching
				// group; Y must match exactly, and group 0 is never matched.
				return i - 1;
			}
		}
		return -1;
	}

	internal float ContentHeight
	{
		get
		{
			double num = 0.0;
			if (this.Count > 1)
			{
				ArrayList deltas = this.ComputeRowDeltas();
				num = MathHelper.Average(deltas);
				// Rounds the average gap to the nearest half using Math.Round's to-even midpoint
				// rule, so 13.3 becomes 13.5, which the final int cast truncates to 13.
				num *= 2.0;
				num = Math.Round(num);
				num /= 2.0;
			}
			else if (this.Parent != null)
			{
				ElementContainer container = this.Parent as ElementContainer;
				if (container != null)
				{
					ArrayList deltas = container.ComputeRowDeltas();
					int index = container.FindBreakIndex(this);
					if (index > -1)
					{
						num = (double)deltas[index];
					}
					else
					{
						// The parent's own estimate may in turn consult its parent.
						num = container.ContentHeight;
					}
					// A gap under 6 that is more than one unit below this container's height is
					// replaced by that height.
					if (num < 6.0 && this.Bounds.Height - num > 1.0)
					{
						num = this.Bounds.Height;
					}
				}
			}
			if (num == 0.0 && this.Count == 1)
			{
				for (int i = 0; i < this.GetGroup(0).ElementCount; i++)
				{
					ILineElement line = this.GetGroup(0).GetElement(i) as ILineElement;
					if (line == null)
					{
						num = Math.Max(num, this.GetGroup(0).GetElement(i).Bounds.Height + 0.5);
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
			if (num < 0.0)
			{
				return 0f;
			}
			return (int)num;
		}
	}

	internal HorizontalAlignmentEnum Alignment
	{
		get
		{
			return this.DetectAlignment();
		}
	}

	private HorizontalAlignmentEnum DetectAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	private bool CollectIndents(out ArrayList leftOffsets, out ArrayList centerOffsets, out ArrayList rightOffsets)
	{
		bool result = true;
		leftOffsets = new ArrayList();
		centerOffsets = new ArrayList();
		rightOffsets = new ArrayList();
		for (int i = 0; i < this.Count; i++)
		{
			for (int j = 0; j < this.GetGroup(i).ElementCount; j++)
			{
				if (this.GetGroup(i).GetElement(j) is ILineElement)
				{
					// Any line element makes the method return false; the break only leaves the
					// inner loop.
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
		for (int i = 0; i < this.Count; i++)
		{
			leftOffsets.Add(Math.Abs((double)this.GetGroup(i).Bounds.Left - (double)this.Bounds.Left));
			// The last group gets only a left offset unless it is the only group, so three groups
			// give three left offsets and two right and two center offsets.
			if (i != this.Count - 1 || this.Count == 1)
			{
				rightOffsets.Add(Math.Abs((double)this.GetGroup(i).Bounds.Right - (double)this.Bounds.Right));
				centerOffsets.Add(Math.Abs((double)this.GetGroup(i).MidPoint.X - (double)this.MidPoint.X));
				result = true;
			}
		}
		return result;
	}

	internal float FirstElementHeight()
	{
		if (this.Count == 0)
		{
			return 0f;
		}
		ElementGroup group = this.GetGroup(0);
		return group.LineHeight;
	}

	private static float OverlapThreshold = 0.75f;

	private static float LineTolerance = 1.5f;
}
