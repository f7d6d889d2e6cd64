using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Works out how one shape is placed, scaled, flipped and rotated relative to another, as a world
/// matrix, a local matrix, size, scale and rotation.
/// </summary>
internal class Placement
{
	private double scaleX = 1.0;

	private double scaleY = 1.0;

	private TransformMatrix localMatrix = new TransformMatrix();

	private TransformMatrix worldMatrix = new TransformMatrix();

	private Transformable firstShape;

	private Transformable secondShape;

	private double width = 1.0;

	private double height = 1.0;

	private double rotation;

	public double Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	public double Height
	{
		get
		{
			return this.height;
		}
		set
		{
			this.height = value;
		}
	}

	public double ScaleX
	{
		get
		{
			return this.scaleX;
		}
		set
		{
			this.scaleX = value;
		}
	}

	public double ScaleY
	{
		get
		{
			return this.scaleY;
		}
		set
		{
			this.scaleY = value;
		}
	}

	public double Rotation
	{
		get
		{
			return this.rotation;
		}
		set
		{
			this.rotation = value;
		}
	}

	public Placement()
		: this(new Transformable())
	{
	}

	public Transformable FirstShape
	{
		get
		{
			if (this.firstShape == null)
			{
				this.firstShape = new Transformable();
			}
			return this.firstShape;
		}
		set
		{
			this.firstShape = value;
		}
	}

	public Transformable SecondShape
	{
		get
		{
			if (this.secondShape == null)
			{
				this.secondShape = new Transformable();
			}
			return this.secondShape;
		}
		set
		{
			this.secondShape = value;
		}
	}

	public TransformMatrix WorldMatrix
	{
		get
		{
			return this.worldMatrix;
		}
		set
		{
			this.worldMatrix = value;
		}
	}

	public TransformMatrix LocalMatrix
	{
		get
		{
			return this.localMatrix;
		}
		set
		{
			this.localMatrix = value;
		}
	}

	/// <summary>
	/// Moves by the gap between the first centre and the locally transformed second centre, then by
	/// the first shape's top-left corner, taken as centre minus half size.
	/// </summary>
	public TransformMatrix BuildOffsetMatrix()
	{
		PointF firstCenter = this.FirstShape.GetCenter();
		PointF secondCenter = this.SecondShape.GetCenter();
		secondCenter = this.LocalMatrix.ᜀ(secondCenter);
		TransformMatrix matrix = new TransformMatrix();
		matrix.ᜀ(secondCenter.X - firstCenter.X, secondCenter.Y - firstCenter.Y);
		PointF halfSize = this.FirstShape.GetHalfSize();
		float halfX = halfSize.X;
		float halfY = this.FirstShape.GetHalfSize().Y;
		matrix.ᜀ(firstCenter.X - halfX, firstCenter.Y - halfY);
		return matrix;
	}

	/// <summary>
	/// Scales and rotates about the first shape's centre: shift the centre to the origin, apply
	/// size, then scale, then rotation, and shift back; each step is appended, so this order is the
	/// order applied.
	/// </summary>
	public TransformMatrix BuildTransformMatrix()
	{
		TransformMatrix matrix = new TransformMatrix();
		PointF halfSize = this.FirstShape.GetHalfSize();
		float halfX = halfSize.X;
		float halfY = this.FirstShape.GetHalfSize().Y;
		matrix.ᜀ(-halfX, -halfY, MatrixOrder.Append);
		matrix.ᜁ((float)this.Width, (float)this.Height, MatrixOrder.Append);
		matrix.ᜁ((float)this.ScaleX, (float)this.ScaleY, MatrixOrder.Append);
		// Rotation is kept in radians but the matrix call takes degrees.
		matrix.ᜀ((float)MathUtil.RadiansToDegrees(this.Rotation), MatrixOrder.Append);
		matrix.ᜀ(halfX, halfY, MatrixOrder.Append);
		return matrix;
	}

	/// <summary>
	/// Steps run in this order because ApplySize and AlignContent read the second shape after
	/// ApplyOffset has moved and sized it, and AlignContent sets the world matrix from the new
	/// Width and Height.
	/// </summary>
	public Placement Clone(Transformable shape)
	{
		Placement placement = new Placement(shape);
		placement.ApplyOffset(this);
		placement.ApplySize(this);
		placement.AlignContent();
		placement.ApplyOrientation(this);
		return placement;
	}

	/// <summary>
	/// The second shape starts as a clone, so moving it leaves the first shape untouched.
	/// </summary>
	private Placement(Transformable shape)
	{
		this.FirstShape = shape;
		this.SecondShape = shape.Clone();
	}

	/// <summary>
	/// At a quarter or three-quarter turn the source width and height are swapped.
	/// </summary>
	private void ApplySize(Placement source)
	{
		if (this.IsAngleWithin(this.FirstShape.Zoom))
		{
			this.Width = source.Height * this.FirstShape.GetScaleX();
			this.Height = source.Width * this.FirstShape.GetScaleY();
		}
		else
		{
			this.Width = source.Width * this.FirstShape.GetScaleX();
			this.Height = source.Height * this.FirstShape.GetScaleY();
		}
	}

	private void ApplyOffset(Placement source)
	{
		PointF center = this.SecondShape.GetCenter();
		PointF moved = source.WorldMatrix.ᜀ(center);
		this.SecondShape.Translate(moved.X - center.X, moved.Y - center.Y);
		if (this.IsAngleWithin(this.FirstShape.Zoom))
		{
			this.SecondShape.ScaleSize(source.Height, source.Width);
		}
		else
		{
			this.SecondShape.ScaleSize(source.Width, source.Height);
		}
	}

	/// <summary>
	/// True for 45 to 135 and 225 to 315 gradians, both upper bounds excluded; values outside 0 to
	/// 400 never match.
	/// </summary>
	public bool IsAngleWithin(Angle angle)
	{
		double value = angle.Gradians;
		if (value >= 45.0 && value < 135.0)
		{
			return true;
		}
		return value >= 225.0 && value < 315.0;
	}

	private void ApplyOrientation(Placement source)
	{
		TransformMatrix scaled = this.SecondShape.GetScaledMatrix();
		this.LocalMatrix = source.LocalMatrix.ᜎ();
		this.LocalMatrix.ᜀ(scaled, MatrixOrder.Prepend);
		this.Rotation = source.Rotation + this.FirstShape.Zoom.Radians;
		// A Visible first shape negates the X scale, and a Locked one negates the Y scale.
		this.ScaleX = source.ScaleX * (this.FirstShape.Visible ? -1.0 : 1.0);
		this.ScaleY = source.ScaleY * (this.FirstShape.Locked ? -1.0 : 1.0);
	}

	/// <summary>
	/// Only acts when the second shape is a Sprite; the first shape is then cast to Sprite as well.
	/// </summary>
	private void AlignContent()
	{
		Transformable shape = this.SecondShape;
		if (!(shape is Sprite))
		{
			return;
		}
		Sprite target = (Sprite)shape;
		Sprite source = (Sprite)this.FirstShape;
		float x = target.GetContentCenter().X - source.GetContentCenter().X;
		float y = target.GetContentCenter().Y - source.GetContentCenter().Y;
		this.WorldMatrix = target.GetScaleMatrix(this.Width, this.Height);
		this.WorldMatrix.ᜀ(x, y, MatrixOrder.Prepend);
		target.SyncContentSize();
	}
}
