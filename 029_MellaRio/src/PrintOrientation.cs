/// <summary>
/// Two codes, 0 and 1, with placeholder names only.
/// </summary>
internal enum PrintOrientation : int
{
    Orientation0 = 0,
    Orientation1 = 1
}
