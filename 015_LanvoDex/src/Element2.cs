/*
 * Models a rectangle by position, size, two flags and an Angle, and turns them into drawing
 * transforms. GetTransformMatrix moves local coordinates by X and Y, then appends
 * GetRotationMatrix, which works about the center: it mirrors the x axis when Visible is set and
 * the y axis when Enabled is set, then rotates by Fill.Gradians. Scale and Translate change the
 * stored geometry directly, and Clone copies every field through CopyTo so subclasses can extend
 * the copy.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Element2
{
	private bool visible;

	private Angle fill = new Angle();

	private bool enabled;

	private double width;

	private double height;

	private double x;

	private double y;

	public bool Visible
	{
		get { return visible; }
		set { visible = value; }
	}

	public bool Enabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public Angle Fill
	{
		get { return fill; }
		set { fill = value; }
	}

	public double Width
	{
		get { return width; }
		set { width = value; }
	}

	public double Height
	{
		get { return height; }
		set { height = value; }
	}

	public double X
	{
		get { return x; }
		set { x = value; }
	}

	public double Y
	{
		get { return y; }
		set { y = value; }
	}

	public PointF Location
	{
		get { return new PointF((float)X, (float)Y); }
		set
		{
			X = value.X;
			Y = value.Y;
		}
	}

	public RectangleF Bounds
	{
		get { return new RectangleF((float)X, (float)Y, (float)Width, (float)Height); }
	}

	public virtual PointF CenterOffset
	{
		get { return new PointF((float)(Width / 2.0), (float)(Height / 2.0)); }
	}

	public virtual PointF Center
	{
		// Absolute center, for example X 10 and Width 4 give 12; the rotation and scale steps
		// pivot on this point.
		get { return new PointF((float)(X + Width / 2.0), (float)(Y + Height / 2.0)); }
	}

	public virtual float GetScaleX
	{
		get { return 1f; }
	}

	public virtual float GetScaleY
	{
		get { return 1f; }
	}

	public virtual double GetLeft
	{
		get { return X; }
	}

	public virtual double GetTop
	{
		get { return Y; }
	}

	public SizeF Size()
	{
		return new SizeF((float)Width, (float)Height);
	}

	public virtual TransformMatrix GetTranslationMatrix()
	{
		return new TransformMatrix(1f, 0f, 0f, 1f, (float)X, (float)Y);
	}

	public virtual TransformMatrix GetTransformMatrix()
	{
		TransformMatrix matrix = GetTranslationMatrix();
		TransformMatrix rotation = GetRotationMatrix();
		// Append puts the rotation after the translation, so a point is first placed at X, Y and
		// then turned about the absolute center.
		matrix.Multiply(rotation, MatrixOrder.Append);
		return matrix;
	}

	public virtual TransformMatrix GetRotationMatrix()
	{
		PointF center = Center;
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate(0f - center.X, 0f - center.Y, MatrixOrder.Append);
		// Each flag flips its axis with a -1 scale before the rotation is applied.
		float scaleX = Visible ? -1f : 1f;
		float scaleY = Enabled ? -1f : 1f;
		matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
		matrix.Rotate((float)Fill.Gradians, MatrixOrder.Append);
		matrix.Translate(center.X, center.Y, MatrixOrder.Append);
		return matrix;
	}

	public virtual void Scale(double scaleX, double scaleY)
	{
		TransformMatrix matrix = new TransformMatrix();
		PointF center = Center;
		matrix.Translate(0f - center.X, 0f - center.Y, MatrixOrder.Append);
		matrix.Scale((float)scaleX, (float)scaleY, MatrixOrder.Append);
		matrix.Translate(center.X, center.Y, MatrixOrder.Append);
		// Only the corner moves through the center-based scale; for X 0, Y 0, size 10 and factor 2
		// the corner goes to -5, -5 and the size becomes 20, so the center stays at 5, 5.
		PointF location = matrix.TransformPoint(Location);
		Location = location;
		width *= scaleX;
		height *= scaleY;
	}

	public virtual void Translate(float dx, float dy)
	{
		x += dx;
		y += dy;
	}

	public virtual Element2 Clone()
	{
		Element2 copy = new Element2();
		CopyTo(copy);
		return copy;
	}

	protected void CopyTo(Element2 target)
	{
		target.visible = visible;
		target.height = height;
		target.fill = fill;
		target.enabled = enabled;
		target.width = width;
		target.x = x;
		target.y = y;
	}
}
