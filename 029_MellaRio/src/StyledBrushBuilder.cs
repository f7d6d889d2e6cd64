/*
 * Builds a GDI+ gradient brush from a GradientFill. CreateBrush widens the path by the pen when
 * one is given, takes its bounds and asks CreateColorBlend for sorted, end-padded stop colors and
 * positions. Placement then selects a LinearGradientBrush at the fill's Angle, a PathGradientBrush
 * over the ellipse or rectangle from CreateGradientPath for Rectangle and Circle, or one over the
 * path itself. Pick decides whether that generated shape is centered or anchored at a corner.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StyledBrushBuilder
{
	private GradientFill gradientFill;

	internal StyledBrushBuilder(GradientFill fill)
	{
		gradientFill = fill;
	}

	internal Brush CreateBrush(GraphicsPath path, Pen pen, Worksheet2 worksheet, bool option, float brightness)
	{
		if (pen != null)
		{
			// Widening changes the caller's path, so the bounds and the default brush include the
			// stroke.
			path.Widen(pen);
		}
		RectangleF rectangleF = path.GetBounds();
		if (rectangleF.Width <= 0f || rectangleF.Height <= 0f)
		{
			// Degenerate bounds give a solid Color.Empty brush instead of a gradient.
			return new SolidBrush(Color.Empty);
		}
		ColorBlend colorBlend = CreateColorBlend(worksheet, brightness);
		PathGradientBrush pathGradientBrush;
		switch (gradientFill.Placement())
		{
		case SizeMode.Linear:
			// Red and Green are placeholders that InterpolationColors overrides; the fill's Angle
			// sets the direction.
			return new LinearGradientBrush(rectangleF, Color.Red, Color.Green, gradientFill.Angle())
			{
				InterpolationColors = colorBlend
			};
		case SizeMode.Rectangle:
		{
			GraphicsPath path2 = CreateGradientPath(rectangleF);
			pathGradientBrush = new PathGradientBrush(path2);
			path2.Dispose();
			pathGradientBrush.InterpolationColors = colorBlend;
			return pathGradientBrush;
		}
		case SizeMode.Circle:
		{
			GraphicsPath path1 = CreateGradientPath(rectangleF);
			pathGradientBrush = new PathGradientBrush(path1);
			path1.Dispose();
			pathGradientBrush.InterpolationColors = colorBlend;
			return pathGradientBrush;
		}
		default:
			return new PathGradientBrush(path)
			{
				InterpolationColors = colorBlend
			};
		}
	}

	private ColorBlend CreateColorBlend(Worksheet2 worksheet, float brightness)
	{
		ArrayList arrayList = new ArrayList();
		arrayList.AddRange(gradientFill.Stops());
		PositionComparer positionComparer = new PositionComparer();
		// Sorting by PositionComparer puts the stops in rising position order before padding and
		// reversal.
		arrayList.Sort(positionComparer);
		int count = arrayList.Count;
		ArrayList arrayList2 = new ArrayList();
		ArrayList arrayList3 = new ArrayList();
		for (int num = 0; num < count; num++)
		{
			ColorTint colorTint = (ColorTint)arrayList[num];
			int num2 = colorTint.Styles.GetRgb(worksheet.Document());
			int num3 = num2 & 0xFF;
			int num4 = (num2 & 0xFF00) >> 8;
			int num5 = (num2 & 0xFF0000) >> 16;
			Color color = Color.FromArgb(colorTint.GetPercent() * 255 / 100, Math.Min(255, (int)((float)num3 * brightness)), Math.Min(255, (int)((float)num4 * brightness)), Math.Min(255, (int)((float)num5 * brightness)));
			Color color2 = colorTint.CellColor.Color;
			int num6 = color2.R;
			Color color3 = colorTint.CellColor.Color;
			int num7 = color3.G;
			Color color4 = colorTint.CellColor.Color;
			int num8 = color4.B;
			// Alpha is GetPercent as a share of 255 with integer division, so 50 gives 127; each
			// channel is scaled by brightness, truncated and capped at 255.
			color = Color.FromArgb(colorTint.GetPercent() * 255 / 100, Math.Min(255, (int)((float)num6 * brightness)), Math.Min(255, (int)((float)num7 * brightness)), Math.Min(255, (int)((float)num8 * brightness)));
			// GetSeconds is a percentage: 40 becomes position 0.4.
			float num9 = (float)((double)colorTint.GetSeconds() / 100.0);
			arrayList2.Add(color);
			arrayList3.Add(num9);
			// Ends are padded with copies of the first and last colors so positions span 0 to 1; a
			// lone stop at 40 yields positions 0, 0.4 and 1, all in its color.
			if (num == 0 && num9 != 0f)
			{
				arrayList2.Insert(0, color);
				arrayList3.Insert(0, 0);
			}
			if (num == count - 1 && num9 != 1f)
			{
				arrayList2.Add(color);
				arrayList3.Add(1);
			}
		}
		Color[] array = new Color[arrayList2.Count];
		float[] array2 = new float[arrayList3.Count];
		// Path gradients run from boundary (0) to center (1), so non-linear placements reverse and
		// flip the list: 0, 0.4, 1 becomes 0, 0.6, 1, with the first stop's color nearest the
		// center.
		bool flag = gradientFill.Placement() != SizeMode.Linear;
		for (int num10 = 0; num10 < arrayList2.Count; num10++)
		{
			int num11 = flag ? (arrayList2.Count - 1 - num10) : num10;
			Color color5 = (Color)arrayList2[num11];
			float num12 = (float)Convert.ToDouble(arrayList3[num11]);
			array[num10] = color5;
			array2[num10] = flag ? (1f - num12) : num12;
		}
		ColorBlend result = new ColorBlend();
		result.Colors = array;
		result.Positions = array2;
		return result;
	}

	private GraphicsPath CreateGradientPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		if (gradientFill.Pick() == ReasonKind.Center)
		{
			if (gradientFill.Placement() != SizeMode.Rectangle)
			{
				// A centered circle of radius half the diagonal passes through the bounds'
				// corners; 60 by 80 gives 50.
				float num = (float)Math.Sqrt((double)(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f));
				PointF pointF = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
				graphicsPath.AddEllipse(pointF.X - num, pointF.Y - num, 2f * num, 2f * num);
			}
			else
			{
				graphicsPath.AddRectangle(bounds);
			}
			return graphicsPath;
		}
		// Any Pick other than the three tested corners anchors the shape at the top-right.
		PointF location;
		if (gradientFill.Pick() == ReasonKind.BottomLeft)
		{
			location = new PointF(bounds.Left, bounds.Bottom);
		}
		else if (gradientFill.Pick() == ReasonKind.BottomRight)
		{
			location = new PointF(bounds.Right, bounds.Bottom);
		}
		else if (gradientFill.Pick() == ReasonKind.TopLeft)
		{
			location = new PointF(bounds.Left, bounds.Top);
		}
		else
		{
			location = new PointF(bounds.Right, bounds.Top);
		}
		if (gradientFill.Placement() != SizeMode.Rectangle)
		{
			float num2 = (float)Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
			graphicsPath.AddEllipse(location.X - num2, location.Y - num2, 2f * num2, 2f * num2);
		}
		else
		{
			// A rectangle twice the bounds' size centered on the corner, so the bounds are one
			// quarter of it.
			RectangleF rect = RectangleF.Empty;
			rect.X = location.X - bounds.Width;
			rect.Y = location.Y - bounds.Height;
			rect.Width = 2f * bounds.Width;
			rect.Height = 2f * bounds.Height;
			graphicsPath.AddRectangle(rect);
		}
		return graphicsPath;
	}
}
