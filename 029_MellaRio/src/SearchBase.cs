/// <summary>
/// Contract to look up a name, optionally ignoring case, returning an int.
/// </summary>
internal interface SearchBase
{
    int Find(string name, bool ignoreCase);
}
