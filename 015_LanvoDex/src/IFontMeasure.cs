/*
 * Font measurement contract exposing the System.Drawing font, its size, style and metrics. It
 * compares with a PdfFontBase, returns integer widths and coverage checks for characters or
 * strings, and flushes.
 */
using LanvoDex.Graphics;

internal interface IFontMeasure
{
    [System.Runtime.CompilerServices.SpecialName]
    System.Drawing.Font Font();

    [System.Runtime.CompilerServices.SpecialName]
    float Size();

    [System.Runtime.CompilerServices.SpecialName]
    FontMetrics4 Style();

    [System.Runtime.CompilerServices.SpecialName]
    FontRecord Metrics();

    IEnabledState Cache();

    bool IsSameFont(PdfFontBase font);

    void Measure();

    int MeasureWidth(char character);

    int MeasureWidth(string text);

    bool Contains(char character);

    bool Contains(string text);

    void Flush();
}
