/// <summary>
/// Values run 0 to 5 without gaps. default(BlendDirection2) is Direction0.
/// </summary>
internal enum BlendDirection2
{
    Direction0 = 0,
    Direction1 = 1,
    Direction2 = 2,
    Direction3 = 3,
    Direction4 = 4,
    Direction5 = 5,
}
