/// <summary>
/// Looks up an IMeasureProvider by its string name.
/// </summary>
internal interface IStringResolver
{
    IMeasureProvider Resolve(string name);
}
