/// <summary>
/// Maps a string name to a NameMatch result through one Lookup method.
/// </summary>
internal interface INameLookup
{
    NameMatch Lookup(string name);
}
