/// <summary>
/// Pairs a target string with an IHandleContext.
/// </summary>
internal struct LinkInfo
{
	public string Target;
	public IHandleContext Context;
}
