/*
 * Maps a content box, an origin plus content width and height, onto the inherited bounds.
 * Bounds-to-content size ratios give the scale, which the translation matrix uses before the
 * inherited mirror-and-rotate matrix is appended; resizing and moving update the content box along
 * with the bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Sprite : Transformable
{
	private double contentHeight;

	private double contentWidth;

	private double originX;

	private double originY;

	public double ContentWidth
	{
		get { return contentWidth; }
		set { contentWidth = value; }
	}

	public double ContentHeight
	{
		get { return contentHeight; }
		set { contentHeight = value; }
	}

	public PointF GetOrigin()
	{
		return new PointF((float)OriginX, (float)OriginY);
	}

	public void SetOrigin(PointF origin)
	{
		OriginX = origin.X;
		OriginY = origin.Y;
	}

	public double OriginX
	{
		get { return originX; }
		set { originX = value; }
	}

	public double OriginY
	{
		get { return originY; }
		set { originY = value; }
	}

	public override double GetX()
	{
		// Offset of the bounds from the content origin.
		return Left - OriginX;
	}

	public override double GetY()
	{
		return Top - OriginY;
	}

	public override float GetScaleX()
	{
		return ComputeScaleX();
	}

	public override float GetScaleY()
	{
		return ComputeScaleY();
	}

	public PointF GetContentCenter()
	{
		return new PointF((float)(OriginX + ContentWidth / 2.0), (float)(OriginY + ContentHeight / 2.0));
	}

	public TransformMatrix GetScaleMatrix(double scaleX, double scaleY)
	{
		TransformMatrix matrix = new TransformMatrix();
		PointF contentCenter = GetContentCenter();
		PointF center = GetCenter();
		// Content center goes to the origin, is scaled, then lands on the bounds center.
		matrix.Translate(0f - contentCenter.X, 0f - contentCenter.Y, MatrixOrder.Append);
		matrix.Scale((float)scaleX, (float)scaleY, MatrixOrder.Append);
		matrix.Translate(center.X, center.Y, MatrixOrder.Append);
		return matrix;
	}

	public override TransformMatrix GetTransformMatrix()
	{
		TransformMatrix matrix = GetTranslationMatrix();
		TransformMatrix scaled = GetScaledMatrix();
		matrix.Multiply(scaled, MatrixOrder.Append);
		return matrix;
	}

	public override TransformMatrix GetTranslationMatrix()
	{
		float scaleY = ComputeScaleY();
		float scaleX = ComputeScaleX();
		// Content x maps to Left + scaleX*(x - OriginX); e.g. OriginX 10, ContentWidth 50, Left 0,
		// Width 100 give scaleX 2 and dx -20, mapping 10 to 0 and 60 to 100.
		float dx = (float)(Left - (double)scaleX * OriginX);
		float dy = (float)(Top - (double)scaleY * OriginY);
		return new TransformMatrix(scaleX, 0f, 0f, scaleY, dx, dy);
	}

	private float ComputeScaleY()
	{
		// Falls back to 1 when either size is zero, so no zero divisor is used.
		if (Height != 0.0 && ContentHeight != 0.0)
		{
			return (float)(Height / ContentHeight);
		}
		return 1f;
	}

	private float ComputeScaleX()
	{
		if (Width != 0.0 && ContentWidth != 0.0)
		{
			return (float)(Width / ContentWidth);
		}
		return 1f;
	}

	public void SyncContentSize()
	{
		// Afterwards both scales are 1 and dx, dy are 0, so the translation matrix is the
		// identity.
		ContentWidth = Width;
		ContentHeight = Height;
		OriginX = Left;
		OriginY = Top;
	}

	public override void ScaleSize(double scaleX, double scaleY)
	{
		base.ScaleSize(scaleX, scaleY);
		TransformMatrix matrix = new TransformMatrix();
		// Base scaling keeps the center fixed, so this equals the pre-scale center up to float
		// rounding.
		PointF center = GetCenter();
		matrix.Translate(0f - center.X, 0f - center.Y, MatrixOrder.Append);
		matrix.Scale((float)scaleX, (float)scaleY, MatrixOrder.Append);
		matrix.Translate(center.X, center.Y, MatrixOrder.Append);
		SetOrigin(matrix.TransformPoint(GetOrigin()));
		// Scaling content size by the same factors keeps the Width/ContentWidth ratio unchanged.
		contentWidth *= scaleX;
		contentHeight *= scaleY;
	}

	public override Transformable Clone()
	{
		Sprite sprite = new Sprite();
		CopyStateTo(sprite);
		return sprite;
	}

	public override void Translate(float dx, float dy)
	{
		base.Translate(dx, dy);
		originX += dx;
		originY += dy;
	}

	protected void CopyStateTo(Sprite target)
	{
		base.CopyStateTo(target);
		target.contentHeight = contentHeight;
		target.contentWidth = contentWidth;
		target.originX = originX;
		target.originY = originY;
	}

	public Sprite()
	{
	}
}
