using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextureFill
{
	private Image picture;

	private int opacity;

	private bool enabled;

	private double angle;

	private double shearAngle;

	private double percent;

	private double fade;

	private FillPattern2 patternKind;

	private AlignmentMode alignment;

	private TileWrap wrapStyle;

	private double offsetX;

	private double offsetY;

	private double skew;

	private double spread;

	private double aspectRatio;

	public Image Picture
	{
		get
		{
			return picture;
		}
		set
		{
			picture = value;
		}
	}

	public int Opacity
	{
		get
		{
			return opacity;
		}
		set
		{
			opacity = value;
		}
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public double Angle
	{
		get
		{
			return angle;
		}
		set
		{
			angle = Clamp(value, -2112.0, 2112.0);
		}
	}

	public double ShearAngle
	{
		get
		{
			return shearAngle;
		}
		set
		{
			shearAngle = Clamp(value, -2112.0, 2112.0);
		}
	}

	public double Percent
	{
		get
		{
			return percent;
		}
		set
		{
			percent = Clamp(value, 0.0, 100.0);
		}
	}

	public double Fade
	{
		get
		{
			return fade;
		}
		set
		{
			fade = Clamp(value, 0.0, 100.0);
		}
	}

	public FillPattern2 PatternKind
	{
		get
		{
			return patternKind;
		}
		set
		{
			patternKind = value;
		}
	}

	public AlignmentMode Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}

	public TileWrap WrapStyle
	{
		get
		{
			return wrapStyle;
		}
		set
		{
			wrapStyle = value;
		}
	}

	public double OffsetX
	{
		get
		{
			return offsetX;
		}
		set
		{
			offsetX = Clamp(value, -100.0, 100.0);
		}
	}

	public double OffsetY
	{
		get
		{
			return offsetY;
		}
		set
		{
			offsetY = Clamp(value, -100.0, 100.0);
		}
	}

	public double Skew
	{
		get
		{
			return skew;
		}
		set
		{
			skew = Clamp(value, -100.0, 100.0);
		}
	}

	public double Spread
	{
		get
		{
			return spread;
		}
		set
		{
			spread = Clamp(value, -100.0, 100.0);
		}
	}

	public double AspectRatio
	{
		get
		{
			return aspectRatio;
		}
		// Negative values become 0 and the upper bound is 1E+09. Zero is still allowed even though
		// CreateBrush divides by it.
		set
		{
			if (value > 1E+09)
			{
				aspectRatio = 1E+09;
			}
			else if (value < 0.0)
			{
				aspectRatio = 0.0;
			}
			else
			{
				aspectRatio = value;
			}
		}
	}

	/// <summary>
	/// Alignment, wrap style and pattern start at non-default enum values. The aspect ratio starts
	/// at 1 so the Scale path behaves like Tile until it is changed.
	/// </summary>
	public TextureFill()
	{
		opacity = 0;
		enabled = false;
		patternKind = FillPattern2.FitToSlide;
		alignment = AlignmentMode.RightTop;
		wrapStyle = TileWrap.Stretch;
		aspectRatio = 1.0;
	}

	private double Clamp(double A_0, double A_1, double A_2)
	{
		if (A_0 < A_1)
		{
			return A_1;
		}
		if (A_0 > A_2)
		{
			return A_2;
		}
		return A_0;
	}

	/// <summary>
	/// Pictures are compared only by size, and only when both are set. The settings that are
	/// compared depend on Enabled first, then on WrapStyle.
	/// </summary>
	public bool IsSameAs(TextureFill A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		if (picture != null && A_0.picture != null && picture.Size != A_0.picture.Size)
		{
			return false;
		}
		if (opacity != A_0.Opacity || enabled != A_0.Enabled)
		{
			return false;
		}
		// When enabled, only angle, percent, shear, fade, pattern kind and alignment matter. Wrap
		// settings are ignored.
		if (enabled)
		{
			if (angle == A_0.Angle && percent == A_0.Percent && shearAngle == A_0.ShearAngle && fade == A_0.Fade && PatternKind == A_0.PatternKind && Alignment == A_0.Alignment)
			{
				return true;
			}
			return false;
		}
		if (WrapStyle != A_0.WrapStyle)
		{
			return false;
		}
		if (WrapStyle == TileWrap.Stretch)
		{
			if (OffsetX == A_0.OffsetX && offsetY == A_0.offsetY && Skew == A_0.Skew && Spread == A_0.Spread)
			{
				return true;
			}
			return false;
		}
		if (WrapStyle == TileWrap.Scale)
		{
			return AspectRatio == A_0.AspectRatio;
		}
		// WrapStyle values other than Stretch and Scale have no settings to compare, so matching
		// wrap styles count as equal.
		return true;
	}

	internal Brush CreateBrush(Image A_0, GraphicsPath A_1)
	{
		if (enabled)
		{
			// Enabled mode tiles the image at its natural size, shifting the brush origin to the
			// path's top-left corner so tiles start at the shape's edge rather than at the surface
			// origin.
			RectangleF rectangleF = ImageUtil.GetBounds(A_1);
			TextureBrush textureBrush = new TextureBrush(A_0, WrapMode.Tile);
			Matrix matrix = new Matrix();
			matrix.Translate(rectangleF.X, rectangleF.Y);
			textureBrush.Transform = matrix;
			matrix.Dispose();
			return textureBrush;
		}
		if (wrapStyle == TileWrap.Stretch)
		{
			RectangleF rectangleF = ImageUtil.GetBounds(A_1);
			// Stretch draws the whole image once into a bitmap the size of the bounds. Bounds
			// narrower or shorter than one pixel truncate to 0 and the Bitmap constructor throws.
			Bitmap bitmap0 = new Bitmap((int)rectangleF.Width, (int)rectangleF.Height);
			Graphics graphics0 = Graphics.FromImage(bitmap0);
			RectangleF dstRect0 = new RectangleF(0f, 0f, bitmap0.Width, bitmap0.Height);
			RectangleF srcRect0 = new RectangleF(0f, 0f, A_0.Width, A_0.Height);
			graphics0.DrawImage(A_0, dstRect0, srcRect0, GraphicsUnit.Pixel);
			graphics0.Dispose();
			TextureBrush textureBrush0 = new TextureBrush(bitmap0);
			bitmap0.Dispose();
			return textureBrush0;
		}
		if (wrapStyle == TileWrap.Tile)
		{
			RectangleF rectangleF = ImageUtil.GetBounds(A_1);
			// The tile is scaled to the bounds width and keeps the image's proportions. A 200x100
			// image in bounds 400 wide gives a 400x200 tile.
			Bitmap bitmap = new Bitmap((int)rectangleF.Width, (int)(A_0.Height * rectangleF.Width / A_0.Width));
			Graphics graphics = Graphics.FromImage(bitmap);
			RectangleF dstRect = new RectangleF(0f, 0f, bitmap.Width, bitmap.Height);
			RectangleF srcRect = new RectangleF(0f, 0f, A_0.Width, A_0.Height);
			graphics.DrawImage(A_0, dstRect, srcRect, GraphicsUnit.Pixel);
			graphics.Dispose();
			// Remainder of the bounds height over one tile height. With a height of 250 and tiles
			// 100 high, it is 50, so the first row is moved up by 50 and a whole tile ends on the
			// bottom edge.
			int num = (int)rectangleF.Height % bitmap.Height;
			TextureBrush textureBrush2 = new TextureBrush(bitmap);
			Matrix matrix2 = new Matrix();
			matrix2.Translate(rectangleF.X, rectangleF.Y - (bitmap.Height - num));
			textureBrush2.Transform = matrix2;
			matrix2.Dispose();
			bitmap.Dispose();
			return textureBrush2;
		}
		RectangleF bounds = ImageUtil.GetBounds(A_1);
		// Same as Tile, but the height is also divided by aspectRatio. An aspectRatio of 2 halves
		// the tile height. A value of 0 divides by zero, and a height that truncates to 0 makes
		// the Bitmap constructor throw.
		Bitmap bitmap2 = new Bitmap((int)bounds.Width, (int)(A_0.Height * bounds.Width / A_0.Width / aspectRatio));
		Graphics graphics2 = Graphics.FromImage(bitmap2);
		RectangleF dstRect2 = new RectangleF(0f, 0f, bitmap2.Width, bitmap2.Height);
		RectangleF srcRect2 = new RectangleF(0f, 0f, A_0.Width, A_0.Height);
		graphics2.DrawImage(A_0, dstRect2, srcRect2, GraphicsUnit.Pixel);
		graphics2.Dispose();
		int num2 = (int)bounds.Height % bitmap2.Height;
		TextureBrush textureBrush3 = new TextureBrush(bitmap2);
		Matrix matrix3 = new Matrix();
		matrix3.Translate(bounds.X, bounds.Y - (bitmap2.Height - num2));
		textureBrush3.Transform = matrix3;
		matrix3.Dispose();
		bitmap2.Dispose();
		return textureBrush3;
	}
}
internal class Margins2
{
	private double left;

