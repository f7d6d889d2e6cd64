/*
 * Extends Element2 with a base frame, a captured width, height and offset, and maps content laid
 * out in that frame onto the current bounds. CaptureState records the current geometry as the
 * base. After that, changing Width or Height makes GetTranslationMatrix scale by the
 * current-to-base ratio, while Translate and Scale keep the offset and base size in step.
 * GetTransformMatrix appends the inherited rotation to that scaled translation.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScalableElement : Element2
{
	private double baseHeight;

	private double baseWidth;

	private double offsetX;

	private double offsetY;

	public double BaseWidth
	{
		get { return baseWidth; }
		set { baseWidth = value; }
	}

	public double BaseHeight
	{
		get { return baseHeight; }
		set { baseHeight = value; }
	}

	public PointF Offset
	{
		get { return new PointF((float)OffsetX, (float)OffsetY); }
		set
		{
			OffsetX = value.X;
			OffsetY = value.Y;
		}
	}

	public double OffsetX
	{
		get { return offsetX; }
		set { offsetX = value; }
	}

	public double OffsetY
	{
		get { return offsetY; }
		set { offsetY = value; }
	}

	public override double GetLeft
	{
		get { return X - OffsetX; }
	}

	public override double GetTop
	{
		get { return Y - OffsetY; }
	}

	public override float GetScaleX
	{
		get
		{
			float factor = 1f;
			return factor * GetWidthRatio();
		}
	}

	public override float GetScaleY
	{
		get
		{
			float factor = 1f;
			return factor * GetHeightRatio();
		}
	}

	public PointF OffsetCenter
	{
		get { return new PointF((float)(OffsetX + BaseWidth / 2.0), (float)(OffsetY + BaseHeight / 2.0)); }
	}

	public TransformMatrix GetScaleMatrix(double scaleX, double scaleY)
	{
		TransformMatrix matrix = new TransformMatrix();
		PointF offsetCenter = OffsetCenter;
		PointF center = Center;
		matrix.Translate(0f - offsetCenter.X, 0f - offsetCenter.Y, MatrixOrder.Append);
		matrix.Scale((float)scaleX, (float)scaleY, MatrixOrder.Append);
		matrix.Translate(center.X, center.Y, MatrixOrder.Append);
		return matrix;
	}

	public override TransformMatrix GetTransformMatrix()
	{
		TransformMatrix matrix = GetTranslationMatrix();
		TransformMatrix rotation = GetRotationMatrix();
		matrix.Multiply(rotation, MatrixOrder.Append);
		return matrix;
	}

	public override TransformMatrix GetTranslationMatrix()
	{
		float scaleY = GetHeightRatio();
		float scaleX = GetWidthRatio();
		// A base-frame point p maps to ratio times p, plus X minus ratio times OffsetX; with
		// OffsetX 5, BaseWidth 10, X 20 and Width 30 the ratio is 3 and dx is 5, so base edges 5
		// and 15 land on 20 and 50.
		float dx = (float)(X - scaleX * OffsetX);
		float dy = (float)(Y - scaleY * OffsetY);
		return new TransformMatrix(scaleX, 0f, 0f, scaleY, dx, dy);
	}

	private float GetHeightRatio()
	{
		// A zero on either side falls back to 1, avoiding a division by zero or a collapse to
		// nothing.
		if (Height != 0.0 && BaseHeight != 0.0)
		{
			return (float)(Height / BaseHeight);
		}
		return 1f;
	}

	private float GetWidthRatio()
	{
		if (Width != 0.0 && BaseWidth != 0.0)
		{
			return (float)(Width / BaseWidth);
		}
		return 1f;
	}

	public void CaptureState()
	{
		BaseWidth = Width;
		BaseHeight = Height;
		OffsetX = X;
		OffsetY = Y;
	}

	public override void Scale(double scaleX, double scaleY)
	{
		base.Scale(scaleX, scaleY);
		TransformMatrix matrix = new TransformMatrix();
		// The base step scales about the center, so this is the same pivot; the offset and base
		// size follow the same factors, which leaves both ratios unchanged.
		PointF center = Center;
		matrix.Translate(0f - center.X, 0f - center.Y, MatrixOrder.Append);
		matrix.Scale((float)scaleX, (float)scaleY, MatrixOrder.Append);
		matrix.Translate(center.X, center.Y, MatrixOrder.Append);
		PointF offset = matrix.TransformPoint(Offset);
		Offset = offset;
		baseWidth *= scaleX;
		baseHeight *= scaleY;
	}

	public override Element2 Clone()
	{
		ScalableElement copy = new ScalableElement();
		CopyTo(copy);
		return copy;
	}

	public override void Translate(float dx, float dy)
	{
		base.Translate(dx, dy);
		// Moving the offset as well keeps GetLeft and GetTop unchanged.
		offsetX += dx;
		offsetY += dy;
	}

	protected void CopyTo(ScalableElement target)
	{
		// The cast selects the Element2 overload; without it this call would resolve to itself.
		CopyTo((Element2)target);
		target.baseHeight = baseHeight;
		target.baseWidth = baseWidth;
		target.offsetX = offsetX;
		target.offsetY = offsetY;
	}
}
