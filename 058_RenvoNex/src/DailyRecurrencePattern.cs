/*
 * Daily recurrence pattern whose period is kept in minutes and exposed in days.
 */
using System.IO;
using RenvoNex.Outlook;

internal sealed class DailyRecurrencePattern : RecurrencePatternBase, IOutlookRecurrencePattern
{
   public DailyRecurrencePattern()
   {
      SetFrequency(OutlookRecurrenceFrequency.Daily);
   }

   public override uint GetPeriod()
   {
      // 1440 minutes make one day, so 2880 minutes read back as 2.
      return periodMinutes / 1440u;
   }

   public override void SetPeriod(uint A_0)
   {
      periodMinutes = A_0 * 1440u;
   }

   internal override void Read(BinaryReader A_0)
   {
   }

   /// <summary>
   /// The rule carries the range limit and the period in days as its interval.
   /// </summary>
   internal override RecurrenceRule2 CreateRule()
   {
      RecurrenceRule2 rule = new RecurrenceRule2("DAILY", (int)GetRangeLimit());
      rule.SetInterval((int)Period);
      return rule;
   }
}
