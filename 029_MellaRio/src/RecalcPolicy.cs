/// <summary>
/// Value 1 is absent. Casting 1 yields an unnamed value.
/// </summary>
internal enum RecalcPolicy : int
{
    Policy0 = 0,
    Policy2 = 2,
    Policy3 = 3
}
