/*
 * Chart print sizes; Custom is 1 and the rest follow as 2 and 3.
 */
namespace MellaRio
{
    public enum PrintedChartSizeType
    {
        Custom = 1,
        ScaleToFitPage,
        UseFullPage
    }
}
