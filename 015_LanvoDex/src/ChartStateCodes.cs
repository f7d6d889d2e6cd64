/// <summary>
/// Integer state constants from -1 to 2; the private constructor blocks instances.
/// </summary>
internal class ChartStateCodes
{
    public const int Undefined = -1;

    public const int Inactive = 0;

    public const int Active = 1;

    public const int Complete = 2;

    private ChartStateCodes()
    {
    }
}
