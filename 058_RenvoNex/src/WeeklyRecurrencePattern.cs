/*
 * Represents a weekly recurrence as a period plus a set of weekday flags, which can be read from a
 * binary stream and turned into a WEEKLY recurrence rule. Load fills only the day flags, while
 * CreateRule combines them with the period and the occurrence count.
 */
using System.IO;
using RenvoNex.Outlook;

internal sealed class WeeklyRecurrencePattern : RecurrencePatternBase, IOutlookRecurrencePattern
{
    private uint _interval;
    private DaysOfWeek _situation;

    public WeeklyRecurrencePattern()
    {
        // Frequency is fixed here, and the period and day flags stay zero until they are set or
        // loaded.
        Frequency = OutlookRecurrenceFrequency.Weekly;
    }

    public override uint Period
    {
        get 
        {
            return _interval;
        }
        set
        {
            _interval = value;
        }
    }

    public DaysOfWeek DaysOfWeek
    {
        get
        {
            return _situation;     
        }
        set
        {
            _situation = value;
        }
    }

    internal override void Load(BinaryReader os)
    {
        // One byte holds all seven day flags, and the three bytes after it are read and discarded
        // so the reader ends four bytes further on.
        _situation = (DaysOfWeek)os.ReadByte();
        os.ReadBytes(3);
    }

    internal override RecurrenceRule3 CreateRule()
    {
        var result = new RecurrenceRule3("WEEKLY", (int)GetOccurrenceCount())
               {Interval = (int)_interval};

        // Days are added from Sunday to Saturday, so Wednesday|Monday yields [Monday, Wednesday],
        // and with no flags set ByDay stays empty.
        if ((_situation & DaysOfWeek.Sunday) != 0)
        {
            result.ByDay.Add(ByDayValue.Sunday);
        }

        if ((_situation & DaysOfWeek.Monday) != 0)
        {
            result.ByDay.Add(ByDayValue.Monday);
        }

        if ((_situation & DaysOfWeek.Tuesday) != 0)
        {
            result.ByDay.Add(ByDayValue.Tuesday);
        }

        if ((_situation & DaysOfWeek.Wednesday) != 0)
        {
            result.ByDay.Add(ByDayValue.Wednesday);
        }

        if ((_situation & DaysOfWeek.Thursday) != 0)
        {
            result.ByDay.Add(ByDayValue.Thursday);
        }

        if ((_situation & DaysOfWeek.Friday) != 0)
        {
            result.ByDay.Add(ByDayValue.Friday);
        }

        if ((_situation & DaysOfWeek.Saturday) != 0)
        {
            result.ByDay.Add(ByDayValue.Saturday);
        }

        return result;
    }
}
