/// <summary>
/// Empty virtual hooks for each node type; every call does nothing unless a subclass overrides it.
/// </summary>
internal class MessageProcessor
{
	public virtual void Process(ContainerNode node)
	{
	}

	public virtual void Handle(ContainerNode node)
	{
	}

	/// <summary>
	/// The argument's compile-time type picks the overload, not its runtime type.
	/// </summary>
	public virtual void Process(VisitableElement element)
	{
	}

	public virtual void Handle(VisitableElement element)
	{
	}

	public virtual void Handle(PointElement element)
	{
	}
}
