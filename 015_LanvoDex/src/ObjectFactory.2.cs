/// <summary>
/// Implements Create by returning a new bbg instance as an INameSetter on each call.
/// </summary>
internal class ObjectFactory : ISerializer
{
	public INameSetter Create()
	{
		return new bbg();
	}
}
