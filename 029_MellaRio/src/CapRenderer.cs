/*
 * Turns shape style values into GDI+ drawing objects and draws text for a shape on a Canvas.
 * CreatePen builds the pen in a fixed order: it blends the colour onto white, then sets the dash
 * style, then the compound bands, then the line caps via ApplyLineCaps and ApplyCap.
 * DrawRotatedText may rotate the canvas about the centre of the bounds, lays out child shapes or
 * draws a single string, then applies a rotation back.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct CapRenderer
{
	internal static Font DefaultFont;

	/// <summary>
	/// Composites a translucent colour over white and returns an opaque colour. For example, R=200
	/// with A=128 gives 200*128/255 = 100 by integer division, plus 255-128, so 227.
	/// </summary>
	internal static Color BlendWithWhite(Color color)
	{
		if (color.A == 255)
		{
			return color;
		}
		int alpha = color.A;
		int red = color.R;
		int green = color.G;
		int blue = color.B;
		red = red * alpha / 255 + 255 - alpha;
		green = green * alpha / 255 + 255 - alpha;
		blue = blue * alpha / 255 + 255 - alpha;
		return Color.FromArgb(red, green, blue);
	}

	internal static Pen CreatePen(ShapeStyle2 style)
	{
		// When IsVisible is set, the result is an empty-colour pen, and no dash, compound or cap
		// settings are applied.
		if (style.IsVisible)
		{
			return new Pen(Color.Empty);
		}

		Pen pen;
		Color color = BlendWithWhite(style.ForeColor);
		// Dash styles are set only when Layout is 0. Any other Layout gives a plain pen, which
		// still gets compound bands and caps below.
		if (style.Layout == 0)
		{
			pen = new Pen(color, style.Scale());
			switch (style.Mode)
			{
			case PenStyleKind.Dash:
				pen.DashStyle = DashStyle.Custom;
				// Custom dash lengths are in multiples of the pen width, so this pattern is four
				// widths drawn and four widths skipped.
				pen.DashPattern = new float[2]
				{
					4f,
					4f
				};
				break;
			case PenStyleKind.DashDot:
				pen.DashStyle = DashStyle.Custom;
				pen.DashPattern = new float[4]
				{
					4f,
					3f,
					1f,
					3f
				};
				break;
			case PenStyleKind.DashDotDot:
				pen.DashStyle = DashStyle.Dot;
				break;
			case PenStyleKind.LongDash:
				pen.DashStyle = DashStyle.Dot;
				break;
			case PenStyleKind.LongDashDot:
				pen.DashStyle = DashStyle.Dot;
				break;
			case PenStyleKind.RoundDot:
				pen.DashStyle = DashStyle.Dot;
				pen.DashCap = DashCap.Round;
				break;
			case PenStyleKind.Solid:
				pen.DashStyle = DashStyle.Solid;
				break;
			case PenStyleKind.SquareDot:
				pen.DashStyle = DashStyle.Dot;
				break;
			}
		}
		else
		{
			pen = new Pen(color, style.Scale());
		}

		// CompoundArray values are fractions of the pen width, taken in start/end pairs. Triple
		// draws three bands: 0–1/6, 1/3–2/3 and 5/6–1. Any other Outline value leaves the line as
		// one solid band.
		switch (style.Outline)
		{
		case FillPattern2.Triple:
			pen.CompoundArray = new float[6]
			{
				0f,
				1f / 6f,
				1f / 3f,
				2f / 3f,
				5f / 6f,
				1f
			};
			break;
		case FillPattern2.ThinThick:
			pen.CompoundArray = new float[4]
			{
				0f,
				0.2f,
				0.4f,
				1f
			};
			break;
		case FillPattern2.ThickThin:
			pen.CompoundArray = new float[4]
			{
				0f,
				0.6f,
				0.8f,
				1f
			};
			break;
		case FillPattern2.Double:
			pen.CompoundArray = new float[4]
			{
				0f,
				1f / 3f,
				2f / 3f,
				1f
			};
			break;
		}

		ApplyLineCaps(pen, style);
		return pen;
	}

	private static void ApplyLineCaps(Pen pen, ShapeStyle2 style)
	{
		// The first getter set supplies the start cap and the second set supplies the end cap. A
		// value of StateKind.None leaves that end without a cap.
		if (style.Fill() != StateKind.None)
		{
			ApplyCap(pen, style.Fill(), style.Border(), style.Style(), true, style);
		}
		if (style.Highlight() != StateKind.None)
		{
			ApplyCap(pen, style.Highlight(), style.Frame(), style.Shadow(), false, style);
		}
	}

	private static void ApplyCap(Pen pen, StateKind kind, AlignmentMode widthMode, ArrowStyle2 lengthMode, bool isStart, ShapeStyle2 style)
	{
		float width;
		float height;
		// For pens of width 1 or less, the sizes are fixed by cap kind and length. An Open cap is
		// 8 wide, and 8 or 10 long. For wider pens, the width is 3 or 5 depending on widthMode,
		// and the height is 3 or 5 depending on lengthMode. widthMode is only read in this second
		// branch.
		if (style.Scale() <= 1f)
		{
			width = kind == StateKind.Open ? 8f : 4f;
			if (lengthMode == ArrowStyle2.Short)
			{
				height = kind == StateKind.Open ? 8f : 4f;
			}
			else if (lengthMode == ArrowStyle2.Medium)
			{
				height = kind == StateKind.Open ? 10f : 4f;
			}
			else
			{
				height = kind == StateKind.Open ? 10f : 6f;
			}
		}
		else
		{
			width = (widthMode == AlignmentMode.Narrow || widthMode == AlignmentMode.Medium) ? 3f : 5f;
			height = (lengthMode == ArrowStyle2.Short || lengthMode == ArrowStyle2.Medium) ? 3f : 5f;
		}

		switch (kind)
		{
		case StateKind.Triangle:
		{
			AdjustableArrowCap arrowCap = new AdjustableArrowCap(width, height);
			if (isStart)
			{
				pen.CustomStartCap = arrowCap;
			}
			else
			{
				pen.CustomEndCap = arrowCap;
			}

			break;
		}
		case StateKind.Stealth:
		{
			AdjustableArrowCap stealthCap = new AdjustableArrowCap(width, height);
			// A MiddleInset of 0.9 pulls the base of the arrow far back toward its tip, which
			// gives a swept-back arrowhead.
			stealthCap.MiddleInset = 0.9f;
			if (isStart)
			{
				pen.CustomStartCap = stealthCap;
			}
			else
			{
				pen.CustomEndCap = stealthCap;
			}

			break;
		}
		case StateKind.Diamond:
		{
			GraphicsPath diamondPath = new GraphicsPath();
			PointF[] points = new PointF[4]
			{
				new PointF(-width / 2f, 0f),
				new PointF(0f, -height / 2f),
				new PointF(width / 2f, 0f),
				new PointF(0f, height / 2f)
			};
			diamondPath.AddPolygon(points);
			CustomLineCap diamondCap = new CustomLineCap(diamondPath, null);
			if (isStart)
			{
				pen.CustomStartCap = diamondCap;
			}
			else
			{
				pen.CustomEndCap = diamondCap;
			}

			break;
		}
		case StateKind.Oval:
		{
			GraphicsPath ovalPath = new GraphicsPath();
			RectangleF rect = new RectangleF(-width / 2f, -height / 2f, width, height);
			ovalPath.AddEllipse(rect);
			CustomLineCap ovalCap = new CustomLineCap(ovalPath, null);
			if (isStart)
			{
				pen.CustomStartCap = ovalCap;
			}
			else
			{
				pen.CustomEndCap = ovalCap;
			}

			break;
		}
		case StateKind.Open:
		{
			// The open arrow is drawn as a stroke, not a fill. Its two lines run from (±width/2,
			// -height) to the origin. The extra 0.5 widens and lengthens the V slightly.
			width += 0.5f;
			height += 0.5f;
			GraphicsPath openPath = new GraphicsPath();
			openPath.AddLine(new PointF(width / 2f, -height), new PointF(0f, 0f));
			openPath.AddLine(new PointF(-width / 2f, -height), new PointF(0f, 0f));
			CustomLineCap openCap = new CustomLineCap(null, openPath);
			openCap.BaseCap = LineCap.Flat;
			openCap.StrokeJoin = LineJoin.Round;
			openCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
			if (isStart)
			{
				pen.CustomStartCap = openCap;
			}
			else
			{
				pen.CustomEndCap = openCap;
			}

			break;
		}
		}
	}

	internal static void DrawRotatedText(Canvas canvas, ShapeStyle5 shape, RectangleF bounds, string text, ValueKind7 direction, Font font, Color color, ShapeStyleKind horizontalKind, ShapeStyleKind verticalKind)
	{
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

		// For a nonzero multiple of 90°, when the shape is not flipped, the canvas is rotated by
		// -Rotation about the centre of the bounds.
		if (shape.FlipMode == 1 && shape.Rotation() != 0 && shape.Rotation() % 90 == 0 && !shape.flipped)
		{
			canvas.TranslateTransform(bounds.X, bounds.Y);
			canvas.TranslateTransform(bounds.Width / 2f, bounds.Height / 2f);
			canvas.RotateTransform(-shape.Rotation());
			canvas.TranslateTransform(-bounds.Width / 2f, -bounds.Height / 2f);
			canvas.TranslateTransform(-bounds.X, -bounds.Y);
		}

		if (shape.Children.Count > 0)
		{
			ComputeRotatedLayout(canvas, shape, bounds);
		}
		else
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			int angle = 0;
			switch (direction)
			{
			// Upward maps to -90° and Downward maps to 90°. Every other direction draws the text
			// at 0°.
			case ValueKind7.Upward:
				angle = -90;
				break;
			case ValueKind7.Downward:
				angle = 90;
				break;
			}

			DrawRotatedText(canvas, shape, bounds, text, angle, font, color, horizontalKind, verticalKind);
		}

		// This condition does not check flipped, and it applies only a rotation, not the
		// translations above.
		if (shape.FlipMode == 1 && shape.Rotation() != 0 && shape.Rotation() % 90 == 0)
		{
			canvas.RotateTransform(shape.Rotation());
		}
	}
}
