/// <summary>
/// Wraps a single int as a value type, so each copy is independent.
/// </summary>
internal struct IntBox
{
    public int Value;
}
