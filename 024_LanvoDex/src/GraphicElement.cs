/*
 * Models a rectangle with double position and size, two flip flags and an Angle, and turns them
 * into affine matrices. GetFullTransform first applies the X/Y move from GetTranslation and then
 * appends GetRotationTransform, which flips and turns about the rectangle's centre; subclasses
 * override these virtual builders and getters to change the result. Scale resizes about the
 * centre, Translate only moves X and Y, and Clone with CopyTo writes every field into a new
 * element.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GraphicElement
{
	private bool visible;

	private double height;

	private bool locked;

	private double width;

	private double x;

	private double y;

	/// <summary>
	/// Starts as a new Angle so GetRotationTransform can read Transform.Degrees on a fresh element.
	/// </summary>
	private Angle transform = new Angle();

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	public bool Locked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
		}
	}

	public Angle Transform
	{
		get
		{
			return transform;
		}
		set
		{
			transform = value;
		}
	}

	public double Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	public double Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	public double X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
		}
	}

	public double Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
		}
	}

	/// <summary>
	/// Converts between the double fields and float, so coordinates beyond float precision lose
	/// digits on a round trip.
	/// </summary>
	public PointF Location
	{
		get
		{
			return new PointF((float)X, (float)Y);
		}
		set
		{
			X = value.X;
			Y = value.Y;
		}
	}

	public RectangleF GetBounds()
	{
		return new RectangleF((float)X, (float)Y, (float)Width, (float)Height);
	}

	public virtual PointF GetHalfSize()
	{
		return new PointF((float)(Width / 2.0), (float)(Height / 2.0));
	}

	/// <summary>
	/// Example: X 10 and Width 20 give a centre X of 20.
	/// </summary>
	public virtual PointF GetCenter()
	{
		return new PointF((float)(X + Width / 2.0), (float)(Y + Height / 2.0));
	}

	/// <summary>
	/// The base element reports no extra scale; overrides supply one.
	/// </summary>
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
		return X;
	}

	public virtual double GetY()
	{
		return Y;
	}

	public SizeF GetSize()
	{
		return new SizeF((float)Width, (float)Height);
	}

	public virtual TransformMatrix GetTranslation()
	{
		TransformMatrix result = new TransformMatrix(1f, 0f, 0f, 1f, (float)X, (float)Y);
		return result;
	}

	/// <summary>
	/// Because the rotation is appended, points are first moved by (X, Y) and only then flipped and
	/// turned about GetCenter.
	/// </summary>
	public virtual TransformMatrix GetFullTransform()
	{
		TransformMatrix result = GetTranslation();
		TransformMatrix rotation = GetRotationTransform();
		result.alhe(rotation, MatrixOrder.Append);
		return result;
	}

	/// <summary>
	/// The matrix moves the centre to the origin, applies flips, applies the value from
	/// Transform.Degrees, then moves back. The steps are appended in that order, so the flips and
	/// that value act about the centre and not the origin.
	/// </summary>
	public virtual TransformMatrix GetRotationTransform()
	{
		PointF center = GetCenter();
		TransformMatrix matrix = new TransformMatrix();
		matrix.alhe(0f - center.X, 0f - center.Y, MatrixOrder.Append);
		// Visible drives the horizontal flip and Locked the vertical one.
		float scaleX = Visible ? -1f : 1f;
		float scaleY = Locked ? -1f : 1f;
		matrix.alhg(scaleX, scaleY, MatrixOrder.Append);
		matrix.alhe((float)Transform.Degrees, MatrixOrder.Append);
		matrix.alhe(center.X, center.Y, MatrixOrder.Append);
		return matrix;
	}

	/// <summary>
	/// Example: X 0, Width 10 and factor 2 move X to 5 + (0 - 5) * 2 = -5 and Width to 20, so the
	/// centre stays at 5.
	/// </summary>
	public virtual void Scale(double factorX, double factorY)
	{
		TransformMatrix matrix = new TransformMatrix();
		PointF center = GetCenter();
		matrix.alhe(0f - center.X, 0f - center.Y, MatrixOrder.Append);
		matrix.alhg((float)factorX, (float)factorY, MatrixOrder.Append);
		matrix.alhe(center.X, center.Y, MatrixOrder.Append);
		// The matrix uses the centre from before the size change; updating width first would shift
		// that centre.
		Location = matrix.alhe(Location);
		width *= factorX;
		height *= factorY;
	}

	public virtual void Translate(float offsetX, float offsetY)
	{
		x += offsetX;
		y += offsetY;
	}

	public virtual GraphicElement Clone()
	{
		GraphicElement result = new GraphicElement();
		CopyTo(result);
		return result;
	}

	/// <summary>
	/// Writes the fields directly, bypassing the property setters; subclasses call it to copy the
	/// inherited part.
	/// </summary>
	protected void CopyTo(GraphicElement target)
	{
		target.visible = visible;
		target.height = height;
		target.transform = transform;
		target.locked = locked;
		target.width = width;
		target.x = x;
		target.y = y;
	}
}
