namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
    /// <summary>
    /// The time unit of a date axis (c:baseTimeUnit, c:majorTimeUnit, c:minorTimeUnit; held by no folder, written from
    /// its callers). The numbers are the ones 024 EnumParsers.ParseTimeUnit maps the schema names to ("days" 1,
    /// "months" 2, "years" 3), None (0) when the attribute is empty; 015 ChartAxis stores it as an axis attribute.
    /// </summary>
    internal enum TimeUnit
    {
        None = 0,
        Days = 1,
        Months = 2,
        Years = 3
    }
}
