/// <summary>
/// Holds one integer constant, DefaultLimit, set to 1000.
/// </summary>
internal class Limits
{
    public const int DefaultLimit = 1000;

    public Limits()
    {
    }
}
