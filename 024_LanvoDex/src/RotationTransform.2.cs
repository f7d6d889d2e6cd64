/*
 * Rotates a colour's angle component by the held rotation, treating a full turn as 1.0. Clone2
 * builds a new instance that takes the same rotation value.
 */
using LanvoDex.General.Paper.Drawing.Properties;

internal class RotationTransform : FactoryBase, INodeCollection
{
	public RotationAngle rotation;

	public RotationAngle GetRotation()
	{
		return rotation;
	}

	public void SetRotation(RotationAngle A_0)
	{
		rotation = A_0;
	}

	public override ColorValue ApplyRotation(ColorValue A_0)
	{
		PolarPosition polarPosition = new PolarPosition(A_0);
		// Degrees become a fraction of a turn: a rotation of 90 adds 0.25 to the polar value.
		polarPosition.ajrp(polarPosition.ajro() + GetRotation().aovz() / 360.0);
		return new ColorValue(A_0.abhh(), polarPosition.ajrp());
	}

	public override INodeCollection Clone2()
	{
		RotationTransform rotationTransform = new RotationTransform();
		rotationTransform.SetRotation(GetRotation());
		return rotationTransform;
	}

	public RotationTransform()
	{
		// The constructor sets the rotation so that ApplyRotation and Clone2 always have a
		// rotation to read.
		rotation = new RotationAngle();
	}
}
