/// <summary>
/// Resolves a string key to an IDomEvent.
/// </summary>
internal interface IKeyResolver
{
	IDomEvent Resolve(string key);
}
