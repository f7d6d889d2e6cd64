#nullable disable
using System.Drawing;

internal interface ITextMeasurer
{
    /// <summary>
    /// <para>
    /// Measures the string width and height using the specified font on
    /// device context.
    /// </para>
    /// </summary>
    /// <param name="measurer"><para>
    /// Device context.
    /// </para></param>
    /// <param name="text"><para>
    /// String to measure.
    /// </para></param>
    /// <returns><para>
    /// Size of string.
    /// </para></returns>
    SizeF MeasureString(TextMeasurer2 measurer, string text);
}
