/*
 * Maps points from a shape's own coordinate space (CoordOrigin and CoordSize) onto a target size,
 * and builds matrices for drawing the shape and its image fill. Both constructors pick the size
 * and the per-axis factors, then call Initialize. Initialize decides whether the LimoX/LimoY
 * handling applies, computes Center, and builds the two matrices in ᜉ and ᜊ. TransformPoints and
 * CreateFillTransform depend on those matrices. The static helpers classify angles, compute
 * bounding boxes and scales, and build stand-alone matrices from a shape without creating an
 * instance.
 */
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Fields.Shape.Ps;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ShapeCoordinateTransform
{
	private readonly ShapeObject shape;

	/// <summary>
	/// Taken from GetOrientedSize, so the two settings values trade places when the shape is turned
	/// sideways; both are multiplied into the per-axis scale in Initialize and ComputeCenter.
	/// </summary>
	private readonly float scaleX;

	private readonly float scaleY;

	/// <summary>
	/// Appended after the flip in Initialize, and added to the shape rotation in
	/// CreateFillTransform.
	/// </summary>
	private readonly float angleOffset;

	/// <summary>
	/// Copied from the shape; if either one is nonzero, Initialize turns on the uneven-stretch
	/// handling, and TransformPoints compares points against them.
	/// </summary>
	private readonly int limoX;

	private readonly int limoY;

	/// <summary>
	/// Stays None unless Initialize picks an axis; limoOffset is the amount TransformPoints adds on
	/// that axis.
	/// </summary>
	private WelriTec.Fields.Shape.Ps.LimoStretchType limoStretch;

	private float limoOffset;

	/// <summary>
	/// The requested size, or the shape's own size when the requested one is empty.
	/// </summary>
	private SizeF size;

	private PointF center;

	internal ShapeCoordinateTransform(ShapeObject shapeObject, SizeF requestedSize, pq settings)
	{
		size = SizeF.Empty;
		shape = shapeObject;
		SizeF actualSize = ((!requestedSize.IsEmpty) ? requestedSize : shape.Size);
		size = actualSize;
		dfb = settings.ᜂ();
		SizeF sizeF = GetOrientedSize(shapeObject, settings.ᜃ(), settings.ᜁ());
		scaleX = sizeF.Width;
		scaleY = sizeF.Height;
		angleOffset = settings.ᜄ();
		limoStretch = WelriTec.Fields.Shape.Ps.LimoStretchType.None;
		limoOffset = 0f;
		ᜉ = null;
		limoX = shapeObject.LimoX;
		limoY = shapeObject.LimoY;
		// Must run last, because it reads size, scaleX, scaleY, angleOffset and the limo fields
		// set above.
		Initialize(false);
	}

	/// <summary>
	/// Same as the first constructor, except that ignoreOrigin true makes Initialize use an origin
	/// of 0,0 in place of CoordOriginX/Y.
	/// </summary>
	internal ShapeCoordinateTransform(ShapeObject shapeObject, SizeF requestedSize, pq settings, bool ignoreOrigin)
	{
		size = SizeF.Empty;
		shape = shapeObject;
		SizeF actualSize = ((!requestedSize.IsEmpty) ? requestedSize : shape.Size);
		size = actualSize;
		dfb = settings.ᜂ();
		SizeF sizeF = GetOrientedSize(shapeObject, settings.ᜃ(), settings.ᜁ());
		scaleX = sizeF.Width;
		scaleY = sizeF.Height;
		angleOffset = settings.ᜄ();
		limoStretch = WelriTec.Fields.Shape.Ps.LimoStretchType.None;
		limoOffset = 0f;
		ᜉ = null;
		limoX = shapeObject.LimoX;
		limoY = shapeObject.LimoY;
		Initialize(ignoreOrigin);
	}

	internal PointF Center
	{
		get
		{
			return center;
		}
	}

	internal static SizeF GetOrientedSize(ShapeBase shapeBase, float width, float height)
	{
		if (!IsSideways(shapeBase))
		{
			return new SizeF(width, height);
		}
		return new SizeF(height, width);
	}

	internal static bool IsSideways(ShapeBase shapeBase)
	{
		return IsSidewaysAngle((float)shapeBase.Rotation);
	}

	/// <summary>
	/// True for [45,135) and [225,315) after normalising, e.g. 90 and 270 are sideways, while 135,
	/// 180 and 315 are not.
	/// </summary>
	internal static bool IsSidewaysAngle(float angle)
	{
		angle = NormalizeAngle(angle);
		if (angle >= 45f && angle < 135f)
		{
			return true;
		}
		if (angle < 225f)
		{
			return false;
		}
		return angle < 315f;
	}

	/// <summary>
	/// -30 becomes 330 and -400 becomes 320 (-40 plus 360); exactly 360 is left at 360 because only
	/// magnitudes above 360 are reduced.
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

	internal PointF GetScale()
	{
		return GetScale(shape, size, scaleX, scaleY);
	}

	/// <summary>
	/// Per-axis scale is target size over coord size; nonzero limo values force both axes to the
	/// smaller one. Example: target 200x100 over coord 1000x1000 gives 0.2,0.1, or 0.1,0.1 with
	/// limo. The scale is then multiplied by the factors, and a zero result becomes 1.
	/// </summary>
	private static PointF GetScale(ShapeBase shapeBase, SizeF targetSize, float factorX, float factorY)
	{
		int coordSizeWidth = shapeBase.CoordSizeWidth;
		int coordSizeHeight = shapeBase.CoordSizeHeight;
		float num = targetSize.Width / (float)coordSizeWidth;
		float num2 = targetSize.Height / (float)coordSizeHeight;
		if (shapeBase is ShapeObject)
		{
			ShapeObject shapeObject = (ShapeObject)shapeBase;
			if (shapeObject.LimoX != 0 || shapeObject.LimoY != 0)
			{
				float min = Math.Min(num, num2);
				num = min;
				num2 = min;
			}
		}
		num *= factorX;
		num2 *= factorY;
		float x = ((num == 0f) ? 1f : num);
		float y = ((num2 == 0f) ? 1f : num2);
		return new PointF(x, y);
	}

	/// <summary>
	/// Divides by the scale computed at the shape's own size, turning a drawn size back into
	/// coordinate units; an empty size is returned unchanged.
	/// </summary>
	internal static SizeF ToCoordinateSize(SizeF sizeToConvert, ShapeBase shapeBase, float factorX, float factorY)
	{
		if (sizeToConvert.IsEmpty)
		{
			return sizeToConvert;
		}
		PointF pointF = GetScale(shapeBase, shapeBase.Size, factorX, factorY);
		return new SizeF(sizeToConvert.Width / pointF.X, sizeToConvert.Height / pointF.Y);
	}

	/// <summary>
	/// Changes the array in place. With limo handling on, points past limoX (AlongX) or limoY
	/// (AlongY) first move by limoOffset. The points then go through ᜊ when scaleOnly is set,
	/// otherwise through ᜉ.
	/// </summary>
	internal void TransformPoints(PointF[] points, bool scaleOnly)
	{
		if (limoStretch != WelriTec.Fields.Shape.Ps.LimoStretchType.None)
		{
			for (int i = 0; i < points.Length; i++)
			{
				PointF pointF = points[i];
				float x = pointF.X;
				float y = pointF.Y;
				if (limoStretch == WelriTec.Fields.Shape.Ps.LimoStretchType.AlongX)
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
		if (scaleOnly)
		{
			ᜊ.ᜀ(points);
		}
		else
		{
			ᜉ.ᜀ(points);
		}
	}

	internal __n09a6a8bc8ca10675202862c4 GetFillTransform(__n3fcc2df4369c05d88eac384b image, bool keepAspect, VMLFill fill)
	{
		return this.CreateFillTransform(image, keepAspect, fill);
	}

	/// <summary>
	/// The four corners of the coordinate space go through the full matrix, and their bounding box
	/// becomes the fill rectangle. Tiling or stretch then adjusts that rectangle, and the per-axis
	/// scale is the rectangle size over the image's ᜑ() size.
	/// </summary>
	internal __n09a6a8bc8ca10675202862c4 CreateFillTransform(__n3fcc2df4369c05d88eac384b image, bool keepAspect, VMLFill fill)
	{
		PointF[] array = new PointF[4]
		{
			PointF.Empty,
			new PointF(shape.CoordSizeWidth, 0f),
			new PointF(shape.CoordSizeWidth, shape.CoordSizeHeight),
			new PointF(0f, shape.CoordSizeHeight)
		};
		this.TransformPoints(array, false);
		RectangleF bounds = GetBounds(array);
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		// For rotated textures, the size comes from the shape's ᜂ applied to the unrotated target
		// rectangle, and the bounding box is used only for its position.
		if (shape.IsTextureRotated)
		{
			RectangleF rotatedBounds = ((ShapeBase)shape).ᜂ(new RectangleF(0f, 0f, size.Width, size.Height));
			width = rotatedBounds.Width;
			height = rotatedBounds.Height;
		}
		RectangleF fillRect = new RectangleF(x, y, width, height);
		if (fill.Tiled)
		{
			this.ApplyTile(ref fillRect, fill.Tile, image, bounds);
		}
		else
		{
			this.ApplyStretch(ref fillRect, fill.Stretch);
		}
		x = fillRect.X;
		y = fillRect.Y;
		width = fillRect.Width;
		height = fillRect.Height;
		float fillScaleX = width / image.ᜑ().Width;
		float fillScaleY = height / image.ᜑ().Height;
		// Uses the larger ratio on both axes; e.g. ratios 2 and 1.5 both become 2.
		if (keepAspect)
		{
			if (fillScaleX > fillScaleY)
			{
				fillScaleY = fillScaleX;
			}
			else
			{
				fillScaleX = fillScaleY;
			}
		}
		__n09a6a8bc8ca10675202862c4 matrix = new __n09a6a8bc8ca10675202862c4();
		matrix.ᜁ(fillScaleX, fillScaleY, MatrixOrder.Prepend);
		double angle = angleOffset + shape.Rotation;
		// The position switches to the first transformed corner, and the angle is appended before
		// that position step.
		if (shape.IsTextureRotated && angle != 0.0)
		{
			x = array[0].X;
			y = array[0].Y;
			matrix.ᜀ((float)angle, MatrixOrder.Append);
		}
		matrix.ᜀ(x, y, MatrixOrder.Append);
		return matrix;
	}

	/// <summary>
	/// Each side is an image value times a tile percentage over 100; e.g. 200 and 50 give 100. The
	/// result is aligned inside bounds, and then the tile offsets are added.
	/// </summary>
	private void ApplyTile(ref RectangleF rect, sprἽ tile, __n3fcc2df4369c05d88eac384b image, RectangleF bounds)
	{
		rect.Width = (float)image.ᜅ() * tile.ᜂ / 100f;
		rect.Height = (float)image.ᜃ() * tile.ᜃ / 100f;
		this.AlignRect(ref rect, bounds, tile.ᜀ);
		rect.X += tile.ᜄ;
		rect.Y += tile.ᜅ;
	}

	/// <summary>
	/// Shifts from the rectangle's current position by the size difference, or half of it for
	/// centring; e.g. Center with bounds 100 wide and a rect 40 wide adds 30 to X. Alignments not
	/// listed leave the rectangle unchanged.
	/// </summary>
	private void AlignRect(ref RectangleF rect, RectangleF bounds, RectAlignment alignment)
	{
		float num = 0f;
		float num2 = 0f;
		switch (alignment)
		{
		case RectAlignment.Bottom:
			num = bounds.Height - rect.Height;
			num2 = (bounds.Width - rect.Width) / 2f;
			rect.X += num2;
			rect.Y += num;
			break;
		case RectAlignment.BottomLeft:
			num = bounds.Height - rect.Height;
			rect.Y += num;
			break;
		case RectAlignment.BottomRight:
			num = bounds.Height - rect.Height;
			num2 = bounds.Width - rect.Width;
			rect.X += num2;
			rect.Y += num;
			break;
		case RectAlignment.Center:
			num = (bounds.Height - rect.Height) / 2f;
			num2 = (bounds.Width - rect.Width) / 2f;
			rect.X += num2;
			rect.Y += num;
			break;
		case RectAlignment.Left:
			num = (bounds.Height - rect.Height) / 2f;
			rect.Y += num;
			break;
		case RectAlignment.Right:
			num = (bounds.Height - rect.Height) / 2f;
			num2 = bounds.Width - rect.Width;
			rect.X += num2;
			rect.Y += num;
			break;
		case RectAlignment.Top:
			num2 = (bounds.Width - rect.Width) / 2f;
			rect.X += num2;
			break;
		case RectAlignment.TopRight:
			num2 = bounds.Width - rect.Width;
			rect.X += num2;
			break;
		}
	}

	/// <summary>
	/// Each nonzero percentage trims one edge, working on the size left by the previous step. lpt
	/// moves Y down and shortens the height, ᜁ shortens the height only, ᜂ moves X right and
	/// narrows the width, ᜃ narrows the width only. Example: height 100 with lpt 10 gives Y+10 and
	/// height 90, and then ᜁ 10 gives 81.
	/// </summary>
	private void ApplyStretch(ref RectangleF rect, sprἥ stretch)
	{
		if (0f != stretch.lpt)
		{
			rect.Y += rect.Height * stretch.lpt / 100f;
			rect.Height -= rect.Height * stretch.lpt / 100f;
		}
		if (0f != stretch.ᜁ)
		{
			rect.Height -= rect.Height * stretch.ᜁ / 100f;
		}
		if (0f != stretch.ᜂ)
		{
			rect.X += rect.Width * stretch.ᜂ / 100f;
			rect.Width -= rect.Width * stretch.ᜂ / 100f;
		}
		if (0f != stretch.ᜃ)
		{
			rect.Width -= rect.Width * stretch.ᜃ / 100f;
		}
	}

	/// <summary>
	/// Scans min and max over all points starting from the first point, so an empty array throws.
	/// </summary>
	internal static RectangleF GetBounds(PointF[] points)
	{
		float x = points[0].X;
		float num = x;
		float y = points[0].Y;
		float num2 = y;
		for (int i = 0; i < points.Length; i++)
		{
			PointF pointF = points[i];
			if (pointF.X < x)
			{
				x = pointF.X;
			}
			if (pointF.Y < y)
			{
				y = pointF.Y;
			}
			if (pointF.X > num)
			{
				num = pointF.X;
			}
			if (pointF.Y > num2)
			{
				num2 = pointF.Y;
			}
		}
		return new RectangleF(x, y, num - x, num2 - y);
	}

	/// <summary>
	/// With limo handling, the axis with the larger scale gets extra coordinate units, and both
	/// axes then use the smaller scale. Example: width 1000, sx 0.2, sy 0.1 gives an offset of 1000
	/// and a centerX moved from 500 to 1000. The 2000 units at 0.1 then span 200, the target width.
	/// Equal scales take the Y branch with an offset of 0.
	/// </summary>
	private void Initialize(bool ignoreOrigin)
	{
		int originX = ignoreOrigin ? 0 : shape.CoordOriginX;
		int originY = ignoreOrigin ? 0 : shape.CoordOriginY;
		int width = shape.CoordSizeWidth;
		int height = shape.CoordSizeHeight;
		float centerX = (float)width * 0.5f;
		float centerY = (float)height * 0.5f;
		float sx = size.Width / (float)width;
		float sy = size.Height / (float)height;
		float angle = (float)shape.Rotation;
		if (limoX != 0 || limoY != 0)
		{
			if (sx > sy)
			{
				limoStretch = WelriTec.Fields.Shape.Ps.LimoStretchType.AlongX;
				limoOffset = (float)width * (sx / sy - 1f);
				centerX += limoOffset * 0.5f;
			}
			else
			{
				limoStretch = WelriTec.Fields.Shape.Ps.LimoStretchType.AlongY;
				limoOffset = (float)height * (sy / sx - 1f);
				centerY += limoOffset * 0.5f;
			}
			float min = Math.Min(sx, sy);
			sx = min;
			sy = min;
		}
		// Receives sx, sy before they are multiplied by scaleX and scaleY.
		this.ComputeCenter(sx, sy, centerX, centerY, originX, originY);
		ᜉ = new __n09a6a8bc8ca10675202862c4();
		ᜉ.ᜀ(-originX, 0f - (float)originY, MatrixOrder.Append);
		ᜉ.ᜀ(0f - centerX, 0f - centerY, MatrixOrder.Append);
		sx *= scaleX;
		sy *= scaleY;
		// ᜊ comes from ᜉ's ᜎ result here, after the origin and center steps; the angle, flip and
		// angleOffset steps below go only to ᜉ.
		ᜊ = ᜉ.ᜎ();
		ᜉ.ᜁ(sx, sy, MatrixOrder.Append);
		ᜊ.ᜁ(sx, sy, MatrixOrder.Append);
		ᜉ.ᜀ(angle, MatrixOrder.Append);
		ApplyFlip(shape, ᜉ);
		ᜉ.ᜀ(angleOffset, MatrixOrder.Append);
		// Both matrices end with the same step, built from the center times the final sx, sy.
		ᜉ.ᜀ(centerX * sx, centerY * sy, MatrixOrder.Append);
		ᜊ.ᜀ(centerX * sx, centerY * sy, MatrixOrder.Append);
	}

	/// <summary>
	/// Runs the single point (centerX, centerY) through a matrix built from the negated origin, the
	/// scale, Left/Top for shapes that are not top-level, dfb, and the negated center times the
	/// full scale; the result becomes Center.
	/// </summary>
	private void ComputeCenter(float sx, float sy, float centerX, float centerY, float originX, float originY)
	{
		PointF[] array = new PointF[1]
		{
			new PointF(centerX, centerY)
		};
		__n09a6a8bc8ca10675202862c4 matrix = new __n09a6a8bc8ca10675202862c4();
		matrix.ᜀ(0f - originX, 0f - originY, MatrixOrder.Append);
		matrix.ᜁ(sx, sy, MatrixOrder.Append);
		if (!shape.IsTopLevel)
		{
			matrix.ᜀ((float)shape.Left, (float)shape.Top, MatrixOrder.Append);
		}
		matrix.ᜀ(dfb, MatrixOrder.Append);
		matrix.ᜀ((0f - centerX) * sx * scaleX, (0f - centerY) * sy * scaleY, MatrixOrder.Append);
		matrix.ᜀ(array);
		center = array[0];
	}

	/// <summary>
	/// Horizontal, Vertical and Both pass -1 on the matching axes; None and any other value leave
	/// the matrix untouched.
	/// </summary>
	private static void ApplyFlip(ShapeBase shapeBase, __n09a6a8bc8ca10675202862c4 matrix)
	{
		switch (shapeBase.FlipOrientation)
		{
		case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None:
			break;
		case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Horizontal:
			matrix.ᜁ(-1f, 1f, MatrixOrder.Append);
			break;
		case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Vertical:
			matrix.ᜁ(1f, -1f, MatrixOrder.Append);
			break;
		case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Both:
			matrix.ᜁ(-1f, -1f, MatrixOrder.Append);
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// Works from the shape's Width/Height instead of its coordinate size, and takes the scale and
	/// extra angle from settings.
	/// </summary>
	internal static __n09a6a8bc8ca10675202862c4 CreateTransform(ShapeBase shapeBase, pq settings)
	{
		int coordOriginX = shapeBase.CoordOriginX;
		int coordOriginY = shapeBase.CoordOriginY;
		float width = (float)shapeBase.Width;
		float height = (float)shapeBase.Height;
		float halfWidth = width * 0.5f;
		float halfHeight = height * 0.5f;
		__n09a6a8bc8ca10675202862c4 matrix = new __n09a6a8bc8ca10675202862c4();
		matrix.ᜀ(-coordOriginX, 0f - (float)coordOriginY, MatrixOrder.Append);
		matrix.ᜀ(0f - halfWidth, 0f - halfHeight, MatrixOrder.Append);
		switch (shapeBase.FlipOrientation)
		{
		case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Horizontal:
			matrix.ᜁ(-1f, 1f, MatrixOrder.Append);
			break;
		case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Vertical:
			matrix.ᜁ(1f, -1f, MatrixOrder.Append);
			break;
		case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Both:
			matrix.ᜁ(-1f, -1f, MatrixOrder.Append);
			break;
		}
		float angle = (float)shapeBase.Rotation + settings.ᜄ();
		matrix.ᜁ(settings.ᜃ(), settings.ᜁ(), MatrixOrder.Append);
		matrix.ᜀ(angle, MatrixOrder.Append);
		float offsetX;
		float offsetY;
		// angle % 180 keeps its sign, so 90, 270 and -90 all swap the half sizes in the final
		// offset; e.g. 200x100 gives 50,100 before the factors are applied.
		if (Math.Abs(angle % 180f) == 90f && !shapeBase.IsInline && !(shapeBase.ParentObject is ShapeGroup))
		{
			offsetX = halfHeight;
			offsetY = halfWidth;
		}
		else
		{
			offsetX = halfWidth;
			offsetY = halfHeight;
		}
		matrix.ᜀ(offsetX * settings.ᜃ(), offsetY * settings.ᜁ(), MatrixOrder.Append);
		return matrix;
	}

	/// <summary>
	/// Scale is target size over coordinate size, with an empty target replaced by the shape size.
	/// swapAxes takes sx from the heights and sy from the widths: for a 200x100 target over
	/// 1000x1000 that gives 0.1,0.2 instead of 0.2,0.1.
	/// </summary>
	internal static __n09a6a8bc8ca10675202862c4 CreateTransform(ShapeBase shapeBase, SizeF targetSize, bool swapAxes)
	{
		int coordOriginX = shapeBase.CoordOriginX;
		int coordOriginY = shapeBase.CoordOriginY;
		int coordSizeWidth = shapeBase.CoordSizeWidth;
		int coordSizeHeight = shapeBase.CoordSizeHeight;
		float halfWidth = (float)coordSizeWidth * 0.5f;
		float halfHeight = (float)coordSizeHeight * 0.5f;
		if (targetSize.IsEmpty)
		{
			targetSize = shapeBase.Size;
		}
		float sx = targetSize.Width / (float)coordSizeWidth;
		float sy = targetSize.Height / (float)coordSizeHeight;
		if (swapAxes)
		{
			sx = targetSize.Height / (float)coordSizeHeight;
			sy = targetSize.Width / (float)coordSizeWidth;
		}
		__n09a6a8bc8ca10675202862c4 matrix = new __n09a6a8bc8ca10675202862c4();
		matrix.ᜀ(-coordOriginX, 0f - (float)coordOriginY, MatrixOrder.Append);
		matrix.ᜀ(0f - halfWidth, 0f - halfHeight, MatrixOrder.Append);
		switch (shapeBase.FlipOrientation)
		{
		case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Horizontal:
			matrix.ᜁ(-1f, 1f, MatrixOrder.Append);
			break;
		case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Vertical:
			matrix.ᜁ(1f, -1f, MatrixOrder.Append);
			break;
		case WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Both:
			matrix.ᜁ(-1f, -1f, MatrixOrder.Append);
			break;
		}
		matrix.ᜁ(sx, sy, MatrixOrder.Append);
		matrix.ᜀ((float)shapeBase.Rotation, MatrixOrder.Append);
		matrix.ᜀ(halfWidth * sx, halfHeight * sy, MatrixOrder.Append);
		if (!shapeBase.IsTopLevel)
		{
			matrix.ᜀ((float)shapeBase.Left, (float)shapeBase.Top, MatrixOrder.Append);
		}
		return matrix;
	}
}
