using RenvoNex.Outlook;
using System;
using System.Collections.Generic;


[Serializable]
[System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.ComponentModel.DesignerCategory("code")]
[System.Diagnostics.DebuggerStepThrough]
internal class DayListParser : IndexedEntity
{
    private string dayNames;
    private string singleDayName;

    public DayListParser()
    {
    }

    public string DayNames
    {
        get
        {
            return this.dayNames;
        }
        set
        {
            this.dayNames = value;
        }
    }

    public string SingleDayName
    {
        get
        {
            return this.singleDayName;
        }
        set
        {
            this.singleDayName = value;
        }
    }

    internal override RecurrencePattern BuildPattern()
    {
        var retVal = new WeeklyRecurrence();
        retVal.SetCount(this.GetIndex());

        if (!string.IsNullOrEmpty(this.SingleDayName)
            && Enum.IsDefined(typeof(OutlookCalendarDay), this.SingleDayName))
        {
            retVal.SetFirstDayOfWeek((OutlookCalendarDay)Enum.Parse(typeof(OutlookCalendarDay), this.SingleDayName, true));
        }

        if (!string.IsNullOrEmpty(this.DayNames))
        {
            var days = new List<OutlookCalendarDay>();
            string[] names = this.DayNames.Split(new char[] { ' ' });
            foreach (string name in names)
            {
                if (!string.IsNullOrEmpty(name) && Enum.IsDefined(typeof(OutlookCalendarDay), name))
                    days.Add((OutlookCalendarDay)Enum.Parse(typeof(OutlookCalendarDay), name, true));
            }

            if (days.Count > 0)
                retVal.SetDays(days.ToArray());
        }

        return retVal;
    }
}
