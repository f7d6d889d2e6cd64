/*
 * Builds brushes for VML shape fills: solid colors, image textures and gradients. Image brushes
 * fall back to a solid brush when no image bytes are available. Gradient builders first test
 * whether the fill is uniform and, if so, return a solid brush. Otherwise they build stops from
 * either the two fill colors or the gradient color list, reshape those stops by the fill focus,
 * and hand them to an IFillTarget that is then returned as the brush.
 */
using System;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Fields.Shape;
using System.Drawing.Drawing2D;

internal class VmlBrushFactory
{
  /// <summary>
  /// The constructor is private and every member is static, so the class is never instantiated.
  /// </summary>
  private VmlBrushFactory()
  {

  }

  /// <summary>
  /// Opacity only replaces the alpha of fully opaque colors; a color that already carries alpha
  /// keeps it. Example: alpha 255 with opacity 0.5 gives (int)127.5 = 127.
  /// </summary>
  private static ArgbColor ApplyOpacity(ArgbColor color, double opacity)
  {
    int alpha;
    if (color.GetAlpha() == 255)
      alpha = (int) (255.0 * opacity);
    else
      alpha = color.GetAlpha();
    return new ArgbColor(alpha, color);
  }

  internal static Brush2 CreateSolidBrush(ArgbColor color, double opacity)
  {
    return new SolidBrush2(VmlBrushFactory.ApplyOpacity(color, opacity));
  }

  /// <summary>
  /// The image falls back to defaultImage, then to a fully opaque solid brush in the fore color. A
  /// Prepend scale applies the 0.75 shrink before any transform the brush already holds.
  /// </summary>
  internal static Brush2 CreateBlendedTextureBrush(byte[] defaultImage, byte[] image, ArgbColor foreColor, ArgbColor backColor)
  {
    if (image == null)
      image = defaultImage;
    if (image == null)
      return VmlBrushFactory.CreateSolidBrush(foreColor, 1.0);
    TextureBrush2 brush = new TextureBrush2(image);
    brush.SetColorRemap(new ArgbColor[4]
    {
      ArgbColor.Black,
      foreColor,
      ArgbColor.White,
      backColor
    });
    ((ITransformableBrush) brush).GetTransform().Scale(0.75f, 0.75f, MatrixOrder.Prepend);
    return brush;
  }

  /// <summary>
  /// Clamp wrap draws the image once instead of tiling it, and the layout places it from the image
  /// source and the fill's aspect-ratio lock.
  /// </summary>
  internal static Brush2 CreatePictureBrush(VMLFill fill, byte[] imageBytes, ShapeLayout layout)
  {
    if (imageBytes == null)
      imageBytes = fill.ImageBytes;
    if (imageBytes == null)
      return VmlBrushFactory.CreateSolidBrush(ArgbColor.FromColor(fill.ColorInternal), fill.Opacity);
    TextureBrush2 brush = new TextureBrush2(imageBytes, WrapMode.Clamp);
    brush.SetOpacity((float) fill.Opacity);
    FillSource source = BinaryHelper2.FromBytes(imageBytes);
    ((ITransformableBrush) brush).SetTransform(layout.BuildFillTransform(source, fill.LockAspectRatio, fill));
    return brush;
  }

  /// <summary>
  /// A fill is uniform only when it has no gradient color list, both colors match and both
  /// opacities match. Comparing ToArgb values ignores whether a System.Drawing.Color was created
  /// from a known name.
  /// </summary>
  private static bool IsUniformFill(VMLFill fill)
  {
    if (!VmlBrushFactory.HasNoGradientColors(fill))
      return false;
    System.Drawing.Color colorInternal = fill.ColorInternal;
    if (colorInternal.ToArgb() != fill.Color2Internal.ToArgb())
      return false;
    return fill.Opacity == fill.Opacity2;
  }

  /// <summary>
  /// A null list and an empty list both count as having no gradient colors.
  /// </summary>
  private static bool HasNoGradientColors(VMLFill fill)
  {
    if (fill.GradientColors != null)
      return fill.GradientColors.Length == 0;
    return true;
  }