	private double top;

	private double right;

	private double bottom;

	internal double Left
	{
		get
		{
			return left;
		}
		set
		{
			left = value;
		}
	}

	internal double Top
	{
		get
		{
			return top;
		}
		set
		{
			top = value;
		}
	}

	internal double Right
	{
		get
		{
			return right;
		}
		set
		{
			right = value;
		}
	}

	internal double Bottom
	{
		get
		{
			return bottom;
		}
		set
		{
			bottom = value;
		}
	}
}
// Another rendering of ElementStyle2 (the fill settings of a shape: tint, visible flag, brush); the shape items
// (LayoutItem) use ElementStyle2, and the chart line style ElementStyle is src/ElementStyle.cs.
#if MELLARIO_MPO_ELEMENTSTYLE_COPY
internal class ElementStyle
{
	private LayoutItem owner;

	private bool visible;

	private Color tint = Color.Empty;

	private BrushProvider detail;

	internal LayoutItem Owner
	{
		get
		{
			return owner;
		}
	}

	internal ElementStyle(LayoutItem A_0)
	{
		owner = A_0;
	}

	public bool IsVisible
	{
		get
		{
			// The element is treated as visible whenever the tint passes ColorHelper.adjm and no
			// detail provider has been assigned. Otherwise it is visible only if Visible was set.
			if (ColorHelper.adjm(tint) && !HasDetail)
			{
				return true;
			}
			return visible;
		}
	}

