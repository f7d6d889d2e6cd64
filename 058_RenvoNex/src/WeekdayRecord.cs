using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using RenvoNex.Outlook;

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
[DesignerCategory("code")]
internal partial class WeekdayRecord : DataRecord
{
    public string GetDaysText()
    {
        return this.daysText;
    }
    public void SetDaysText(string value)
    {
        this.daysText = value;
    }
    public string GetStartDayText()
    {
        return this.startDayText;
    }
    public void SetStartDayText(string value)
    {
        this.startDayText = value;
    }

    internal override RecurrenceRuleBase BuildCalendarRule()
    {
        WeeklyRecurrence recurrence = new WeeklyRecurrence();
        recurrence.SetCount(dcf());
        if (!string.IsNullOrEmpty(GetStartDayText()))
        {
            var startDayName = GetStartDayText();
            if (System.Enum.IsDefined(typeof(OutlookCalendarDay), startDayName))
                recurrence.SetWeekStart(
                    (OutlookCalendarDay)System
                        .Enum.Parse(typeof(OutlookCalendarDay), startDayName, true));
        }
        var text = GetDaysText();
        if (!string.IsNullOrEmpty(text))
        {
            List<OutlookCalendarDay> days = new List<OutlookCalendarDay>();
            var dayNames = text.Split(
                new char[] { ' ' });
            foreach (var dayName in dayNames)
            {
                if (!string.IsNullOrEmpty(dayName) && System.Enum.IsDefined(typeof(OutlookCalendarDay), dayName))
                    days.Add(
                        (OutlookCalendarDay)System.Enum.Parse(typeof(OutlookCalendarDay), dayName, true));
            }
            if (days.Count > 0)
                recurrence.tij(days.ToArray());
        }
        return recurrence;
    }
}
