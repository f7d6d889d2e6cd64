/// <summary>
/// Pairs a string name with an spr4587 target.
/// </summary>
internal struct NamedReference
{
    public string name;
    public spr4587 target;
}
