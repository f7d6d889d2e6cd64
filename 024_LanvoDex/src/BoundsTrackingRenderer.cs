/*
 * Works out the bounding box of everything a metafile page would draw, without drawing it. Most
 * drawing overrides reduce their shape to a few points, pass them through the shared
 * jcz().roo().rnc() call and widen four running extremes by half the current pen width.
 * Rectangles, ellipses, regions and images give two opposite corners. Arcs give their endpoints
 * plus edge midpoints chosen by the quadrants of those endpoints, and text gives the four corners
 * of its own transformed box. Records that cannot be measured throw InvalidOperationException, and
 * GetBounds reads the extremes at any point.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class BoundsTrackingRenderer : GdiRecorderBase
{
	internal BoundsTrackingRenderer(PageContext3 context, bool flag)
		: base(context, flag)
	{

	}

	/// <summary>
	/// The extremes start inverted, with each max at float.MinValue and each min at float.MaxValue,
	/// so the first ExtendBounds call replaces all four.
	/// </summary>
	float maxY = float.MinValue;

	float minX = float.MaxValue;

	float maxX = float.MinValue;

	float minY = float.MaxValue;

	/// <summary>
	/// If no point has been recorded, left and top are float.MaxValue and right and bottom are
	/// float.MinValue, so the rectangle has negative width and height.
	/// </summary>
	internal System.Drawing.RectangleF GetBounds()
	{
		return System.Drawing.RectangleF.FromLTRB(minX, minY, maxX, maxY);
	}

	/// <summary>
	/// Text is measured from its own box and matrix, with no pen padding.
	/// </summary>
	internal override void DrawText(System.Drawing.PointF origin, string text, System.Drawing.SizeF[] characterSizes, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
	{
		AddTextBounds(origin, text, characterSizes, graphicsMode, scaleX, scaleY);
	}

	/// <summary>
	/// The point is padded by the current pen's half width, not by anything taken from the brush or
	/// color.
	/// </summary>
	internal override void DrawPointWithBrush(System.Drawing.PointF point, ColorValue color)
	{
		AddTransformedPoint(point, GetHalfPenWidth());
	}

	/// <summary>
	/// The segment runs from the point returned by jcz().ron() to the target, and both ends go
	/// through the same transform call and padding.
	/// </summary>
	internal override void DrawLineTo(System.Drawing.PointF point)
	{
		float a = GetHalfPenWidth();
		AddTransformedPoints(new System.Drawing.PointF[]
			{jcz().ron(), point}, a);
	}

	internal override void DrawRectangle(System.Drawing.RectangleF rectangle)
	{
		AddRectangle(rectangle);
	}

	internal override void StrokeRectangle(System.Drawing.RectangleF rectangle)
	{
		AddRectangle(rectangle);
	}

	internal override void OutlineRectangle(System.Drawing.RectangleF rectangle)
	{
		AddRectangle(rectangle);
	}

	/// <summary>
	/// Only the region's bounds count; the pen and brush arguments are unused, and the padding
	/// comes from the current pen.
	/// </summary>
	internal override void DrawGeometry(MetafileRegion region, Pen2 pen, Brush2 brush)
	{
		AddRectangle(region.Bounds());
	}

	internal override void DrawPolyline(System.Drawing.PointF[] points)
	{
		AddTransformedPoints(points, GetHalfPenWidth());
	}

	internal override void DrawCurve(System.Drawing.PointF[] points)
	{
		AddTransformedPoints(points, GetHalfPenWidth());
	}

	/// <summary>
	/// Each polyline is added separately, and an empty one adds nothing.
	/// </summary>
	internal override void DrawPolylines(System.Drawing.PointF[][] polylines)
	{
		ExpandPolylines(polylines, GetHalfPenWidth());
	}

	internal override void DrawPolygon(System.Drawing.PointF[] points)
	{
		AddTransformedPoints(points, GetHalfPenWidth());
	}

	internal override void OutlinePolylines(System.Drawing.PointF[][] polylines)
	{
		ExpandPolylines(polylines, GetHalfPenWidth());
	}

	internal override void DrawArc(System.Drawing.RectangleF rectangle, System.Drawing.PointF start, System.Drawing.PointF end)
	{
		AddArc(rectangle, start, end);
	}

	/// <summary>
	/// The ellipse is measured by its whole bounding rectangle.
	/// </summary>
	internal override void DrawEllipse(System.Drawing.RectangleF rectangle)
	{
		AddRectangle(rectangle);
	}

	internal override void FillRectangleSegment(System.Drawing.RectangleF rectangle, System.Drawing.PointF start, System.Drawing.PointF end)
	{
		AddArc(rectangle, start, end);
	}

	internal override void OutlineRectangleSegment(System.Drawing.RectangleF rectangle, System.Drawing.PointF start, System.Drawing.PointF end)
	{
		AddArc(rectangle, start, end);
	}

	/// <summary>
	/// The corner size is ignored; rounded corners stay within the full rectangle anyway.
	/// </summary>
	internal override void DrawRectangleSized(System.Drawing.RectangleF rectangle, System.Drawing.SizeF cornerSize)
	{
		AddRectangle(rectangle);
	}

	/// <summary>
	/// Only the destination rectangle counts, since that is where the image lands on the page.
	/// </summary>
	internal override void DrawRectangleImage(System.Drawing.RectangleF source, System.Drawing.RectangleF destination, byte[] imageData)
	{
		AddRectangle(destination);
	}

	/// <summary>
	/// Throwing here aborts the whole bounds pass instead of returning a partial box.
	/// </summary>
	internal override void DrawBitmapUnsupported(System.Drawing.RectangleF source, System.Drawing.RectangleF destination, TransformMatrix transform, byte[] imageData)
	{
		ThrowUnsupported();
	}

	internal override void ReportUnsupportedFill()
	{
		ThrowUnsupported();
	}

	internal override void ReportUnsupportedClip()
	{
		ThrowUnsupported();
	}

	internal override void ReportUnsupportedPath()
	{
		ThrowUnsupported();
	}

	internal override void ReportUnsupportedStroke()
	{
		ThrowUnsupported();
	}

	internal override void ReportUnsupportedText()
	{
		ThrowUnsupported();
	}

	internal override void ReportUnsupportedImage()
	{
		ThrowUnsupported();
	}

	internal override void ReportUnsupportedOperation()
	{
		ThrowUnsupported();
	}

	internal override void ReportUnsupportedRegion(GdiRegionMode regionMode)
	{
		ThrowUnsupported();
	}

	internal override void ReportUnsupportedFillMode(GdiFillMode fillMode)
	{
		ThrowUnsupported();
	}

	/// <summary>
	/// Enabling is ignored, so every record keeps extending the bounds.
	/// </summary>
	public override void SetEnabled(bool enabled)
	{
	}

	static void ThrowUnsupported()
	{
		throw new System.InvalidOperationException(PdfNamedAction.b("󚳋󝿂󡵚≅∙♚✯⚏❽⌠ᘝ᜿ᨑᴥᄺ⸸", 8));
	}

	/// <summary>
	/// The text box spans (0,0) to the measured size. All four corners are mapped by the matrix, so
	/// a rotated or skewed box is still covered.
	/// </summary>
	void AddTextBounds(System.Drawing.PointF origin, string text, System.Drawing.SizeF[] characterSizes, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
	{
		System.Drawing.SizeF a;
		if (characterSizes != null)
		{
			a = SumSizes(characterSizes);
		}
		else
		{
			// Without per-character sizes, the whole string is measured in one call.
			a = jcz().roo().rnk(text);
		}
		TransformMatrix transform = jcz().roo().rnk(origin, a, graphicsMode, scaleX, scaleY);
		System.Drawing.PointF[] corners = new System.Drawing.PointF[4];
		corners[0] = new System.Drawing.PointF(0.0f, 0.0f);
		corners[1] = new System.Drawing.PointF(a.Width, 0.0f);
		corners[2] = new System.Drawing.PointF(0.0f, a.Height);
		corners[3] = new System.Drawing.PointF(a.Width, a.Height);
		// The corners are mapped by this matrix and not by the rnc() call used for shapes, so they
		// go straight to ExpandPoints.
		transform.alhv(corners);
		// Zero padding, because text outlines are not widened by the pen.
		ExpandPoints(corners, 0.0f);
	}

	/// <summary>
	/// SizeF addition adds widths and heights separately. For example, (5,10) plus (6,10) gives
	/// (11,20), and then the value from zap() is added to the height only.
	/// </summary>
	System.Drawing.SizeF SumSizes(System.Drawing.SizeF[] sizes)
	{
		System.Drawing.SizeF ret = new System.Drawing.SizeF(0, 0);
		for (int i = 0; i < sizes.Length; i++)
		{
			ret = ret + sizes[i];
		}

		return new System.Drawing.SizeF(ret.Width, ret.Height + jcz().roo().rni().zap());
	}

	/// <summary>
	/// For X=10, Y=20, Width=30, Height=40, the corners passed are (10,20) and (40,60). With a pen
	/// width of 2, each is padded by 1.
	/// </summary>
	void AddRectangle(System.Drawing.RectangleF rectangle)
	{
		float a = GetHalfPenWidth();
		AddTransformedPoints(new System.Drawing.PointF[]
			{new System.Drawing.PointF(rectangle.X, rectangle.Y), new System.Drawing.PointF(rectangle.X + rectangle.Width,
			 rectangle.Y + rectangle.Height)}, a);
	}

	/// <summary>
	/// The endpoints always count. Edge midpoints are then added according to the pair of quadrants
	/// the endpoints fall in relative to the rectangle's center, from none up to all four.
	/// </summary>
	void AddArc(System.Drawing.RectangleF rectangle, System.Drawing.PointF
		 start, System.Drawing.PointF end)
	{
		float a = GetHalfPenWidth();
		AddTransformedPoints(new System.Drawing.PointF[]{start, end}, a);
		System.Drawing.PointF topLeft = new System.Drawing.PointF(rectangle.X, rectangle.Y);
		System.Drawing.PointF bottomRight = new System.Drawing.PointF(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
		// For a rectangle at (0,0) sized 100 by 50, the center is (50,25).
		System.Drawing.PointF center = new System.Drawing.PointF((topLeft.X + bottomRight.X) / 2, (topLeft.Y + bottomRight.Y) / 2);
		// Both endpoints are made relative to the center so GetQuadrant can classify them by sign.
		start = new System.Drawing.PointF(start.X - center.X, start.Y - center.Y);
		end = new System.Drawing.PointF(end.X - center.X, end.Y - center.Y);
		int startQuadrant = GetQuadrant(start);
		int endQuadrant = GetQuadrant(end);
		switch (startQuadrant)
		{
			case 1:
				switch (endQuadrant)
				{
					case 1:
						// When both ends share a quadrant, this test decides between adding no
						// midpoints and adding all four. The same pattern repeats in every
						// quadrant with its own comparison.
						if (end.X < start.X && end.Y < start.Y)
						{
							return;
						}
						AddTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), a);
						return;

					case 2:
						AddTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), a);
						return;

					case 3:
						AddTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), a);
						return;

					case 4:
						AddTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), a);
						return;

					// GetQuadrant returns only 1 to 4, so its results never reach the default
					// branches.
					default:
						throw new System.InvalidOperationException(PdfNamedAction.b("󚳋󝿂󡵚≅∙♚✯⚏❽⌠ᘝ᜿ᨑᴥᄺ⸸", 19));
				}

			case 2:
				switch (endQuadrant)
				{
					case 1:
						AddTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), a);
						return;

					case 2:
						if (end.X < start.X && end.Y > start.Y)
						{
							return;
						}
						AddTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), a);
						return;

					case 3:
						AddTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), a);
						return;

					case 4:
						AddTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), a);
						return;

					default:
						throw new System.InvalidOperationException(PdfNamedAction.b("󚳋󝿂󡵚≅∙♚✯⚏❽⌠ᘝ᜿ᨑᴥᄺ⸸", 19));
				}

			case 3:
				switch (endQuadrant)
				{
					case 1:
						AddTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), a);
						return;

					case 2:
						AddTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), a);
						return;

					case 3:
						if (end.X > start.X && end.Y > start.Y)
						{
							return;
						}
						AddTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), a);
						return;

					case 4:
						AddTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), a);
						return;

					default:
						throw new System.InvalidOperationException(PdfNamedAction.b("󚳋󝿂󡵚≅∙♚✯⚏❽⌠ᘝ᜿ᨑᴥᄺ⸸", 19));
				}

			case 4:
				switch (endQuadrant)
				{
					case 1:
						AddTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), a);
						return;

					case 2:
						AddTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), a);
						return;

					case 3:
						AddTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), a);
						return;

					case 4:
						if (end.X > start.X && end.Y < start.Y)
						{
							return;
						}
						AddTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), a);
						AddTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), a);
						return;

					default:
						throw new System.InvalidOperationException(PdfNamedAction.b("󚳋󝿂󡵚≅∙♚✯⚏❽⌠ᘝ᜿ᨑᴥᄺ⸸", 19));
				}

			default:
				throw new System.InvalidOperationException(PdfNamedAction.b("󚳋󝿂󡵚≅∙♚✯⚏❽⌠ᘝ᜿ᨑᴥᄺ⸸", 19));
		}
	}

	/// <summary>
	/// Axis points are assigned to exactly one quadrant: (3,0) is 1, (0,5) is 2, (-2,0) is 3, and
	/// (0,-4) and the center (0,0) are 4.
	/// </summary>
	static int GetQuadrant(System.Drawing.PointF
		 point)
	{
		if (point.X > 0 && point.Y >= 0)
		{
			return 1;
		}
		if (point.X <= 0 && point.Y > 0)
		{
			return 2;
		}
		if (point.X < 0 && point.Y <= 0)
		{
			return 3;
		}
		return 4;
	}

	/// <summary>
	/// A pen with yzh() of 3 gives 1.5. With no pen, shapes are tracked by their bare points.
	/// </summary>
	float GetHalfPenWidth()
	{
		Pen2 pen = jcz().roo().rnf();
		if (pen != null)
		{
			return pen.yzh() / 2;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// The call works on an array, so the point is wrapped in one and read back after the call.
	/// </summary>
	internal void AddTransformedPoint(System.Drawing.PointF point, float halfWidth)
	{
		System.Drawing.PointF[] points = new System.Drawing.PointF[1];
		points[0] = point;
		jcz().roo().rnc().__n6b86b273ff34fce19d6b804e(points);
		point = points[0];
		ExtendBounds(point, halfWidth);
	}

	/// <summary>
	/// The caller's array is passed directly to the call before each point extends the bounds.
	/// </summary>
	internal void AddTransformedPoints(System.Drawing.PointF[] points, float halfWidth)
	{
		jcz().roo().rnc().__n6b86b273ff34fce19d6b804e(points);
		for (int i = 0; i < points.Length; i++)
		{
			ExtendBounds(points[i], halfWidth);
		}

	}

	internal void ExpandPolylines(System.Drawing.PointF[][] polylines, float halfWidth)
	{
		for (int i = 0; i < polylines.Length; i++)
		{
			AddTransformedPoints(polylines[i], halfWidth);
		}

	}

	/// <summary>
	/// Unlike AddTransformedPoints, this skips the rnc() call and expects points already in final
	/// coordinates, as AddTextBounds supplies.
	/// </summary>
	internal void ExpandPoints(System.Drawing.PointF[] points, float halfWidth)
	{
		for (int i = 0; i < points.Length; i++)
		{
			ExtendBounds(points[i], halfWidth);
		}
	}

	/// <summary>
	/// Starting from the initial extremes, point (5,7) with half width 1 sets minX=4, minY=6,
	/// maxX=6 and maxY=8.
	/// </summary>
	void ExtendBounds(System.Drawing.PointF point, float halfWidth)
	{
		minX = Math.Min(minX, point.X - halfWidth);
		minY = Math.Min(minY, point.Y - halfWidth);
		maxX = Math.Max(maxX, point.X + halfWidth);
		maxY = Math.Max(maxY, point.Y + halfWidth);
	}
}
