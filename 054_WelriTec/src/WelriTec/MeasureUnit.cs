/*
 * Seven units numbered 0 to 6, so the default is Auto.
 */
namespace WelriTec
{
    internal enum MeasureUnit : int
    {
        Auto = 0,
        Fit = 1,
        FitWidth = 2,
        FitHeight = 3,
        Percent = 4,
        PageWidth = 5,
        WholePage = 6
    }
}
