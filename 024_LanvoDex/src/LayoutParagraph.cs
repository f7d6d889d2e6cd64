/*
 * Builds a paragraph out of layout pieces and works out line metrics from the vertical positions
 * of its lines. ᜀ(cu) sorts its input by type. Qualifying sprᣝ or sprἉ items are merged into a
 * matching sprᣝ line, and any other item is appended. A sprẼ is wrapped in a new sprᣝ, and
 * containers are flattened by re-adding each line's content. The gap methods subtract the Y values
 * of consecutive lines, and GetLineSpacing derives one spacing from those gaps, from a parent
 * paragraph or from fallbacks.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LayoutParagraph : spr᭮
{
	private static float overlapThreshold;

	internal static float positionTolerance;

	static LayoutParagraph()
	{
		// Compared against tj.ᜑ taken in both argument orders; reaching this value in either order
		// is enough to try a merge.
		overlapThreshold = 0.75f;
		positionTolerance = 1.5f;
	}

	public LayoutParagraph()
	{
	}

	internal override void ᜀ(sprᱫ A_0)
	{
		base.ᜀ(A_0);
		sf.ᜀ(A_0, ᜆ(), sf.ᜃ);
	}

	internal override bool ᜀ(cu A_0)
	{
		bool added = true;
		if (A_0 is sprᣝ || A_0 is sprἉ)
		{
			if (tj.ᜑ(A_0, this) >= overlapThreshold || tj.ᜑ(this, A_0) >= overlapThreshold)
			{
				bool merged = false;
				// Only the first line that passes both position checks and holds a sprᣝ receives
				// the item, and no further lines are examined after it.
				foreach (sprᦲ line in this)
				{
					PointF lineLocation = line.ᜇ().ᜂ();
					if (!tj.ᜀ(lineLocation.Y, A_0.ᜂ().Y))
					{
						continue;
					}
					RectangleF lineBounds = line.ᜇ().ᜆ();
					if (!tj.ᜀ(lineBounds.Y, A_0.ᜆ().Y, 1.5))
					{
						continue;
					}
					if (!(line.ᜇ() is sprᣝ))
					{
						continue;
					}
					spr᭮ group = (sprᣝ)line.ᜇ();
					group.ᜀ(A_0);
					merged = true;
					break;
				}
				if (!merged)
				{
					base.ᜀ(A_0);
				}
				return added;
			}
			// Below the threshold the item is appended as a new line without any matching.
			base.ᜀ(A_0);
			return added;
		}

		LayoutParagraph paragraph = A_0 as LayoutParagraph;
		if (paragraph != null)
		{
			foreach (sprᦲ line in paragraph)
			{
				ᜀ(line.ᜇ());
			}
			return added;
		}

		sprẼ element = A_0 as sprẼ;
		if (element != null)
		{
			cu group = new sprᣝ(element);
			ᜀ(group);
			return added;
		}

		spr᭮ container = A_0 as spr᭮;
		if (container != null)
		{
			foreach (sprᦲ line in container)
			{
				ᜀ(line.ᜇ());
			}
			return added;
		}

		// Nothing is added for any other type, and the caller learns this only from the false
		// result.
		added = false;
		return added;
	}

	internal override void ᜀ(ArrayList A_0)
	{
		foreach (cu element in A_0)
		{
			ᜀ(element);
		}
	}

	internal float GetRelativeLineGap()
	{
		double gap;
		// Three or more lines are needed, which gives at least two gaps; with fewer lines the
		// result is 0.
		if (dwd() > 2)
		{
			gap = sprᩊ.ᜀ(GetLineGaps());
			gap /= ᜍ();
		}
		else
		{
			gap = 0d;
		}
		return (float)gap;
	}

	internal ArrayList GetLineGaps(int start, int end)
	{
		// Any start up to end − 1 is accepted here. count = end − start − 1 can be zero or
		// negative, and the result is then an empty list.
		if (start < 0 || end > dwd())
		{
			throw new ArgumentException(PdfNamedAction.b("", 14) + ToString());
		}
		ArrayList gaps = new ArrayList();
		// With start 1 and end 4, the list holds Y(2) − Y(1) and Y(3) − Y(2).
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			PointF next = ᜀ(i + start + 1).ᜂ();
			PointF current = ᜀ(i + start).ᜂ();
			double gap = next.Y - current.Y;
			gaps.Add(gap);
		}
		return gaps;
	}

	internal ArrayList GetLineGaps()
	{
		ArrayList gaps = new ArrayList();
		if (dwd() > 1)
		{
			// n lines give n − 1 gaps, so lines at Y 100, 114 and 128 give [14, 14].
			double previous = ᜀ(0).ᜂ().Y;
			for (int i = 1; i < dwd(); i++)
			{
				double y = ᜀ(i).ᜂ().Y;
				gaps.Add(y - previous);
				previous = y;
			}
		}
		return gaps;
	}

	internal int IndexOfGapBefore(cu A_0)
	{
		for (int i = 1; i < dwd(); i++)
		{
			PointF location = ᜀ(i).ᜂ();
			if (location.Y == A_0.ᜂ().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float GetLineSpacing()
	{
		double spacing = 0d;
		if (dwd() > 1)
		{
			spacing = sprᩊ.ᜀ(GetLineGaps());
			spacing *= 2d;
			// Doubling before rounding snaps the value to halves: 13.3 gives 26.6, then 27, then
			// 13.5. Math.Round rounds midpoints to even, so 26.5 becomes 26.
			spacing = Math.Round(spacing);
			spacing /= 2d;
		}
		else if (ᜦ() != null)
		{
			LayoutParagraph parent = ᜦ() as LayoutParagraph;
			if (parent != null)
			{
				ArrayList gaps = parent.GetLineGaps();
				int index = parent.IndexOfGapBefore(this);
				if (index > -1)
				{
					spacing = (double)gaps[index];
				}
				else
				{
					spacing = parent.GetLineSpacing();
				}
				// When a small gap is smaller than this paragraph's own height, the height is used
				// instead: a gap of 4 with a height of 10 gives 10.
				if (spacing < 6d && ᜆ().Height - spacing > 1d)
				{
					spacing = ᜆ().Height;
				}
			}
		}

		if (spacing == 0d)
		{
			if (dwd() == 1)
			{
				for (int i = 0; i < ᜀ(0).ᜌ(); i++)
				{
					sprἉ item = ᜀ(0).ᜀ(i) as sprἉ;
					if (item == null)
					{
						// Each item counts as its height plus 0.5, while sprἉ items count only as
						// 1.
						spacing = Math.Max(spacing, ᜀ(0).ᜀ(i).ᜆ().Height + 0.5);
					}
					else
					{
						spacing = Math.Max(spacing, 1d);
					}
				}
			}
			if (spacing == 0d)
			{
				spacing = 12d;
			}
		}

		if (spacing < 0d)
		{
			return 0;
		}
		// Truncates the value, so a spacing of 13.5 is returned as 13.
		return (int)spacing;
	}

	internal HorizontalAlignmentEnum GetAlignment()
	{
		return DetectAlignment();
	}

	private HorizontalAlignmentEnum DetectAlignment()
	{
		// Returns Left in every case, without looking at the lines.
		return HorizontalAlignmentEnum.Left;
	}
}
