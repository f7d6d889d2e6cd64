/// <summary>
/// Integer constants one through ten, each equal to the number in its name; as const values they
/// are copied into calling code at compile time.
/// </summary>
internal class NumericCodes
{
    public const int ValueSix = 6;
    public const int ValueOne = 1;
    public const int ValueTwo = 2;
    public const int ValueThree = 3;
    public const int ValueFour = 4;
    public const int ValueFive = 5;
    public const int ValueSeven = 7;
    public const int ValueEight = 8;
    public const int ValueNine = 9;
    public const int ValueTen = 10;
}
