internal partial class RotatingTransform : ShapeEffectBase, ICopyable
{
	[System.Runtime.CompilerServices.SpecialName]
	public RotationAngle Rotation()
	{
		return this.rotation;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Rotation(RotationAngle value)
	{
		this.rotation = value;
	}

	/// <summary>
	/// Adds Rotation().aokq() divided by 360 to the angle's ajge value, so an aokq of 90 adds 0.25.
	/// It then rebuilds the matrix from the first component and the new ajgg.
	/// </summary>
	public override GradientStop Transform(GradientStop transformMatrix)
	{
		Angle2D geometry = new Angle2D(transformMatrix);
		geometry.ajge(geometry.ajge() + this.Rotation().aokq() / 360.0);

		return new GradientStop(transformMatrix.aavw(), geometry.ajgg());
	}

	/// <summary>
	/// The clone receives the value returned by Rotation() and no other state.
	/// </summary>
	public override ICopyable Clone()
	{
		RotatingTransform generalTransform = new RotatingTransform();
		generalTransform.Rotation(this.Rotation());
		return generalTransform;
	}

	/// <summary>
	/// Starting with a new RotationAngle keeps Rotation() non-null until a caller replaces it.
	/// </summary>
	public RotatingTransform()
	{
		this.rotation = new RotationAngle();
	}
}
