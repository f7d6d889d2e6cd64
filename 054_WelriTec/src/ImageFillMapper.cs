/*
 * Maps a shape's coordinate space into output space so that image fills can be drawn. Each
 * constructor takes size, scale, rotation and limo values from the shape and a SpriteTransform,
 * then calls BuildMatrices to build a rotated and an unrotated matrix and to compute a fill
 * offset. TransformPoints first shifts points that lie past the limo line, then applies one of
 * those matrices. BuildFillMatrix sends the coordinate box's corners through TransformPoints,
 * applies tile or stretch settings and returns a matrix that maps image pixels onto the fill
 * rectangle. Static helpers build standalone shape and image matrices and detect quarter turns.
 */
using System;
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ImageFillMapper
{
	private readonly WelriTec.Fields.ShapeObject shape;
	private readonly TransformMatrix position;
	private readonly float scaleX;
	private readonly float scaleY;
	private readonly float rotation;
	/// <summary>
	/// Coordinate thresholds. When either one is nonzero, BuildMatrices switches to uniform
	/// scaling, and points beyond the threshold are later shifted by limoOffset along
	/// limoDirection.
	/// </summary>
	private readonly int limoX;
	private readonly int limoY;
	/// <summary>
	/// Set only by BuildMatrices. They stay None and 0 when both limo values are zero, and
	/// TransformPoints then skips its shift step.
	/// </summary>
	private ResultKind limoDirection;
	private float limoOffset;
	/// <summary>
	/// The rotated matrix includes shape rotation, flip and transform rotation. The unrotated one
	/// has only the origin shift, centering, scale and re-centering.
	/// </summary>
	private TransformMatrix matrix;
	private TransformMatrix unrotatedMatrix;
	private SizeF size = SizeF.Empty;
	private PointF fillOffset;
	internal ImageFillMapper(WelriTec.Fields.ShapeObject shapeObject, SizeF targetSize, SpriteTransform transform)
	{
		shape = shapeObject;
		// An empty target size falls back to the shape's own size.
		size = ((!targetSize.IsEmpty) ? targetSize : shape.Size);
		position = transform.Position();
		// Scale factors are swapped for quarter-rotated shapes. For example, ScaleX 2 and ScaleY 1
		// at rotation 90 give scaleX 1 and scaleY 2.
		SizeF sizeF = GetRotatedSize(shapeObject, transform.ScaleX(), transform.ScaleY());
		scaleX = sizeF.Width;
		scaleY = sizeF.Height;
		rotation = transform.Rotation();
		limoDirection = ResultKind.None;
		limoOffset = 0f;
		matrix = null;
		limoX = shapeObject.LimoX;
		limoY = shapeObject.LimoY;
		// Must run last, because it reads size, scaleX, scaleY, rotation and the limo fields set
		// above.
		BuildMatrices(false);
	}

	/// <summary>
	/// Same as the other constructor, except that ignoreOrigin true makes BuildMatrices treat the
	/// coordinate origin as 0,0.
	/// </summary>
	internal ImageFillMapper(WelriTec.Fields.ShapeObject shapeObject, SizeF targetSize, SpriteTransform transform, bool ignoreOrigin)
	{
		shape = shapeObject;
		size = ((!targetSize.IsEmpty) ? targetSize : shape.Size);
		position = transform.Position();
		SizeF sizeF = GetRotatedSize(shapeObject, transform.ScaleX(), transform.ScaleY());
		scaleX = sizeF.Width;
		scaleY = sizeF.Height;
		rotation = transform.Rotation();
		limoDirection = ResultKind.None;
		limoOffset = 0f;
		matrix = null;
		limoX = shapeObject.LimoX;
		limoY = shapeObject.LimoY;
		BuildMatrices(ignoreOrigin);
	}

	internal static SizeF GetRotatedSize(WelriTec.Fields.Shape.ShapeBase shapeBase, float width, float height)
	{
		if (IsQuarterRotated(shapeBase))
		{
			return new SizeF(height, width);
		}
		return new SizeF(width, height);
	}

	internal static bool IsQuarterRotated(WelriTec.Fields.Shape.ShapeBase shapeBase)
	{
		return IsSideways((float)shapeBase.Rotation);
	}

	/// <summary>
	/// True for normalized angles in [45,135) or [225,315). For example, -90 becomes 270 and gives
	/// true, while 180 gives false.
	/// </summary>
	internal static bool IsSideways(float angle)
	{
		angle = NormalizeAngle(angle);
		return angle >= 45f && angle < 135f || (angle >= 225f && angle < 315f);
	}

	/// <summary>
	/// Reduces the angle modulo 360 only when its magnitude exceeds 360, so 360 stays 360. -360
	/// becomes 0, -450 becomes 270 and 725 becomes 5.
	/// </summary>
	internal static float NormalizeAngle(float angle)
	{
		if (Math.Abs(angle) > 360f)
		{
			angle %= 360f;
		}
		if (angle < 0f)
		{
			angle += 360f;
		}
		return angle;
	}

	internal PointF GetScaledOffset()
	{
		return GetScale(shape, size, scaleX, scaleY);
	}

	/// <summary>
	/// Computes the coordinate-to-size factor per axis. The factors are forced to the smaller one
	/// when limo is set, then multiplied by the extra scale. For example, size 200x100 with coord
	/// 1000x1000 gives 0.2 and 0.1, or 0.1 and 0.1 with limo set.
	/// </summary>
	private static PointF GetScale(WelriTec.Fields.Shape.ShapeBase shapeBase, SizeF shapeSize, float factorScaleX, float factorScaleY)
	{
		ShapeObject shapeObject = shapeBase as ShapeObject;
		int width = shapeBase.CoordSizeWidth;
		int height = shapeBase.CoordSizeHeight;
		float factorX = shapeSize.Width / (float)width;
		float factorY = shapeSize.Height / (float)height;
		if (shapeObject != null)
		{
			if (shapeObject.LimoX != 0 || shapeObject.LimoY != 0)
			{
				float minFactor = Math.Min(factorX, factorY);
				factorX = (factorY = minFactor);
			}
		}
		factorX *= factorScaleX;
		factorY *= factorScaleY;
		// A zero factor becomes 1, so callers that divide by the result, such as ScaleSizeToShape,
		// never divide by zero.
		float resultX = ((!(factorX == 0f)) ? factorX : 1f);
		float resultY = ((!(factorY == 0f)) ? factorY : 1f);
		return new PointF(resultX, resultY);
	}

	/// <summary>
	/// Converts an output size back into coordinate units by dividing by the scale. For example,
	/// 50x20 at factors 0.1 becomes 500x200. An empty size is returned unchanged.
	/// </summary>
	internal static SizeF ScaleSizeToShape(SizeF source, WelriTec.Fields.Shape.ShapeBase shapeBase, float factorScaleX, float factorScaleY)
	{
		if (source.IsEmpty)
		{
			return source;
		}
		PointF pointF = GetScale(shapeBase, shapeBase.Size, factorScaleX, factorScaleY);
		return new SizeF(source.Width / pointF.X, source.Height / pointF.Y);
	}

	/// <summary>
	/// Modifies the array in place and needs the matrices built by the constructor. A point exactly
	/// on limoX or limoY is not shifted, because the test is strictly greater.
	/// </summary>
	internal void TransformPoints(PointF[] points, bool withoutRotation)
	{
		if (limoDirection != ResultKind.None)
		{
			for (int i = 0; i < points.Length; i++)
			{
				PointF pointF = points[i];
				float x = pointF.X;
				float y = pointF.Y;
				if (limoDirection == ResultKind.Horizontal)
				{
					if (x > (float)limoX)
					{
						x += limoOffset;
					}
				}
				else if (y > (float)limoY)
				{
					y += limoOffset;
				}
				points[i] = new PointF(x, y);
			}
		}
		if (!withoutRotation)
		{
			matrix.TransformPoints(points);
		}
		else
		{
			unrotatedMatrix.TransformPoints(points);
		}
	}

	internal TransformMatrix CreateFillMatrix(ImageBrushSource source, bool keepAspect, VMLFill fill)
	{
		return BuildFillMatrix(source, keepAspect, fill);
	}

	/// <summary>
	/// Transforms the four corners of the coordinate box with rotation. Their bounding rectangle
	/// gives the fill's origin and default size.
	/// </summary>
	internal TransformMatrix BuildFillMatrix(ImageBrushSource source, bool keepAspect, VMLFill fill)
	{
		PointF[] array = new PointF[4]
		{
			PointF.Empty,
			new PointF(shape.CoordSizeWidth, 0f),
			new PointF(shape.CoordSizeWidth, shape.CoordSizeHeight),
			new PointF(0f, shape.CoordSizeHeight)
		};
		TransformPoints(array, false);
		RectangleF bounds = GetBoundingRectangle(array);
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		// For a rotating texture, the size comes from the rotated bounds of the unscaled target
		// size rather than from the transformed box.
		if (shape.IsTextureRotated)
		{
			RectangleF rotatedBounds = shape.GetRotatedBounds(new RectangleF(0f, 0f, size.Width, size.Height));
			width = rotatedBounds.Width;
			height = rotatedBounds.Height;
		}
		RectangleF fillRect = new RectangleF(x, y, width, height);
		if (fill.Tiled)
		{
			ApplyTile(ref fillRect, fill.Tile, source, bounds);
		}
		else
		{
			ApplyStretch(ref fillRect, fill.Stretch);
		}
		x = fillRect.X;
		y = fillRect.Y;
		width = fillRect.Width;
		height = fillRect.Height;
		// Maps image pixels onto the fill rectangle. For example, a 300x150 fill with a 100x100
		// image gives 3 and 1.5. With keepAspect the larger value wins, giving 3 and 3, so the
		// image covers the fill and may overflow it.
		float factorX = width / (float)source.GetImageSize().Width;
		float factorY = height / (float)source.GetImageSize().Height;
		if (keepAspect)
		{
			if (factorX > factorY)
			{
				factorY = factorX;
			}
			else
			{
				factorX = factorY;
			}
		}
		TransformMatrix result = new TransformMatrix();
		result.Scale(factorX, factorY, MatrixOrder.Prepend);
		// For a rotating texture, the translation uses the transformed first corner (coordinate
		// 0,0) instead of the bounding box's corner, so the image turns about that point.
		double angle = (double)rotation + (double)shape.Rotation;
		if (shape.IsTextureRotated && angle != 0.0)
		{
			x = array[0].X;
			y = array[0].Y;
			result.Rotate((float)angle, MatrixOrder.Append);
		}
		result.Translate(x, y, MatrixOrder.Append);
		return result;
	}

	private void ApplyTile(ref RectangleF rect, Placement2 tile, ImageBrushSource source, RectangleF bounds)
	{
		// Tile Width and Height are percentages of the source size, so 50 gives half size.
		rect.Width = (float)source.GetWidth() * tile.Width / 100f;
		rect.Height = (float)source.GetHeight() * tile.Height / 100f;
		AlignRectangle(ref rect, bounds, tile.Anchor);
		rect.X += tile.OffsetX;
		rect.Y += tile.OffsetY;
	}

	/// <summary>
	/// Shifts rect within bounds by the anchor. TopLeft and any unlisted mode leave it unchanged.
	/// For example, Center with bounds 200x100 and rect 50x50 adds 75,25.
	/// </summary>
	private void AlignRectangle(ref RectangleF rect, RectangleF bounds, LayoutMode mode)
	{
		float offsetY = 0f;
		float offsetX = 0f;
		switch (mode)
		{
		default:
			return;
		case LayoutMode.TopLeft:
			return;
		case LayoutMode.Right:
			offsetY = (bounds.Height - rect.Height) / 2f;
			offsetX = bounds.Width - rect.Width;
			break;
		case LayoutMode.Center:
			offsetY = (bounds.Height - rect.Height) / 2f;
			offsetX = (bounds.Width - rect.Width) / 2f;
			break;
		case LayoutMode.Bottom:
			offsetY = bounds.Height - rect.Height;
			offsetX = (bounds.Width - rect.Width) / 2f;
			break;
		case LayoutMode.Top:
			offsetX = (bounds.Width - rect.Width) / 2f;
			break;
		case LayoutMode.TopRight:
			offsetX = bounds.Width - rect.Width;
			break;
		case LayoutMode.BottomRight:
			offsetY = bounds.Height - rect.Height;
			offsetX = bounds.Width - rect.Width;
			break;
		case LayoutMode.Left:
			offsetY = (bounds.Height - rect.Height) / 2f;
			break;
		case LayoutMode.BottomLeft:
			offsetY = bounds.Height - rect.Height;
			break;
		}
		rect.X += offsetX;
		rect.Y += offsetY;
	}

	/// <summary>
	/// Each component is a percentage. X advances Y and shrinks height, Z advances X and shrinks
	/// width, W shrinks width and Y shrinks height. Later steps use the already reduced size: with
	/// height 100, X=10 and Y=10 leave height 81.
	/// </summary>
	private void ApplyStretch(ref RectangleF rect, Vector4 stretch)
	{
		if (stretch.X != 0f)
		{
			rect.Y += rect.Height * stretch.X / 100f;
			rect.Height -= rect.Height * stretch.X / 100f;
		}
		if (stretch.Z != 0f)
		{
			rect.X += rect.Width * stretch.Z / 100f;
			rect.Width -= rect.Width * stretch.Z / 100f;
		}
		if (stretch.W != 0f)
		{
			rect.Width -= rect.Width * stretch.W / 100f;
		}
		if (stretch.Y != 0f)
		{
			rect.Height -= rect.Height * stretch.Y / 100f;
		}
	}

	/// <summary>
	/// Needs at least one point, because an empty array fails on index 0.
	/// </summary>
	internal static RectangleF GetBoundingRectangle(PointF[] points)
	{
		float minX = points[0].X;
		float maxX = minX;
		float minY = points[0].Y;
		float maxY = minY;
		int i = 0;
		while (i < points.Length)
		{
			PointF pointF = points[i];
			if (pointF.X < minX)
			{
				minX = pointF.X;
			}
			if (pointF.X > maxX)
			{
				maxX = pointF.X;
			}
			if (pointF.Y < minY)
			{
				minY = pointF.Y;
			}
			if (pointF.Y > maxY)
			{
				maxY = pointF.Y;
			}
			i++;
		}
		return new RectangleF(minX, minY, maxX - minX, maxY - minY);
	}

	private void BuildMatrices(bool ignoreOrigin)
	{
		int originX = ((!ignoreOrigin) ? shape.CoordOriginX : 0);
		int originY = ((!ignoreOrigin) ? shape.CoordOriginY : 0);
		int coordWidth = shape.CoordSizeWidth;
		int coordHeight = shape.CoordSizeHeight;
		float centerX = (float)coordWidth * 0.5f;
		float centerY = (float)coordHeight * 0.5f;
		float factorX = size.Width / (float)coordWidth;
		float factorY = size.Height / (float)coordHeight;
		float shapeRotation = (float)shape.Rotation;
		// Scales uniformly by the smaller factor and records the extra length along the longer
		// axis in coordinate units. For example, coord 1000x1000 and size 400x200 give factors 0.4
		// and 0.2, Horizontal, an offset of 1000 and centerX 1000. The 2000-unit width at 0.2 then
		// spans 400.
		if (limoX != 0 || limoY != 0)
		{
			if (factorX > factorY)
			{
				limoDirection = ResultKind.Horizontal;
				limoOffset = (float)coordWidth * (float)(factorX / factorY - 1f);
				centerX += limoOffset * 0.5f;
			}
			else
			{
				limoDirection = ResultKind.Vertical;
				limoOffset = (float)coordHeight * (float)(factorY / factorX - 1f);
				centerY += limoOffset * 0.5f;
			}
			float minFactor = Math.Min(factorX, factorY);
			factorX = (factorY = minFactor);
		}
		// Called before scaleX and scaleY are folded in, since ComputeFillOffset applies them
		// itself in its last translation.
		ComputeFillOffset(factorX, factorY, centerX, centerY, (float)originX, (float)originY);
		matrix = new TransformMatrix();
		matrix.Translate(0f - (float)originX, 0f - (float)originY, MatrixOrder.Append);
		matrix.Translate(0f - centerX, 0f - centerY, MatrixOrder.Append);
		factorX *= scaleX;
		factorY *= scaleY;
		// Cloned after the centering translations and before scaling, so the unrotated matrix gets
		// the same scale and re-centering but no rotation or flip.
		unrotatedMatrix = matrix.Clone();
		matrix.Scale(factorX, factorY, MatrixOrder.Append);
		unrotatedMatrix.Scale(factorX, factorY, MatrixOrder.Append);
		matrix.Rotate(shapeRotation, MatrixOrder.Append);
		ApplyFlip(shape, matrix);
		matrix.Rotate(rotation, MatrixOrder.Append);
		matrix.Translate(centerX * factorX, centerY * factorY, MatrixOrder.Append);
		unrotatedMatrix.Translate(centerX * factorX, centerY * factorY, MatrixOrder.Append);
	}

	/// <summary>
	/// Maps the center through the origin shift, scale, the shape's Left and Top (for non-top-level
	/// shapes) and the position matrix. It then subtracts the fully scaled center.
	/// </summary>
	private void ComputeFillOffset(float factorX, float factorY, float centerX, float centerY, float originX, float originY)
	{
		PointF[] array = new PointF[1]
		{
			new PointF(centerX, centerY)
		};
		TransformMatrix offsetMatrix = new TransformMatrix();
		offsetMatrix.Translate(0f - originX, 0f - originY, MatrixOrder.Append);
		offsetMatrix.Scale(factorX, factorY, MatrixOrder.Append);
		if (!shape.IsTopLevel)
		{
			offsetMatrix.Translate((float)shape.Left, (float)shape.Top, MatrixOrder.Append);
		}
		offsetMatrix.Multiply(position, MatrixOrder.Append);
		offsetMatrix.Translate((0f - centerX) * factorX * scaleX, (0f - centerY) * factorY * scaleY, MatrixOrder.Append);
		offsetMatrix.TransformPoints(array);
		fillOffset = array[0];
	}

	/// <summary>
	/// Any other flip value leaves the matrix unchanged.
	/// </summary>
	private static void ApplyFlip(WelriTec.Fields.Shape.ShapeBase shapeBase, TransformMatrix target)
	{
		switch (shapeBase.FlipOrientation)
		{
		case FlipKind.Horizontal:
			target.Scale(-1f, 1f, MatrixOrder.Append);
			break;
		case FlipKind.Both:
			target.Scale(-1f, -1f, MatrixOrder.Append);
			break;
		case FlipKind.Vertical:
			target.Scale(1f, -1f, MatrixOrder.Append);
			break;
		}
	}

	/// <summary>
	/// Centers on the shape's Width and Height rather than its coordinate size, and combines shape
	/// and transform rotation. The half extents swap only when the combined angle modulo 180 has
	/// magnitude exactly 90 and the shape is neither inline nor inside a ShapeGroup. For example,
	/// 100x40 at 90 moves back by 20,50 times the scale.
	/// </summary>
	internal static TransformMatrix CreateShapeMatrix(WelriTec.Fields.Shape.ShapeBase shapeBase, SpriteTransform transform)
	{
		int coordOriginX = shapeBase.CoordOriginX;
		int coordOriginY = shapeBase.CoordOriginY;
		float width = (float)shapeBase.Width;
		float height = (float)shapeBase.Height;
		float halfWidth = width * 0.5f;
		float halfHeight = height * 0.5f;
		TransformMatrix result = new TransformMatrix();
		result.Translate(0f - (float)coordOriginX, 0f - (float)coordOriginY, MatrixOrder.Append);
		result.Translate(0f - halfWidth, 0f - halfHeight, MatrixOrder.Append);
		switch (shapeBase.FlipOrientation)
		{
		case FlipKind.Horizontal:
			result.Scale(-1f, 1f, MatrixOrder.Append);
			break;
		case FlipKind.Both:
			result.Scale(-1f, -1f, MatrixOrder.Append);
			break;
		case FlipKind.Vertical:
			result.Scale(1f, -1f, MatrixOrder.Append);
			break;
		}
		float shapeRotation = (float)shapeBase.Rotation + transform.Rotation();
		result.Scale(transform.ScaleX(), transform.ScaleY(), MatrixOrder.Append);
		result.Rotate(shapeRotation, MatrixOrder.Append);
		bool sideways = Math.Abs(shapeRotation % 180f) == 90f && !shapeBase.IsInline && !(shapeBase.ParentObject is ShapeGroup);
		float offsetX;
		float offsetY;
		if (sideways)
		{
			offsetX = halfHeight;
			offsetY = halfWidth;
		}
		else
		{
			offsetX = halfWidth;
			offsetY = halfHeight;
		}
		result.Translate(offsetX * transform.ScaleX(), offsetY * transform.ScaleY(), MatrixOrder.Append);
		return result;
	}

	/// <summary>
	/// With swapAxes, target height pairs with coord height for the X factor. For example, target
	/// 100x200 with coord 1000x1000 gives 0.2 and 0.1. Flip comes before scale here, and no
	/// transform rotation is applied.
	/// </summary>
	internal static TransformMatrix CreateImageMatrix(WelriTec.Fields.Shape.ShapeBase shapeBase, SizeF targetSize, bool swapAxes)
	{
		int coordOriginX = shapeBase.CoordOriginX;
		int coordOriginY = shapeBase.CoordOriginY;
		int coordSizeWidth = shapeBase.CoordSizeWidth;
		int coordSizeHeight = shapeBase.CoordSizeHeight;
		float centerX = (float)coordSizeWidth * 0.5f;
		float centerY = (float)coordSizeHeight * 0.5f;
		if (targetSize.IsEmpty)
		{
			targetSize = shapeBase.Size;
		}
		float factorX;
		float factorY;
		if (swapAxes)
		{
			factorX = targetSize.Height / (float)coordSizeHeight;
			factorY = targetSize.Width / (float)coordSizeWidth;
		}
		else
		{
			factorX = targetSize.Width / (float)coordSizeWidth;
			factorY = targetSize.Height / (float)coordSizeHeight;
		}
		TransformMatrix result = new TransformMatrix();
		result.Translate(0f - (float)coordOriginX, 0f - (float)coordOriginY, MatrixOrder.Append);
		result.Translate(0f - centerX, 0f - centerY, MatrixOrder.Append);
		switch (shapeBase.FlipOrientation)
		{
		case FlipKind.Horizontal:
			result.Scale(-1f, 1f, MatrixOrder.Append);
			break;
		case FlipKind.Vertical:
			result.Scale(1f, -1f, MatrixOrder.Append);
			break;
		case FlipKind.Both:
			result.Scale(-1f, -1f, MatrixOrder.Append);
			break;
		}
		result.Scale(factorX, factorY, MatrixOrder.Append);
		result.Rotate((float)shapeBase.Rotation, MatrixOrder.Append);
		result.Translate(centerX * factorX, centerY * factorY, MatrixOrder.Append);
		if (!shapeBase.IsTopLevel)
		{
			result.Translate((float)shapeBase.Left, (float)shapeBase.Top, MatrixOrder.Append);
		}
		return result;
	}

	/// <summary>
	/// Computed once during construction by BuildMatrices.
	/// </summary>
	internal PointF FillOffset
	{
		get
		{
			return fillOffset;
		}
	}
}
