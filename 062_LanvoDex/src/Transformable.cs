/*
 * Keeps a bounds rectangle, two flags and an Angle, and builds matrices from them. The transform
 * is a translation to Left/Top followed by the scaled matrix, which mirrors axes per flag and
 * rotates about the bounds center; subclasses override the translation, scale and position hooks.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Transformable
{
	private bool visible;

	private double height;

	private bool locked;

	private Angle zoom = new Angle();

	private double width;

	private double left;

	private double top;

	public bool Visible
	{
		get { return visible; }
		set { visible = value; }
	}

	public bool Locked
	{
		get { return locked; }
		set { locked = value; }
	}

	public Angle Zoom
	{
		get { return zoom; }
		set { zoom = value; }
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

	public double Left
	{
		get { return left; }
		set { left = value; }
	}

	public double Top
	{
		get { return top; }
		set { top = value; }
	}

	public PointF Position
	{
		// Narrowed to float; the setter writes the float values back as doubles.
		get { return new PointF((float)Left, (float)Top); }
		set
		{
			Left = value.X;
			Top = value.Y;
		}
	}

	public RectangleF Bounds
	{
		get { return new RectangleF((float)Left, (float)Top, (float)Width, (float)Height); }
	}

	public virtual PointF GetHalfSize()
	{
		return new PointF((float)(Width / 2.0), (float)(Height / 2.0));
	}

	public virtual PointF GetCenter()
	{
		// Pivot for the mirror, the rotation and ScaleSize.
		return new PointF((float)(Left + Width / 2.0), (float)(Top + Height / 2.0));
	}

	public virtual float GetScaleX()
	{
		return 1f;
	}

	public virtual float GetScaleY()
	{
		return 1f;
	}

	public virtual double GetX()
	{
		return Left;
	}

	public virtual double GetY()
	{
		return Top;
	}

	public SizeF GetSize()
	{
		return new SizeF((float)Width, (float)Height);
	}

	public virtual TransformMatrix GetTranslationMatrix()
	{
		return new TransformMatrix(1f, 0f, 0f, 1f, (float)Left, (float)Top);
	}

	public virtual TransformMatrix GetTransformMatrix()
	{
		TransformMatrix matrix = GetTranslationMatrix();
		TransformMatrix scaled = GetScaledMatrix();
		// Append makes the translation act first, moving points by Left/Top before they pivot on
		// the bounds center.
		matrix.Multiply(scaled, MatrixOrder.Append);
		return matrix;
	}

	public virtual TransformMatrix GetScaledMatrix()
	{
		PointF center = GetCenter();
		TransformMatrix matrix = new TransformMatrix();
		matrix.Translate(0f - center.X, 0f - center.Y, MatrixOrder.Append);
		// Visible true mirrors x and Locked true mirrors y, each about the center.
		float scaleX = Visible ? -1f : 1f;
		float scaleY = Locked ? -1f : 1f;
		matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
		// Rotating after mirroring but before moving back keeps the center as the pivot.
		matrix.Rotate((float)Zoom.Gradians, MatrixOrder.Append);
		matrix.Translate(center.X, center.Y, MatrixOrder.Append);
		return matrix;
	}

	public virtual void ScaleSize(double scaleX, double scaleY)
	{
		TransformMatrix matrix = new TransformMatrix();
		PointF center = GetCenter();
		matrix.Translate(0f - center.X, 0f - center.Y, MatrixOrder.Append);
		matrix.Scale((float)scaleX, (float)scaleY, MatrixOrder.Append);
		matrix.Translate(center.X, center.Y, MatrixOrder.Append);
		// E.g. Left 0, Width 100, scaleX 2: center 50, Left becomes -50 and Width 200, so the
		// center stays at 50.
		Position = matrix.TransformPoint(Position);
		width *= scaleX;
		height *= scaleY;
	}

	public virtual void Translate(float dx, float dy)
	{
		left += dx;
		top += dy;
	}

	public virtual Transformable Clone()
	{
		Transformable copy = new Transformable();
		CopyStateTo(copy);
		return copy;
	}

	/// <summary>
	/// Copies all seven fields, so a clone matches the source in bounds, flags and angle.
	/// </summary>
	protected void CopyStateTo(Transformable target)
	{
		target.visible = visible;
		target.height = height;
		target.zoom = zoom;
		target.locked = locked;
		target.width = width;
		target.left = left;
		target.top = top;
	}
}
