/// <summary>
/// Groups byte codes, character tags and a MaxDepth of 10 as compile-time constants; being abstract
/// with a protected constructor, it can serve only as a base class and is never created directly.
/// </summary>
internal abstract class FormulaTokenConstants
{

    public const byte BaseCode = 3;
    public const byte ExtendedCode = 131;
    public const byte ArrayCode = 139;
    public const byte StringCode = 99;
    public const byte BoolCode = 5;
    public const byte ErrorCode = 245;
    public const char ClassChar = 'C';
    public const char ListChar = 'L';
    public const char NameChar = 'N';
    public const char DateChar = 'D';
    public const char MemoChar = 'M';
    public const char FlagChar = 'F';
    public const int MaxDepth = 10;

    protected FormulaTokenConstants()
    {
    }
}