	public bool Visible
	{
		set
		{
			visible = value;
		}
	}

	public Color Tint
	{
		get
		{
			return tint;
		}
		set
		{
			tint = value;
		}
	}

	public BrushProvider Detail
	{
		get
		{
			// A fresh provider is returned on every read while none is stored. It is never saved,
			// so use HasDetail to test whether one was set.
			return detail ?? new BrushProvider(this);
		}
		set
		{
			detail = value;
		}
	}

	public bool HasDetail => detail != null;
}
#endif
#if MELLARIO_MPO_TRAPEZOID_COPY
internal class TrapezoidShape : ShapeRenderer3
{
	internal TrapezoidShape(Canvas A_0, float A_1, float A_2, LayoutItem A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
	{
		float x = A_0.X;
		float y = A_0.Y;
		float width = A_0.Width;
		float height = A_0.Height;
		PointF[] array = new PointF[4];
		// Cases 2 and 3 narrow the top edge to the middle 60% of the width. Cases 1 and 4 narrow
		// the bottom edge instead. Any other value leaves all four points at the origin.
		switch (Shape.aoop)
		{
		case 2:
		case 3:
			array[0] = new PointF(x + A_0.Width * 0.2f, y);
			array[1] = new PointF(x + width * 0.8f, y);
			array[2] = new PointF(x + width, y + height);
			array[3] = new PointF(x, y + height);
			break;
		case 1:
		case 4:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width, y);
			array[2] = new PointF(x + 0.8f * width, y + height);
			array[3] = new PointF(x + 0.2f * width, y + height);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
#endif
#if MELLARIO_LAYOUTITEM_BATTERY // BatteryShape: a LayoutItem preset renderer (ShapeRenderer3.2 base) that nothing built names or constructs
internal class BatteryShape : ShapeRenderer3
{
	internal BatteryShape(Canvas A_0, float A_1, float A_2, LayoutItem A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Render()
	{
		float num = StartX;
		float num2 = StartY;
		float num3 = Shape.ContentWidth();
		float num4 = Shape.ContentHeight();
		float num6 = 0f;
		float num7 = 0f;
		float num5 = Math.Min(num3, num4);
		RectangleF bounds = new RectangleF(num, num2, num3, num4);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		Brush brush = CapRenderer.CreatePathBrush(Shape.LayoutHandler(), boundsPath);
		Pen pen = CapRenderer.CreatePen(Shape.PaddingCalc());
		// Adjust values are read in units of 1/100000 of the shorter side. 50000 gives half the
		// shorter side. A missing second entry takes the default half.
		if (Shape.placement != null && Shape.placement.kqt.Count > 0)
		{
			num6 = num5 * (Convert.ToSingle(Shape.placement.kqt[0]) / 100000f);
			num7 = num5 * (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : 50000f) / 100000f;
		}
		else
		{
			num6 = num5 * 0.5f;
			num7 = num5 * 0.5f;
		}
		// num8 is where the arrow head starts. num9 is the inset of the shaft from the top and
		// bottom, so num10, the shaft height, equals num6.
		float num8 = num3 - num7;
		float num9 = (num4 - num6) / 2f;
		float num10 = num4 - 2f * num9;
		float num14 = (num3 > num4) ? num4 : num3;
		// The bar and gap widths are fixed fractions of the shorter side. The shaft polygon starts
		// after both bars, at 0.15777 of that side.
		float num15 = 0.03333f * num14;
		float width = 0.06065f * num14;
		RectangleF rectangleF = new RectangleF(num, num2 + num9, num15, num10);
		RectangleF rectangleF2 = new RectangleF(num + 0.06444f * num14, num2 + num9, width, num10);
		PointF[] array = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		array[0] = new PointF(num + 0.15777f * num14, num2 + num9);
		array[1] = new PointF(num + num8, num2 + num9);
		array[2] = new PointF(num + num8, num2);
		array[3] = new PointF(num + num3, num2 + num4 / 2f);
		array[4] = new PointF(num + num8, num2 + num4);
		array[5] = new PointF(num + num8, num2 + num4 - num9);
		array[6] = new PointF(num + 0.15777f * num14, num2 + num4 - num9);
		graphicsPath.AddPolygon(array);
		// Fill and outline are skipped independently, so an outline can be drawn without a fill
		// and the reverse.
		if (!Shape.LayoutHandler().IsVisible)
		{
			Target.FillRectangle(brush, rectangleF);
			Target.FillRectangle(brush, rectangleF2);
			Target.FillPath(brush, graphicsPath);
		}
		if (!Shape.PaddingCalc().aiey())
		{
			Target.DrawRectangle(pen, num, num2 + num9, num15, num10);
			Target.DrawRectangle(pen, num + 0.06444f * num14, num2 + num9, width, num10);
			Target.DrawPath(pen, graphicsPath);
		}
		graphicsPath.Dispose();
		boundsPath.Dispose();
		if (!(brush is TextureBrush) && !(brush is HatchBrush))
		{
			brush.Dispose();
		}
		pen.Dispose();
		base.RenderContent();
	}
}
#endif
