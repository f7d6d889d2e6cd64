/*
 * Maps a shape's coordinate space onto its rendered size and position, producing matrices for its
 * outline and for an image fill. The constructor fixes the shape, target size and transform state,
 * then calls BuildMatrices once to build a full shape matrix, a scale-only matrix and the current
 * offset. ApplyTransform and BuildFillMatrix only read these afterwards. When LimoX or LimoY is
 * nonzero, scaling becomes uniform and points beyond those coordinates are pushed along the wider
 * axis to fill the spare room. Static helpers test angles, convert sizes and build standalone
 * shape or content matrices.
 */
using System;
using System.Drawing;
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using System.Drawing.Drawing2D;

internal class ShapeTransformer
{
	private readonly ShapeObject shape;
	private readonly TransformMatrix baseMatrix;
	private readonly float scaleX;
	private readonly float scaleY;
	private readonly float rotation;
	/// <summary>
	/// Thresholds copied from the shape. If either is nonzero, BuildMatrices uses uniform scaling,
	/// and ApplyTransform shifts points lying past the threshold on the chosen axis.
	/// </summary>
	private readonly int limoX;
	private readonly int limoY;
	/// <summary>
	/// Set by BuildMatrices. While None, ApplyTransform hands points to the matrix unshifted.
	/// alignOffset is in coordinate units and is added before scaling.
	/// </summary>
	private AlignMode alignMode;
	private float alignOffset;
	/// <summary>
	/// shapeMatrix carries rotation and flip. scaleMatrix has the same translation and scaling but
	/// neither rotation nor flip.
	/// </summary>
	private TransformMatrix shapeMatrix;
	private TransformMatrix scaleMatrix;
	private PointF currentOffset;
	private SizeF size = SizeF.Empty;

	internal ShapeTransformer(ShapeObject shape, SizeF size, TransformState state)
	{
		this.shape = shape;
		this.size = ((size.IsEmpty ? shape.Size : size));
		this.baseMatrix = state.GetMatrix();
		// For a sideways-rotated shape, the state's X scale is applied to the Y axis and its Y
		// scale to the X axis.
		SizeF sizeF = ShapeTransformer.GetOrientedSize(shape, state.GetScaleX(), state.GetScaleY());
		this.scaleX = sizeF.Width;
		this.scaleY = sizeF.Height;
		this.rotation = state.GetRotation();
		this.alignMode = AlignMode.None;
		this.alignOffset = 0f;
		this.shapeMatrix = null;
		this.limoX = shape.LimoX;
		this.limoY = shape.LimoY;
		this.BuildMatrices(false);
	}

	/// <summary>
	/// Same as the other constructor, except that a true ignoreOrigin leaves out the CoordOriginX/Y
	/// translation.
	/// </summary>
	internal ShapeTransformer(ShapeObject shape, SizeF size, TransformState state, bool ignoreOrigin)
	{
		this.shape = shape;
		this.size = ((size.IsEmpty ? shape.Size : size));
		this.baseMatrix = state.GetMatrix();
		SizeF sizeF = ShapeTransformer.GetOrientedSize(shape, state.GetScaleX(), state.GetScaleY());
		this.scaleX = sizeF.Width;
		this.scaleY = sizeF.Height;
		this.rotation = state.GetRotation();
		this.alignMode = AlignMode.None;
		this.alignOffset = 0f;
		this.shapeMatrix = null;
		this.limoX = shape.LimoX;
		this.limoY = shape.LimoY;
		this.BuildMatrices(ignoreOrigin);
	}

	internal PointF CurrentOffset
	{
		get
		{
			return this.currentOffset;
		}
	}

	internal static SizeF GetOrientedSize(ShapeBase shape, float width, float height)
	{
		if (!ShapeTransformer.IsQuarterTurned(shape))
		{
			return new SizeF(width, height);
		}
		return new SizeF(height, width);
	}

	internal static bool IsQuarterTurned(ShapeBase shape)
	{
		return ShapeTransformer.IsSidewaysRotation((float)shape.Rotation);
	}

	/// <summary>
	/// True in [45,135) or [225,315). For example, 100 gives true, 180 gives false, and -90 becomes
	/// 270 and gives true.
	/// </summary>
	internal static bool IsSidewaysRotation(float angle)
	{
		angle = ShapeTransformer.NormalizeAngle(angle);
		if (angle >= 45f && angle < 135f)
		{
			return true;
		}
		return angle >= 225f && angle < 315f;
	}

