using System.IO;

using RenvoNex.Outlook;

/// <summary>
/// Describes a daily recurrence pattern.
/// </summary>
internal sealed class DailyPattern : RecurrencePatternBase, IOutlookRecurrencePattern
{
    private uint periodInMinutes;

    #region constructor
    /// <summary>
    /// Initializes a new instance of the DailyPattern class.
    /// </summary>
    public DailyPattern()
    {
        Frequency = OutlookRecurrenceFrequency.Daily;
    }
    #endregion

    #region public properties
    /// <summary>
    /// Determines how often this recurrence repeats, in days.
    /// </summary>
    public override uint Period
    {
        get
        {
            // Daily periods are stored in minutes, 1440 per day, so 2880 reads as 2 days. Minutes
            // that do not make a whole day are truncated.
            return periodInMinutes / 1440u;
        }
        set
        {
            // Values above about 2.98 million days overflow the uint and wrap around silently.
            periodInMinutes = value * 1440u;
        }
    }
    #endregion
    
    #region override internal methods
    internal override void Load(BinaryReader reader)
    {
    }

    internal override RecurrenceRule3 CreateRule()
    {
        // The occurrence count is cast to int, and the rule's interval is the period in whole
        // days.
        RecurrenceRule3 recur = new RecurrenceRule3("DAILY", (int)GetOccurrenceCount());
        recur.Interval = (int)Period;

        return recur;
    }
    #endregion
}
