/// <summary>
/// Defers to the parent scope's fill spec: Resolve and ResolveValue pass the same context on to it,
/// or return RenderResult.CreateEmpty() or ArgbColor.Empty when the parent has none. Visit ignores
/// its input, and the class holds no state.
/// </summary>
internal class InheritedFillSpec : IFillSpec, IFillProvider
{
	public override RenderResult Resolve(FillContext context)
	{
		IFillSpec inherited = context.GetParentScope().GetFillSpec();
		if (inherited == null)
		{
			return RenderResult.CreateEmpty();
		}
		return inherited.Resolve(context);
	}

	public override void Visit(BrushSource source)
	{
	}

	public override IFillSpec CreateInstance()
	{
		return new InheritedFillSpec();
	}

	public override ArgbColor ResolveValue(FillContext context)
	{
		IFillSpec inherited = context.GetParentScope().GetFillSpec();
		if (inherited == null)
		{
			return ArgbColor.Empty;
		}
		return inherited.ResolveValue(context);
	}
}
