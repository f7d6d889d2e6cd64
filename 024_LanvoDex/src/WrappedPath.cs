/// <summary>
/// Passes its theme resolver to EffectBase and adds no members of its own.
/// </summary>
internal class WrappedPath : EffectBase
{
	public WrappedPath(IThemeResolver themeResolver) : base(themeResolver)
	{
	}
}