	/// <summary>
	/// The modulo runs only past ±360, so 360 stays 360 and -360 becomes 0. For example, -450
	/// becomes -90 and then 270, and 720 becomes 0.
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

	internal PointF GetRenderOffset()
	{
		return ShapeTransformer.GetCoordScale(this.shape, this.size, this.scaleX, this.scaleY);
	}

	/// <summary>
	/// Returns output units per coordinate unit on each axis. For example, size 200x100 over
	/// coordinates 1000x1000 gives 0.2 and 0.1, or 0.1 on both axes when the shape has a nonzero
	/// LimoX or LimoY. The factors are applied after that.
	/// </summary>
	private static PointF GetCoordScale(ShapeBase shape, SizeF size, float factorX, float factorY)
	{
		int coordSizeWidth = shape.CoordSizeWidth;
		int coordSizeHeight = shape.CoordSizeHeight;
		float x = size.Width / coordSizeWidth;
		float y = size.Height / coordSizeHeight;
		ShapeObject shapeObject = shape as ShapeObject;
		if (shapeObject != null && (shapeObject.LimoX != 0 || shapeObject.LimoY != 0))
		{
			float min = Math.Min(x, y);
			x = min;
			y = min;
		}
		x *= factorX;
		y *= factorY;
		// A zero scale becomes 1, so the division in ScaleSizeBy never divides by zero.
		return new PointF((x == 0f) ? 1f : x, (y == 0f) ? 1f : y);
	}

	/// <summary>
	/// Converts a rendered size back into coordinate units. For example, with shape size 200x100,
	/// coordinates 1000x1000 and factors 1, a size of 50x50 becomes 250x500. An empty size is
	/// returned as it is.
	/// </summary>
	internal static SizeF ScaleSizeBy(SizeF size, ShapeBase shape, float factorX, float factorY)
	{
		if (!size.IsEmpty)
		{
			PointF pointF = ShapeTransformer.GetCoordScale(shape, shape.Size, factorX, factorY);
			return new SizeF(size.Width / pointF.X, size.Height / pointF.Y);
		}
		return size;
	}

	/// <summary>
	/// Changes the array in place. The shift applies only to coordinates strictly greater than the
	/// threshold, so a point exactly on it stays put. useScaleMatrix skips rotation and flip.
	/// </summary>
	internal void ApplyTransform(PointF[] points, bool useScaleMatrix)
	{
		if (this.alignMode != AlignMode.None)
		{
			for (int i = 0; i < points.Length; i++)
			{
				float x = points[i].X;
				float y = points[i].Y;
				if (this.alignMode == AlignMode.Horizontal)
				{
					if (x > this.limoX)
					{
						x += this.alignOffset;
					}
				}
				else if (y > this.limoY)
				{
					y += this.alignOffset;
				}
				points[i] = new PointF(x, y);
			}
		}
		if (useScaleMatrix)
		{
			this.scaleMatrix.TransformPoints(points);
			return;
		}
		this.shapeMatrix.TransformPoints(points);
	}

	internal TransformMatrix CreateFillMatrix(FillImage image, bool keepAspect, VMLFill fill)
	{
		return this.BuildFillMatrix(image, keepAspect, fill);
	}

