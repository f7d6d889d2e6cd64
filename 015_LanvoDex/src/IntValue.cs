/// <summary>
/// Holds one int; default(IntValue) has Value equal to zero.
/// </summary>
internal struct IntValue
{
    public int Value;
}
