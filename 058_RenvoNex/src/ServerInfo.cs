/// <summary>
/// Holds three strings by value: assignment copies all three fields, and default leaves each null.
/// </summary>
internal struct ServerInfo
{
    public string Key;
    public string Value;
    public string Label;
}
