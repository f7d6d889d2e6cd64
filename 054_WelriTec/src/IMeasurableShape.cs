#nullable disable
using System.Drawing;

internal interface IMeasurableShape : DocElement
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
    /// <returns><para>
    /// Size of string.
    /// </para></returns>
    SizeF MeasureShape(TextMeasurer2 measurer);
}
