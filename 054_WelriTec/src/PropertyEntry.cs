/// <summary>
/// Records a property's name and value as strings, with an integer id.
/// </summary>
internal struct PropertyEntry
{
    public string Name;
    public string Value;
    public int Id;
}
