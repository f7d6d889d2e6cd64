internal enum ChartMarkerKind : int
{
    /// <summary>
    /// Marker0 to Marker7 are the codes 0 to 7; the callers' names after them alias a MarkerN or take
    /// fresh values from 8 up.
    /// </summary>
    Marker0 = 0,
    Marker1 = 1,
    Marker2 = 2,
    Marker3 = 3,
    Marker4 = 4,
    Marker5 = 5,
    Marker6 = 6,
    Marker7 = 7,
    // the callers' numbered names: ValueN = MarkerN (Formatter.ToDashKind)
    Value0 = Marker0,
    Value1 = Marker1,
    Value2 = Marker2,
    Value3 = Marker3,
    Value4 = Marker4,
    Value5 = Marker5,
    Value6 = Marker6,
    Value7 = Marker7,
    // the callers' names: marker symbols (EnumTextConverter2.FormatFileName) and line dashes (ShapeFormat2, ShapeConverter, ImageRecordFactory);
    // no table of the code numbers them (ShapeFormat2 maps them to the drawing's own dash codes), so fresh values after the placeholders
    Auto = 8,
    None = 9,
    Square = 10,
    Diamond = 11,
    Triangle = 12,
    Star = 13,
    Circle = 14,
    Dot = 15,
    Solid = 16,
    Dash = 17,
    DashDot = 18,
    DashDotDot = 19,
    LongDash = 20,
    LongDashDot = 21,
    LongDashDotDot = 22,
    RoundDot = 23,
    SquareDot = 24,
    // StyleSource2's preset-dash names (its DashType, the twin of ElementRecord.GetPresetDash): Default is its unset value,
    // Thin/Thick/LongSquareDot only in its DashStyle switch; nothing numbers them, so fresh values
    Default = 25,
    Thin = 26,
    Thick = 27,
    LongSquareDot = 28
}