  /// <summary>
  /// The returned brush is the gradient target itself, filled with stops by ApplyGradient.
  /// </summary>
  internal static Brush2 CreateFillBrush(DrawingElement element, VMLFill fill, System.Drawing.PointF focusPoint)
  {
    if (VmlBrushFactory.IsUniformFill(fill))
      return VmlBrushFactory.CreateSolidBrush(ArgbColor.FromColor(fill.ColorInternal), fill.Opacity);
    GradientBrushTarget target = new GradientBrushTarget(element, focusPoint);
    VmlBrushFactory.ApplyGradient(fill, (IFillTarget) target);
    return target;
  }

  private static void ApplyGradient(VMLFill fill, IFillTarget target)
  {
    if (VmlBrushFactory.HasNoGradientColors(fill))
    {
      VmlBrushFactory.ApplyTwoColorGradient(fill, target);
      return;
    }
    VmlBrushFactory.ApplyMultiColorGradient(fill, target);
  }

  /// <summary>
  /// Opacity is applied to each end color before interpolation, so alpha is blended across the six
  /// stops as well.
  /// </summary>
  private static void ApplyTwoColorGradient(VMLFill fill, IFillTarget target)
  {
    ArgbColor startColor = ArgbColor.FromColor(fill.ColorInternal);
    ArgbColor endColor = ColorMath.ResolveSecondColor(ArgbColor.FromColor(fill.Color2Internal), startColor);
    startColor = VmlBrushFactory.ApplyOpacity(startColor, fill.Opacity);
    endColor = VmlBrushFactory.ApplyOpacity(endColor, fill.Opacity2);
    target.SetGradientStops(VmlBrushFactory.ApplyFocus(new GradientStop[6]
    {
      new GradientStop(startColor, 0.0f),
      new GradientStop(VmlBrushFactory.InterpolateColor(startColor, endColor, 0.2f), 0.2f),
      new GradientStop(VmlBrushFactory.InterpolateColor(startColor, endColor, 0.4f), 0.4f),
      new GradientStop(VmlBrushFactory.InterpolateColor(startColor, endColor, 0.6f), 0.6f),
      new GradientStop(VmlBrushFactory.InterpolateColor(startColor, endColor, 0.8f), 0.8f),
      new GradientStop(endColor, 1f)
    }, fill));
  }

  private static ArgbColor InterpolateColor(ArgbColor startColor, ArgbColor endColor, float amount)
  {
    amount = AngleMath2.Clamp(amount, 0.0f, 1f);
    return new ArgbColor(VmlBrushFactory.InterpolateChannel(startColor.GetAlpha(), endColor.GetAlpha(), amount), VmlBrushFactory.InterpolateChannel(startColor.GetRed(), endColor.GetRed(), amount), VmlBrushFactory.InterpolateChannel(startColor.GetGreen(), endColor.GetGreen(), amount), VmlBrushFactory.InterpolateChannel(startColor.GetBlue(), endColor.GetBlue(), amount));
  }

  /// <summary>
  /// The blend fraction is pushed 0.1 away from a threshold near 0.5, which shifts with the channel
  /// difference. Example: start 0, end 255, amount 0.2 gives a threshold of 0.5 − 255/765 ≈ 0.167.
  /// The fraction becomes 0.3, so the result is (int)76.5 = 76. Equal channels return early.
  /// </summary>
  private static int InterpolateChannel(int start, int end, float amount)
  {
    if (end == start)
      return start;
    return (int) (start + (end - start) * (amount + System.Math.Sign(amount - (0.5f + (start - end) / 765f)) * 0.1f));
  }

