/*
 * Computes enlarged bounding rectangles for a shape from its line settings in aosk(), so that the
 * line's end decorations fit inside. ComputeElementBounds picks a single cap kind and grows the
 * base rectangle aosi() by fixed multiples of the line width. It grows the height when aosb()
 * exceeds aosd() and the width otherwise. ComputeContentBounds instead gets per-end extents from
 * AdjustEdgeOffsets and adds overflow from an adjustment value read from aorn. Both keep the
 * origin at aosf(), aosg().
 */
using System;
using System.Drawing;

internal partial struct CapRenderer
{
	internal static RectangleF ComputeElementBounds(ShapeStyle5 A_0)
	{
		RectangleF result = default(RectangleF);
		bool hasStartCap = false;
		bool hasEndCap = false;
		StateKind capKind = StateKind.None;
		if (A_0.aosk().aiht() != StateKind.None)
		{
			capKind = A_0.aosk().aiht();
			hasStartCap = true;
		}
		// When both ends have a cap, the end kind from aihw() overwrites the start kind, so only
		// one kind drives the switch.
		if (A_0.aosk().aihw() != StateKind.None)
		{
			capKind = A_0.aosk().aihw();
			hasEndCap = true;
		}
		float lineWidth = A_0.aosk().aihs();
		// A width above 1, or NaN, fails this test and returns the default all-zero rectangle.
		if (!(lineWidth <= 1f))
		{
			return result;
		}
		// Doubles growth when both ends are capped; for example, width 1 with two triangle caps
		// adds 4 * 1 * 2 = 8.
		float capFactor = (hasStartCap && hasEndCap) ? 2f : 1f;
		float x = A_0.aosf();
		float y = A_0.aosg();
		RectangleF bounds = A_0.aosi();
		switch (capKind)
		{
		case StateKind.Triangle:
			// A nearly flat shape gets a fixed height; for example, width 100 and lineWidth 1 give
			// 101.5 by 9.
			if (bounds.Height <= lineWidth)
			{
				return new RectangleF(x, y, bounds.Width + lineWidth / 2f + 1f, 9f * lineWidth);
			}
			if (bounds.Width <= lineWidth)
			{
				return new RectangleF(x, y, 9f * lineWidth, bounds.Height);
			}
			// When aosb() exceeds aosd(), the caps add to the height; when aosb() is smaller, they
			// add to the width; when they are equal, nothing is added.
			if (A_0.aosb() > A_0.aosd())
			{
				return new RectangleF(x, y, bounds.Width, bounds.Height + 4f * lineWidth * capFactor);
			}
			if (A_0.aosb() < A_0.aosd())
			{
				return new RectangleF(x, y, bounds.Width + 4f * lineWidth * capFactor, bounds.Height);
			}
			return new RectangleF(x, y, bounds.Width, bounds.Height);
		case StateKind.Stealth:
			if (bounds.Height <= lineWidth)
			{
				return new RectangleF(x, y, bounds.Width + lineWidth / 2f + 1f, 9f * lineWidth);
			}
			if (bounds.Width <= lineWidth)
			{
				return new RectangleF(x, y, 9f * lineWidth, bounds.Height);
			}
			if (A_0.aosb() > A_0.aosd())
			{
				// Stealth always adds 8 * lineWidth and ignores capFactor.
				return new RectangleF(x, y, bounds.Width, bounds.Height + 2f * (4f * lineWidth));
			}
			if (A_0.aosb() < A_0.aosd())
			{
				return new RectangleF(x, y, bounds.Width + 2f * (4f * lineWidth), bounds.Height);
			}
			return new RectangleF(x, y, bounds.Width, bounds.Height);
		case StateKind.Diamond:
			if (bounds.Height <= lineWidth)
			{
				return new RectangleF(x, y, bounds.Width + lineWidth * 5f * capFactor, 12f * lineWidth);
			}
			if (bounds.Width <= lineWidth)
			{
				return new RectangleF(x, y, 12f * lineWidth, bounds.Height + 5f * lineWidth * capFactor);
			}
			// Diamond and Oval grow both dimensions without comparing aosb() and aosd().
			return new RectangleF(x, y, bounds.Width + 2f * (4f * lineWidth), bounds.Height + 2f * (4f * lineWidth));
		case StateKind.Oval:
			if (bounds.Height <= lineWidth)
			{
				return new RectangleF(x, y, bounds.Width + lineWidth * 5f * capFactor, 12f * lineWidth);
			}
			if (bounds.Width <= lineWidth)
			{
				return new RectangleF(x, y, 12f * lineWidth, bounds.Height + 5f * lineWidth * capFactor);
			}
			return new RectangleF(x, y, bounds.Width + 2f * (5f * lineWidth), bounds.Height + 2f * (5f * lineWidth));
		case StateKind.Open:
			if (bounds.Height <= lineWidth)
			{
				return new RectangleF(x, y, bounds.Width + lineWidth / 2f + 1f, 12f * lineWidth);
			}
			if (bounds.Width <= lineWidth)
			{
				return new RectangleF(x, y, 12f * lineWidth, bounds.Height + lineWidth / 2f + 1f);
			}
			if (A_0.aosb() > A_0.aosd())
			{
				// Open adds a constant 10 to the width and 2 to the height on top of the
				// width-scaled growth.
				return new RectangleF(x, y, bounds.Width + 10f, bounds.Height + 2f + 2f * (4f * lineWidth));
			}
			if (A_0.aosb() < A_0.aosd())
			{
				return new RectangleF(x, y, bounds.Width + 2f * (4f * lineWidth), bounds.Height);
			}
			return new RectangleF(x, y, bounds.Width, bounds.Height);
		// Covers None and any kind not listed above.
		default:
			if (bounds.Height <= lineWidth)
			{
				return new RectangleF(x, y, bounds.Width + lineWidth / 2f + 1f, 2f * lineWidth);
			}
			if (bounds.Width <= lineWidth)
			{
				return new RectangleF(x, y, 2f * lineWidth, bounds.Height);
			}
			if (A_0.aosb() > A_0.aosd())
			{
				return new RectangleF(x, y, bounds.Width, bounds.Height + 4f * lineWidth * capFactor);
			}
			if (A_0.aosb() < A_0.aosd())
			{
				return new RectangleF(x, y, bounds.Width + 4f * lineWidth * capFactor, bounds.Height);
			}
			return new RectangleF(x, y, bounds.Width, bounds.Height);
		}
	}

