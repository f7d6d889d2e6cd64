/*
 * Maps a shape's own coordinates into drawing space at a requested size. The constructors pick the
 * view scales, swapping them when the shape is turned sideways, then call CalculateTransforms.
 * That call sets the stretch mode, m_dx, both transforms and the pivot, which TransformPoints,
 * CreateFitMatrix and ReferencePoint read afterwards. The static helpers build standalone matrices
 * from a shape and a view state, and they do not touch instance state.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

using WelriTec.Fields.Shape.Ps;
using LanvoDex;
using WelriTec.Core.DataStreamParser.Escher;

internal partial class ShapeLayout
{
	readonly Transform2 m_initialTransform;
	/// <summary>
	/// View scales that have already been swapped by GetRotatedSize when the shape's rotation is
	/// sideways.
	/// </summary>
	readonly float m_kx;
	readonly float m_ky;
	/// <summary>
	/// View rotation, applied after the shape's own rotation and flip.
	/// </summary>
	readonly float m_offset;
	/// <summary>
	/// Thresholds taken from LimoX/LimoY. If either one is nonzero, CalculateTransforms stretches
	/// the shape instead of scaling it unevenly.
	/// </summary>
	readonly int m_width;
	readonly int m_height;

	LimoStretchType m_stretchType;
	/// <summary>
	/// Extra length added to coordinates past the threshold on the stretched axis.
	/// </summary>
	float m_dx;

	/// <summary>
	/// Holds the full mapping, including rotation, flip and view rotation. m_transform holds only
	/// the offset, scale and centering.
	/// </summary>
	Transform2 m_inverseTransform;
	Transform2 m_transform;

	SizeF m_size;
	PointF m_pivot;

	internal ShapeLayout(DefaultDocumentItem shape, SizeF size, ViewTransform state)
	{
		this.shape = shape;
		// An empty size falls back to the shape's ChildRectangle.
		m_size = size.IsEmpty ? shape.ChildRectangle : size;
		m_initialTransform = state.Source;
		SizeF scales = GetRotatedSize(shape, state.ScaleX, state.ScaleY);
		m_kx = scales.Width;
		m_ky = scales.Height;
		m_offset = state.Rotation;
		m_stretchType = LimoStretchType.None;
		m_dx = 0;
		m_inverseTransform = null;
		m_width = shape.LimoX;
		m_height = shape.LimoY;
		CalculateTransforms(false);
	}

	/// <summary>
	/// Same as the other constructor, except clip true drops OffsetX/OffsetY from the transforms.
	/// </summary>
	internal ShapeLayout(DefaultDocumentItem shape, SizeF size, ViewTransform state, bool clip)
	{
		this.shape = shape;
		m_size = size.IsEmpty ? shape.ChildRectangle : size;
		m_initialTransform = state.Source;
		SizeF scales = GetRotatedSize(shape, state.ScaleX, state.ScaleY);
		m_kx = scales.Width;
		m_ky = scales.Height;
		m_offset = state.Rotation;
		m_stretchType = LimoStretchType.None;
		m_dx = 0;
		m_inverseTransform = null;
		m_width = shape.LimoX;
		m_height = shape.LimoY;
		CalculateTransforms(clip);
	}

	internal static SizeF GetRotatedSize(ShapeObject2 shape, float m, float l)
	{
		if (!IsSidewaysRotation(shape))
		{
			return new SizeF(m, l);
		}
		return new SizeF(l, m);
	}

	internal static bool IsSidewaysRotation(ShapeObject2 shape)
	{
		return IsAngleSideways((float)shape.RotationAngle);
	}

	/// <summary>
	/// Sideways means within [45,135) or [225,315) after normalizing. For example, -90 becomes 270
	/// and counts as sideways, while 135 does not.
	/// </summary>
	internal static bool IsAngleSideways(float angle)
	{
		angle = NormalizeAngle(angle);
		if (angle >= 45 && angle < 135)
		{
			return true;
		}
		if (angle >= 225)
		{
			return angle < 315;
		}
		return false;
	}

	/// <summary>
	/// One modulo brings |angle| to 360 or below, so 720 becomes 0. Exactly 360 is kept as it is,
	/// and -360 becomes 0.
	/// </summary>
	internal static float NormalizeAngle(float angle)
	{
		while (Math.Abs(angle) > 360)
		{
			angle = angle % 360;
		}
		if (angle < 0)
		{
			angle += 360;
		}
		return angle;
	}

	internal PointF GetFitPoint()
	{
		return CalculateScales(shape, m_size, m_kx, m_ky);
	}

	/// <summary>
	/// Per-axis fit of size over the shape's Width/Height. With Limo thresholds set, the smaller
	/// scale is used on both axes: 200x100 over 100x100 gives 2,1 and then 1,1. The result is
	/// multiplied by m/l, and a zero result becomes 1 so callers can divide by it.
	/// </summary>
	private static PointF CalculateScales(ShapeObject2 shape, SizeF size, float m, float l)
	{
		int width = shape.Width;
		int height = shape.Height;
		float scaleX = size.Width / width;
		float scaleY = size.Height / height;
		if (shape is DefaultDocumentItem)
		{
			DefaultDocumentItem sp = (DefaultDocumentItem)shape;
			if (sp.LimoX != 0 || sp.LimoY != 0)
			{
				float scale = Math.Min(scaleX, scaleY);
				scaleX = scale;
				scaleY = scale;
			}
		}
		scaleX *= m;
		scaleY *= l;
		float x = (scaleX != 0) ? scaleX : 1;
		float y = (scaleY != 0) ? scaleY : 1;
		return new PointF(x, y);
	}

	/// <summary>
	/// Undoes the fit scaling computed for ChildRectangle. An empty size is returned unchanged.
	/// </summary>
	internal static SizeF ComputeUnscaledSize(SizeF size, ShapeObject2 shape, float mul, float l)
	{
		if (size.IsEmpty)
		{
			return size;
		}
		PointF scales = CalculateScales(shape, shape.ChildRectangle, mul, l);
		return new SizeF(size.Width / scales.X, size.Height / scales.Y);
	}

	/// <summary>
	/// Works in place on mm. Only coordinates beyond the threshold are shifted by m_dx, so the part
	/// before it keeps its shape while the far side moves out.
	/// </summary>
	internal void TransformPoints(PointF[] mm, bool shapeTransform)
	{
		int i = 0;
		float x, y;
		switch(m_stretchType)
		{
			case LimoStretchType.AlongX:
				while (i < mm.Length)
				{
					PointF p = mm[i];
					x = p.X;
					y = p.Y;

					if (x > m_width)
					{
						x += m_dx;
					}
					mm[i] = new PointF(x, y);

					++i;
				}
				break;
			case LimoStretchType.AlongY:
				while (i < mm.Length)
				{
					PointF p = mm[i];
					x = p.X;
					y = p.Y;

					if (y > m_height)
					{
						y += m_dx;
					}
					mm[i] = new PointF(x, y);

					++i;
				}
				break;
		}
		// false applies the full mapping. true applies only offset, scale and centering, with no
		// rotation or flip.
		if (!shapeTransform)
		{
			m_inverseTransform.TransformPoints(mm);
		}
		else
		{
			m_transform.TransformPoints(mm);
		}
	}

	/// <summary>
	/// Maps the shape's four corners through the full transform and measures their bounds, giving
	/// drawing units per bitmap pixel.
	/// </summary>
	internal Transform2 CreateFitMatrix(Size bmpSize, bool internalOnly)
	{
		PointF[] corners = new PointF[4];
		corners[0] = PointF.Empty;
		corners[1] = new PointF(shape.Width, 0);
		corners[2] = new PointF(shape.Width, shape.Height);
		corners[3] = new PointF(0, shape.Height);
		TransformPoints(corners, false);

		RectangleF r = GetBounds(corners);
		float l = r.X;
		float t = r.Y;
		float w = r.Width;
		float h = r.Height;

		if (shape.DesiredScaling)
		{
			RectangleF n = shape.TransformRectangle(new RectangleF(0, 0, m_size.Width, m_size.Height));
			w = n.Width;
			h = n.Height;
		}
		// internalOnly forces one uniform scale, the larger of the two. For example, 200x100
		// bounds on a 100x100 bitmap give 2 and 1, which becomes 2 on both axes.
		float x = w / bmpSize.Width;
		float y = h / bmpSize.Height;
		if (internalOnly)
		{
			if (x > y)
			{
				y = x;
			}
			else
			{
				x = y;
			}
		}

		Transform2 trans = new Transform2();
		trans.Scale(x, y, MatrixOrder.Prepend);
		double angle = m_offset + shape.RotationAngle;
		// With DesiredScaling and a rotation, the bitmap is anchored at the transformed first
		// corner and rotated, rather than placed at the bounds' top-left.
		if (shape.DesiredScaling && angle != 0)
		{
			l = corners[0].X;
			t = corners[0].Y;
			trans.Rotate((float)angle, MatrixOrder.Append);
		}
		trans.Translate(l, t, MatrixOrder.Append);
		return trans;
	}

	/// <summary>
	/// Needs at least one point, because mm[0] seeds the extremes.
	/// </summary>
	internal static RectangleF GetBounds(PointF[] mm)
	{
		float x1 = mm[0].X, x2 = x1;
		float y1 = mm[0].Y, y2 = y1;
		int i = 0;
		while (i < mm.Length)
		{
			PointF p = mm[i];
			if (p.X < x1)
			{
				x1 = p.X;
			}
			if (p.X > x2)
			{
				x2 = p.X;
			}
			if (p.Y < y1)
			{
				y1 = p.Y;
			}
			if (p.Y > y2)
			{
				y2 = p.Y;
			}
			++i;
		}

		return new RectangleF(x1, y1, x2 - x1, y2 - y1);
	}

	/// <summary>
	/// flag true ignores the shape offsets. q and p start at the shape's centre.
	/// </summary>
	private void CalculateTransforms(bool flag)
	{
		int x = flag ? 0 : shape.OffsetX;
		int y = flag ? 0 : shape.OffsetY;
		int w = shape.Width;
		int h = shape.Height;

		float q = w * 0.5f;
		float p = h * 0.5f;

		float kx = m_size.Width / w;
		float ky = m_size.Height / h;

		float angle = (float)shape.RotationAngle;

		if (m_width != 0 || m_height != 0)
		{
			// Stretch the axis that would be scaled more, then scale uniformly. For example,
			// w=h=100 with size 300x100 gives kx=3 and ky=1, so m_dx=200, q becomes 150 and both
			// scales become 1, which draws 300 units wide.
			if (kx > ky)
			{
				m_stretchType = LimoStretchType.AlongX;
				m_dx = w * (float)((float)(kx / ky) - 1);
				q += m_dx * 0.5f;
			}
			else
			{
				m_stretchType = LimoStretchType.AlongY;
				m_dx = h * (float)((float)(ky / kx) - 1);
				p += m_dx * 0.5f;
			}
			float s = Math.Min(kx, ky);
			kx = s;
			ky = s;
		}
		Packing(kx, ky, q, p, x, y);
		// Steps are appended in order: remove the offset, centre on (q,p), scale, then rotate,
		// flip, view-rotate, and move the centre back.
		m_inverseTransform = new Transform2();
		m_inverseTransform.Translate(-x, -y, MatrixOrder.Append);
		m_inverseTransform.Translate(-q, -p, MatrixOrder.Append);
		kx *= m_kx;
		ky *= m_ky;
		// The clone is taken before rotation and flip are added, so m_transform gets only the
		// scale and re-centering.
		m_transform = m_inverseTransform.Clone();
		m_inverseTransform.Scale(kx, ky, MatrixOrder.Append);
		m_transform.Scale(kx, ky, MatrixOrder.Append);
		m_inverseTransform.Rotate(angle, MatrixOrder.Append);
		ApplyShapeTransform(shape, m_inverseTransform);
		m_inverseTransform.Rotate(m_offset, MatrixOrder.Append);
		m_inverseTransform.Translate(q * kx, p * ky, MatrixOrder.Append);
		m_transform.Translate(q * kx, p * ky, MatrixOrder.Append);
	}

	/// <summary>
	/// Finds the pivot: the centre (q,p) is sent through offset removal (l,r), scaling, shape
	/// position unless inline, and the view's source matrix. It is then shifted back by the centre
	/// scaled with the view scales.
	/// </summary>
	private void Packing(float kx, float ky, float q, float p, float l, float r)
	{
		PointF[] corners = new PointF[1];
		corners[0] = new PointF(q, p);
		Transform2 trans = new Transform2();
		trans.Translate(-l, -r, MatrixOrder.Append);
		trans.Scale(kx, ky, MatrixOrder.Append);
		if (!shape.IsInline)
		{
			trans.Translate((float)shape.Left, (float)shape.Top, MatrixOrder.Append);
		}
		trans.Multiply(m_initialTransform, MatrixOrder.Append);
		trans.Translate(-q * kx * m_kx, -p * ky * m_ky, MatrixOrder.Append);
		trans.TransformPoints(corners);
		m_pivot = corners[0];
	}

	private static void ApplyShapeTransform(ShapeObject2 shape, Transform2 pts)
	{
		switch (shape.FlipOrientation)
		{
			case FlipOrientation.None:
				break;
			case FlipOrientation.Horizontal:
				pts.Scale(-1, 1, MatrixOrder.Append);
				break;
			case FlipOrientation.Both:
				pts.Scale(-1, -1, MatrixOrder.Append);
				break;
			case FlipOrientation.Vertical:
				pts.Scale(1, -1, MatrixOrder.Append);
				break;
		}
	}

	/// <summary>
	/// Builds the matrix from BackWidth/BackHeight and the view state, with flip and combined
	/// rotation.
	/// </summary>
	internal static Transform2 CreateShapeMatrix(ShapeObject2 shape, ViewTransform bgProps)
	{
		bool flag = !(shape.ParentObject is GroupShape);
		int x = shape.OffsetX;
		int y = shape.OffsetY;
		float w = (float)shape.BackWidth;
		float h = (float)shape.BackHeight;
		float q = w * 0.5f;
		float p = h * 0.5f;
		float kx, ky;

		Transform2 transform = new Transform2();
		transform.Translate(-x, -y, MatrixOrder.Append);
		transform.Translate(-q, -p, MatrixOrder.Append);
		FlipOrientation orientation = shape.FlipOrientation;
		switch (orientation)
		{
			case FlipOrientation.None:
			default:
				break;
			case FlipOrientation.Horizontal:
				transform.Scale(-1, 1, MatrixOrder.Append);
				break;
			case FlipOrientation.Both:
				transform.Scale(-1, -1, MatrixOrder.Append);
				break;
			case FlipOrientation.Vertical:
				transform.Scale(1, -1, MatrixOrder.Append);
				break;
		}
		float angle = (float)shape.RotationAngle + bgProps.Rotation;
		transform.Scale(bgProps.ScaleX, bgProps.ScaleY, MatrixOrder.Append);
		transform.Rotate(angle, MatrixOrder.Append);
		// Only exact quarter turns (90, 270, -90) on a top-level shape outside a group swap the
		// half extents for the move back, because the rotated box's width and height trade places.
		// For example, 200x100 at 90 degrees moves by (50, 100) times the scales.
		if (System.Math.Abs(angle % 180) == 90 && !shape.IsChildShape && flag)
		{
			kx = p;
			ky = q;
		}
		else
		{
			kx = q;
			ky = p;
		}
		transform.Translate(kx * bgProps.ScaleX, ky * bgProps.ScaleY, MatrixOrder.Append);

		return transform;
	}

	internal static Transform2 CreateSizedMatrix(ShapeObject2 shape, SizeF size, bool internalOnly)
	{
		int offsetX = shape.OffsetX;
		int offsetY = shape.OffsetY;
		int x = shape.Width;
		int y = shape.Height;

		float q = x * 0.5f;
		float p = y * 0.5f;

		if (size.IsEmpty)
			size = shape.ChildRectangle;
		float scale_x; float scale_y;
		// internalOnly crosses the axes. A 100x200 target over a 100x100 shape gives 1,2 normally
		// and 2,1 here.
		if (internalOnly)
		{
			scale_x = (float)(size.Height / y);
			scale_y = (float)(size.Width / x);
		}
		else
		{
			scale_x = (float)(size.Width / x);
			scale_y = (float)(size.Height / y);
		}

		Transform2 transform = new Transform2();
		transform.Translate(-offsetX, -offsetY, MatrixOrder.Append);
		transform.Translate(-q, -p, MatrixOrder.Append);
		switch (shape.FlipOrientation)
		{
			case FlipOrientation.Vertical:
				transform.Scale(1, -1, MatrixOrder.Append);
				break;
			case FlipOrientation.Horizontal:
				transform.Scale(-1, 1, MatrixOrder.Append);
				break;
			case FlipOrientation.Both:
				transform.Scale(-1, -1, MatrixOrder.Append);
				break;
			case FlipOrientation.None:
				break;
		}
		transform.Scale(scale_x, scale_y, MatrixOrder.Append);
		transform.Rotate((float)shape.RotationAngle, MatrixOrder.Append);
		transform.Translate(q * scale_x, p * scale_y, MatrixOrder.Append);
		// Unlike the instance transforms, this places the shape at Left/Top when it is not inline
		// and applies no view state.
		if (!shape.IsInline)
		{
			transform.Translate((float)shape.Left, (float)shape.Top, MatrixOrder.Append);
		}
		return transform;
	}

	/// <summary>
	/// Set once by Packing during construction.
	/// </summary>
	internal PointF ReferencePoint
	{
		get
		{
			return m_pivot;
		}
	}
}
