/// <summary>
/// Returns a new color that copies three components of the input and sets the second from 255 times
/// the factor `ᜂ().ᜀ()`.
/// </summary>
internal class AlphaFilter2 : sprṪ
{
	public override sprṯ ApplyFilter(sprṯ A_0)
	{
		return new sprṯ(A_0.ᜁ(), AlphaCalculator.ᜂ(255.0 * ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
	}

	protected override sprṪ CreateInstance()
	{
		return new AlphaFilter2();
	}
}
