/// <summary>
/// Not marked as flags, yet Option3 equals Option1 and Option2 combined.
/// </summary>
internal enum ImportFlags
{
    Option2 = 2,
    Option4 = 4,
    Option1 = 1,
    None = 0,
    Option3 = 3,
}
