/// <summary>
/// Associates a string name with a ResourceHandle held by value.
/// </summary>
internal struct NamedValue
{
    public string Name;
    public ResourceHandle Handle;
}
