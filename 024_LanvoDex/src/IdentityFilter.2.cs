/// <summary>
/// Runs the input color through a ColorAdjuster given the factor `ᜂ().ᜀ()`, keeping the input's
/// first component.
/// </summary>
internal class IdentityFilter : sprṪ
{
	public override sprṯ ApplyFilter(sprṯ A_0)
	{
		ColorAdjuster adjuster = new ColorAdjuster(A_0);
		adjuster.ᜁ(ᜂ().ᜀ());
		return new sprṯ(A_0.ᜁ(), adjuster.ᜁ());
	}

	protected override sprṪ CreateInstance()
	{
		return new IdentityFilter();
	}
}
