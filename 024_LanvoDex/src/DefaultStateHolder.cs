/// <summary>
/// A StateHolder subclass that adds only an empty public constructor.
/// </summary>
internal class DefaultStateHolder : StateHolder
{
	public DefaultStateHolder()
	{
	}
}
