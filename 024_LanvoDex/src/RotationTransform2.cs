internal partial class RotationTransform2 : CopyableBase, ICopyable
{
	#region Constructors

	public RotationTransform2()
	{
		// A new instance starts with a new RotationTransform, so Rotation is set before any
		// SetRotation call.
		_rotation = new RotationTransform();
	}

	#endregion

	#region Properties

	public RotationTransform Rotation
	{
		get
		{
			return _rotation;
		}
	}

	public void SetRotation(RotationTransform value)
	{
		_rotation = value;
	}

	#endregion

	#region Methods

	public override ColorSample RotatePoint(ColorSample sample)
	{
		PointAngle angle = new PointAngle(sample);
		// Hue is shifted by a fraction of a full turn, e.g. 90 degrees adds 0.25; alpha is kept
		// from the sample.
		angle.Hue = angle.Hue + Rotation.Degrees / 360d;
		return new ColorSample(sample.Alpha, angle.ToColor());
	}

	public override ICopyable Duplicate()
	{
		RotationTransform2 copy = new RotationTransform2();
		// The copy is given the value returned by Rotation.
		copy.SetRotation(Rotation);
		return copy;
	}

	#endregion
}
