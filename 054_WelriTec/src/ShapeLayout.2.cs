/*
 * Builds the transforms that carry points from a shape's own coordinate space (coord origin and
 * coord size) into drawing space, covering scale to a target size, rotation, flip and an outer
 * transform context. Each constructor captures the context and calls BuildMatrices, which fills
 * shapeMatrix, unrotatedMatrix, positionMode, offset and origin; TransformPoints and the
 * fill-transform methods read that state, so they rely on construction having finished. When LimoX
 * or LimoY is nonzero, scaling is kept uniform and the surplus length is added as a point shift
 * instead of being stretched. The static helpers build matrices on their own, without an instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using RectAlignment = WelriTec.Core.DataStreamParser.Escher.RectAlignment;

internal class ShapeLayout
{
	private readonly ShapeObject shape;

	private readonly TransformMatrix contextMatrix;

	/// <summary>
	/// Context scale factors, with X and Y swapped when the shape's rotation is sideways.
	/// </summary>
	private readonly float scaleX;

	private readonly float scaleY;

	private readonly float extraRotation;

	private readonly int limoX;

	private readonly int limoY;

	private PositionMode positionMode;

	private float offset;

	/// <summary>
	/// Full transform: coord space, then scale, rotation, flip, context rotation, then back to the
	/// scaled top-left corner.
	/// </summary>
	private TransformMatrix shapeMatrix;

	/// <summary>
	/// Same steps as shapeMatrix but with no rotation and no flip.
	/// </summary>
	private TransformMatrix unrotatedMatrix;

	private PointF origin;

	private SizeF size = SizeF.Empty;

	/// <summary>
	/// An empty szi falls back to the shape's own size.
	/// </summary>
	internal ShapeLayout(ShapeObject shape, SizeF szi, TransformState context)
	{
		this.shape = shape;
		this.size = ((szi.IsEmpty ? this.shape.Size : szi));
		contextMatrix = context.GetMatrix();
		SizeF sizeF = GetRotatedSize(shape, context.GetScaleX(), context.GetScaleY());
		scaleX = sizeF.Width;
		scaleY = sizeF.Height;
		extraRotation = context.GetRotation();
		positionMode = PositionMode.None;
		offset = 0f;
		shapeMatrix = null;
		limoX = shape.LimoX;
		limoY = shape.LimoY;
		BuildMatrices(false);
	}

	/// <summary>
	/// When fillOnly is true, BuildMatrices ignores the shape's coord origin.
	/// </summary>
	internal ShapeLayout(ShapeObject shape, SizeF szi, TransformState context, bool fillOnly)
	{
		this.shape = shape;
		this.size = ((szi.IsEmpty ? this.shape.Size : szi));
		contextMatrix = context.GetMatrix();
		SizeF sizeF = GetRotatedSize(shape, context.GetScaleX(), context.GetScaleY());
		scaleX = sizeF.Width;
		scaleY = sizeF.Height;
		extraRotation = context.GetRotation();
		positionMode = PositionMode.None;
		offset = 0f;
		shapeMatrix = null;
		limoX = shape.LimoX;
		limoY = shape.LimoY;
		BuildMatrices(fillOnly);
	}

	internal static SizeF GetRotatedSize(ShapeBase shape, float xs, float ys)
	{
		return IsRotatedSideways(shape) ? new SizeF(ys, xs) : new SizeF(xs, ys);
	}

	internal static bool IsRotatedSideways(ShapeBase shape)
	{
		return IsAngleSideways((float)shape.Rotation);
	}

	/// <summary>
	/// The angle counts as sideways in the bands [45,135) and [225,315); for example 90, 270 and
	/// -90 (normalized to 270) give true, and 180 gives false.
	/// </summary>
	internal static bool IsAngleSideways(float rotation)
	{
		rotation = NormalizeAngle(rotation);
		if (rotation >= 45f && rotation < 135f)
		{
			return true;
		}
		if (rotation >= 225f)
		{
			return rotation < 315f;
		}
		return false;
	}

	/// <summary>
	/// Only magnitudes above 360 are reduced, so 360 and -360 both come back as 360; -400 gives -40
	/// and then 320.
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

	internal PointF GetScaleFactor()
	{
		return ComputeScale(shape, size, scaleX, scaleY);
	}

	/// <summary>
	/// Gives drawing units per coord unit on each axis. For example, size 200x100 on coord
	/// 1000x1000 gives 0.2 and 0.1, and a shape with LimoX or LimoY set takes 0.1 on both axes. A
	/// product of zero becomes 1.
	/// </summary>
	private static PointF ComputeScale(ShapeBase ishape, SizeF szi, float factorX, float factorY)
	{
		int coordSizeWidth = ishape.CoordSizeWidth;
		int coordSizeHeight = ishape.CoordSizeHeight;
		float num = szi.Width / coordSizeWidth;
		float num2 = szi.Height / coordSizeHeight;
		if (ishape is ShapeObject shapeObject && (shapeObject.LimoX != 0 || shapeObject.LimoY != 0))
		{
			num = num2 = Math.Min(num, num2);
		}
		num *= factorX;
		num2 *= factorY;
		float x = (num == 0f) ? 1f : num;
		float y = (num2 == 0f) ? 1f : num2;
		return new PointF(x, y);
	}

	/// <summary>
	/// Converts a drawing-space size back to coord units, using the scale taken from the shape's
	/// own Size rather than a layout size; an empty size is returned unchanged.
	/// </summary>
	internal static SizeF UnscaleSize(SizeF size, ShapeBase insp, float factorX, float factorY)
	{
		if (size.IsEmpty)
		{
			return size;
		}
		PointF pointF = ComputeScale(insp, insp.Size, factorX, factorY);
		return new SizeF(size.Width / pointF.X, size.Height / pointF.Y);
	}

	/// <summary>
	/// Changes the array in place. With a limo mode active, coordinates past limoX (or past limoY)
	/// first move by offset, so only the part beyond that line grows, and then the chosen matrix is
	/// applied.
	/// </summary>
	internal void TransformPoints(PointF[] points, bool useUnrotated)
	{
		if (positionMode != PositionMode.None)
		{
			for (int i = 0; i < points.Length; i++)
			{
				PointF pointF = points[i];
				float c = pointF.X;
				float d = pointF.Y;
				if (positionMode == PositionMode.Horizontal)
				{
					if (c > limoX)
					{
						c += offset;
					}
				}
				else if (d > limoY)
				{
					d += offset;
				}
				points[i] = new PointF(c, d);
			}
		}
		if (useUnrotated)
		{
			unrotatedMatrix.TransformPoints(points);
		}
		else
		{
			shapeMatrix.TransformPoints(points);
		}
	}

	internal TransformMatrix BuildFillTransform(FillSource source, bool keepAspectRatio, ShapeFill2 fill)
	{
		return BuildFillTransformCore(source, keepAspectRatio, fill);
	}

	/// <summary>
	/// Maps the fill source's pixel space onto the shape: the four coord-space corners go through
	/// shapeMatrix, their bounding box becomes the fill area, and tile or stretch settings then
	/// adjust it.
	/// </summary>
	internal TransformMatrix BuildFillTransformCore(FillSource source, bool keepAspectRatio, ShapeFill2 fill)
	{
		PointF[] array = new PointF[4]
		{
			PointF.Empty,
			new PointF(shape.CoordSizeWidth, 0f),
			new PointF((float)shape.CoordSizeWidth, (float)shape.CoordSizeHeight),
			new PointF(0f, shape.CoordSizeHeight)
		};
		PointF[] array2 = array;
		TransformPoints(array2, false);
		RectangleF rectangleF = GetBoundingRect(array2);
		float x = rectangleF.X;
		float y = rectangleF.Y;
		float width = rectangleF.Width;
		float height = rectangleF.Height;
		// For a rotated texture, width and height come from the rotated bounds of the unrotated
		// size, not from the transformed corners.
		if (shape.IsTextureRotated)
		{
			RectangleF rectangleF2 = shape.GetRotatedBounds(new RectangleF(0f, 0f, size.Width, size.Height));
			width = rectangleF2.Width;
			height = rectangleF2.Height;
		}
		RectangleF rect = new RectangleF(x, y, width, height);
		if (fill.Tiled)
		{
			ApplyTile(ref rect, fill.Tile, source, rectangleF);
		}
		else
		{
			ApplyStretch(ref rect, fill.Stretch);
		}
		x = rect.X;
		y = rect.Y;
		width = rect.Width;
		height = rect.Height;
		// The scale turns source size into fill-rect size; keepAspectRatio puts the larger factor
		// on both axes, so the source covers the rect.
		float value = width / source.GetSize().Width;
		float value2 = height / source.GetSize().Height;
		if (keepAspectRatio)
		{
			if (value > value2)
			{
				value2 = value;
			}
			else
			{
				value = value2;
			}
		}
		TransformMatrix matrix = new TransformMatrix();
		matrix.Scale(value, value2, MatrixOrder.Prepend);
		double num = extraRotation + shape.Rotation;
		// When the texture rotates with the shape, the anchor becomes the first transformed
		// corner, so the rotated fill starts where the coord origin corner landed, not at the
		// bounding box's top-left.
		if (shape.IsTextureRotated && num != 0.0)
		{
			x = array2[0].X;
			y = array2[0].Y;
			matrix.Rotate((float)num, MatrixOrder.Append);
		}
		matrix.Translate(x, y, MatrixOrder.Append);
		return matrix;
	}

	/// <summary>
	/// ScaleX and ScaleY are percentages of the source size; alignment sets the position inside
	/// irfi, and the offsets are added after it.
	/// </summary>
	private void ApplyTile(ref RectangleF rect, FillTile txfmtoption, FillSource source, RectangleF irfi)
	{
		rect.Width = source.GetWidth() * txfmtoption.ScaleX / 100f;
		rect.Height = source.GetHeight() * txfmtoption.ScaleY / 100f;
		AlignRect(ref rect, irfi, txfmtoption.Alignment);
		rect.X += txfmtoption.OffsetX;
		rect.Y += txfmtoption.OffsetY;
	}

	/// <summary>
	/// Moves rect relative to its current position, which is irfi's top-left, by the space left
	/// over; for example, Center with irfi width 100 and rect width 40 adds 30 to X. TopLeft and
	/// any value not listed leave it unchanged.
	/// </summary>
	private void AlignRect(ref RectangleF rect, RectangleF irfi, RectAlignment rectalign)
	{
		float num = 0f;
		float num2 = 0f;
		switch (rectalign)
		{
		case RectAlignment.TopLeft:
			break;
		case RectAlignment.Bottom:
			num = irfi.Height - rect.Height;
			num2 = (irfi.Width - rect.Width) / 2f;
			rect.X += num2;
			rect.Y += num;
			break;
		case RectAlignment.BottomLeft:
			num = irfi.Height - rect.Height;
			rect.Y += num;
			break;
		case RectAlignment.BottomRight:
			num = irfi.Height - rect.Height;
			num2 = irfi.Width - rect.Width;
			rect.X += num2;
			rect.Y += num;
			break;
		case RectAlignment.Center:
			num = (irfi.Height - rect.Height) / 2f;
			num2 = (irfi.Width - rect.Width) / 2f;
			rect.X += num2;
			rect.Y += num;
			break;
		case RectAlignment.Left:
			num = (irfi.Height - rect.Height) / 2f;
			rect.Y += num;
			break;
		case RectAlignment.Right:
			num = (irfi.Height - rect.Height) / 2f;
			num2 = irfi.Width - rect.Width;
			rect.X += num2;
			rect.Y += num;
			break;
		case RectAlignment.Top:
			num2 = (irfi.Width - rect.Width) / 2f;
			rect.X += num2;
			break;
		case RectAlignment.TopRight:
			num2 = irfi.Width - rect.Width;
			rect.X += num2;
			break;
		}
	}

	/// <summary>
	/// The edges are percentages that trim the rect. Each one applies to the size left after the
	/// earlier trims: height 100 with Top 10 and Bottom 10 gives Y+10, then height 90, then 81.
	/// </summary>
	private void ApplyStretch(ref RectangleF rect, Spacing txfmedge)
	{
		if (txfmedge.Top != 0f)
		{
			rect.Y = rect.Y + rect.Height * txfmedge.Top / 100f;
			rect.Height -= rect.Height * txfmedge.Top / 100f;
		}
		if (txfmedge.Bottom != 0f)
		{
			rect.Height -= rect.Height * txfmedge.Bottom / 100f;
		}
		if (txfmedge.Left != 0f)
		{
			rect.X = rect.X + rect.Width * txfmedge.Left / 100f;
			rect.Width -= rect.Width * txfmedge.Left / 100f;
		}
		if (txfmedge.Right != 0f)
		{
			rect.Width -= rect.Width * txfmedge.Right / 100f;
		}
	}

	/// <summary>
	/// Needs at least one point, because points[0] sets the starting extents. The else-if is
	/// enough, since a point cannot raise the maximum and lower the minimum at once.
	/// </summary>
	internal static RectangleF GetBoundingRect(PointF[] points)
	{
		PointF pointF = points[0];
		float num = pointF.X;
		float num2 = num;
		float num3 = pointF.Y;
		float num4 = num3;
		for (int i = 0; i < points.Length; i++)
		{
			pointF = points[i];
			if (pointF.X > num2)
			{
				num2 = pointF.X;
			}
			else if (pointF.X < num)
			{
				num = pointF.X;
			}
			if (pointF.Y > num4)
			{
				num4 = pointF.Y;
			}
			else if (pointF.Y < num3)
			{
				num3 = pointF.Y;
			}
		}
		return new RectangleF(num, num3, num2 - num, num4 - num3);
	}

	/// <summary>
	/// The steps run in this order: shift by the coord origin, center on the coord midpoint, scale,
	/// rotate, flip, apply the context rotation, then shift by the scaled center.
	/// </summary>
	private void BuildMatrices(bool ignoreOrigin)
	{
		int num2 = ignoreOrigin ? 0 : shape.CoordOriginX;
		int num4 = ignoreOrigin ? 0 : shape.CoordOriginY;
		int coordSizeWidth = shape.CoordSizeWidth;
		int coordSizeHeight = shape.CoordSizeHeight;
		float num6 = coordSizeWidth * 0.5f;
		float num7 = coordSizeHeight * 0.5f;
		float num8 = size.Width / coordSizeWidth;
		float num9 = size.Height / coordSizeHeight;
		float a = (float)shape.Rotation;
		// The limo case keeps the scale uniform. Size 300x100 on coord 1000x1000 gives 0.3 against
		// 0.1, so the mode is Horizontal with offset 1000*(3-1)=2000. The center X becomes 1500
		// and both scales become 0.1, and 3000 coord units times 0.1 fill the 300 width.
		if (limoX != 0 || limoY != 0)
		{
			if (num8 > num9)
			{
				positionMode = PositionMode.Horizontal;
				offset = coordSizeWidth * (float)((float)(num8 / num9) - 1f);
				num6 += offset * 0.5f;
			}
			else
			{
				positionMode = PositionMode.Vertical;
				offset = coordSizeHeight * (float)((float)(num9 / num8) - 1f);
				num7 += offset * 0.5f;
			}
			float num10 = Math.Min(num8, num9);
			num8 = num10;
			num9 = num10;
		}
		// This uses the scale before the context factors are applied; ComputeOrigin applies scaleX
		// and scaleY itself.
		ComputeOrigin(num8, num9, num6, num7, (float)num2, (float)num4);
		shapeMatrix = new TransformMatrix();
		shapeMatrix.Translate((float)(-num2), (float)(-num4), MatrixOrder.Append);
		shapeMatrix.Translate(0f - num6, 0f - num7, MatrixOrder.Append);
		num8 *= scaleX;
		num9 *= scaleY;
		// The clone is taken before scale is applied, and the same scale and final shift are then
		// applied to both matrices, so the two matrices differ only by rotation and flip.
		unrotatedMatrix = shapeMatrix.Clone();
		shapeMatrix.Scale(num8, num9, MatrixOrder.Append);
		unrotatedMatrix.Scale(num8, num9, MatrixOrder.Append);
		shapeMatrix.Rotate(a, MatrixOrder.Append);
		ApplyFlip(shape, shapeMatrix);
		shapeMatrix.Rotate(extraRotation, MatrixOrder.Append);
		shapeMatrix.Translate(num6 * num8, num7 * num9, MatrixOrder.Append);
		unrotatedMatrix.Translate(num6 * num8, num7 * num9, MatrixOrder.Append);
	}

	/// <summary>
	/// Sends the center through the origin shift, the scale, the parent offset (only when the shape
	/// is not top-level) and the context matrix, then subtracts the scaled center, which leaves the
	/// shape's top-left corner in context space.
	/// </summary>
	private void ComputeOrigin(float sx, float sy, float cx, float cy, float ox, float oy)
	{
		PointF[] array = new PointF[1];
		array[0] = new PointF(cx, cy);
		PointF[] array2 = array;
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate(0f - ox, 0f - oy, MatrixOrder.Append);
		matrix.Scale(sx, sy, MatrixOrder.Append);
		if (!shape.IsTopLevel)
		{
			matrix.Translate((float)shape.Left, (float)shape.Top, MatrixOrder.Append);
		}
		matrix.Multiply(contextMatrix, MatrixOrder.Append);
		matrix.Translate((float)(-cx * sx) * scaleX, (float)(-cy * sy) * scaleY, MatrixOrder.Append);
		matrix.TransformPoints(array2);
		origin = array2[0];
	}

	private static void ApplyFlip(ShapeBase shape, TransformMatrix matrix)
	{
		switch (shape.FlipOrientation)
		{
		case FlipKind.None:
			break;
		case FlipKind.Horizontal:
			matrix.Scale(-1f, 1f, MatrixOrder.Append);
			break;
		case FlipKind.Vertical:
			matrix.Scale(1f, -1f, MatrixOrder.Append);
			break;
		case FlipKind.Both:
			matrix.Scale(-1f, -1f, MatrixOrder.Append);
			break;
		}
	}

	/// <summary>
	/// Unlike the instance matrix, this centers on the shape's Width and Height, not its coord
	/// size, and flips before scaling and rotating.
	/// </summary>
	internal static TransformMatrix CreateShapeMatrix(ShapeBase insp, TransformState fxc)
	{
		int originX = insp.CoordOriginX;
		int originY = insp.CoordOriginY;
		float num = (float)insp.Width;
		float num2 = (float)insp.Height;
		float x = num * 0.5f;
		float y = num2 * 0.5f;
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate((float)(-originX), (float)(-originY), MatrixOrder.Append);
		matrix.Translate(0f - x, 0f - y, MatrixOrder.Append);
		switch (insp.FlipOrientation)
		{
		case FlipKind.None:
			break;
		case FlipKind.Horizontal:
			matrix.Scale(-1f, 1f, MatrixOrder.Append);
			break;
		case FlipKind.Vertical:
			matrix.Scale(1f, -1f, MatrixOrder.Append);
			break;
		case FlipKind.Both:
			matrix.Scale(-1f, -1f, MatrixOrder.Append);
			break;
		}
		float num3 = (float)insp.Rotation + fxc.GetRotation();
		matrix.Scale(fxc.GetScaleX(), fxc.GetScaleY(), MatrixOrder.Append);
		matrix.Rotate(num3, MatrixOrder.Append);
		// The half-extents swap only at odd multiples of 90 degrees (90, 270, -90), and only for
		// shapes that are neither inline nor inside a ShapeGroup.
		bool swap = Math.Abs(num3 % 180f) == 90f && !insp.IsInline && !(insp.ParentObject is ShapeGroup);
		float x2;
		float y2;
		if (swap)
		{
			x2 = y;
			y2 = x;
		}
		else
		{
			x2 = x;
			y2 = y;
		}
		matrix.Translate(x2 * fxc.GetScaleX(), y2 * fxc.GetScaleY(), MatrixOrder.Append);
		return matrix;
	}

	/// <summary>
	/// When swapAxes is true, the X scale comes from height over coord height and the Y scale from
	/// width over coord width, for content laid out across a sideways shape.
	/// </summary>
	internal static TransformMatrix CreateContentMatrix(ShapeBase shape, SizeF size, bool swapAxes)
	{
		int coordOriginX = shape.CoordOriginX;
		int coordOriginY = shape.CoordOriginY;
		int coordSizeWidth = shape.CoordSizeWidth;
		int coordSizeHeight = shape.CoordSizeHeight;
		float x = coordSizeWidth * 0.5f;
		float y = coordSizeHeight * 0.5f;
		if (size.IsEmpty)
		{
			size = shape.Size;
		}
		float num;
		float num2;
		if (swapAxes)
		{
			num = size.Height / coordSizeHeight;
			num2 = size.Width / coordSizeWidth;
		}
		else
		{
			num = size.Width / coordSizeWidth;
			num2 = size.Height / coordSizeHeight;
		}
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate((float)(-coordOriginX), (float)(-coordOriginY), MatrixOrder.Append);
		matrix.Translate(0f - x, 0f - y, MatrixOrder.Append);
		switch (shape.FlipOrientation)
		{
		case FlipKind.None:
			break;
		case FlipKind.Horizontal:
			matrix.Scale(-1f, 1f, MatrixOrder.Append);
			break;
		case FlipKind.Vertical:
			matrix.Scale(1f, -1f, MatrixOrder.Append);
			break;
		case FlipKind.Both:
			matrix.Scale(-1f, -1f, MatrixOrder.Append);
			break;
		}
		matrix.Scale(num, num2, MatrixOrder.Append);
		matrix.Rotate((float)shape.Rotation, MatrixOrder.Append);
		matrix.Translate(x * num, y * num2, MatrixOrder.Append);
		if (!shape.IsTopLevel)
		{
			matrix.Translate((float)shape.Left, (float)shape.Top, MatrixOrder.Append);
		}
		return matrix;
	}

	/// <summary>
	/// Set by ComputeOrigin during construction.
	/// </summary>
	internal PointF TransformedOrigin
	{
		get
		{
			return origin;
		}
	}
}
