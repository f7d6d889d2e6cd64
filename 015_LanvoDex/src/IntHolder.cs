/// <summary>
/// A single-int value type; passing it by value copies the int, so use ref to share it.
/// </summary>
internal struct IntHolder
{
    public int Value;
}
