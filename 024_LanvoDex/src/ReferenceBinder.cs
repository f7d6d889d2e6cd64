/// <summary>
/// Passes dqw what registry.adbc returns for context.mtk(); the static registry is seeded with key
/// 1 holding an item whose three choices are null.
/// </summary>
internal class ReferenceBinder : BinderBase
{
	private static readonly ReferenceRegistry registry;

	static ReferenceBinder()
	{
		registry = new ReferenceRegistry();
		registry.adbc(1, new RegistryItem((FillStyleChoice)null, (OutlineStyleChoice)null, (StyleEffectChoice)null));
	}

	public ReferenceBinder(RenderContext context)
		: base(context)
	{
		this.dqw(registry.adbc(context.mtk()));
	}
}
