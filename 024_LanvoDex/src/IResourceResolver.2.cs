/// <summary>
/// Looks up an IResource by its string name.
/// </summary>
internal interface IResourceResolver
{
    IResource Resolve(string name);
}
