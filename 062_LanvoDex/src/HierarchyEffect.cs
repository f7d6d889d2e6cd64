/// <summary>
/// Theme-bound effect renderer carrying one IHierarchy, which is null until SetHierarchy is called.
/// </summary>
internal class HierarchyEffect : EffectRendererBase
{
	private IHierarchy hierarchy;

	public HierarchyEffect(sprὐ theme)
		: base(theme)
	{
	}

	public IHierarchy Hierarchy()
	{
		return hierarchy;
	}

	public void SetHierarchy(IHierarchy value)
	{
		hierarchy = value;
	}
}
