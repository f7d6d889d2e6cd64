#nullable disable
using System.Drawing;

internal interface IMeasurableShape : DocElement
{
#if WELRITEC_IMEASURABLESHAPE_MEASURE_UNUSED // implemented and called by nothing built (Gaps/DocElement names it only in a comment); TextMeasurer2 is declared nowhere and settled by no twin (WT322 S32)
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
#endif
}
