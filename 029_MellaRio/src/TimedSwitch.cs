/*
 * A flag that starts active, paired with a duration stored as integer ticks scaled by
 * ExcelConstants.EmusPerPoint; CopyFrom duplicates both.
 */
using System;

internal class TimedSwitch
{
    private Boolean active = true;
    internal Boolean GetActive() => active;
    internal void SetActive(Boolean value) => active = value;

    internal Int32 Duration;
    internal Double GetDuration() => Duration / ExcelConstants.EmusPerPoint;
    /// <summary>
    /// The Int32 cast truncates, so sub-tick fractions are dropped.
    /// </summary>
    internal void SetDuration(Double value) => Duration = (Int32)(value * ExcelConstants.EmusPerPoint);

    internal void CopyFrom(TimedSwitch source)
    {
        active = source.active;
        Duration = source.Duration;
    }
}
