/// <summary>
/// Holds when the container's maximum width is at least the width of the bounds the context
/// computes.
/// </summary>
internal class MaxWidthCondition : WidthConditionBase
{
	public MaxWidthCondition(ITokenStream container, ITokenStream positioning)
		: base(container, positioning)
	{
	}

	public override bool Accept(IRenderContext context)
	{
		return this.Container.GetMaxWidth() >= context.ComputeBounds().Width;
	}
}
