/// <summary>
/// CreateNew returns a new, argument-less DefaultPrototype rather than a copy of this instance.
/// </summary>
internal class DefaultPrototype : PrototypeBase
{
	public override Prototype CreateNew()
	{
		return new DefaultPrototype();
	}
}
