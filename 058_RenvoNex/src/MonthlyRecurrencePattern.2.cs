/*
 * Holds a monthly recurrence: a period in months in fao and a day of the month in fav. Any period
 * that divides evenly by 12 is reported and emitted as yearly. The constructor stores Monthly as
 * the base frequency, and Load reads only the day value.
 */
using RenvoNex.Outlook;
using System.IO;

internal sealed partial class MonthlyRecurrencePattern : RecurrencePatternBase, IOutlookRecurrencePattern
{
    public MonthlyRecurrencePattern()
    {
        SetFrequency(OutlookRecurrenceFrequency.Monthly);
    }
    public override OutlookRecurrenceFrequency Frequency
    {
        get
        {
            // A period of 0 also passes this test, so it reports Yearly.
            if (fao % 12 == 0)
            {
                return OutlookRecurrenceFrequency.Yearly;
            }
            return OutlookRecurrenceFrequency.Monthly;
        }
    }
    public override uint Period
    {
        get
        {
            return fao;
        }
        set
        {
            fao = value;
        }
    }
    public uint Sequence()
    {
        return fav;
    }
    public void SetSequence(uint sequence)
    {
        fav = sequence;
    }
    internal override void Load(BinaryReader reader)
    {
        // Only the day is read; the period must be set through Period.
        fav = reader.ReadUInt32();
    }
    internal override RecurrenceRule3 CreateRule()
    {
        string frequency = fao % 12 == 0 ? "YEARLY" : "MONTHLY";
        var result = new RecurrenceRule3(frequency, (int)GetOccurrenceCount());
        // Period 24 gives YEARLY with interval 2, period 18 gives MONTHLY with interval 18, and
        // period 0 gives YEARLY with interval 0.
        result.Interval = (int)(fao % 12 == 0 ? fao / 12 : fao);
        result.ByMonthDay.Add((int)fav);
        return result;
    }
}
