using System;
using RenvoNex.Outlook;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal partial class DayOfWeekSetting : CalendarNode
{
    [System.Runtime.CompilerServices.SpecialName]
    public string GetDayName()
    {
        return this.dayOfWeek;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetDayName(string value)
    {
        this.dayOfWeek = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ImportanceLevel3 GetOrdinal()
    {
        return this.ordinal;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetOrdinal(ImportanceLevel3 value)
    {
        this.ordinal = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DayPosition GetDayIndex()
    {
        return this.dayIndex;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetDayIndex(DayPosition value)
    {
        this.dayIndex = value;
    }

    internal override RecurrenceBase Build()
    {
        CalendarRecurrence recurrence = new CalendarRecurrence();

        recurrence.Occurrence = (WeekOfMonth)(this.GetOrdinal() + 1);

        if (!string.IsNullOrEmpty(this.GetDayName()))
        {
            if (Enum.IsDefined(typeof(OutlookCalendarDay), this.GetDayName()))
            {
                Enum.Parse(typeof(OutlookCalendarDay), this.GetDayName(), true);
            }
        }

        recurrence.Month = (DayPositionCode)(this.GetDayIndex() + 1);

        return recurrence;
    }
}
