/// <summary>
/// Holds a FillPaint origin; Advance offsets one component of a color by the origin's value divided
/// by 360, and Clone gives the copy the same origin.
/// </summary>
internal class RotationTransform : FragmentBuilderBase
{
	public RotationTransform()
	{
		oxr = new FillPaint();
	}

	public FillPaint GetOrigin()
	{
		return oxr;
	}

	public void SetOrigin(FillPaint origin)
	{
		oxr = origin;
	}

	public override Color Advance(Color color)
	{
		sprᾘ shifted = new sprᾘ(color);
		// For example, an origin value of 90 adds 0.25.
		shifted.ᜂ(shifted.ᜂ() + GetOrigin().ᜂ() / 360.0);
		return new Color(color.ᜁ(), shifted.ᜁ());
	}

	public override FragmentNode Clone()
	{
		RotationTransform copy = new RotationTransform();
		copy.SetOrigin(GetOrigin());
		return copy;
	}
}
