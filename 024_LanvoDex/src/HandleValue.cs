/// <summary>
/// Wraps a single int field inside a value type.
/// </summary>
internal struct HandleValue
{
    public int value;
}
