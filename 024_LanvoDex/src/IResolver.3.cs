/// <summary>
/// Looks up a Command by its string name through Resolve.
/// </summary>
internal interface IResolver
{
    Command Resolve(string name);
}
