/*
 * Adds a second frame to GraphicElement, an offset point in OffsetX/OffsetY with ScaleX and ScaleY
 * as its width and height, and maps that frame onto the element's X, Y, Width and Height. The
 * ratios Width / ScaleX and Height / ScaleY drive GetScaleX, GetScaleY and the overridden
 * GetTranslation, so GetFullTransform stretches content given in the second frame to fill the
 * element. SyncFromBase makes both frames equal, while Scale and Translate change both frames
 * together.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScaledElement : GraphicElement
{
	private double scaleY;

	private double scaleX;

	private double offsetX;

	private double offsetY;

	public double ScaleX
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

	public double ScaleY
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

	public PointF Offset
	{
		get
		{
			return new PointF((float)OffsetX, (float)OffsetY);
		}
		set
		{
			OffsetX = value.X;
			OffsetY = value.Y;
		}
	}

	public double OffsetX
	{
		get
		{
			return offsetX;
		}
		set
		{
			offsetX = value;
		}
	}

	public double OffsetY
	{
		get
		{
			return offsetY;
		}
		set
		{
			offsetY = value;
		}
	}

	public override double GetX()
	{
		return X - OffsetX;
	}

	public override double GetY()
	{
		return Y - OffsetY;
	}

	public override float GetScaleX()
	{
		float num = 1f;
		return num * GetScaleXRatio();
	}

	public override float GetScaleY()
	{
		float num = 1f;
		return num * GetScaleYRatio();
	}

	public PointF GetOffsetCenter()
	{
		// Centre of the second frame, using ScaleX and ScaleY as its width and height.
		return new PointF((float)(OffsetX + ScaleX / 2.0), (float)(OffsetY + ScaleY / 2.0));
	}

	/// <summary>
	/// Moves the second frame's centre to the origin, scales by the given factors, then moves it
	/// onto the element's centre.
	/// </summary>
	public TransformMatrix CreateScaleMatrix(double factorX, double factorY)
	{
		TransformMatrix matrix = new TransformMatrix();
		PointF offsetCenter = GetOffsetCenter();
		PointF center = GetCenter();
		matrix.alhe(0f - offsetCenter.X, 0f - offsetCenter.Y, MatrixOrder.Append);
		matrix.alhg((float)factorX, (float)factorY, MatrixOrder.Append);
		matrix.alhe(center.X, center.Y, MatrixOrder.Append);
		return matrix;
	}

	public override TransformMatrix GetFullTransform()
	{
		TransformMatrix result = GetTranslation();
		TransformMatrix rotation = GetRotationTransform();
		result.alhe(rotation, MatrixOrder.Append);
		return result;
	}

	public override TransformMatrix GetTranslation()
	{
		float ratioY = GetScaleYRatio();
		float ratioX = GetScaleXRatio();
		// Example: X 100, Width 50, OffsetX 10 and ScaleX 25 give ratio 2 and dx 80, so OffsetX
		// maps to 100 and OffsetX + ScaleX to 150.
		float dx = (float)(X - ratioX * OffsetX);
		float dy = (float)(Y - ratioY * OffsetY);
		return new TransformMatrix(ratioX, 0f, 0f, ratioY, dx, dy);
	}

	private float GetScaleYRatio()
	{
		// If either size is zero, the ratio falls back to 1 instead of dividing by zero or scaling
		// to nothing.
		if (Height != 0.0 && ScaleY != 0.0)
		{
			return (float)(Height / ScaleY);
		}
		return 1f;
	}

	private float GetScaleXRatio()
	{
		if (Width != 0.0 && ScaleX != 0.0)
		{
			return (float)(Width / ScaleX);
		}
		return 1f;
	}

	/// <summary>
	/// Makes the second frame match the element, so both ratios become 1 and GetTranslation becomes
	/// the identity matrix.
	/// </summary>
	public void SyncFromBase()
	{
		ScaleX = Width;
		ScaleY = Height;
		OffsetX = X;
		OffsetY = Y;
	}

	public override void Scale(double factorX, double factorY)
	{
		// base.Scale has already resized the element about its centre and left that centre in
		// place, so GetCenter below returns the same point.
		base.Scale(factorX, factorY);
		TransformMatrix matrix = new TransformMatrix();
		PointF center = GetCenter();
		matrix.alhe(0f - center.X, 0f - center.Y, MatrixOrder.Append);
		matrix.alhg((float)factorX, (float)factorY, MatrixOrder.Append);
		matrix.alhe(center.X, center.Y, MatrixOrder.Append);
		// The offset is scaled about the element's centre, and ScaleX and ScaleY by the same
		// factors, so Width / ScaleX and Height / ScaleY stay unchanged.
		Offset = matrix.alhe(Offset);
		scaleX *= factorX;
		scaleY *= factorY;
	}

	public override GraphicElement Clone()
	{
		ScaledElement result = new ScaledElement();
		// result is typed ScaledElement, so the more specific CopyTo overload runs and copies the
		// extra fields too.
		CopyTo(result);
		return result;
	}

	public override void Translate(float dx, float dy)
	{
		base.Translate(dx, dy);
		// Moves the second frame with the element.
		offsetX += dx;
		offsetY += dy;
	}

	protected void CopyTo(ScaledElement target)
	{
		// The cast selects the base overload, which copies the inherited fields.
		CopyTo((GraphicElement)target);
		target.scaleY = scaleY;
		target.scaleX = scaleX;
		target.offsetX = offsetX;
		target.offsetY = offsetY;
	}
}
