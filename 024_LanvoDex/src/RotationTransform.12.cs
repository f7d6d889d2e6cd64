/// <summary>
/// Rotates a color's polar angle by a settable Angle while keeping its alpha: Apply converts to
/// polar form, shifts Theta, and converts back, and Clone copies the angle.
/// </summary>
internal class RotationTransform : ColorTransform
{
	public Angle Angle
	{
		get
		{
			return orientation;
		}
		set
		{
			orientation = value;
		}
	}

	public override Color Apply(Color A_0)
	{
		PolarPoint polarPoint = new PolarPoint(A_0);
		// Theta is shifted by the angle as a fraction of a full turn, so 90 degrees adds 0.25.
		polarPoint.Theta = polarPoint.Theta + Angle.Degrees / 360.0;
		return new Color(A_0.Alpha, polarPoint.Cartesian);
	}

	public override Stage Clone()
	{
		RotationTransform rotationTransform = new RotationTransform();
		rotationTransform.Angle = Angle;
		return rotationTransform;
	}

	public RotationTransform()
	{
		orientation = new Angle();
	}
}
