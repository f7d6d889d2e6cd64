/// <summary>
/// Looks up a DomEvent by its string name.
/// </summary>
internal interface IFinder
{
    DomEvent Find(string name);
}
