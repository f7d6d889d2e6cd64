/// <summary>
/// Wraps a single IStream reference in a value type.
/// </summary>
internal struct Holder
{
    public IStream Target;
}
