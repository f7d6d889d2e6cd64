/// <summary>
/// Returns a color whose fourth component is scaled, while the other three components pass through
/// unchanged.
/// </summary>
internal class ScaleTransform2 : ChartPlaneBase
{
	public override Color Apply(Color A_0)
	{
		return new Color(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), sprỔ.ᜂ(A_0.ᜄ() * ᜂ().ᜀ()));
	}

	protected override ChartPlaneBase Clone()
	{
		return new ScaleTransform2();
	}
}
