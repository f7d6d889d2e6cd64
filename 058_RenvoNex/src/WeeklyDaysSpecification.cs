using System;
using System.Collections.Generic;
using RenvoNex.Outlook;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal partial class WeeklyDaysSpecification : DayPatternBase {
    [System.Runtime.CompilerServices.SpecialName]
    public string GetDays() {
        return this.daysOfWeek;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDays(string value) {
        this.daysOfWeek = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetDayName() {
        return this.firstDayOfWeek;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDayName(string value) {
        this.firstDayOfWeek = value;
    }

    internal override RecurrenceBase Build()
    {
        WeekdayList result = new WeekdayList();
        result.SetCount(this.GetCount());

        if (!string.IsNullOrEmpty(this.GetDayName()))
        {
            if (Enum.IsDefined(typeof(OutlookCalendarDay), this.GetDayName()))
            {
                result.SetWeekStart((OutlookCalendarDay)Enum.Parse(typeof(OutlookCalendarDay), this.GetDayName(), true));
            }
        }

        if (string.IsNullOrEmpty(this.GetDays()))
        {
            return result;
        }

        List<OutlookCalendarDay> days = new List<OutlookCalendarDay>();
        string dayScheduleString = this.GetDays();
        string[] dayScheduleArr = dayScheduleString.Split(' ');

        for (int i = 0; i < dayScheduleArr.Length; i++)
        {
            string dayString = dayScheduleArr[i];

            if (!string.IsNullOrEmpty(dayString))
            {
                if (Enum.IsDefined(typeof(OutlookCalendarDay), dayString))
                {
                    days.Add((OutlookCalendarDay)Enum.Parse(typeof(OutlookCalendarDay), dayString, true));
                }
            }
        }

        if (days.Count > 0)
        {
            result.Days = days.ToArray();
        }

        return result;
    }
}
