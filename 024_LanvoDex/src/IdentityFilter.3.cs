/// <summary>
/// Adds no color transform of its own; CreateCopy returns a fresh instance.
/// </summary>
internal class IdentityFilter : ColorFilterBase
{
	public override IEffect CreateCopy()
	{
		return new IdentityFilter();
	}
}
