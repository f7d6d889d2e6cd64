using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[DebuggerStepThrough]
[Serializable]
internal partial class RecurrencePattern : DataObject
{
    public string GetDayName()
    {
        return this.dayName;
    }

    public void SetDayName(string Value)
    {
        this.dayName = Value;
    }

    public ExportFormat4 GetDayIndex()
    {
        return this.dayIndex;
    }

    public void SetDayIndex(ExportFormat4 Value)
    {
        this.dayIndex = Value;
    }

    public MonthName GetWeekIndex()
    {
        return this.weekIndex;
    }

    public void SetWeekIndex(MonthName Value)
    {
        this.weekIndex = Value;
    }

    internal override RecurrenceRuleBase Build()
    {
        YearlyRecurrence recurrence = new YearlyRecurrence();
        recurrence.Occurrence = (WeekOfMonth)((int)GetDayIndex() + 1);
        recurrence.Month = (PermissionMask)((int)GetWeekIndex() + 1);
        return recurrence;
    }
}
