/*
 * Builds FitContext drawing objects for a segment from start to end: a plain styled path, a zigzag
 * with a bar, two parallel zigzags with a bar, or a coil with a bar. The shaped builders measure
 * the segment along one axis only, through AxisLength. They write their points as flat X,Y
 * coordinate arrays wrapped in PointPath and CurvePath, then add a rectangle from AddBar that is
 * centred on the start point's axis line and runs the measured length.
 */
using System.Drawing;

internal class PathBuilder2
{
	/// <summary>
	/// Wraps color and width in a CurveTension and delegates to BuildWithStyle.
	/// </summary>
	internal static FitContext BuildStyled(PointF start, PointF end, float width, ArgbColor color)
	{
		return BuildWithStyle(start, end, new CurveTension(color, width));
	}

	internal static FitContext BuildWithStyle(PointF start, PointF end, CurveTension style)
	{
		FitContext context = FitContext.FromPoints(start, end);
		context.Add(style);
		return context;
	}

	/// <summary>
	/// One zigzag whose step equals width, over a bar that is 1.5 wider than the stroke width.
	/// </summary>
	internal static FitContext BuildArrow(PointF start, PointF end, float width, ArgbColor color, bool horizontal)
	{
		FitContext context = new FitContext(new CurveTension(color));
		float length = AxisLength(start, end, horizontal);
		context.Add(BuildZigzag(start, length, width, horizontal));
		AddBar(context, start, length, width + 1.5f, horizontal);
		return context;
	}

	/// <summary>
	/// Two zigzags at half the step, offset a quarter of width to either side of the axis line,
	/// over the same widened bar as BuildArrow.
	/// </summary>
	internal static FitContext BuildFork(PointF start, PointF end, float width, ArgbColor color, bool horizontal)
	{
		FitContext context = new FitContext(new CurveTension(color));
		float length = AxisLength(start, end, horizontal);
		PointF first;
		PointF second;
		if (!horizontal)
		{
			first = new PointF(start.X - width * 0.25f, start.Y);
			second = new PointF(start.X + width * 0.25f, start.Y);
		}
		else
		{
			first = new PointF(start.X, start.Y - width * 0.25f);
			second = new PointF(start.X, start.Y + width * 0.25f);
		}
		context.Add(BuildZigzag(first, length, width * 0.5f, horizontal));
		context.Add(BuildZigzag(second, length, width * 0.5f, horizontal));
		AddBar(context, start, length, width + 1.5f, horizontal);
		return context;
	}

	/// <summary>
	/// Emits origin, then count - 1 points that advance one step each, starting half a step in, and
	/// alternate +step/2 and -step/2 across the axis. For length 10 and step 4, count is 4: origin,
	/// (+2,+2), (+6,-2), (+10,+2).
	/// </summary>
	private static CurvePath BuildZigzag(PointF origin, float length, float step, bool horizontal)
	{
		CurvePath path = new CurvePath();
		int count = (int)(length / step) + 2;
		float[] coordinates = new float[count * 2];
		coordinates[0] = origin.X;
		coordinates[1] = origin.Y;
		if (horizontal)
		{
			for (int i = 0; i < count - 1; i++)
			{
				coordinates[i * 2 + 2] = origin.X + i * step + step / 2f;
				coordinates[i * 2 + 3] = LongMath.IsEven(i) ? origin.Y + step / 2f : origin.Y - step / 2f;
			}
		}
		else
		{
			for (int i = 0; i < count - 1; i++)
			{
				coordinates[i * 2 + 2] = LongMath.IsEven(i) ? origin.X + step / 2f : origin.X - step / 2f;
				coordinates[i * 2 + 3] = origin.Y + i * step + step / 2f;
			}
		}
		path.Add(new PointPath(coordinates));
		return path;
	}

	/// <summary>
	/// Draws the coil as an outline whose two sides lie size/2 on either side of the axis line,
	/// where size is width + 3, and adds a bar of plain width.
	/// </summary>
	internal static FitContext BuildCoil(PointF start, PointF end, float width, ArgbColor color, bool horizontal)
	{
		FitContext context = new FitContext(new CurveTension(color));
		float size = width + 3f;
		PointF origin = horizontal ? new PointF(start.X - size, start.Y + size / 2f) : new PointF(start.X + size / 2f, start.Y - size);
		CurvePath path = new CurvePath();
		context.Add(path);
		float length = AxisLength(start, end, horizontal);
		float total = length + size * 2f;
		// Two points per unit of the extended length, plus the origin.
		int count = (int)(total * 2f) + 1;
		float[] coordinates = new float[count * 2];
		coordinates[0] = origin.X;
		coordinates[1] = origin.Y;
		int counter = 0;
		if (horizontal)
		{
			float left = origin.X;
			float right = left + size;
			for (int i = 0; i < count - 1; i++)
			{
				// Indices 0 and 1 of each group of four sit on the first side and indices 2 and 3
				// on the other side. Each odd index advances that side by NextStep and keeps the
				// opposite edge exactly size away.
				if ((i & 2) != 2)
				{
					if ((i & 1) == 1)
					{
						left += NextStep(ref counter);
						right = left + size;
					}
					coordinates[i * 2 + 2] = left;
					coordinates[i * 2 + 3] = start.Y + size / 2f;
				}
				else
				{
					if ((i & 1) == 1)
					{
						right += NextStep(ref counter);
						left = right - size;
					}
					coordinates[i * 2 + 2] = right;
					coordinates[i * 2 + 3] = start.Y - size / 2f;
				}
			}
		}
		else
		{
			float top = origin.Y;
			float bottom = top + size;
			for (int i = 0; i < count - 1; i++)
			{
				if ((i & 2) != 2)
				{
					if ((i & 1) == 1)
					{
						top += NextStep(ref counter);
						bottom = top + size;
					}
					coordinates[i * 2 + 2] = start.X + size / 2f;
					coordinates[i * 2 + 3] = top;
				}
				else
				{
					if ((i & 1) == 1)
					{
						bottom += NextStep(ref counter);
						top = bottom - size;
					}
					coordinates[i * 2 + 2] = start.X - size / 2f;
					coordinates[i * 2 + 3] = bottom;
				}
			}
		}
		path.Add(new PointPath(coordinates));
		AddBar(context, start, length, width, horizontal);
		return context;
	}

	/// <summary>
	/// Counter values 1 to 4 yield 0.75 and values 5 and 6 yield 2.25. Value 6 resets the counter,
	/// so each cycle of six steps advances by 7.5 in total.
	/// </summary>
	private static float NextStep(ref int counter)
	{
		counter++;
		if (counter % 5 == 0)
		{
			return 2.25f;
		}
		if (counter % 6 == 0)
		{
			counter = 0;
			return 2.25f;
		}
		return 0.75f;
	}

	/// <summary>
	/// The rectangle starts at start, spans length along the axis and is thickness wide, centred
	/// across it.
	/// </summary>
	private static void AddBar(FitContext context, PointF start, float length, float thickness, bool horizontal)
	{
		RectangleF bounds;
		if (horizontal)
		{
			bounds = new RectangleF(start.X, start.Y - thickness / 2f, length, thickness);
		}
		else
		{
			bounds = new RectangleF(start.X - thickness / 2f, start.Y, thickness, length);
		}
		context.Add(FitContext.FromRectangle(bounds));
	}

	/// <summary>
	/// Signed distance along the chosen axis; the other coordinate of end is ignored.
	/// </summary>
	private static float AxisLength(PointF start, PointF end, bool horizontal)
	{
		if (horizontal)
		{
			return end.X - start.X;
		}
		return end.Y - start.Y;
	}
}
