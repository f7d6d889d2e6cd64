/*
 * Builds the brushes used to paint shape fills: solid colors, image textures (stretched or tiled),
 * gradients along a rotated rectangle, and gradients over a closed path with a focus point. Every
 * gradient route first falls back to a solid brush when the fill has no gradient color list and
 * both its colors and opacities match. Otherwise ApplyColorStops picks either a six-stop blend
 * between the two fill colors or the fill's own color list, and ApplyFocus then reshapes those
 * stops. Image routes fall back to a solid brush when neither the argument nor the fill supplies
 * image bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class GradientBrushBuilder
{
	/// <summary>
	/// Every member is static; the private constructor keeps the class from being instantiated.
	/// </summary>
	private GradientBrushBuilder()
	{
	}

	private static ArgbColor ApplyOpacity(ArgbColor source, double opacity)
	{
		// Opacity is applied only to fully opaque colors; a color already carrying alpha keeps it.
		// Example: alpha 255 with opacity 0.5 gives (int)127.5 = 127, while alpha 200 stays 200
		// whatever the opacity.
		int alpha = source.GetA() == 255 ? (int)(255.0 * opacity) : source.GetA();
		return new ArgbColor(alpha, source);
	}

	internal static Brush2 CreateSolidBrush(ArgbColor source, double opacity)
	{
		return new BrushWrapper(ApplyOpacity(source, opacity));
	}

	internal static Brush2 CreateTextureBrush(byte[] imageBytes, byte[] svgImageBytes, ArgbColor clrBkgrd, ArgbColor overlayColor)
	{
		// The SVG bytes win; the plain image bytes are the fallback, and with neither the
		// background color is drawn solid at full opacity.
		if (svgImageBytes == null)
		{
			svgImageBytes = imageBytes;
		}
		if (svgImageBytes == null)
		{
			return CreateSolidBrush(clrBkgrd, 1.0);
		}
		TextureBrush textureBrush = new TextureBrush(svgImageBytes);
		ArgbColor[] colorMap = new ArgbColor[4];
		colorMap[0] = ArgbColor.White;
		colorMap[1] = clrBkgrd;
		colorMap[2] = ArgbColor.Black;
		colorMap[3] = overlayColor;
		textureBrush.SetColorMap(colorMap);
		// Shrinks the texture to three quarters in both directions; Prepend places the scale ahead
		// of whatever the transform already holds.
		textureBrush.GetTransform().Scale(0.75f, 0.75f, MatrixOrder.Prepend);
		return textureBrush;
	}

	internal static Brush2 CreateImageBrush(VMLFill fillInfo, byte[] imageBytes, ImageFillMapper mapper)
	{
		if (imageBytes == null)
		{
			imageBytes = fillInfo.ImageBytes;
		}
		if (imageBytes == null)
		{
			return CreateSolidBrush(ArgbColor.FromColor(fillInfo.ColorInternal), fillInfo.Opacity);
		}
		// Clamp draws the image once instead of repeating it, and the mapper's stretch transform
		// fits it to the fill, honoring LockAspectRatio.
		TextureBrush textureBrush = new TextureBrush(imageBytes, WrapMode.Clamp);
		textureBrush.SetOpacity((float)fillInfo.Opacity);
		ImageBrushSource source = ImageLoader.CreateSource(imageBytes);
		textureBrush.SetTransform(mapper.MapStretch(source, fillInfo.LockAspectRatio, fillInfo));
		return textureBrush;
	}

	/// <summary>
	/// True only when there is no gradient list, both colors have equal ARGB values and both
	/// opacities match, so any gradient would be uniform.
	/// </summary>
	private static bool IsGradientColorSameWithFillColor(VMLFill fillPr)
	{
		if (!IsGradColorsEmptyOrNull(fillPr))
		{
			return false;
		}
		Color color = fillPr.ColorInternal;
		if (color.ToArgb() != fillPr.Color2Internal.ToArgb())
		{
			return false;
		}
		return fillPr.Opacity == fillPr.Opacity2;
	}

	private static bool IsGradColorsEmptyOrNull(VMLFill fillPr)
	{
		// A null list and a zero-length list both count as empty.
		if (fillPr.GradientColors != null)
		{
			return fillPr.GradientColors.Length == 0;
		}
		return true;
	}

	internal static Brush2 CreateGradientBrush(GeometryHelper3 gradientFill, VMLFill fillPr, PointF p)
	{
		if (IsGradientColorSameWithFillColor(fillPr))
		{
			return CreateSolidBrush(ArgbColor.FromColor(fillPr.ColorInternal), fillPr.Opacity);
		}
		GradientFillTarget brush = new GradientFillTarget(gradientFill, p);
		ApplyColorStops(fillPr, brush);
		return brush;
	}

	private static void ApplyColorStops(VMLFill fillPr, IFillTarget brush)
	{
		if (IsGradColorsEmptyOrNull(fillPr))
		{
			SetTwoColorStops(fillPr, brush);
			return;
		}
		SetGradientStops(fillPr, brush);
	}

	private static void SetTwoColorStops(VMLFill fillPr, IFillTarget brush)
	{
		ArgbColor color = ArgbColor.FromColor(fillPr.ColorInternal);
		// The second color is blended with the first before either gets its own opacity.
		ArgbColor newValue = ColorInterpolator.Blend(ArgbColor.FromColor(fillPr.Color2Internal), color);
		color = ApplyOpacity(color, fillPr.Opacity);
		newValue = ApplyOpacity(newValue, fillPr.Opacity2);
		// Six stops at 0, 0.2, 0.4, 0.6, 0.8 and 1; the four inner colors come from
		// InterpolateColor.
		ColorStop[] array = new ColorStop[6];
		array[0] = new ColorStop(color, 0f);
		array[1] = new ColorStop(InterpolateColor(color, newValue, 0.2f), 0.2f);
		array[2] = new ColorStop(InterpolateColor(color, newValue, 0.4f), 0.4f);
		array[3] = new ColorStop(InterpolateColor(color, newValue, 0.6f), 0.6f);
		array[4] = new ColorStop(InterpolateColor(color, newValue, 0.8f), 0.8f);
		array[5] = new ColorStop(newValue, 1f);
		ColorStop[] colors = array;
		brush.SetColorStops(ApplyFocus(colors, fillPr));
	}

	private static ArgbColor InterpolateColor(ArgbColor c1, ArgbColor c2, float t)
	{
		t = AngleConverter.Clamp(t, 0f, 1f);
		return new ArgbColor(InterpolateChannel(c1.GetA(), c2.GetA(), t), InterpolateChannel(c1.GetR(), c2.GetR(), t), InterpolateChannel(c1.GetG(), c2.GetG(), t), InterpolateChannel(c1.GetB(), c2.GetB(), t));
	}

	private static int InterpolateChannel(int start, int end, float t)
	{
		if (end == start)
		{
			return start;
		}
		// A linear blend whose t is pushed 0.1 away from a pivot of 0.5 + (start - end) / 765;
		// exactly at the pivot, Sign gives 0 and the blend stays plain. Example: start 0, end 255,
		// t 0.2: pivot is about 0.167, so t becomes 0.3 and the result is (int)76.5 = 76. With
		// start 255, end 0, the pivot is about 0.833, so t becomes 0.1 and the result is 229.
		return (int)(start + (end - start) * (t + Math.Sign(t - (0.5f + (start - end) / 765f)) * 0.1f));
	}

	/// <summary>
	/// Only called with a non-empty list, so reading the first and last entries is safe here.
	/// </summary>
	private static void SetGradientStops(VMLFill fillPr, IFillTarget brush)
	{
		GradientColor[] sourceArray = fillPr.GradientColors;
		int num = sourceArray.Length;
		ColorStop[] array = new ColorStop[num];
		for (int i = 0; i < num; i++)
		{
			double t = (float)EasingMath.PercentToFraction(sourceArray[i].Position);
			// Opacity runs from Opacity2 at position 0 to Opacity at position 1. Example: Opacity
			// 1, Opacity2 0.5 and t 0.5 give 0.75.
			double alpha2 = fillPr.Opacity2 + (fillPr.Opacity - fillPr.Opacity2) * t;
			ArgbColor clr = ApplyOpacity(ArgbColor.FromColor(sourceArray[i].Color), alpha2);
			array[i] = new ColorStop(clr, (float)t);
		}
		int length = array.Length;
		// When the stops do not reach the ends, each end gets a copy of its nearest color.
		// Example: stops at 0.25 and 0.75 become four stops at 0, 0.25, 0.75 and 1.
		if (array[0].GetPosition() > 0f)
		{
			length++;
		}
		if (array[array.Length - 1].GetPosition() < 1f)
		{
			length++;
		}
		ColorStop[] stops = array;
		if (length > array.Length)
		{
			stops = new ColorStop[length];
			int offset = 0;
			if (array[0].GetPosition() > 0f)
			{
				stops[0] = new ColorStop(array[0].GetColor(), 0f);
				offset++;
			}
			Array.Copy(array, 0, stops, offset, array.Length);
			if (array[array.Length - 1].GetPosition() < 1f)
			{
				stops[length - 1] = new ColorStop(array[array.Length - 1].GetColor(), 1f);
			}
		}
		brush.SetColorStops(ApplyFocus(stops, fillPr));
	}

	private static ColorStop[] ApplyFocus(ColorStop[] source, VMLFill fillPr)
	{
		float focus = fillPr.Focus;
		if (IsAxisAlignedGradient(fillPr))
		{
			// For the gradient kinds IsAxisAlignedGradient accepts, focus shifts by 100 toward the
			// other sign: 50 becomes -50, -50 becomes 50, 0 becomes 100 and 100 becomes 0.
			focus = focus > 0f ? focus - 100f : focus + 100f;
		}
		if (focus == 0f)
		{
			return source;
		}
		int count = source.Length;
		// A focus of 100 mirrors the gradient, flipping every position and reversing the stop
		// order.
		if (focus == 100f)
		{
			ColorStop[] reversed = new ColorStop[source.Length];
			for (int i = 0; i < count; i++)
			{
				reversed[count - 1 - i] = new ColorStop(source[i].GetColor(), 1f - source[i].GetPosition());
			}
			return reversed;
		}
		focus *= 0.01f;
		float startScale;
		float endScale;
		if (focus > 0f)
		{
			startScale = 1f - focus;
			endScale = focus;
		}
		else
		{
			startScale = -focus;
			endScale = 1f + focus;
		}
		// Other focus values yield twice as many stops, one copy scaled from the start and one
		// mirrored from the end. Example: colors A at 0 and B at 1 with focus 0.5 give A at 0, B
		// at 0.5, B at 0.5, A at 1. With focus -0.5 the source is walked backwards, giving B at 0,
		// A at 0.5, A at 0.5, B at 1.
		ColorStop[] array = new ColorStop[count * 2];
		for (int i = 0; i < count; i++)
		{
			ColorStop stop = focus > 0f ? source[i] : source[count - 1 - i];
			float position = focus > 0f ? stop.GetPosition() : 1f - stop.GetPosition();
			array[i] = new ColorStop(stop.GetColor(), position * startScale);
			array[array.Length - 1 - i] = new ColorStop(stop.GetColor(), 1f - position * endScale);
		}
		return array;
	}

	internal static Brush2 CreateShapeBrush(ShapeObject shapeObj, SizeF size)
	{
		VMLFill fillType = shapeObj.Fill;
		GeometryHelper3 gradientFill = new GeometryHelper3();
		ElementGroup path = new ElementGroup();
		path.SetClosed(true);
		gradientFill.SetPath(path);
		RectangleF rect = new RectangleF(0f, 0f, size.Width, size.Height);
		PointF focusPoint;
		// When the texture does not turn with the shape, the path is the rotated shape's bounding
		// box and the focus is placed within it. Otherwise the focus is found in the unrotated
		// rectangle and turned about its center, and the path uses the rotated corners.
		if (!shapeObj.IsTextureRotated)
		{
			RectangleF rotationRect = Collinearity.GetRotatedBounds(rect, (float)shapeObj.Rotation);
			focusPoint = Collinearity.GetFocusPoint((float)fillType.FocusLeft, (float)fillType.FocusTop, rotationRect);
			path.SetBounds(rotationRect);
		}
		else
		{
			focusPoint = Collinearity.GetFocusPoint((float)fillType.FocusLeft, (float)fillType.FocusTop, rect);
			focusPoint = Collinearity.RotatePoint(focusPoint, Collinearity.GetCenter(rect), (float)shapeObj.Rotation);
			PointF[] warpPoints = Collinearity.GetRotatedCorners(rect, (float)shapeObj.Rotation);
			path.SetPoints(warpPoints);
		}
		return CreateGradientBrush(gradientFill, fillType, focusPoint);
	}

	internal static Brush2 CreateRotatedBrush(ShapeObject shapeObj, SizeF size)
	{
		VMLFill fillType = shapeObj.Fill;
		// Returns null for an empty size, so callers must handle a missing brush.
		if (FormatMapper.IsEmptySize(size))
		{
			return null;
		}
		if (IsGradientColorSameWithFillColor(fillType))
		{
			return CreateSolidBrush(ArgbColor.FromColor(fillType.ColorInternal), fillType.Opacity);
		}
		RectangleF rect = new RectangleF(0f, 0f, size.Width, size.Height);
		// Example: fill Angle 0 gives -90, and Angle -90 gives 0.
		float angle = -(float)fillType.Angle - 90f;
		float rotation = (float)shapeObj.TotalRotation;
		RectangleF fillRect = RectangleF.Empty;
		TransformMatrix transform = new TransformMatrix();
		// Without texture rotation, only the fill angle turns the gradient, and the fill rectangle
		// covers the rotated shape's bounds turned back by the fill angle. With texture rotation,
		// both rotations are combined in the transform.
		if (!shapeObj.IsTextureRotated)
		{
			transform.RotateAt(angle, Collinearity.GetCenter(rect));
			RectangleF rotatedRect = Collinearity.GetRotatedBounds(rect, rotation);
			fillRect = Collinearity.GetRotatedBounds(rotatedRect, -angle);
		}
		else
		{
			transform.RotateAt(rotation + angle, Collinearity.GetCenter(rect));
			fillRect = Collinearity.GetRotatedBounds(rect, -angle);
		}
		ShapeFillTarget shapeFillBrush = new ShapeFillTarget(fillRect);
		shapeFillBrush.SetTransform(transform);
		ApplyColorStops(fillType, shapeFillBrush);
		return shapeFillBrush;
	}

	internal static Brush2 CreateTextureFromFill(VMLFill fillInfo, byte[] imageBytes, ImageFillMapper mapper)
	{
		if (imageBytes == null)
		{
			imageBytes = fillInfo.ImageBytes;
		}
		if (imageBytes == null)
		{
			return CreateSolidBrush(ArgbColor.FromColor(fillInfo.ColorInternal), fillInfo.Opacity);
		}
		TextureBrush textureBrush;
		if (!fillInfo.Tiled)
		{
			textureBrush = new TextureBrush(imageBytes);
		}
		else
		{
			// Each flip kind maps to its matching WrapMode; any other value tiles without
			// flipping.
			switch (fillInfo.Tile.Flip)
			{
			case FlipKind.FlipX:
				textureBrush = new TextureBrush(imageBytes, WrapMode.TileFlipX);
				break;
			case FlipKind.FlipY:
				textureBrush = new TextureBrush(imageBytes, WrapMode.TileFlipY);
				break;
			case FlipKind.FlipXY:
				textureBrush = new TextureBrush(imageBytes, WrapMode.TileFlipXY);
				break;
			default:
				textureBrush = new TextureBrush(imageBytes, WrapMode.Tile);
				break;
			}
		}
		ImageBrushSource source = ImageLoader.CreateSource(imageBytes);
		textureBrush.SetTransform(mapper.MapTile(source, fillInfo.LockAspectRatio, fillInfo));
		return textureBrush;
	}

	internal static bool IsAxisAlignedGradient(VMLFill fillType)
	{
		switch (fillType.FillType)
		{
		case LanguageId.Gradient:
		case LanguageId.GradientCenter:
		case LanguageId.GradientRadial:
		{
			// Only the three gradient kinds qualify, and only when the angle truncated to int is
			// -135, -90 or -45; for example, -45.7 truncates to -45 and counts.
			int angle = (int)fillType.Angle;
			return angle == -135 || angle == -90 || angle == -45;
		}
		default:
			return false;
		}
	}
}
