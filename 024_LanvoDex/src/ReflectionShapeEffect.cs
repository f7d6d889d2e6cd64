/*
 * Builds a reflection effect for a shape: a vertically mirrored, faded bitmap copy that is shifted
 * down below the original. ApplyEffect clones the shape, then CreateTransformedShape rescales it
 * to points and calls CreateReflection, which rasterizes the lower part through RenderFadedImage.
 * CreateTransformedShape then mirrors and shifts the resulting image group back in the caller's
 * units. Blur is added afterwards only in fine effects-rendering mode. Most stored settings are
 * plain properties; the rendering path reads alignment, blur radius, distance, start alpha, start
 * position and end alpha.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;


internal class ReflectionShapeEffect : ShapeEffectBase
{
	private double blurRadius;

	private Angle scale;

	private double distance;

	private DmlRectangleAlignment alignment;

	private Angle skew;

	private Angle offset;

	private ScaleValue scaleX;

	private ScaleValue scaleY;

	private bool rotateWithShape;

	private ScaleValue startAlpha;

	private ScaleValue startPosition;

	private ScaleValue endAlpha;

	private ScaleValue endPosition;

	private Angle padding;

	/// <summary>
	/// Shapes passed to this effect are taken to be in EMU unless another unit is given.
	/// </summary>
	internal ReflectionShapeEffect(EffectContext context)
		: this(context, PsUnits.Emu)
	{
	}

	internal ReflectionShapeEffect(EffectContext context, PsUnits units)
		: base(context, units)
	{
		scale = new Angle();
		// Bottom alignment is the default, so a freshly built effect is drawn by ApplyEffect.
		alignment = DmlRectangleAlignment.Bottom;
		skew = new Angle();
		offset = new Angle();
		scaleX = new ScaleValue(100000.0);
		scaleY = new ScaleValue(100000.0);
		rotateWithShape = true;
		startAlpha = new ScaleValue(0.0);
		startPosition = new ScaleValue(100000.0);
		endAlpha = new ScaleValue(100000.0);
		endPosition = new ScaleValue(0.0);
		padding = new Angle(5400000.0);
	}

	public override ShapeGroup2 ApplyEffect(ShapeGroup2 shape)
	{
		// Only bottom-type alignments produce a reflection; any other alignment returns the input
		// shape itself, not a copy.
		if (Alignment != DmlRectangleAlignment.Bottom && Alignment != DmlRectangleAlignment.BottomLeft && Alignment != DmlRectangleAlignment.BottomRight)
		{
			return shape;
		}
		// The clone is needed because CreateTransformedShape and RenderFadedImage append scaling
		// and translation to the transform of the shape they receive.
		ShapeGroup2 pathResult = CreateTransformedShape((ShapeGroup2)shape.Clone(), PsUnits.Emu);
		// Blur needs both fine rendering mode and a non-zero radius.
		if (RenderSettings.GetOptions().GetEffectsRenderingMode() == DmlEffectsRenderingModeCore.Fine && !MathUtil.IsZero(BlurRadius))
		{
			ShadowBuilder renderer = new ShadowBuilder(RenderSettings);
			renderer.SetBlurRadius(UnitConverter.FromEmu((int)BlurRadius));
			pathResult = renderer.ApplyEffect(pathResult);
		}
		return pathResult;
	}

	public ShapeGroup2 CreateTransformedShape(ShapeGroup2 shape, PsUnits units)
	{
		BoundsCalculator2 pathTool = new BoundsCalculator2();
		RectangleF pathBounds = pathTool.GetBounds(shape);
		PsUnits psUnits = PsUnits.Pt;
		// Ratio of the two unit enums' integer values, used to bring the shape into point units
		// before rasterizing and undone afterwards with 1/ratio.
		float unitsRatio = (float)((double)(int)psUnits / (double)(int)units);
		// A missing transform is replaced so that the scale can be appended to it.
		if (TransformMatrix3.AreEqual(shape.Transform, null))
		{
			shape.Transform = new TransformMatrix3();
		}
		shape.Transform.Scale(unitsRatio, unitsRatio, MatrixOrder.Append);
		ShapeGroup2 pathResult = CreateReflection(shape);
		pathResult.Transform = new TransformMatrix3();
		pathResult.Transform.Scale(1f / unitsRatio, 1f / unitsRatio);
		PointF rectangleCenter = new PointF(pathBounds.Left + pathBounds.Width / 2f, pathBounds.Top + pathBounds.Height / 2f);
		// Mirror about the horizontal line through the original bounds' centre: move the centre to
		// the origin, flip y, then move it back, so each y maps to 2·cy − y.
		pathResult.Transform.Translate(-rectangleCenter.X, -rectangleCenter.Y, MatrixOrder.Append);
		pathResult.Transform.Scale(1f, -1f, MatrixOrder.Append);
		pathResult.Transform.Translate(rectangleCenter.X, rectangleCenter.Y, MatrixOrder.Append);
		// Shift down by the reflected fraction of the height plus Distance; for height 100, an
		// end-alpha fraction of 0.5 and Distance 10, the offset is 60.
		float distance = pathBounds.Height * (float)EndAlpha.ToFraction() + (float)Distance;
		pathResult.Transform.Translate(0f, distance, MatrixOrder.Append);
		return pathResult;
	}

	private ShapeGroup2 CreateReflection(ShapeGroup2 source)
	{
		RectangleF reflectionRealm = GetBoundsCalculator().GetBounds(source);
		// The faded section is the bottom EndAlpha fraction of the bounds: for height 200 and
		// fraction 0.25, corpHeight is 150 and the section spans the last 50.
		float corpHeight = reflectionRealm.Height * (float)(1.0 - EndAlpha.ToFraction());
		RectangleF sectionToFade = new RectangleF(reflectionRealm.X, reflectionRealm.Y + corpHeight, reflectionRealm.Width, reflectionRealm.Height - corpHeight);
		byte[] imageAlpha = RenderFadedImage(sectionToFade, source, ImageFadeDirection.Vertical);
		// The image size comes from the encoded image's own metrics in inches, and the image is
		// anchored at the top-left of the full bounds.
		PageMetrics imageMetrics = ImageDecoder.ReadMetrics(imageAlpha);
		SizeF imageSize = new SizeF((float)imageMetrics.WidthInches, (float)imageMetrics.HeightInches);
		ShapeGroup2 shape = new ShapeGroup2();
		shape.AddChild(new ImageElement(new PointF(reflectionRealm.X, reflectionRealm.Y), imageSize, imageAlpha));
		return shape;
	}

	private byte[] RenderFadedImage(RectangleF area, ShapeGroup2 shape, ImageFadeDirection direction)
	{
		// Bitmap dimensions are the area's width and height converted to pixels.
		int sheduleWidth = UnitConverter.ToPixels(area.Width);
		int sheduleHeight = UnitConverter.ToPixels(area.Height);
		if (TransformMatrix3.AreEqual(shape.Transform, null))
		{
			shape.Transform = new TransformMatrix3();
		}
		// Moves the area's top-left corner to the bitmap origin, so only the area falls inside the
		// bitmap.
		shape.Transform.Translate(-area.X, -area.Y, MatrixOrder.Append);
		byte[] imageAlpha = null;
		using (Bitmap2 bitmap = new Bitmap2(sheduleWidth, sheduleHeight))
		{
			// The graphics scope closes before the fader is created, so all drawing precedes the
			// fade.
			using (GraphicsState2 graphics = new GraphicsState2(bitmap))
			{
				ShapeRenderer shapeRenderer = new ShapeRenderer();
				shapeRenderer.Render(shape, graphics.GetGraphics());
			}
			ImageFader imageRenderer = new ImageFader(bitmap);
			// Position and alpha fractions are scaled to the 0–255 range and truncated, so a
			// fraction of 0.5 becomes 127.
			imageRenderer.ApplyFade((int)(StartPosition.ToFraction() * 255.0), (int)(StartAlpha.ToFraction() * 255.0), direction);
			imageAlpha = imageRenderer.GetImageData();
		}
		return imageAlpha;
	}

	/// <summary>
	/// Reflection is always reported as enabled.
	/// </summary>
	public override bool IsEnabled
	{
		get
		{
			return true;
		}
	}

	public override DmlShapeEffectType EffectType
	{
		get
		{
			return DmlShapeEffectType.Reflection;
		}
	}

	/// <summary>
	/// Only Bottom, BottomLeft and BottomRight make ApplyEffect draw anything.
	/// </summary>
	internal DmlRectangleAlignment Alignment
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

	/// <summary>
	/// Read as EMU and truncated to an int when blur is applied; zero skips blurring.
	/// </summary>
	internal double BlurRadius
	{
		get
		{
			return blurRadius;
		}
		set
		{
			blurRadius = value;
		}
	}

	internal Angle Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}

	/// <summary>
	/// Added directly to the downward offset, in the same units as the shape bounds.
	/// </summary>
	internal double Distance
	{
		get
		{
			return distance;
		}
		set
		{
			distance = value;
		}
	}

	internal Angle Skew
	{
		get
		{
			return skew;
		}
		set
		{
			skew = value;
		}
	}

	internal Angle Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	internal ScaleValue ScaleX
	{
		get
		{
			return scaleX;
		}
		set
		{
			scaleX = value;
		}
	}

	internal ScaleValue ScaleY
	{
		get
		{
			return scaleY;
		}
		set
		{
			scaleY = value;
		}
	}

	internal bool RotateWithShape
	{
		get
		{
			return rotateWithShape;
		}
		set
		{
			rotateWithShape = value;
		}
	}

	/// <summary>
	/// StartAlpha and StartPosition feed the fade as 0–255 levels.
	/// </summary>
	internal ScaleValue StartAlpha
	{
		get
		{
			return startAlpha;
		}
		set
		{
			startAlpha = value;
		}
	}

	internal ScaleValue StartPosition
	{
		get
		{
			return startPosition;
		}
		set
		{
			startPosition = value;
		}
	}

	/// <summary>
	/// Used both as the fraction of the shape height that is rasterized and as the fraction of the
	/// height added to the downward shift.
	/// </summary>
	internal ScaleValue EndAlpha
	{
		get
		{
			return endAlpha;
		}
		set
		{
			endAlpha = value;
		}
	}

	internal ScaleValue EndPosition
	{
		get
		{
			return endPosition;
		}
		set
		{
			endPosition = value;
		}
	}

	internal Angle Padding
	{
		get
		{
			return padding;
		}
		set
		{
			padding = value;
		}
	}
}
