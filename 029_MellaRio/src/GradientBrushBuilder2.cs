/*
 * Builds a GDI+ brush that paints a gradient over a path. CreateBrush widens the path by the pen
 * if one is given, takes its bounds and asks CreateColorBlend to turn the stops into a sorted,
 * brightness-scaled ColorBlend running from 0 to 1. Linear fills get a LinearGradientBrush at
 * Angle. Rectangle and circle fills get a PathGradientBrush over a shape that CreateGradientPath
 * builds from the bounds and Direction, and other kinds use the path itself. Path brushes get the
 * blend reversed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GradientBrushBuilder2 : BrushBuilderBase
{
	private FillKind fillType;

	private float angle;

	private GradientStopCollection stops;

	private GradientAngle direction;

	internal GradientBrushBuilder2()
	{
		fillType = FillKind.Linear;
		angle = 0f;
		stops = new GradientStopCollection();
		direction = GradientAngle.Center;
	}

	public FillKind FillType
	{
		get
		{
			return fillType;
		}
		set
		{
			fillType = value;
		}
	}

	public float Angle
	{
		get
		{
			return angle;
		}
		set
		{
			angle = value;
		}
	}

	internal GradientStopCollection Stops
	{
		get
		{
			return stops;
		}
	}

	public IColorPalette2 BlendStops
	{
		get
		{
			return stops;
		}
	}

	public GradientAngle Direction
	{
		get
		{
			return direction;
		}
		set
		{
			direction = value;
		}
	}

	internal Brush CreateBrush(GraphicsPath path, Pen pen, bool useFill, float brightness)
	{
		if (pen != null)
		{
			// Widen changes the caller's path in place, so the bounds and any path-based brush
			// follow the stroke outline instead of the original shape.
			path.Widen(pen);
		}
		RectangleF bounds = GraphicsUtilities.GetPathBounds(path);
		// A gradient needs an area with positive width and height, so a flat path falls back to a
		// solid brush with an empty color.
		if (bounds.Width <= 0f || bounds.Height <= 0f)
		{
			return new SolidBrush(Color.Empty);
		}
		ColorBlend blend = CreateColorBlend(brightness);
		if (FillType == FillKind.Linear)
		{
			LinearGradientBrush linearBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, (float)Angle);
			linearBrush.InterpolationColors = blend;
			return linearBrush;
		}
		PathGradientBrush pathBrush;
		if (FillType == FillKind.Rectangle || FillType == FillKind.Circle)
		{
			GraphicsPath gradientPath = CreateGradientPath(bounds);
			pathBrush = new PathGradientBrush(gradientPath);
			gradientPath.Dispose();
		}
		else
		{
			pathBrush = new PathGradientBrush(path);
		}
		pathBrush.InterpolationColors = blend;
		return pathBrush;
	}

	/// <summary>
	/// Sorting a copy of the stops leaves the stored order in the collection untouched.
	/// </summary>
	private ColorBlend CreateColorBlend(float brightness)
	{
		ArrayList sortedStops = new ArrayList();
		for (int index = 0; index < stops.Count; index++)
		{
			sortedStops.Add(stops[index]);
		}
		sortedStops.Sort(new ItemComparer2());
		int count = sortedStops.Count;
		ArrayList colors = new ArrayList();
		ArrayList positions = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			IColorStyle stop = (IColorStyle)sortedStops[i];
			Color stopColor = stop.GetColor();
			// Brightness scales RGB but keeps alpha; a value above 1 is capped at 255 per channel.
			Color color = Color.FromArgb(stopColor.A, Math.Min(255, (int)(stopColor.R * brightness)), Math.Min(255, (int)(stopColor.G * brightness)), Math.Min(255, (int)(stopColor.B * brightness)));
			// A stop's width is read as a percentage, so a width of 25 gives position 0.25.
			float position = (float)(stop.GetWidth() / 100f);
			colors.Add(color);
			positions.Add(position);
			// A ColorBlend must start at 0 and end at 1, so the end colors are repeated there:
			// stops at 20 and 70 give 0, 0.2, 0.7, 1, and a single stop at 50 gives 0, 0.5, 1.
			if (i == 0 && position != 0f)
			{
				colors.Insert(0, color);
				positions.Insert(0, 0);
			}
			if (i == count - 1 && position != 1f)
			{
				colors.Add(color);
				positions.Add(1);
			}
		}
		Color[] blendColors = new Color[colors.Count];
		float[] blendPositions = new float[positions.Count];
		// A path gradient counts position 0 at its outer edge. So for non-linear fills the entries
		// are read backwards and each position is mirrored, and the first stop lands at the
		// center: 0, 0.2, 0.7, 1 becomes 0, 0.3, 0.8, 1.
		bool reversed = FillType != FillKind.Linear;
		for (int w = 0; w < colors.Count; w++)
		{
			int source = reversed ? colors.Count - 1 - w : w;
			Color color = (Color)colors[source];
			// The list holds boxed floats and the boxed ints 0 and 1 from the padding, so Convert
			// is used because a direct float unbox of an int would throw.
			float position = (float)Convert.ToDouble(positions[source]);
			blendColors[w] = color;
			blendPositions[w] = reversed ? 1f - position : position;
		}
		ColorBlend blend = new ColorBlend();
		blend.Colors = blendColors;
		blend.Positions = blendPositions;
		return blend;
	}

	private GraphicsPath CreateGradientPath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		if (Direction == GradientAngle.Center)
		{
			if (FillType != FillKind.Rectangle)
			{
				// Half the diagonal reaches every corner from the center, so the circle covers the
				// bounds: 60 by 80 gives radius 50.
				float radius = (float)Math.Sqrt((double)(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f));
				PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
				path.AddEllipse(center.X - radius, center.Y - radius, 2f * radius, 2f * radius);
			}
			else
			{
				path.AddRectangle(bounds);
			}
			return path;
		}
		// Every direction other than the three corners tested here falls through to the top-right
		// corner.
		PointF origin = PointF.Empty;
		if (Direction == GradientAngle.BottomLeft)
		{
			origin = new PointF(bounds.Left, bounds.Bottom);
		}
		else if (Direction == GradientAngle.BottomRight)
		{
			origin = new PointF(bounds.Right, bounds.Bottom);
		}
		else if (Direction == GradientAngle.TopLeft)
		{
			origin = new PointF(bounds.Left, bounds.Top);
		}
		else
		{
			origin = new PointF(bounds.Right, bounds.Top);
		}
		if (FillType != FillKind.Rectangle)
		{
			// The full diagonal reaches the opposite corner: 60 by 80 gives radius 100.
			float radius = (float)Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
			path.AddEllipse(origin.X - radius, origin.Y - radius, 2f * radius, 2f * radius);
		}
		else
		{
			// The rectangle is centered on the corner and is twice the bounds in each dimension,
			// so the bounds fill one quarter of it and the opposite corner sits on its edge.
			RectangleF area = RectangleF.Empty;
			area.X = origin.X - bounds.Width;
			area.Y = origin.Y - bounds.Height;
			area.Width = 2f * bounds.Width;
			area.Height = 2f * bounds.Height;
			path.AddRectangle(area);
		}
		return path;
	}

	/// <summary>
	/// A null argument is never equal. Angle is compared exactly, and the stops are compared last.
	/// </summary>
	internal bool IsEqual(GradientBrushBuilder2 other)
	{
		if (other == null)
		{
			return false;
		}
		if (FillType != other.FillType)
		{
			return false;
		}
		if (Angle != other.Angle)
		{
			return false;
		}
		if (Direction != other.Direction)
		{
			return false;
		}
		return Stops.IsEqual(other.Stops);
	}
}
