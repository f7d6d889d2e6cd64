/// <summary>
/// Maps a string to one of the three ResolveResult values.
/// </summary>
internal interface IStringResolver
{
    ResolveResult ResolveString(string text);
}
