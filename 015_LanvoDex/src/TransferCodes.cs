/// <summary>
/// Defines ten integer constants, Token1 through Token10, each equal to its number, with Token6
/// declared first.
/// </summary>
class TransferCodes
{
    public const int Token6 = 6;
    public const int Token1 = 1;
    public const int Token2 = 2;
    public const int Token3 = 3;
    public const int Token4 = 4;
    public const int Token5 = 5;
    public const int Token7 = 7;
    public const int Token8 = 8;
    public const int Token9 = 9;
    public const int Token10 = 10;
}
