/// <summary>
/// A ContainerBase that adds nothing and only passes its parent context to the base constructor.
/// </summary>
internal class EmptyContainer : ContainerBase
{
	public EmptyContainer(ParentContext2 parent)
		: base(parent)
	{
	}
}