	/// <summary>
	/// Runs the coordinate-space corners through shapeMatrix and takes their bounding box. It then
	/// sizes a fill rectangle by tiling or cropping, and builds a scale, optional rotation and
	/// translation that map image pixels onto that rectangle.
	/// </summary>
	internal TransformMatrix BuildFillMatrix(FillImage image, bool keepAspect, VMLFill fill)
	{
		PointF[] array = new PointF[4];
		array[0] = PointF.Empty;
		array[1] = new PointF((float)this.shape.CoordSizeWidth, 0f);
		array[2] = new PointF((float)this.shape.CoordSizeWidth, (float)this.shape.CoordSizeHeight);
		array[3] = new PointF(0f, (float)this.shape.CoordSizeHeight);
		PointF[] corners = array;
		this.ApplyTransform(corners, false);
		RectangleF bounds = ShapeTransformer.GetBounds(corners);
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		if (this.shape.IsTextureRotated)
		{
			// A rotated texture takes its size from the shape's rotated bounds of the target size
			// rather than from the transformed corners.
			RectangleF rotated = this.shape.GetRotatedBounds(new RectangleF(0f, 0f, this.size.Width, this.size.Height));
			width = rotated.Width;
			height = rotated.Height;
		}
		RectangleF fillRect = new RectangleF(x, y, width, height);
		if (fill.Tiled)
		{
			this.ApplyTile(ref fillRect, fill.Tile, image, bounds);
		}
		else
		{
			this.ApplyCrop(ref fillRect, fill.Stretch);
		}
		x = fillRect.X;
		y = fillRect.Y;
		Size widthSize = image.GetSize();
		float fillScaleX = fillRect.Width / widthSize.Width;
		Size heightSize = image.GetSize();
		float fillScaleY = fillRect.Height / heightSize.Height;
		// Both axes take the larger factor, so the image covers the rectangle and overflows on the
		// other axis. For example, a 200x100 rectangle with a 100x100 image gives scales 2 and 1,
		// which both become 2.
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
		TransformMatrix matrix = new TransformMatrix();
		matrix.Scale(fillScaleX, fillScaleY, MatrixOrder.Prepend);
		double angle = this.rotation + this.shape.Rotation;
		// The rotated fill is anchored at the first transformed corner instead of the bounding
		// box's top-left.
		if (this.shape.IsTextureRotated && angle != 0d)
		{
			x = corners[0].X;
			y = corners[0].Y;
			matrix.Rotate((float)angle, MatrixOrder.Append);
		}
		matrix.Translate(x, y, MatrixOrder.Append);
		return matrix;
	}

	private void ApplyTile(ref RectangleF fillRect, FillTile tile, FillImage image, RectangleF bounds)
	{
		// Percentages are applied to the image size. The fields read here are named ScaleX and
		// ScaleY, and OffsetX and OffsetY are added as shifts.
		fillRect.Width = (float)image.GetWidth() * tile.ScaleX / 100f;
		fillRect.Height = (float)image.GetHeight() * tile.ScaleY / 100f;
		this.AlignRect(ref fillRect, bounds, tile.Alignment);
		fillRect.X += tile.OffsetX;
		fillRect.Y += tile.OffsetY;
	}

	/// <summary>
	/// Offsets are added to the rectangle's current X and Y, which start at the bounds' top-left.
	/// Any position not matched below leaves the rectangle unmoved.
	/// </summary>
	private void AlignRect(ref RectangleF fillRect, RectangleF bounds, AlignPosition position)
	{
		switch (position)
		{
		case AlignPosition.BottomCenter:
			fillRect.X += (bounds.Width - fillRect.Width) / 2f;
			fillRect.Y += bounds.Height - fillRect.Height;
			break;
		case AlignPosition.BottomLeft:
			fillRect.Y += bounds.Height - fillRect.Height;
			break;
		case AlignPosition.BottomRight:
			fillRect.X += bounds.Width - fillRect.Width;
			fillRect.Y += bounds.Height - fillRect.Height;
			break;
		case AlignPosition.Center:
			fillRect.X += (bounds.Width - fillRect.Width) / 2f;
			fillRect.Y += (bounds.Height - fillRect.Height) / 2f;
			break;
		case AlignPosition.CenterLeft:
			fillRect.Y += (bounds.Height - fillRect.Height) / 2f;
			break;
		case AlignPosition.CenterRight:
			fillRect.X += bounds.Width - fillRect.Width;
			fillRect.Y += (bounds.Height - fillRect.Height) / 2f;
			break;
		case AlignPosition.TopCenter:
			fillRect.X += (bounds.Width - fillRect.Width) / 2f;
			break;
		case AlignPosition.TopRight:
			fillRect.X += bounds.Width - fillRect.Width;
			break;
		}
	}

	/// <summary>
	/// The crops apply in sequence to the shrinking rectangle. For example, a height of 100 with
	/// 10% top becomes 90 tall, and 10% bottom then leaves 81.
	/// </summary>
	private void ApplyCrop(ref RectangleF fillRect, CropMargins crop)
	{
		if (crop.Top != 0f)
		{
			fillRect.Y = fillRect.Y + fillRect.Height * crop.Top / 100f;
			fillRect.Height -= fillRect.Height * crop.Top / 100f;
		}
		if (crop.Bottom != 0f)
		{
			fillRect.Height -= fillRect.Height * crop.Bottom / 100f;
		}
		if (crop.Left != 0f)
		{
			fillRect.X = fillRect.X + fillRect.Width * crop.Left / 100f;
			fillRect.Width -= fillRect.Width * crop.Left / 100f;
		}
		if (crop.Right != 0f)
		{
			fillRect.Width -= fillRect.Width * crop.Right / 100f;
		}
	}

