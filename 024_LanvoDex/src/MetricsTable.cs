/// <summary>
/// Holds a font table's line, bearing, extent and caret values as signed 16-bit fields, plus a
/// float Scale. It has no behavior, so callers fill and read the fields directly.
/// </summary>
internal class MetricsTable
{
    public float Scale;

    public short Ascender;

    public short Descender;

    public short LineGap;

    public short AdvanceWidthMax;

    public short MinLeftBearing;

    public short MinRightBearing;

    public short MaxExtent;

    public short CaretSlopeRise;

    public short CaretSlopeRun;

    public short CaretOffset;

    public short Reserved1;

    public short Reserved2;

    public short Reserved3;

    public short Reserved4;

    public short MetricDataFormat;

    public short MetricCount;
}
