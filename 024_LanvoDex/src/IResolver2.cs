/// <summary>
/// Looks up a Resource by its string name.
/// </summary>
internal interface IResolver2
{
	Resource Resolve(string name);
}
