/// <summary>
/// Calls Process on itself, visits its children, then calls Handle on itself.
/// </summary>
internal class ContainerNode : NodeList
{
	public override void Apply(MessageProcessor processor)
	{
		processor.Process(this);
		base.Accept(processor);
		processor.Handle(this);
	}
}
