/// <summary>
/// Abstract base with an empty Dispose that only subclasses can construct.
/// </summary>
internal abstract class DisposableBase : IIndecydaRel
{
	public void Dispose()
	{
	}

	protected DisposableBase()
	{
	}
}
