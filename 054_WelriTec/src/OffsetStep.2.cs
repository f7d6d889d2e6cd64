/// <summary>
/// Six offsets stepping down by 4, from 0 to -20.
/// </summary>
internal enum OffsetStep : int {
    Step0 = 0,
    Step4 = -4,
    Step8 = -8,
    Step12 = -12,
    Step16 = -16,
    Step20 = -20,
}
