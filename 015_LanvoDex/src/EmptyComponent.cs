/// <summary>
/// Holds no state or behavior; it has only a parameterless constructor.
/// </summary>
internal class EmptyComponent
{
	public EmptyComponent()
	{
	}
}
