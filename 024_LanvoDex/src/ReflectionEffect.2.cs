/*
 * Draws a reflection of a chart element as a faded, vertically mirrored raster image. The public
 * ApplyEffect handles only bottom alignments, rasterizes a clone through the unit-taking overload,
 * and in Fine effects mode blurs the result when Distance is nonzero. That overload scales into
 * points, has DoPaint cut a slice of the bounds that GetFadeMaskImage draws and fades, then builds
 * a transform that mirrors the image about its centre line and shifts it vertically.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class ReflectionEffect : EffectBase
{
	#region Constructors

	internal ReflectionEffect(RenderingContext context)
		: this(context, PsUnits.Emu)
	{
	}

	internal ReflectionEffect(RenderingContext context,
							  PsUnits unit)
		: base(context, unit)
	{
		// Through the property mapping below, Start begins at 0, End and Spacing at 100000, Gap at
		// 0 and Extent at 5400000.
		Size2 = new Length2();
		Alignment2 = DmlRectangleAlignment.Bottom;
		Offset = new Length2();
		Blur2 = new Length2();
		Opacity = new IAppearance(100000d);
		Fade2 = new IAppearance(100000d);
		IsMirrored2 = true;
		Scale2 = new IAppearance(0d);
		Start2 = new IAppearance(100000d);
		End2 = new IAppearance(100000d);
		Spacing2 = new IAppearance(0d);
		Distance2 = new Length2(5400000d);
	}

	#endregion


	#region Methods

	public override ChartElement ApplyEffect(ChartElement element)
	{
		ChartElement result;

		// Any other alignment returns the input element unchanged, with no reflection drawn.
		switch (Alignment)
		{
			case DmlRectangleAlignment.Bottom:
			case DmlRectangleAlignment.BottomLeft:
			case DmlRectangleAlignment.BottomRight:
				result = ApplyEffect((ChartElement)element.Clone(), PsUnits.Emu);
				break;
			default:
				return element;
		}

		// Distance is never set by the constructors and starts at 0, so the blur is added only
		// after Distance has been assigned.
		if (ElementFactory.Options.EffectsRenderingMode == DmlEffectsRenderingModeCore.Fine
			&& !MathUtil.IsZero(Distance))
		{
			BlurEffect blur = new BlurEffect(ElementFactory);
			blur.Radius = AngleConverter.Convert((int)Distance);
			result = blur.Render(result);
		}

		return result;
	}

	public ChartElement ApplyEffect(ChartElement element, PsUnits unit)
	{
		BoundsCalculator calculator = new BoundsCalculator();
		RectangleF bounds = calculator.GetBounds(element);
		PsUnits resolution = PsUnits.Pt;
		// Ratio of the numeric values of the two PsUnits members; the public overload always
		// passes Emu.
		float scale = (float)resolution / (int)unit;
		if (element.Ctm == null)
		{
			element.Ctm = new TransformMatrix();
		}
		// Appended, so the unit scaling applies after any transform the element already carries.
		element.Ctm.Scale(scale, scale, MatrixOrder.Append);
		ChartElement result = DoPaint(element);
		// The matrix is fresh, so this undo scale comes first and each Append after it applies on
		// top: move the bounds centre to the origin, flip y, move back, then shift. With bounds
		// from y 0 to 100, a point at y 10 lands at y 90 before the shift.
		result.Ctm = new TransformMatrix();
		result.Ctm.Scale(1f / scale, 1f / scale);
		PointF tOffset = new PointF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
		result.Ctm.Translate(-tOffset.X, -tOffset.Y, MatrixOrder.Append);
		result.Ctm.Scale(1, -1, MatrixOrder.Append);
		result.Ctm.Translate(tOffset.X, tOffset.Y, MatrixOrder.Append);
		// The shift is the bounds height times Spacing.Value plus VerticalOffset, which stays 0
		// unless set.
		float verticalOffset = bounds.Height * (float)Spacing.Value + (float)VerticalOffset;
		result.Ctm.Translate(0, verticalOffset,
											MatrixOrder.Append);
		return result;
	}

	private ChartElement DoPaint(ChartElement element)
	{
		RectangleF oPath = Bounds.GetBounds(element);
		// Cuts the bounds to a slice: with height 100 and Spacing.Value 0.4, shrinkAddition is 60,
		// so the slice starts at Y+60 and is 40 high.
		float shrinkAddition = oPath.Height * (float)(1 - Spacing.Value);
		RectangleF fPath = new RectangleF(oPath.X,
											oPath.Y + shrinkAddition,
											oPath.Width,
											oPath.Height - shrinkAddition);
		byte[] imageBytes = GetFadeMaskImage(fPath, element,
											ImageFadeDirection.Vertical);
		ImageInfo info = BitmapFactory.GetImageInfo(imageBytes);

		SizeF size = new SizeF((float)info.Width, (float)info.Height);
		ChartElement result = new ChartElement();
		result.Drawable = new ImageData(new PointF(oPath.X, oPath.Y), size, imageBytes);

		return result;
	}

	private byte[] GetFadeMaskImage(RectangleF bPath,
									ChartElement element,
									ImageFadeDirection dir)
	{
		int w = AngleConverter.Round(bPath.Width);
		int h = AngleConverter.Round(bPath.Height);

		if (element.Ctm == null)
		{
			element.Ctm = new TransformMatrix();
		}

		// Moves the slice corner to the origin so the drawing falls inside the w by h image; this
		// changes element.Ctm itself.
		element.Ctm.Translate(-bPath.X, -bPath.Y, MatrixOrder.Append);
		using (ImageWrapper mask = new ImageWrapper(w, h))
		{
			using (ImageWriter writer = new ImageWriter(mask))
			{
				ImageEncoder encoder = new ImageEncoder();
				encoder.Draw(element, writer.Canvas);
			}

			ImageFader fader = new ImageFader(mask);
			// End sets the first fade level and Start the second, each Value scaled by 255.
			fader.Fade((int)(End.Value * 255), (int)(Start.Value * 255), dir);
			return fader.ConvertImage();
		}
	}

	#endregion


	#region Properties

	public override bool RequiresRasterization
	{
		get { return true; }
	}

	public override DmlShapeEffectType EffectType
	{
		get { return DmlShapeEffectType.Reflection; }
	}

	internal DmlRectangleAlignment Alignment
	{
		get { return Alignment2; }
		set { Alignment2 = value; }
	}

	internal double Distance
	{
		get { return distance; }
		set { distance = value; }
	}

	internal Length2 Size
	{
		get { return Size2; }
		set { Size2 = value; }
	}

	internal double VerticalOffset
	{
		get { return verticalOffset; }
		set { verticalOffset = value; }
	}

	/// <summary>
	/// Scale reads and writes the field named Offset; Start, End, Spacing, Gap and Extent likewise
	/// map to Scale2, Start2, End2, Spacing2 and Distance2.
	/// </summary>
	internal Length2 Scale
	{
		get { return Offset; }
		set { Offset = value; }
	}

	internal Length2 Blur
	{
		get { return Blur2; }
		set { Blur2 = value; }
	}

	internal IAppearance Alpha
	{
		get { return Opacity; }
		set { Opacity = value; }
	}

	internal IAppearance Fade
	{
		get { return Fade2; }
		set { Fade2 = value; }
	}

	internal bool IsMirrored
	{
		get { return IsMirrored2; }
		set { IsMirrored2 = value; }
	}

	internal IAppearance Start
	{
		get { return Scale2; }
		set { Scale2 = value; }
	}

	internal IAppearance End
	{
		get { return Start2; }
		set { Start2 = value; }
	}

	internal IAppearance Spacing
	{
		get { return End2; }
		set { End2 = value; }
	}

	internal IAppearance Gap
	{
		get { return Spacing2; }
		set { Spacing2 = value; }
	}

	internal Length2 Extent
	{
		get { return Distance2; }
		set { Distance2 = value; }
	}

	#endregion


	#region Fields

	double
	distance,
	verticalOffset;

	DmlRectangleAlignment
	Alignment2;

	Length2
	Size2,
	Offset,
	Blur2,
	Distance2;

	IAppearance
	Opacity,
	Fade2,
	Scale2,
	Start2,
	End2,
	Spacing2;

	bool
	IsMirrored2;

	#endregion
}
