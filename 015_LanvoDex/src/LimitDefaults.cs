/// <summary>
/// Supplies the compile-time constant DefaultLimit, fixed at 50.
/// </summary>
class LimitDefaults
{
    public const int DefaultLimit = 50;
}
