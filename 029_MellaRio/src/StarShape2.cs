/// <summary>
/// Draws a 24-pointed star as a zigzag path. It alternates between points on the outer ellipse of
/// the bounds and points on a smaller inner ellipse, whose size comes from the shape's first adjust
/// value or from a default.
/// </summary>
internal class StarShape2 : ShapeRenderer7
{
	internal StarShape2(Canvas canvas, float x, float y, ShapeStyle5 style) : base(canvas, x, y, style)
	{
	}
	internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
	{
		float innerWidth;
		float innerHeight;

		System.Drawing.Drawing2D.GraphicsPath path;
		System.Drawing.PointF[] points;
		int linkIter;

		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float distance = 0f;
		// The adjust value is in 1/100000 units. In both branches the chosen side works out to the
		// height, so distance = height × adj / 100000. For example, height 100 with the default
		// 38542 gives 38.542.
		if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
		{
			if (width > height)
			{
				float minSide = System.Math.Min(width, height);
				distance = minSide * System.Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
			}
			else
			{
				float maxSide = System.Math.Max(width, height);
				distance = maxSide * System.Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
			}
		}
		else
		{
			if (width > height)
			{
				float minSide = System.Math.Min(width, height);
				distance = minSide * 38542f / 100000f;
			}
			else
			{
				float maxSide = System.Math.Max(width, height);
				distance = maxSide * 38542f / 100000f;
			}
		}
		// With the same height the offset is 11.458, and innerHeight = 2 × distance = 77.084. For
		// a width of 200, innerWidth keeps the aspect ratio at 154.168.
		float innerOffset = bounds.Height / 2f - distance;
		innerHeight = height - 2f * innerOffset;
		innerWidth = innerHeight * width / height;
		path = new System.Drawing.Drawing2D.GraphicsPath();
		points = new System.Drawing.PointF[3];
		// Twenty-four 15° steps cover the full 360°, and each step adds one spike.
		for (linkIter = 0; linkIter < 24; linkIter++)
		{
			// The sine is negated so angles run counterclockwise on screen, where y grows
			// downward. The casts truncate coordinates to whole pixels.
			System.Drawing.PointF startPoint = new System.Drawing.PointF((float)((int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(linkIter * 15)) * (double)width / 2)), (float)((int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians(linkIter * 15)) * (double)height / 2)));
			System.Drawing.PointF endPoint = new System.Drawing.PointF((float)((int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians((linkIter + 1) * 15)) * (double)width / 2)), (float)((int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians((linkIter + 1) * 15)) * (double)height / 2)));
			
			// The inner vertex sits halfway between two outer vertices, at 7.5° plus 15° per step.
			double fard = AngleConverter3.ToRadians(7.5 + linkIter * 15);
			System.Drawing.PointF innerPoint = new System.Drawing.PointF((float)((int)(left + width / 2f + System.Math.Cos(fard) * innerWidth / 2d)), (float)((int)(top + height / 2f + -System.Math.Sin(fard) * innerHeight / 2d)));
			points[0] = startPoint;
			points[2] = endPoint;
			points[1] = innerPoint;
			// Two connected segments form one spike, going outer, then inner, then the next outer
			// point.
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		return path;
	}
}
