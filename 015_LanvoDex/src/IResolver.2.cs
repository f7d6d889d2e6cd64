/// <summary>
/// Resolves a string name to a ResolvedObject.
/// </summary>
internal interface IResolver
{
	ResolvedObject Resolve(string name);
}
