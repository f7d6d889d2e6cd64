/// <summary>
/// Abstract renderer contract. Only GetOutcome has a default, which returns BrushElement.rvz()
/// unless it is overridden.
/// </summary>
internal abstract class AxisDefinition : ILineStyle
{
	public abstract void Render(AxisCollection axes);

	public abstract AxisDefinition Specialize();

	public abstract ArgbColor Specialize(StyleContext context);

	public virtual BrushElement GetOutcome(StyleContext context)
	{
		return BrushElement.rvz();
	}
}
