/// <summary>
/// Player options type that adds no members beyond those of StateHolder.
/// </summary>
internal class DefaultPlayerOptions : StateHolder
{
	public DefaultPlayerOptions()
	{
	}
}
