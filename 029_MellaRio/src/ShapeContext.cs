/*
 * Builds outlines for two diagram shapes. PolygonShape turns a bounding rectangle into a
 * GraphicsPath that traces a five-pointed star, pointing one way or the other depending on the
 * element's arua value. PresetShape2 reads two adjustment values from the element's properties. It
 * combines them with static vertex, segment and guide tables into a geometry in a 21600-unit
 * square. It then hands that geometry to a ShapeRenderer6, set up with the element's angle and
 * flip flags, which draws onto the canvas.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class PolygonShape : ElementRenderer
{
	internal PolygonShape(Canvas A_0, float A_1, float A_2, DiagramShape A_3) : base (A_0, A_1, A_2, A_3)
	{
	}

	/// <summary>
	/// Returns the star outline. Orientation values other than 1 to 4 match no case and give an
	/// empty path.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
	{
        float left = A_0.X;
        float top = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        float inset = 0f;
        inset = height / 2f * 0.4f;
		// Stretches the height so the outer points at angle 90 and at angles 234 and 306 span
		// exactly the rectangle's height, since that span is height/2 times (1 + sin 54).
		height = (float)((double)(2f * height) / (1.0 + Math.Sin(AngleConverter.arxl(54.0))));
		// Widens so the outer points at angles 18 and 162, which lie cos 18 times the half-width
		// from center, span the rectangle's width.
		width = (float)((double)width / Math.Cos(AngleConverter.arxl(18.0)));
        // With inset = 0.2 times the original height, this margin is 0.3H + 6. For H = 100: inset
        // is 20, the stretched height is about 110.6, the margin is 36 and the inner height is
        // about 38.6.
        float margin = A_0.Height / 2f - inset + 6f;
        float innerHeight = height - 2f * margin;
        // Gives the inner points the same width-to-height ratio as the outer ones.
        float innerWidth = innerHeight * width / height;
        // Moves left back by half the added width so the widened star stays centered on the
        // rectangle.
        left = (float)((double)left - (double)width * (1.0 - Math.Cos(AngleConverter.arxl(18.0))) / 2.0);
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        int orientation = element.arua;
        switch (orientation)
		{
		case 1:
		case 4:
			// Each pass adds outer point j, the inner point 36 further on, then outer point j+1,
			// with coordinates truncated to whole numbers. GraphicsPath joins the consecutive
			// lines, so five passes close the star.
			for (int j = 0; j < 5; j++)
			{
				points[0] = new PointF((float)((int)((double)left + (double)width / 2.0 + Math.Cos(AngleConverter.arxl((double)(18 + j * 72))) * (double)width / 2.0)), (float)((int)((double)top + (double)height / 2.0 + -Math.Sin(AngleConverter.arxl((double)(18 + j * 72))) * (double)height / 2.0)));
				points[1] = new PointF((float)((int)((double)left + (double)width / 2.0 + Math.Cos(AngleConverter.arxl((double)(54 + j * 72))) * (double)innerWidth / 2.0)), (float)((int)((double)top + (double)height / 2.0 + -Math.Sin(AngleConverter.arxl((double)(54 + j * 72))) * (double)innerHeight / 2.0)));
				points[2] = new PointF((float)((int)((double)left + (double)width / 2.0 + Math.Cos(AngleConverter.arxl((double)(18 + (j + 1) * 72))) * (double)width / 2.0)), (float)((int)((double)top + (double)height / 2.0 + -Math.Sin(AngleConverter.arxl((double)(18 + (j + 1) * 72))) * (double)height / 2.0)));
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
			}
			break;
		case 2:
		case 3:
			for (int i = 0; i < 5; i++)
			{
				// Same points as above, but each y offset is mirrored within the stretched height,
				// so the star points the opposite way.
				points[0] = new PointF((float)((int)((double)left + (double)width / 2.0 + Math.Cos(AngleConverter.arxl((double)(18 + i * 72))) * (double)width / 2.0)), (float)((int)((double)top + (double)height - ((double)height / 2.0 + -Math.Sin(AngleConverter.arxl((double)(18 + i * 72))) * (double)height / 2.0))));
				points[1] = new PointF((float)((int)((double)left + (double)width / 2.0 + Math.Cos(AngleConverter.arxl((double)(54 + i * 72))) * (double)innerWidth / 2.0)), (float)((int)((double)top + (double)height - ((double)height / 2.0 + -Math.Sin(AngleConverter.arxl((double)(54 + i * 72))) * (double)innerHeight / 2.0))));
				points[2] = new PointF((float)((int)((double)left + (double)width / 2.0 + Math.Cos(AngleConverter.arxl((double)(18 + (i + 1) * 72))) * (double)width / 2.0)), (float)((int)((double)top + (double)height - ((double)height / 2.0 + -Math.Sin(AngleConverter.arxl((double)(18 + (i + 1) * 72))) * (double)height / 2.0))));
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
			}
			break;
		}
        return path;
	}
}

internal class PresetShape2 : ElementRenderer
{
	internal const int UnsetValue = -2147483648;

	private static readonly Point[] s_vertices;

	private static readonly ushort[] s_segmentInfo;

	private static readonly ShapeGuide[] s_pathSegments;

	private static readonly Point[] s_extraPoints;

	/// <summary>
	/// Kept between calls. It is only replaced when the element has properties, so otherwise the
	/// last values, or the initial zeros, are reused.
	/// </summary>
	private int[] adjustValues = new int[]
	{
		0,
		0
	};

	internal PresetShape2(Canvas A_0, float A_1, float A_2, DiagramShape A_3) : base (A_0, A_1, A_2, A_3)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		int left = (int)element.X();
		int top = (int)element.Y();
		int width = (int)element.Width();
		int height = (int)element.Height();
		RectangleF rect = new RectangleF((float)left, (float)top, (float)width, (float)height);
		ArrayList properties = element.arum.aedg;
		int adjust1 = 0;
		int adjust2 = 0;
		// When the list is non-empty, an id that is absent resets its value to 0.
		if (properties.Count > 0)
		{
			foreach (ShapeProperty property in properties)
			{
				// Ids 327 and 328 are the same numbers that the guide entries in s_pathSegments
				// refer to.
				if (property.vpv() == 327)
				{
					adjust1 = Convert.ToInt32(property.vpu());
				}
				else
				{
					if (property.vpv() == 328)
					{
						adjust2 = Convert.ToInt32(property.vpu());
					}
				}
			}
			this.adjustValues = new int[]
			{
				adjust1,
				adjust2
			};
		}
		// Geometry uses a 21600 by 21600 coordinate space. int.MinValue, the same value as
		// UnsetValue, is passed in both trailing slots.
		ShapeGeometry geometry = new ShapeGeometry(PresetShape2.s_vertices, PresetShape2.s_segmentInfo, PresetShape2.s_pathSegments, this.adjustValues, null, 21600, 21600, -2147483648, -2147483648, PresetShape2.s_extraPoints);
		ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.aypk, left, top, width, height, element.Spacing().avfx(), element.Spacing().avgb(), element.Handles().vpp(), geometry);
		renderer.AssignAngle((float)element.Angle());
		// Horizontal flip follows element.Hidden() and vertical flip follows element.Locked(), as
		// written.
		renderer.AssignFlipHorizontal(element.Hidden());
		renderer.AssignFlipVertical(element.Locked());
		renderer.Render(this.canvas, this.element, rect);
	}

	/// <summary>
	/// Runs once and fills the tables that every instance shares. There are no extra points.
	/// </summary>
	static PresetShape2()
	{
		PresetShape2.s_vertices = new Point[]
		{
			new Point(0, 0),
			new Point(-2147483648, 0),
			new Point(-2147483647, -2147483646),
			new Point(-2147483647, -2147483645),
			new Point(-2147483647, -2147483644),
			new Point(-2147483643, -2147483642),
			new Point(-2147483641, -2147483642),
			new Point(-2147483640, -2147483642),
			new Point(21600, -2147483639),
			new Point(21600, 21600)
		};
		PresetShape2.s_segmentInfo = new ushort[]
		{
			8195,
			32768
		};
		PresetShape2.s_pathSegments = new ShapeGuide[]
		{
			new ShapeGuide(8193, 327, 1, 2),
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8193, 328, 1, 4),
			new ShapeGuide(8193, 328, 1, 2),
			new ShapeGuide(8193, 328, 3, 4),
			new ShapeGuide(24578, 327, 1031, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(8194, 327, 21600, 0),
			new ShapeGuide(8194, 1031, 21600, 0),
			new ShapeGuide(8194, 328, 21600, 0)
		};
		PresetShape2.s_extraPoints = new Point[0];
	}
}
