/*
 * Turns a gradient description (mode, angle, center or corner shape and color stops) into a GDI+
 * brush. CreateBrush widens the path by the pen when one is given and reads its bounds.
 * CreateColorBlend supplies sorted, end-padded, brightness-scaled stops. Linear mode then gets a
 * LinearGradientBrush at Angle; Rectangle and Circle get a PathGradientBrush over the ellipse or
 * rectangle from CreateGradientPath; any other mode gets one over the path itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GradientBrushBuilder
{
	private GradientMode mode;

	private float angle;

	/// <summary>
	/// StopList and Stops both return this one instance, so callers edit the stops in place.
	/// </summary>
	private StopCollection stops;

	private HyperlinkType shape;

	public GradientMode Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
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

	internal StopCollection StopList
	{
		get
		{
			return stops;
		}
	}

	public StopCollection Stops
	{
		get
		{
			return stops;
		}
	}

	public HyperlinkType Shape
	{
		get
		{
			return shape;
		}
		set
		{
			shape = value;
		}
	}

	internal GradientBrushBuilder()
	{
		mode = GradientMode.Linear;
		angle = 0f;
		stops = new StopCollection();
		shape = HyperlinkType.Center;
	}

	internal Brush CreateBrush(GraphicsPath path, Pen pen, bool option, float brightness)
	{
		// Widening changes the caller's path, so the bounds and the default path brush cover the
		// stroke as well as the interior.
		if (pen != null)
		{
			path.Widen(pen);
		}
		RectangleF rectangleF = GraphicsUtilities.GetPathBounds(path);
		// A zero-width or zero-height area gets a solid Color.Empty brush instead of a gradient.
		if (rectangleF.Width <= 0f || rectangleF.Height <= 0f)
		{
			return new SolidBrush(System.Drawing.Color.Empty);
		}
		ColorBlend colorBlend = CreateColorBlend(brightness);
		switch (Mode)
		{
		case GradientMode.Linear:
		{
			// Red and Green only satisfy the constructor; InterpolationColors replaces them with
			// the stop colors, and Angle is in degrees.
			LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rectangleF, System.Drawing.Color.Red, System.Drawing.Color.Green, Angle);
			linearGradientBrush.InterpolationColors = colorBlend;
			return linearGradientBrush;
		}
		case GradientMode.Rectangle:
		{
			GraphicsPath path2 = CreateGradientPath(rectangleF);
			PathGradientBrush pathGradientBrush2 = new PathGradientBrush(path2);
			path2.Dispose();
			pathGradientBrush2.InterpolationColors = colorBlend;
			return pathGradientBrush2;
		}
		case GradientMode.Circle:
		{
			GraphicsPath path1 = CreateGradientPath(rectangleF);
			PathGradientBrush pathGradientBrush = new PathGradientBrush(path1);
			path1.Dispose();
			pathGradientBrush.InterpolationColors = colorBlend;
			return pathGradientBrush;
		}
		default:
		{
			PathGradientBrush pathGradientBrush3 = new PathGradientBrush(path);
			pathGradientBrush3.InterpolationColors = colorBlend;
			return pathGradientBrush3;
		}
		}
	}

	private ColorBlend CreateColorBlend(float brightness)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < stops.Count; i++)
		{
			arrayList.Add(stops.GetStop(i));
		}
		PositionComparer positionComparer = new PositionComparer();
		// Sorting by PositionComparer makes positions rise through the blend whatever order the
		// collection holds the stops in.
		arrayList.Sort((IComparer)positionComparer);
		int count = arrayList.Count;
		ArrayList arrayList2 = new ArrayList();
		ArrayList arrayList3 = new ArrayList();
		for (int j = 0; j < count; j++)
		{
			ColorScale2 colorScale = (ColorScale2)arrayList[j];
			Color color = colorScale.Tint;
			byte a = color.A;
			Color color2 = colorScale.Tint;
			// Brightness scales red, green and blue but keeps alpha; a value above 1 is capped at 255
			// per channel.
			int red = (int)((float)(int)color2.R * brightness);
			Color color3 = colorScale.Tint;
			int green = (int)((float)(int)color3.G * brightness);
			Color color4 = colorScale.Tint;
			Color color5 = Color.FromArgb(a, Math.Min(255, red), Math.Min(255, green), Math.Min(255, (int)((float)(int)color4.B * brightness)));
			// Scale is a percentage, so 25 becomes position 0.25; the int casts above truncate, so
			// R 201 at brightness 0.5 gives 100.
			float num = (float)(colorScale.Scale / 100f);
			arrayList2.Add(color5);
			arrayList3.Add(num);
			// The blend must span 0 to 1, so the first and last colors are repeated at the ends:
			// stops at 20 and 70 give positions 0, 0.2, 0.7, 1, and a single stop meets both tests
			// and is padded on both sides.
			if (j == 0 && num != 0f)
			{
				arrayList2.Insert(0, color5);
				arrayList3.Insert(0, 0);
			}
			if (j == count - 1 && num != 1f)
			{
				arrayList2.Add(color5);
				arrayList3.Add(1);
			}
		}
		Color[] array = new Color[arrayList2.Count];
		float[] array2 = new float[arrayList3.Count];
		// For a path gradient position 0 is the boundary and 1 the center, so non-linear modes
		// reverse the order and flip each position: 0, 0.2, 0.7, 1 becomes 0, 0.3, 0.8, 1, putting
		// the first stop's color at the center.
		bool flag = Mode != GradientMode.Linear;
		for (int k = 0; k < arrayList2.Count; k++)
		{
			int index = flag ? (arrayList2.Count - 1 - k) : k;
			Color color6 = (Color)arrayList2[index];
			float num2 = (float)Convert.ToDouble(arrayList3[index]);
			array[k] = color6;
			array2[k] = flag ? (1f - num2) : num2;
		}
		ColorBlend obj = new ColorBlend
		{
			Colors = array,
			Positions = array2
		};
		return obj;
	}

	private GraphicsPath CreateGradientPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		if (Shape == HyperlinkType.Center)
		{
			if (Mode != GradientMode.Rectangle)
			{
				// Radius is half the diagonal, so the circle passes through the bounds' corners;
				// 60 by 80 gives radius 50.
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
		PointF location;
		if (Shape == HyperlinkType.BottomLeft)
		{
			location = new PointF(bounds.Left, bounds.Bottom);
		}
		else if (Shape == HyperlinkType.BottomRight)
		{
			location = new PointF(bounds.Right, bounds.Bottom);
		}
		else if (Shape == HyperlinkType.TopLeft)
		{
			location = new PointF(bounds.Left, bounds.Top);
		}
		else
		{
			location = new PointF(bounds.Right, bounds.Top);
		}
		if (Mode != GradientMode.Rectangle)
		{
			// Radius is the full diagonal, so the circle centered on one corner reaches the
			// opposite one; 30 by 40 gives 50.
			float num2 = (float)Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
			graphicsPath.AddEllipse(location.X - num2, location.Y - num2, 2f * num2, 2f * num2);
		}
		else
		{
			// A rectangle twice the bounds' size centered on the chosen corner, so the bounds form
			// one quarter of it and the gradient center sits at that corner.
			RectangleF rect = RectangleF.Empty;
			rect.X = location.X - bounds.Width;
			rect.Y = location.Y - bounds.Height;
			rect.Width = 2f * bounds.Width;
			rect.Height = 2f * bounds.Height;
			graphicsPath.AddRectangle(rect);
		}
		return graphicsPath;
	}

	internal bool IsSameAs(GradientBrushBuilder other)
	{
		if (other == null || Mode != other.Mode || !StopList.Matches(other.StopList) || Shape != other.Shape || Angle != other.Angle || Mode != other.Mode)
		{
			return false;
		}
		return true;
	}
}
