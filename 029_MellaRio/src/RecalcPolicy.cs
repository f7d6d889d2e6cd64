/// <summary>
/// Value 1 is absent. Casting 1 yields an unnamed value.
/// </summary>
internal enum RecalcPolicy : int
{
    Policy0 = 0,
    Policy2 = 2,
    Policy3 = 3,
    // the callers' numbered name Policy1 on its number
    Policy1 = 1,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Automatic = 4,
    Manual = 5,
    SemiAutomatic = 6,
    Xml = 7
}
