/// <summary>
/// Base class whose Visit and Process overloads are all empty virtual methods, so subclasses
/// override only the cases they handle.
/// </summary>
internal class IVisitor
{
	public virtual	void Visit(ImageItem item)
	{
	}

	public virtual	void Process(ImageItem item)
	{
	}

	public virtual	void Process(ImageContainer container)
	{
	}

	public virtual	void Visit(ImageContainer container)
	{
	}

	public virtual	void Visit(Position3 position)
	{
	}
}
