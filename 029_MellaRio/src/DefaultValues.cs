/// <summary>
/// Holds shared defaults that the static constructor sets once: 28 and 0.5.
/// </summary>
internal class DefaultValues
{
    internal static int DefaultCount;
    internal static float DefaultRatio;

    static DefaultValues()
    {
        DefaultCount = 28;
        DefaultRatio = 0.5f;
    }
}
