/// <summary>
/// Ties a name and an integer index to an spr4589 value.
/// </summary>
internal struct NamedEntry
{
    public string name;
    public int index;
    public spr4589 value;
}
