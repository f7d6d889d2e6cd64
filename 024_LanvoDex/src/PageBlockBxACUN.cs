/*
 * Groups page elements into a vertical block of lines and derives spacing and height measures from
 * where those lines sit. TryArrange is the single entry point: it flattens nested blocks and
 * containers, wraps loose text runs in new LineBox objects, and either merges a line or space into
 * an existing LineBox at the same top or adds it as a new child. GetAllGaps measures the distance
 * between successive children's tops, and AverageSpacing, FindIndexByTop and PreferredHeight build
 * on those gaps, with PreferredHeight falling back to the parent block's gaps when this block has
 * only one child.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class PageBlockBxAcun : ElementBase
{
	/// <summary>
	/// Minimum overlap ratio, tested in both directions, before an incoming line or space may be
	/// merged into an existing line of this block.
	/// </summary>
	internal static float overlapThreshold = 0.75f;

	internal static float lineTolerance = 1.5f;

	internal override void Accept(ContentNode node)
	{
		base.Accept(node);
		LayoutHelper.AdjustElement(node, this.Bounds, LayoutHelper.JustStyle);
	}

	internal override bool TryArrange(IPageElement pageElem)
	{
		if (pageElem is LineBox || pageElem is SpaceElement)
		{
			// Either ratio may pass, so a short element lying inside a wider block counts as
			// overlapping even when the reverse ratio is small.
			if (FloatComparer.GetOverlapRatio(pageElem, this) >= overlapThreshold
				|| FloatComparer.GetOverlapRatio(this, pageElem) >= overlapThreshold)
			{
				bool merged = false;
				foreach (ElementHolder holder in this)
				{
					PointF location = holder.GetElement().Location;
					// A merge target must match on Location.Y and on Bounds.Y within 1.5, and must
					// itself be a LineBox; the first child meeting all three wins.
					if (!FloatComparer.AreClose(location.Y, pageElem.Location.Y))
					{
						continue;
					}
					RectangleF bounds = holder.GetElement().Bounds;
					if (!FloatComparer.AreClose(bounds.Y, pageElem.Bounds.Y, 1.5))
					{
						continue;
					}
					if (!(holder.GetElement() is LineBox))
					{
						continue;
					}
					((ElementBase)holder.GetElement()).TryArrange(pageElem);
					merged = true;
					break;
				}
				// No matching line was found, so the element is added through the base class as a
				// separate child.
				if (!merged)
				{
					base.TryArrange(pageElem);
				}
				// Lines and spaces are always reported as handled, whether they were merged or
				// added.
				return true;
			}
			base.TryArrange(pageElem);
			return true;
		}

		PageBlockBxAcun block = pageElem as PageBlockBxAcun;
		if (block != null)
		{
			// A nested block is dissolved: each of its children is arranged here one by one, so
			// blocks never nest inside this one through this path.
			foreach (ElementHolder holder in block)
			{
				TryArrange(holder.GetElement());
			}
			return true;
		}

		TextRun run = pageElem as TextRun;
		if (run != null)
		{
			// A bare run is wrapped in its own LineBox and sent back through the line branch, so
			// it can still merge with a line at the same top.
			LineBox line = new LineBox(run);
			TryArrange(line);
			return true;
		}

		ElementBase container = pageElem as ElementBase;
		if (container == null)
		{
			// Only elements that are neither lines, spaces, blocks, runs nor ElementBase
			// containers are rejected.
			return false;
		}
		foreach (ElementHolder holder in container)
		{
			TryArrange(holder.GetElement());
		}
		return true;
	}

	internal override void ArrangeChildren(ArrayList arrayList)
	{
		foreach (IPageElement item in arrayList)
		{
			IPageElement pageElem = item;
			TryArrange(pageElem);
		}
	}

	internal float AverageSpacing
	{
		get
		{
			double num;
			// With fewer than three children the spacing is 0; otherwise the mean gap is divided
			// by FontSize.
			if (GetChildCount() > 2)
			{
				num = ArrayStatistics.Average(GetAllGaps());
				num /= FontSize;
			}
			else
			{
				num = 0.0;
			}
			return (float)num;
		}
	}

	internal ArrayList GetRangeGaps(int startIndex, int endIndex)
	{
		if (startIndex < 0 || endIndex > GetChildCount())
		{
			throw new ArgumentException(PdfNamedAction.GetResInfo("", 2) + ToString());
		}
		ArrayList arrayList = new ArrayList();
		// Gaps are taken between neighbours in the range, so a range of n children yields n - 1
		// gaps.
		int count = endIndex - startIndex - 1;
		for (int i = 0; i < count; i++)
		{
			float next = GetChild(i + startIndex + 1).Location.Y;
			double val = next - GetChild(i + startIndex).Location.Y;
			arrayList.Add(val);
		}
		return arrayList;
	}

	internal ArrayList GetAllGaps()
	{
		ArrayList arrayList = new ArrayList();
		if (GetChildCount() <= 1)
		{
			return arrayList;
		}
		// Each gap is the next child's top minus the previous one, so children ordered downward
		// give positive gaps.
		double previous = GetChild(0).Location.Y;
		for (int i = 1; i < GetChildCount(); i++)
		{
			double top = GetChild(i).Location.Y;
			double val = top - previous;
			arrayList.Add(val);
			previous = top;
		}
		return arrayList;
	}

	internal int FindIndexByTop(IPageElement pageElem)
	{
		// Starts at 1 and returns i - 1, the index of the gap that ends at the matching child; a
		// match only on child 0, or no exact Y match, gives -1.
		for (int i = 1; i < GetChildCount(); i++)
		{
			double top = GetChild(i).Location.Y;
			if (top == pageElem.Location.Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float PreferredHeight
	{
		get
		{
			double height = 0.0;
			if (GetChildCount() > 1)
			{
				ArrayList gaps = GetAllGaps();
				height = ArrayStatistics.Average(gaps);
				// Rounds the mean gap to the nearest 0.5 before truncating: mean 12.4 becomes
				// 24.8, then 25, then 12.5, and the int cast returns 12.
				height *= 2.0;
				height = Math.Round(height);
				height /= 2.0;
			}
			else if (GetParent() != null)
			{
				PageBlockBxAcun parent = GetParent() as PageBlockBxAcun;
				if (parent != null)
				{
					ArrayList parentGaps = parent.GetAllGaps();
					int index = parent.FindIndexByTop(this);
					if (index <= -1)
					{
						height = parent.PreferredHeight;
					}
					else
					{
						height = (double)parentGaps[index];
					}
					// A gap under 6 that is more than 1 smaller than this block's own height gives
					// way to that height.
					if (height < 6.0 && Bounds.Height - height > 1.0)
					{
						height = Bounds.Height;
					}
				}
			}

			if (height == 0.0)
			{
				if (GetChildCount() == 1)
				{
					// A lone child's height is the tallest of its items plus 0.5, with each space
					// counting as 1.
					for (int i = 0; i < GetChild(0).GetItemCount(); i++)
					{
						if (GetChild(0).GetChild(i) is SpaceElement)
						{
							height = Math.Max(height, 1.0);
						}
						else
						{
							height = Math.Max(height, GetChild(0).GetChild(i).Bounds.Height + 0.5);
						}
					}
				}
				if (height == 0.0)
				{
					// Used when neither gaps nor child items yielded a height.
					height = 12.0;
				}
			}

			if (height < 0.0)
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
			return GetAlignment();
		}
	}

	private HorizontalAlignmentEnum GetAlignment()
	{
		// Every block currently reports left alignment.
		return HorizontalAlignmentEnum.Left;
	}
}
