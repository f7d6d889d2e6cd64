/*
 * Keeps scale, offset and rotation values for a source shape and a target shape, plus a source and
 * a target TransformMatrix. BuildTransformMatrix composes these values around the source shape's
 * CenterOffset, and ComputeOffset derives a matrix from the two shapes' centers. CloneWithShape
 * builds a transform for another shape by running CopyTargetShape, CopyOffsets, AlignScalableShape
 * and CopyTransform in that order. Those steps swap X and Y whenever the source shape's Fill angle
 * falls in the bands IsAngleInRange accepts.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ElementTransform
{
	/// <summary>
	/// The parameterless form starts from a new Element2. The private constructor keeps the given
	/// shape as the source and uses the result of its Clone as the target.
	/// </summary>
	public ElementTransform() : this(new Element2())
	{
	}
	private ElementTransform(Element2 shape)
	{
		this.scaleX = 1d;
		this.scaleY = 1d;
		this.sourceMatrix = new TransformMatrix();
		this.targetMatrix = new TransformMatrix();
		// Offsets start at 1, like the scales, because CopyOffsets multiplies them and
		// CopyTargetShape passes them to Scale.
		this.offsetX = 1d;
		this.offsetY = 1d;
		this.SetSourceShape(shape);
		this.SetTargetShape(shape.Clone());
	}

	public double GetOffsetX()
	{
		return offsetX;
	}

	public void SetOffsetX(double value)
	{
		offsetX = value;
	}

	public double GetOffsetY()
	{
		return offsetY;
	}

	public void SetOffsetY(double value)
	{
		offsetY = value;
	}

	public double GetScaleX()
	{
		return scaleX;
	}

	public void SetScaleX(double value)
	{
		scaleX = value;
	}

	public double GetScaleY()
	{
		return scaleY;
	}

	public void SetScaleY(double value)
	{
		scaleY = value;
	}

	public double GetRotation()
	{
		return rotation;
	}

	public void SetRotation(double value)
	{
		rotation = value;
	}

	public Element2 GetSourceShape()
	{
		// A shape is created lazily when the field is null, so the getter still returns a shape
		// after SetSourceShape(null); GetTargetShape does the same.
		if (sourceShape == null)
		{
			sourceShape = new Element2();
		}
		return sourceShape;
	}

	public void SetSourceShape(Element2 value)
	{
		sourceShape = value;
	}

	public Element2 GetTargetShape()
	{
		if (targetShape == null)
		{
			targetShape = new Element2();
		}
		return targetShape;
	}

	public void SetTargetShape(Element2 value)
	{
		targetShape = value;
	}

	public TransformMatrix GetTargetMatrix()
	{
		return targetMatrix;
	}

	public void SetTargetMatrix(TransformMatrix value)
	{
		targetMatrix = value;
	}

	public TransformMatrix GetSourceMatrix()
	{
		return sourceMatrix;
	}

	public void SetSourceMatrix(TransformMatrix value)
	{
		sourceMatrix = value;
	}

	public TransformMatrix ComputeOffset()
	{
		// The target center is run through the source matrix with ahbe. A new matrix then gets
		// ahbe with that point's difference from the source center, and again with the source
		// center minus its CenterOffset. Example: a source center of (10,10) and a mapped target
		// center of (14,13) pass (4,3) to the first call.
		PointF pointF = GetSourceShape().Center;
		PointF pointF2 = GetTargetShape().Center;
		pointF2 = GetSourceMatrix().ahbe(pointF2);
		TransformMatrix matrix = new TransformMatrix();
		matrix.ahbe(pointF2.X - pointF.X, pointF2.Y - pointF.Y);
		PointF pointF3 = GetSourceShape().CenterOffset;
		float x = pointF3.X;
		float y = GetSourceShape().CenterOffset.Y;
		matrix.ahbe(pointF.X - x, pointF.Y - y);
		return matrix;
	}

	public TransformMatrix BuildTransformMatrix()
	{
		// The steps are composed around the source CenterOffset: shift by its negation, apply the
		// offsets, the scales and the rotation converted from radians to degrees, then shift back.
		// Every call passes MatrixOrder.Append, so the call order here is the composition order.
		TransformMatrix matrix = new TransformMatrix();
		PointF pointF = GetSourceShape().CenterOffset;
		float x = pointF.X;
		float y = GetSourceShape().CenterOffset.Y;
		matrix.ahbe(-x, -y, MatrixOrder.Append);
		matrix.ahbg((float)GetOffsetX(), (float)GetOffsetY(), MatrixOrder.Append);
		matrix.ahbg((float)GetScaleX(), (float)GetScaleY(), MatrixOrder.Append);
		matrix.ahbe((float)MathUtil.ToDegrees(GetRotation()), MatrixOrder.Append);
		matrix.ahbe(x, y, MatrixOrder.Append);
		return matrix;
	}

	public ElementTransform CloneWithShape(Element2 shape)
	{
		ElementTransform transform = new ElementTransform(shape);
		// These steps run in this order because AlignScalableShape reads the offsets CopyOffsets
		// has just set, and CopyTransform reads the target shape after CopyTargetShape has moved
		// and scaled it.
		transform.CopyTargetShape(this);
		transform.CopyOffsets(this);
		transform.AlignScalableShape();
		transform.CopyTransform(this);
		return transform;
	}

	private void CopyOffsets(ElementTransform other)
	{
		// X and Y are swapped when the source Fill angle is in range. Example: other offsets
		// (2,3), source GetScaleX 0.5 and GetScaleY 1, at 100 gradians, give offsetX 1.5 and
		// offsetY 2.
		if (!IsAngleInRange(GetSourceShape().Fill))
		{
			this.SetOffsetX(other.GetOffsetX() * GetSourceShape().GetScaleX);
			this.SetOffsetY(other.GetOffsetY() * GetSourceShape().GetScaleY);
			return;
		}

		this.SetOffsetX(other.GetOffsetY() * GetSourceShape().GetScaleX);
		this.SetOffsetY(other.GetOffsetX() * GetSourceShape().GetScaleY);
	}

	private void CopyTargetShape(ElementTransform other)
	{
		PointF p = GetTargetShape().Center;
		PointF pointF = other.GetTargetMatrix().ahbe(p);
		GetTargetShape().Translate(pointF.X - p.X, pointF.Y - p.Y);
		if (this.IsAngleInRange(GetSourceShape().Fill))
		{
			GetTargetShape().Scale(other.GetOffsetY(), other.GetOffsetX());
			return;
		}
		GetTargetShape().Scale(other.GetOffsetX(), other.GetOffsetY());
	}

	public bool IsAngleInRange(Angle angle)
	{
		// The angle is read in gradians and counts as in range within [45,135) or [225,315).
		// Example: 100 is in range, while 135 and 200 are not.
		double value = angle.Gradians;
		if (value >= 45.0 && value < 135.0)
		{
			return true;
		}

		return value >= 225.0 && value < 315.0;
	}

	private void CopyTransform(ElementTransform other)
	{
		// The target's rotation matrix is prepended to a matrix built by ahbo from the other
		// transform's source matrix. Rotation adds Fill.Radians, and each scale flips sign when
		// Visible or Enabled is true, so an other scaleX of 2 with Visible true gives -2.
		TransformMatrix rotationMatrix = GetTargetShape().GetRotationMatrix();
		SetSourceMatrix(other.GetSourceMatrix().ahbo());
		GetSourceMatrix().ahbe(rotationMatrix, MatrixOrder.Prepend);
		SetRotation(other.GetRotation() + GetSourceShape().Fill.Radians);
		SetScaleX(other.GetScaleX() * (GetSourceShape().Visible ? -1 : 1));
		SetScaleY(other.GetScaleY() * (GetSourceShape().Enabled ? -1 : 1));
	}

	private void AlignScalableShape()
	{
		// Only ScalableElement targets are handled here. The source is cast as well, so it must
		// also be a ScalableElement, or the cast throws InvalidCastException.
		if (!(GetTargetShape() is ScalableElement))
		{
			return;
		}

		ScalableElement target = (ScalableElement)(object)GetTargetShape();
		ScalableElement source = (ScalableElement)(object)GetSourceShape();
		float dx = target.OffsetCenter.X - source.OffsetCenter.X;
		float dy = target.OffsetCenter.Y - source.OffsetCenter.Y;
		// The target matrix is replaced by the scale matrix for this transform's offsets, with the
		// OffsetCenter difference prepended, and then the target's state is captured.
		SetTargetMatrix(target.GetScaleMatrix(GetOffsetX(), GetOffsetY()));
		GetTargetMatrix().ahbe(dx, dy, MatrixOrder.Prepend);
		target.CaptureState();
	}

	private double scaleX;

	private double scaleY;

	private TransformMatrix sourceMatrix;

	private TransformMatrix targetMatrix;

	private Element2 sourceShape;

	private Element2 targetShape;

	private double offsetX;

	private double offsetY;

	/// <summary>
	/// This value is in radians, since CopyTransform adds Fill.Radians and BuildTransformMatrix
	/// converts it with ToDegrees.
	/// </summary>
	private double rotation;
}