  /// <summary>
  /// Reached only when GradientColors is non-empty, so index 0 exists.
  /// </summary>
  private static void ApplyMultiColorGradient(VMLFill fill, IFillTarget target)
  {
    BorderStyle2[] gradientColors = fill.GradientColors;
    int length = gradientColors.Length;
    GradientStop[] colors = new GradientStop[length];
    for (int index = 0; index < length; ++index)
    {
      double position = (float) GradientMath.ToPosition(gradientColors[index].Position);
      // Opacity blends linearly from Opacity2 at position 0 to Opacity at position 1. Example:
      // Opacity 1, Opacity2 0.5, position 0.4 gives 0.7.
      double opacity = fill.Opacity2 + (fill.Opacity - fill.Opacity2) * position;
      ArgbColor color = VmlBrushFactory.ApplyOpacity(ArgbColor.FromColor(gradientColors[index].Color), opacity);
      colors[index] = new GradientStop(color, (float) position);
    }
    // A stop array that does not reach 0 or 1 is padded with copies of its end colors. Example:
    // positions 0.2 and 0.8 become 0, 0.2, 0.8 and 1.
    int count = colors.Length;
    if (colors[0].GetPosition() > 0.0f)
      ++count;
    if (colors[colors.Length - 1].GetPosition() < 1f)
      ++count;
    GradientStop[] stops = colors;
    if (count > colors.Length)
    {
      stops = new GradientStop[count];
      int offset = 0;
      if (colors[0].GetPosition() > 0.0f)
      {
        stops[0] = new GradientStop(colors[0].GetColor(), 0.0f);
        ++offset;
      }
      Array.Copy((Array) colors, 0, (Array) stops, offset, colors.Length);
      if (colors[colors.Length - 1].GetPosition() < 1f)
        stops[count - 1] = new GradientStop(colors[colors.Length - 1].GetColor(), 1f);
    }
    target.SetGradientStops(VmlBrushFactory.ApplyFocus(stops, fill));
  }

  /// <summary>
  /// Focus is a percentage. For the shade fills matched by IsAxisAlignedGradient it is first moved
  /// 100 toward the other sign, so 50 becomes -50 and 0 becomes 100. A focus of 0 leaves the stops
  /// unchanged.
  /// </summary>
  private static GradientStop[] ApplyFocus(GradientStop[] stops, VMLFill fill)
  {
    float focus = fill.Focus;
    if (VmlBrushFactory.IsAxisAlignedGradient(fill))
      focus = focus > 0.0f ? focus - 100f : focus + 100f;
    if (focus == 0.0f)
      return stops;
    int length = stops.Length;
    GradientStop[] result;
    // A focus of 100 mirrors the stops: each position p becomes 1 − p, and their order is
    // reversed.
    if (focus == 100f)
    {
      result = new GradientStop[stops.Length];
      for (int index = 0; index < length; ++index)
        result[length - 1 - index] = new GradientStop(stops[index].GetColor(), 1f - stops[index].GetPosition());
      return result;
    }
    focus *= 0.01f;
    float startScale;
    float endScale;
    if (focus > 0.0f)
    {
      startScale = 1f - focus;
      endScale = focus;
    }
    else
    {
      startScale = -focus;
      endScale = 1f + focus;
    }
    result = new GradientStop[length * 2];
    for (int index = 0; index < length; ++index)
    {
      GradientStop stop = stops[focus > 0.0f ? index : length - 1 - index];
      float position = focus > 0.0f ? stop.GetPosition() : 1f - stop.GetPosition();
      result[index] = new GradientStop(stop.GetColor(), position * startScale);
      result[result.Length - 1 - index] = new GradientStop(stop.GetColor(), 1f - position * endScale);
    }
    return result;
  }

  /// <summary>
  /// When the texture rotates with the shape, the focus point is found in the unrotated box and
  /// then rotated about its center, and the transform takes the rotated corners. Otherwise the
  /// focus is found inside the upright bounds of the rotated box.
  /// </summary>
  internal static Brush2 CreateRotatedFillBrush(ShapeObject shape, SizeF size)
  {
    VMLFill fill = shape.Fill;
    DrawingElement brush = new DrawingElement();
    BrushTransform transform = new BrushTransform();
    transform.SetEnabled(true);
    ((ElementContainer) brush).AddChild((IVisitable) transform);
    RectangleF bounds = new RectangleF(0.0f, 0.0f, size.Width, size.Height);
    PointF focusPoint;
    if (shape.IsTextureRotated)
    {
      focusPoint = GeometryMath2.GetFocusPoint((float) fill.FocusLeft, (float) fill.FocusTop, bounds);
      focusPoint = GeometryMath2.RotatePoint(focusPoint, GeometryMath2.GetCenter(bounds), (float) shape.Rotation);
      PointF[] corners = GeometryMath2.GetRotatedCorners(bounds, (float) shape.Rotation);
      transform.SetPoints(corners);
    }
    else
    {
      RectangleF rotatedBounds = GeometryMath2.GetRotatedBounds(bounds, (float) shape.Rotation);
      focusPoint = GeometryMath2.GetFocusPoint((float) fill.FocusLeft, (float) fill.FocusTop, rotatedBounds);
      transform.SetBounds(rotatedBounds);
    }
    return VmlBrushFactory.CreateFillBrush(brush, fill, focusPoint);
  }

