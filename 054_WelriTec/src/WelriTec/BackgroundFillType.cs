namespace WelriTec
{
    /// <summary>
    /// The values 0 to 9 are contiguous, so casts from stored integers stay in range. Names and values
    /// are the fill types (MSOFILLTYPE) of the public [MS-ODRAW] spec, as the callers name them.
    /// </summary>
    internal enum BackgroundFillType : int
    {
        msofillSolid = 0,
        msofillPattern = 1,
        msofillTexture = 2,
        msofillPicture = 3,
        msofillShade = 4,
        msofillShadeCenter = 5,
        msofillShadeShape = 6,
        msofillShadeScale = 7,
        msofillShadeTitle = 8,
        msofillBackground = 9
    }
}
