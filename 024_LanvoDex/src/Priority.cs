/// <summary>
/// Holds an integer priority level, with constants 1 to 3 and three shared instances built from
/// them in the static constructor.
/// </summary>
internal sealed class Priority
{
    public const int Low = 1;
    public const int Medium = 2;
    public const int High = 3;
    public static readonly Priority LowPriority;
    public static readonly Priority MediumPriority;
    public static readonly Priority HighPriority;
    private int level;

    [System.Runtime.CompilerServices.SpecialName]
    public int GetLevel()
    {
        return level;
    }

    /// <summary>
    /// Any int is accepted; nothing limits the level to 1–3.
    /// </summary>
    public Priority(int level)
    {
        this.level = level;
    }

    static Priority()
    {
        LowPriority = new Priority(1);
        MediumPriority = new Priority(2);
        HighPriority = new Priority(3);
    }
}