	/// <summary>
	/// Needs at least one point, because it starts from points[0]. Since min and max begin equal,
	/// the else branches cannot miss a value.
	/// </summary>
	internal static RectangleF GetBounds(PointF[] points)
	{
		float minX = points[0].X;
		float maxX = minX;
		float minY = points[0].Y;
		float maxY = minY;
		for (int i = 0; i < points.Length; i++)
		{
			PointF point = points[i];
			if (point.X > maxX)
			{
				maxX = point.X;
			}
			else if (point.X < minX)
			{
				minX = point.X;
			}
			if (point.Y > maxY)
			{
				maxY = point.Y;
			}
			else if (point.Y < minY)
			{
				minY = point.Y;
			}
		}
		return new RectangleF(minX, minY, maxX - minX, maxY - minY);
	}

	/// <summary>
	/// Both matrices move the origin, then the center, to zero, scale, and move the center back to
	/// its scaled position. Only shapeMatrix also rotates by the shape's angle, flips, and rotates
	/// by the state's angle in between.
	/// </summary>
	private void BuildMatrices(bool ignoreOrigin)
	{
		int originX = ignoreOrigin ? 0 : this.shape.CoordOriginX;
		int originY = ignoreOrigin ? 0 : this.shape.CoordOriginY;
		int coordSizeWidth = this.shape.CoordSizeWidth;
		int coordSizeHeight = this.shape.CoordSizeHeight;
		float centerX = coordSizeWidth * 0.5f;
		float centerY = coordSizeHeight * 0.5f;
		float factorX = this.size.Width / coordSizeWidth;
		float factorY = this.size.Height / coordSizeHeight;
		float shapeRotation = (float)this.shape.Rotation;
		// For example, coordinates 1000x1000 on size 200x100 give factors 0.2 and 0.1, which
		// selects Horizontal. The offset is then 1000*(2-1)=1000, the center moves to 1000, and
		// both factors become 0.1. Points past limoX shift by 1000, so the full width still spans
		// 2000*0.1=200.
		if (this.limoX != 0 || this.limoY != 0)
		{
			if (factorX > factorY)
			{
				this.alignMode = AlignMode.Horizontal;
				this.alignOffset = coordSizeWidth * (factorX / factorY - 1f);
				centerX += this.alignOffset * 0.5f;
			}
			else
			{
				this.alignMode = AlignMode.Vertical;
				this.alignOffset = coordSizeHeight * (factorY / factorX - 1f);
				centerY += this.alignOffset * 0.5f;
			}
			float min = Math.Min(factorX, factorY);
			factorX = min;
			factorY = min;
		}
		// Uses the factors before the state scale is multiplied in; ComputeOffset applies scaleX
		// and scaleY itself.
		this.ComputeOffset(factorX, factorY, centerX, centerY, (float)originX, (float)originY);
		this.shapeMatrix = new TransformMatrix();
		this.shapeMatrix.Translate((float)(-originX), (float)(-originY), MatrixOrder.Append);
		this.shapeMatrix.Translate(-centerX, -centerY, MatrixOrder.Append);
		factorX *= this.scaleX;
		factorY *= this.scaleY;
		// Cloned before scaling, so the clone gets the same scale and final translation but none
		// of the rotations or flip added to shapeMatrix.
		this.scaleMatrix = this.shapeMatrix.Clone();
		this.shapeMatrix.Scale(factorX, factorY, MatrixOrder.Append);
		this.scaleMatrix.Scale(factorX, factorY, MatrixOrder.Append);
		this.shapeMatrix.Rotate(shapeRotation, MatrixOrder.Append);
		ShapeTransformer.ApplyFlip(this.shape, this.shapeMatrix);
		this.shapeMatrix.Rotate(this.rotation, MatrixOrder.Append);
		this.shapeMatrix.Translate(centerX * factorX, centerY * factorY, MatrixOrder.Append);
		this.scaleMatrix.Translate(centerX * factorX, centerY * factorY, MatrixOrder.Append);
	}

