/*
 * Groups ten named integer constants valued one through ten, each equal to the number its name
 * spells, with CodeSix listed first but still holding 6.
 */
#region Using Directives


#endregion

#region StatusCodes

/// <summary>
/// Numeric status codes.
/// </summary>
internal class StatusCodes
{
    public const int CodeSix = 6;
    public const int CodeOne = 1;
    public const int CodeTwo = 2;
    public const int CodeThree = 3;
    public const int CodeFour = 4;
    public const int CodeFive = 5;
    public const int CodeSeven = 7;
    public const int CodeEight = 8;
    public const int CodeNine = 9;
    public const int CodeTen = 10;
}
#endregion
