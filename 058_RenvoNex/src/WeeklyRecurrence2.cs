/*
 * Weekly recurrence pattern. The constructor sets the frequency to Weekly, ReadInstanceData loads
 * the day mask from a binary record, and GenerateXmlDescription turns the interval and the mask
 * into a WEEKLY rule.
 */
using System.Web;
using System.Resources;
using System.Xml.Serialization;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;


/// <summary>
/// Represents a recurrence pattern to weekly frequency.
/// </summary>
internal sealed partial class WeeklyRecurrence2 : RecurrencePattern2, RenvoNex.Outlook.IOutlookRecurrencePattern {


    public WeeklyRecurrence2() {
        this.SetFrequency(RenvoNex.Outlook.OutlookRecurrenceFrequency.Weekly);
    }


    /// <summary>
    /// Stored unsigned but cast to int when the rule is built, so values above int.MaxValue become
    /// negative there.
    /// </summary>
    public override uint Interval {
        get {
            return this.frequencyCode;
        }
        set {
            this.frequencyCode = value;
        }
    }


    public ItemFlags DayOfWeekMask {
        get {
            return this.daysOfWeek;
        }
        set {
            this.daysOfWeek = value;
        }
    }


    /// <summary>
    /// Consumes four bytes: one mask byte and three skipped bytes, so the reader stays aligned for
    /// the next field.
    /// </summary>
    internal override void ReadInstanceData(System.IO.BinaryReader reader) {
        this.daysOfWeek = ((ItemFlags)(reader.ReadByte()));
        reader.ReadBytes(3);
    }

    /// <summary>
    /// Bit 0 maps to Sunday through bit 6 to Saturday, and higher bits are ignored. For example,
    /// mask 42 (2+8+32) adds Monday, Wednesday and Friday, while mask 0 adds no days.
    /// </summary>
    internal override RecurrenceRule2 GenerateXmlDescription() {
        RecurrenceRule2 recRule = new RecurrenceRule2("WEEKLY", ((int)(this.MonthType())));
        recRule.SetInterval(((int)(this.frequencyCode)));

        if ((((int)(this.daysOfWeek)) & 1) > 0) {
            recRule.Pattern().AddDay(RecurrenceDay.Sunday);
        }
        if ((((int)(this.daysOfWeek)) & 2) > 0) {
            recRule.Pattern().AddDay(RecurrenceDay.Monday);
        }
        if ((((int)(this.daysOfWeek)) & 4) > 0) {
            recRule.Pattern().AddDay(RecurrenceDay.Tuesday);
        }
        if ((((int)(this.daysOfWeek)) & 8) > 0) {
            recRule.Pattern().AddDay(RecurrenceDay.Wednesday);
        }
        if ((((int)(this.daysOfWeek)) & 16) > 0) {
            recRule.Pattern().AddDay(RecurrenceDay.Thursday);
        }
        if ((((int)(this.daysOfWeek)) & 32) > 0) {
            recRule.Pattern().AddDay(RecurrenceDay.Friday);
        }
        if ((((int)(this.daysOfWeek)) & 64) > 0) {
            recRule.Pattern().AddDay(RecurrenceDay.Saturday);
        }

        return recRule;
    }
}
