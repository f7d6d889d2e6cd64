/// <summary>
/// Names the four highest unsigned 32-bit values, 0xFFFFFFFC through 0xFFFFFFFF, as constants.
/// </summary>
internal class ReservedIds
{
    internal const uint ReservedIdFc = 0xFFFFFFFC;

    internal const uint ReservedIdFd = 0xFFFFFFFD;

    internal const uint ReservedIdFe = 0xFFFFFFFE;

    internal const uint ReservedIdFf = 0xFFFFFFFF;
}
