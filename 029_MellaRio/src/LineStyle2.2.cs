// Define the enumeration type named LineStyle2
internal enum LineStyle2 : int
{
    /// <summary>
    /// This enum has four codes, 0 to 3.
    /// </summary>
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3
}
