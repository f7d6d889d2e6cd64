/// <summary>
/// Four stances, with Neutral as zero, followed by Left, Right and Center.
/// </summary>
internal enum Stance : int {
    Neutral = 0,
    Left = 1,
    Right = 2,
    Center = 3,
}
