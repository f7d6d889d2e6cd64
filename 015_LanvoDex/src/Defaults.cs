/// <summary>
/// Holds one shared constant, a default limit of 50.
/// </summary>
internal class Defaults
{
    public const int DefaultLimit = 50;
}