	internal static RectangleF ComputeContentBounds(ShapeStyle5 A_0)
	{
		float startExtent = 0f;
		float capInset = 0f;
		float endExtent = 0f;
		float extraWidth = 0f;
		float extraHeight = 0f;
		float adjustment = 0f;
		if (A_0.aorn != null)
		{
			float span = (A_0.aosb() > A_0.aosd()) ? A_0.aosb() : A_0.aosd();
			// Centres the first aorn value at 50000 and scales it by the larger of aosb() and
			// aosd(); for example, 75000 with a span of 200 gives 50.
			adjustment = span * (Convert.ToSingle(A_0.aorn.ktl[0]) - 50000f) / 100000f;
		}
		if (A_0.aosk().aiht() != StateKind.None)
		{
			// AdjustEdgeOffsets writes through ref into the shared capInset and the extent for
			// this end.
			AdjustEdgeOffsets(A_0.aosk().aiht(), A_0.aosk().aihu(), A_0.aosk().aihv(), A_0.aosk(), ref capInset, ref startExtent);
		}
		if (A_0.aosk().aihw() != StateKind.None)
		{
			AdjustEdgeOffsets(A_0.aosk().aihw(), A_0.aosk().aihx(), A_0.aosk().Shadow(), A_0.aosk(), ref capInset, ref endExtent);
		}
		if (A_0.aosb() > A_0.aosd())
		{
			float lineWidth = A_0.aosk().aihs();
			// If aosd() is smaller than either extent, the larger extent is doubled instead of the
			// two being summed.
			if (A_0.aosd() < startExtent || A_0.aosd() < endExtent)
			{
				extraHeight += lineWidth + 2f * ((startExtent > endExtent) ? startExtent : endExtent);
			}
			else
			{
				extraHeight += lineWidth + startExtent + endExtent;
			}
			// Only the part beyond half of aosb() counts; for example, aosb() 60 and adjustment 50
			// add 20 plus half the line width.
			if (adjustment > A_0.aosb() / 2f || adjustment < -A_0.aosb() / 2f)
			{
				extraWidth += Math.Abs(adjustment) - A_0.aosb() / 2f + lineWidth / 2f;
			}
		}
		else
		{
			float lineWidth = A_0.aosk().aihs();
			extraWidth += lineWidth + startExtent + endExtent;
			if (adjustment > A_0.aosd() / 2f || adjustment < -A_0.aosd() / 2f)
			{
				// The same overflow rule as above, measured against half of aosd() and added to
				// the height.
				extraHeight += Math.Abs(adjustment) - A_0.aosd() / 2f + lineWidth / 2f;
			}
		}
		return new RectangleF(A_0.aosf(), A_0.aosg(), A_0.aosi().Width + extraWidth, A_0.aosi().Height + extraHeight);
	}
}