  /// <summary>
  /// An empty size yields null rather than a brush.
  /// </summary>
  internal static Brush2 CreateShapeFillBrush(ShapeObject shape, SizeF size)
  {
    VMLFill fill = shape.Fill;
    if (DrawingConverter.IsEmptySize(size))
      return null;
    if (VmlBrushFactory.IsUniformFill(fill))
      return VmlBrushFactory.CreateSolidBrush(ArgbColor.FromColor(fill.ColorInternal), fill.Opacity);
    RectangleF bounds = new RectangleF(0.0f, 0.0f, size.Width, size.Height);
    // Example: a fill angle of 0 gives a gradient angle of -90, and a fill angle of -45 gives -45.
    float gradientAngle = -(float) fill.Angle - 90f;
    float rotation = (float) shape.TotalRotation;
    RectangleF fillBounds = RectangleF.Empty;
    TransformMatrix matrix = new TransformMatrix();
    // Both branches rotate about the box center. The fill box is rotated by the negated gradient
    // angle, countering the matrix rotation. When the texture does not rotate with the shape, the
    // box first grows to the bounds of the rotated shape.
    if (!shape.IsTextureRotated)
    {
      matrix.RotateAt(gradientAngle, GeometryMath2.GetCenter(bounds));
      RectangleF rotatedBounds = GeometryMath2.GetRotatedBounds(bounds, rotation);
      fillBounds = GeometryMath2.GetRotatedBounds(rotatedBounds, -gradientAngle);
    }
    else
    {
      matrix.RotateAt(rotation + gradientAngle, GeometryMath2.GetCenter(bounds));
      fillBounds = GeometryMath2.GetRotatedBounds(bounds, -gradientAngle);
    }
    FillContainer container = new FillContainer(fillBounds);
    ((ITransformableBrush) container).SetTransform(matrix);
    VmlBrushFactory.ApplyGradient(fill, (IFillTarget) container);
    return container;
  }

  /// <summary>
  /// An untiled fill uses the texture's default wrap. Tiled fills map each flip mode to the
  /// matching WrapMode, and any other mode tiles plainly.
  /// </summary>
  internal static Brush2 CreateTiledImageBrush(VMLFill fill, byte[] imageBytes, ShapeLayout layout)
  {
    if (imageBytes == null)
      imageBytes = fill.ImageBytes;
    if (imageBytes == null)
      return VmlBrushFactory.CreateSolidBrush(ArgbColor.FromColor(fill.ColorInternal), fill.Opacity);
    TextureBrush2 brush;
    if (!fill.Tiled)
    {
      brush = new TextureBrush2(imageBytes);
    }
    else
    {
      switch (fill.Tile.Mode)
      {
        case AlignmentKind2.FlipX:
          brush = new TextureBrush2(imageBytes, WrapMode.TileFlipX);
          break;
        case AlignmentKind2.FlipY:
          brush = new TextureBrush2(imageBytes, WrapMode.TileFlipY);
          break;
        case AlignmentKind2.FlipXY:
          brush = new TextureBrush2(imageBytes, WrapMode.TileFlipXY);
          break;
        default:
          brush = new TextureBrush2(imageBytes, WrapMode.Tile);
          break;
      }
    }
    FillSource source = BinaryHelper2.FromBytes(imageBytes);
    ((ITransformableBrush) brush).SetTransform(layout.BuildFillTransformCore(source, fill.LockAspectRatio, fill));
    return brush;
  }

  /// <summary>
  /// True only for the three shade fill types whose angle, truncated to an integer, is -45, -90 or
  /// -135. ApplyFocus uses this to offset the focus.
  /// </summary>
  internal static bool IsAxisAlignedGradient(VMLFill fill)
  {
    switch (fill.FillType)
    {
      case EnumOptionValue.Shade:
      case EnumOptionValue.ShadeScale:
      case EnumOptionValue.ShadeTitle:
        {
          int angle = (int) fill.Angle;
          return angle == -45 || angle == -90 || angle == -135;
        }
      default:
        return false;
    }
  }
}
