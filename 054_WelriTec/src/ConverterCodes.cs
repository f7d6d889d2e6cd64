/// <summary>
/// Groups nineteen integer constants valued 1 through 19, with Code19 listed first; the private
/// constructor means they are only reached as constants.
/// </summary>
internal class ConverterCodes
{
    // Fields
    public const int Code19 = 0x13;
    public const int Code1 = 1;
    public const int Code2 = 2;
    public const int Code3 = 3;
    public const int Code4 = 4;
    public const int Code5 = 5;
    public const int Code6 = 6;
    public const int Code7 = 7;
    public const int Code8 = 8;
    public const int Code9 = 9;
    public const int Code10 = 10;
    public const int Code11 = 11;
    public const int Code12 = 12;
    public const int Code13 = 13;
    public const int Code14 = 14;
    public const int Code15 = 15;
    public const int Code16 = 0x10;
    public const int Code17 = 0x11;
    public const int Code18 = 0x12;

    // Methods
    private ConverterCodes()
    {
    }
}
