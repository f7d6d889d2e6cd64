/*
 * Builds an axial shading for a rectangle that is turned by a stored angle and can be flipped. Hit
 * makes a rotation about the rectangle's centre, widens the bounds to the box around the turned
 * corners, and creates the shading on that box with the flip flag. When asked, Hit then passes a
 * matrix built from the colour context to the shading. The orientation and flip fields are the
 * only state, and Clone carries both into a new instance.
 */
using System;
using System.Drawing;

internal class TransformedElement : IHitTester
{
	private RotationAngle orientation = new RotationAngle();

	private bool flipped;

	[System.Runtime.CompilerServices.SpecialName]
	public RotationAngle GetOrientation()
	{
		return orientation;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOrientation(RotationAngle value)
	{
		orientation = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetFlipped()
	{
		return flipped;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFlipped(bool value)
	{
		flipped = value;
	}

	public IHitTester Clone()
	{
		TransformedElement element = new TransformedElement();
		element.SetOrientation(GetOrientation());
		element.SetFlipped(GetFlipped());
		return element;
	}

	public Hit Hit(RectangleF bounds, ColorContext context, bool applyContext)
	{
		TransformMatrix rotation = GetRotationTransform(bounds);
		RectangleF transformedBounds = GetTransformedBounds(bounds, rotation);
		AxialShading shading = new AxialShading(transformedBounds, 0.0, GetFlipped());
		shading.rwd(rotation);
		if (applyContext)
		{
			TransformMatrix contextMatrix = Geometry2.yuq(context);
			// The alhx check of the shading's current matrix against null decides which of the two
			// calls receives the context matrix.
			if (!TransformMatrix.alhx(shading.rwc(), null))
			{
				shading.rwc().alhx(contextMatrix);
			}
			else
			{
				shading.rwd(contextMatrix);
			}
		}
		return shading;
	}

	private static RectangleF GetTransformedBounds(RectangleF rect, TransformMatrix matrix)
	{
		if (TransformMatrix.alhx(matrix, null))
		{
			return rect;
		}
		PointF[] points = new PointF[4]
		{
			new PointF(rect.Left, rect.Top),
			new PointF(rect.Right, rect.Top),
			new PointF(rect.Right, rect.Bottom),
			new PointF(rect.Left, rect.Bottom)
		};
		matrix.alhv(points);
		// The min/max scan starts from the first corner. For example, corners (15,5), (15,15),
		// (-5,15) and (-5,5) give the box from (-5,5) to (15,15).
		float left = points[0].X;
		float right = points[0].X;
		float top = points[0].Y;
		float bottom = points[0].Y;
		foreach (PointF point in points)
		{
			left = Math.Min(point.X, left);
			right = Math.Max(point.X, right);
			top = Math.Min(point.Y, top);
			bottom = Math.Max(point.Y, bottom);
		}
		return RectangleF.FromLTRB(left, top, right, bottom);
	}

	private TransformMatrix GetRotationTransform(RectangleF rect)
	{
		// No matrix is built when ajrg accepts the angle value, so callers receive null.
		if (AngleMath.ajrg(GetOrientation().aovz()))
		{
			return null;
		}
		TransformMatrix matrix = new TransformMatrix();
		// The rotation centre is the rectangle's midpoint; for example, left 0, right 10, top 0
		// and bottom 20 give (5,10).
		PointF center = new PointF((rect.Left + rect.Right) / 2f, (rect.Top + rect.Bottom) / 2f);
		matrix.alhv((float)GetOrientation().aovz(), center);
		return matrix;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool SupportsFill()
	{
		return false;
	}
}
