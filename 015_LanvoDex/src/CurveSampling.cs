/// <summary>
/// Holds only the constant MaxSamples, equal to 50, and an empty constructor; it keeps no instance
/// state.
/// </summary>
internal class CurveSampling
{
    public const int MaxSamples = 50;

    public CurveSampling()
    {
    }
}
