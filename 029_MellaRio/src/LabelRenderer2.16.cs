/*
 * Draws the major and minor tick strokes along one edge of a chart axis whose tick spacing comes
 * from a date scale. The axis edge runs between the two inner corner points. The edge's angle
 * decides whether ticks are vertical strokes on a near-horizontal edge or horizontal strokes on a
 * steeper one. The edge is cut into count equal intervals, and each tick pass walks from corner to
 * corner by a date-derived number of intervals until IsTickInRange fails. A positive offset makes
 * the drawing run a second time with both corners shifted up by that offset.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer2
{
	/// <summary>
	/// Nothing is drawn when both the major and minor tick directions are None, or when
	/// axis.ndb().avlq() is false.
	/// </summary>
	private static void RenderStroke(Canvas context, AxisScale2 axis, int offset)
	{
		ChartData chartData = axis.ncy();
		chartData.GetHeader();
		if (axis.__n3fdba35f04dc8c462986c992() == Direction.None && axis.__n4523540f1504cd17100c4835() == Direction.None)
		{
			return;
		}
		if (!axis.ndb().avlq())
		{
			return;
		}
		PointF[] array = ChartLayout.GetInnerCorners(chartData);
		double dot;
		// A vertical edge (equal X) gets π/2 directly, which avoids dividing by zero. Otherwise
		// the angle comes from the slope, e.g. corners (0,0) and (100,100) give atan(1) = π/4,
		// rounded to 45 degrees on the next line.
		if (array[1].X == array[0].X)
		{
			dot = Math.PI / 2.0;
		}
		else
		{
			dot = Math.Atan(Math.Abs((array[0].Y - array[1].Y) / (array[1].X - array[0].X)));
		}
		int angle = ChartRenderHelper.RoundToNearestInt(180.0 * dot / Math.PI);
		// HeaderRowHeight is used here as a threshold in degrees; angles at or below it count as
		// horizontal.
		bool isHorizontal = angle <= ChartRenderHelper.HeaderRowHeight;
		int extent = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
		int baseUnit = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
		ScaleInfo scale = axis.__n86e50149658661312a9e0b35();
		int count;
		// count is the number of equal intervals the edge is divided into. This branch adds one
		// interval. The other branch raises zero to one so stepX and stepY below stay finite.
		if (axis.__n5feceb66ffc86f38d952786c() || chartData.GetIsAutoScale())
		{
			count = DiffDatesByUnit(scale, extent, baseUnit, axis.ncy().GetIsLocked()) + 1;
		}
		else
		{
			count = DiffDatesByUnit(scale, extent, baseUnit, axis.ncy().GetIsLocked());
			if (count == 0)
			{
				count = 1;
			}
		}
		// With a negative margin the shift is applied before drawing and offset is cleared, so the
		// loop below draws only once.
		if (chartData.GetMargin() < 0 && offset > 0)
		{
			array[0].Y -= offset;
			array[1].Y -= offset;
			offset = 0;
		}
		// Runs at most twice, because offset is zeroed before the second pass.
		while (true)
		{
			if (isHorizontal)
			{
				bool majorAbove = false;
				bool majorBelow = false;
				// Cross draws on both sides. Inside and Outside pick opposite sides, and a
				// negative margin swaps which side each one means.
				switch (axis.__n3fdba35f04dc8c462986c992())
				{
				case Direction.Cross:
					majorAbove = true;
					majorBelow = true;
					break;
				case Direction.Inside:
					if (chartData.GetMargin() < 0)
					{
						majorBelow = true;
					}
					else
					{
						majorAbove = true;
					}
					break;
				case Direction.Outside:
					if (chartData.GetMargin() < 0)
					{
						majorAbove = true;
					}
					else
					{
						majorBelow = true;
					}
					break;
				}
				PointF start;
				PointF end;
				// When this flag is true the walk starts at the second corner, so ticks are laid
				// out from the other end.
				if (axis.__n2c624232cdd221771294dfbb())
				{
					start = array[1];
					end = array[0];
				}
				else
				{
					start = array[0];
					end = array[1];
				}
				// This is the edge length per interval, e.g. an edge from x=0 to x=200 with count
				// 4 gives stepX = 50.
				float stepX = (end.X - start.X) / count;
				float stepY = (end.Y - start.Y) / count;
				float x = start.X;
				float y = start.Y;
				while (IsTickInRange(x, start.X, end.X))
				{
					if (majorAbove)
					{
						LineStyleRenderer.DrawLineXY(context, x, y - axis.__nef2d127de37b942baad06145(), x, y, axis.ndb());
					}
					if (majorBelow)
					{
						LineStyleRenderer.DrawLineXY(context, x, y, x, y + axis.__nef2d127de37b942baad06145(), axis.ndb());
					}
					// step is how many intervals one major tick spans: the major interval is added
					// to the scale start and the distance is measured back in base units. With
					// step 2 and stepX 50, x advances by 100 per tick.
					int step = DiffDatesByUnit(scale, AddDateInterval(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ncy().GetIsLocked()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ncy().GetIsLocked());
					x += stepX * step;
					y += stepY * step;
				}
				bool minorAbove = false;
				bool minorBelow = false;
				switch (axis.__n4523540f1504cd17100c4835())
				{
				case Direction.Cross:
					minorAbove = true;
					minorBelow = true;
					break;
				case Direction.Inside:
					if (chartData.GetMargin() < 0)
					{
						minorBelow = true;
					}
					else
					{
						minorAbove = true;
					}
					break;
				case Direction.Outside:
					if (chartData.GetMargin() < 0)
					{
						minorAbove = true;
					}
					else
					{
						minorBelow = true;
					}
					break;
				}
				// The minor pass restarts from the same start corner and uses the minor interval
				// for its step.
				x = start.X;
				y = start.Y;
				while (IsTickInRange(x, start.X, end.X))
				{
					if (minorAbove)
					{
						LineStyleRenderer.DrawLineXY(context, x, y - axis.ndi(), x, y, axis.ndb());
					}
					if (minorBelow)
					{
						LineStyleRenderer.DrawLineXY(context, x, y, x, y + axis.ndi(), axis.ndb());
					}
					int step = DiffDatesByUnit(scale, AddDateInterval(axis.__n86e50149658661312a9e0b35(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ncy().GetIsLocked()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ncy().GetIsLocked());
					x += stepX * step;
					y += stepY * step;
				}
			}
			else
			{
				bool majorRight = false;
				bool majorLeft = false;
				// On a steep edge the side is chosen by rotation band: below 90, from 90 to 224,
				// from 225 to 269, and 270 or more. Inside gives right, left, right, left for
				// these bands, and Outside gives the opposite.
				switch (axis.__n3fdba35f04dc8c462986c992())
				{
				case Direction.Cross:
					majorRight = true;
					majorLeft = true;
					break;
				case Direction.Inside:
					if (chartData.GetRotation() < 90)
					{
						majorRight = true;
					}
					else if (chartData.GetRotation() < 225)
					{
						majorLeft = true;
					}
					else if (chartData.GetRotation() >= 270)
					{
						majorLeft = true;
					}
					else
					{
						majorRight = true;
					}
					break;
				case Direction.Outside:
					if (chartData.GetRotation() < 90)
					{
						majorLeft = true;
					}
					else if (chartData.GetRotation() < 225)
					{
						majorRight = true;
					}
					else if (chartData.GetRotation() >= 270)
					{
						majorRight = true;
					}
					else
					{
						majorLeft = true;
					}
					break;
				}
				PointF start;
				PointF end;
				if (axis.__n2c624232cdd221771294dfbb())
				{
					start = array[1];
					end = array[0];
				}
				else
				{
					start = array[0];
					end = array[1];
				}
				float stepX = (end.X - start.X) / count;
				float stepY = (end.Y - start.Y) / count;
				float x = start.X;
				float y = start.Y;
				// The range test uses Y because a steep edge may barely change in X.
				while (IsTickInRange(y, start.Y, end.Y))
				{
					if (majorRight)
					{
						LineStyleRenderer.DrawLineXY(context, x, y, x + axis.__nef2d127de37b942baad06145(), y, axis.ndb());
					}
					if (majorLeft)
					{
						LineStyleRenderer.DrawLineXY(context, x - axis.__nef2d127de37b942baad06145(), y, x, y, axis.ndb());
					}
					int step = DiffDatesByUnit(scale, AddDateInterval(axis.__n86e50149658661312a9e0b35(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ncy().GetIsLocked()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.ncy().GetIsLocked());
					x += stepX * step;
					y += stepY * step;
				}
				bool minorRight = false;
				bool minorLeft = false;
				switch (axis.__n4523540f1504cd17100c4835())
				{
				case Direction.Cross:
					minorRight = true;
					minorLeft = true;
					break;
				case Direction.Inside:
					if (chartData.GetRotation() < 90)
					{
						minorRight = true;
					}
					else if (chartData.GetRotation() < 225)
					{
						minorLeft = true;
					}
					else if (chartData.GetRotation() >= 270)
					{
						minorLeft = true;
					}
					else
					{
						minorRight = true;
					}
					break;
				case Direction.Outside:
					if (chartData.GetRotation() < 90)
					{
						minorLeft = true;
					}
					else if (chartData.GetRotation() < 225)
					{
						minorRight = true;
					}
					else if (chartData.GetRotation() >= 270)
					{
						minorRight = true;
					}
					else
					{
						minorLeft = true;
					}
					break;
				}
				x = start.X;
				y = start.Y;
				while (IsTickInRange(y, start.Y, end.Y))
				{
					if (minorRight)
					{
						LineStyleRenderer.DrawLineXY(context, x, y, x + axis.ndi(), y, axis.ndb());
					}
					if (minorLeft)
					{
						LineStyleRenderer.DrawLineXY(context, x - axis.ndi(), y, x, y, axis.ndb());
					}
					bool isLocked = axis.ncy().GetIsLocked();
					int step = DiffDatesByUnit(scale, AddDateInterval(axis.__n86e50149658661312a9e0b35(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), isLocked), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), isLocked);
					x += stepX * step;
					y += stepY * step;
				}
			}
			// After a pass, a positive offset shifts both corners up and the loop repeats once
			// with offset cleared.
			if (offset <= 0)
			{
				return;
			}
			array[0].Y -= offset;
			array[1].Y -= offset;
			offset = 0;
		}
	}

	/// <summary>
	/// Returns true when value lies between from and to in either direction, or rounds to the same
	/// whole number as either end. That lets float drift near an endpoint still draw the last tick,
	/// e.g. from 0 to 100 with value 100.3 rounds to 100 and passes.
	/// </summary>
	private static bool IsTickInRange(float value, float from, float to)
	{
		return (from <= value && value <= to) || (from >= value && value >= to) || Math.Round(value) == Math.Round(from) || Math.Round(value) == Math.Round(to);
	}
}