	/// <summary>
	/// Sends the coordinate center through origin removal, scaling, the parent offset for shapes
	/// that are not top-level, and baseMatrix. It then subtracts the center's fully scaled
	/// distance, leaving the position of the scaled box's corner.
	/// </summary>
	private void ComputeOffset(float factorX, float factorY, float centerX, float centerY, float originX, float originY)
	{
		PointF[] points = new PointF[1];
		points[0] = new PointF(centerX, centerY);
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate(-originX, -originY, MatrixOrder.Append);
		matrix.Scale(factorX, factorY, MatrixOrder.Append);
		if (!this.shape.IsTopLevel)
		{
			matrix.Translate((float)this.shape.Left, (float)this.shape.Top, MatrixOrder.Append);
		}
		matrix.Multiply(this.baseMatrix, MatrixOrder.Append);
		matrix.Translate(-centerX * factorX * this.scaleX, -centerY * factorY * this.scaleY, MatrixOrder.Append);
		matrix.TransformPoints(points);
		this.currentOffset = points[0];
	}

	private static void ApplyFlip(ShapeBase shape, TransformMatrix matrix)
	{
		switch (shape.FlipOrientation)
		{
		case FlipMode2.Horizontal:
			matrix.Scale(-1f, 1f, MatrixOrder.Append);
			break;
		case FlipMode2.Vertical:
			matrix.Scale(1f, -1f, MatrixOrder.Append);
			break;
		case FlipMode2.Both:
			matrix.Scale(-1f, -1f, MatrixOrder.Append);
			break;
		}
	}

	/// <summary>
	/// Works in the shape's Width and Height rather than its coordinate size. It flips before
	/// scaling, then rotates by the shape's angle plus the state's, and moves the center back.
	/// </summary>
	internal static TransformMatrix CreateShapeMatrix(ShapeBase shape, TransformState state)
	{
		int originX = shape.CoordOriginX;
		int originY = shape.CoordOriginY;
		float width = (float)shape.Width;
		float height = (float)shape.Height;
		float halfWidth = width * 0.5f;
		float halfHeight = height * 0.5f;
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate((float)(-originX), (float)(-originY), MatrixOrder.Append);
		matrix.Translate(-halfWidth, -halfHeight, MatrixOrder.Append);
		ShapeTransformer.ApplyFlip(shape, matrix);
		float angle = (float)shape.Rotation + state.GetRotation();
		matrix.Scale(state.GetScaleX(), state.GetScaleY(), MatrixOrder.Append);
		matrix.Rotate(angle, MatrixOrder.Append);
		// The half sizes swap only when the angle is exactly an odd multiple of 90 and the shape
		// is neither inline nor inside a group. For example, 270 % 180 is 90, and -90 % 180 has an
		// absolute value of 90.
		bool swapAxes = Math.Abs(angle % 180f) == 90f && !shape.IsInline && !(shape.ParentObject is ShapeGroup);
		float offsetX = swapAxes ? halfHeight : halfWidth;
		float offsetY = swapAxes ? halfWidth : halfHeight;
		matrix.Translate(offsetX * state.GetScaleX(), offsetY * state.GetScaleY(), MatrixOrder.Append);
		return matrix;
	}

	/// <summary>
	/// Like the unrotated part of BuildMatrices, but without the Limo adjustments or the state,
	/// with the flip applied before scaling, and with Left and Top added for shapes that are not
	/// top-level.
	/// </summary>
	internal static TransformMatrix CreateContentMatrix(ShapeBase shape, SizeF size, bool swapAxes)
	{
		int originX = shape.CoordOriginX;
		int originY = shape.CoordOriginY;
		int coordSizeWidth = shape.CoordSizeWidth;
		int coordSizeHeight = shape.CoordSizeHeight;
		float centerX = coordSizeWidth * 0.5f;
		float centerY = coordSizeHeight * 0.5f;
		if (size.IsEmpty)
		{
			size = shape.Size;
		}
		float factorX = size.Width / coordSizeWidth;
		float factorY = size.Height / coordSizeHeight;
		// Each axis's factor is taken from the other axis's size-to-coordinate ratio.
		if (swapAxes)
		{
			factorX = size.Height / coordSizeHeight;
			factorY = size.Width / coordSizeWidth;
		}
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate((float)(-originX), (float)(-originY), MatrixOrder.Append);
		matrix.Translate(-centerX, -centerY, MatrixOrder.Append);
		ShapeTransformer.ApplyFlip(shape, matrix);
		matrix.Scale(factorX, factorY, MatrixOrder.Append);
		matrix.Rotate((float)shape.Rotation, MatrixOrder.Append);
		matrix.Translate(centerX * factorX, centerY * factorY, MatrixOrder.Append);
		if (!shape.IsTopLevel)
		{
			matrix.Translate((float)shape.Left, (float)shape.Top, MatrixOrder.Append);
		}
		return matrix;
	}
}
