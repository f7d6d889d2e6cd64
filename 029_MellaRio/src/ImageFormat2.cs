/// <summary>
/// The members are declared out of order, but the explicit values cover 0 to 10 without gaps.
/// </summary>
internal enum ImageFormat2 : int
{
    Format0 = 0,
    Format7 = 7,
    Format10 = 10,
    Format2 = 2,
    Format9 = 9,
    Format1 = 1,
    Format8 = 8,
    Format3 = 3,
    Format6 = 6,
    Format4 = 4,
    Format5 = 5
}
