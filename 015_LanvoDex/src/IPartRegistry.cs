/// <summary>
/// Registers name-value pairs as NamedEntry objects and lists registered parts in an ArrayList.
/// </summary>
internal interface IPartRegistry
{
	NamedEntry Register(string name, string value);

	System.Collections.ArrayList GetParts();
}
