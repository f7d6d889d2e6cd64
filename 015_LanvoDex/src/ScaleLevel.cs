/// <summary>
/// Wraps an integer level. Small, Medium and Large are shared instances for levels 1, 2 and 3,
/// matching the constants, though the constructor accepts any value and Value returns it unchanged.
/// </summary>
internal sealed class ScaleLevel
{
    public const System.Int32 LevelOne = 1;

    public const System.Int32 LevelTwo = 2;

    public const System.Int32 LevelThree = 3;

    public static readonly ScaleLevel Small = new(1);

    public static readonly ScaleLevel Medium = new(2);

    public static readonly ScaleLevel Large = new(3);

    private System.Int32 level;

    public ScaleLevel(System.Int32 level)
    {
        this.level = level;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Int32 Value()
    {
        return this.level;
    }
}
