/// <summary>
/// Scales a color sample's point by the settings' scale factor, returning a new sample in the same
/// color space.
/// </summary>
internal class ScalePointTransform : ImageFilter
{
	public override ColorSample Apply(ColorSample A_0)
	{
		ColorState state = new ColorState(A_0);
		state.SetPoint(state.GetPoint() * GetSettings().GetScale());
		return new ColorSample(A_0.GetColorSpace(), state.GetComponents());
	}

	protected override ImageFilter Clone()
	{
		// The clone copies nothing because this class declares no fields of its own.
		return new ScalePointTransform();
	}
}
