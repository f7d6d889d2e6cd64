/// <summary>
/// Holds string constants for the names used to read and write sparkline markup. These cover the
/// nesting levels (sparklineGroups, sparklineGroup, sparklines, sparkline), the color settings, the
/// manual axis bounds and axis types, and the on/off display flags. Each value is a case-sensitive
/// literal and must match the spelling in the markup exactly, so renaming a constant is safe but
/// changing its value changes the names produced or looked for.
/// </summary>
internal sealed class SparklineXmlNames {
    public const string Uri = "uri";

    public const string SparklineGroups = "sparklineGroups";

    public const string SparklineGroup = "sparklineGroup";

    public const string Sparklines = "sparklines";

    public const string Sparkline = "sparkline";

    public const string ColorSeries = "colorSeries";

    public const string ColorNegative = "colorNegative";

    public const string ColorAxis = "colorAxis";

    public const string ColorMarkers = "colorMarkers";

    public const string ColorFirst = "colorFirst";

    public const string ColorLast = "colorLast";

    public const string ColorHigh = "colorHigh";

    public const string ColorLow = "colorLow";

    public const string ManualMax = "manualMax";

    public const string ManualMin = "manualMin";

    public const string LineWeight = "lineWeight";

    public const string Type = "type";

    public const string DateAxis = "dateAxis";

    public const string DisplayEmptyCellsAs = "displayEmptyCellsAs";

    public const string Markers = "markers";

    public const string High = "high";

    public const string Low = "low";

    public const string First = "first";

    public const string Last = "last";

    public const string Negative = "negative";

    public const string DisplayXAxis = "displayXAxis";

    public const string DisplayHidden = "displayHidden";

    public const string MaxAxisType = "maxAxisType";

    public const string MinAxisType = "minAxisType";

    public const string RightToLeft = "rightToLeft";
}
