using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[System.Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal partial class CalendarDayBuilder : DayPatternBase
{
    public TierKind DayKind()
    {
        return ddb;
    }
    public void SetDayKind(TierKind dayKind)
    {
        ddb = dayKind;
    }
    public ImportanceLevel3 Position()
    {
        return ddc;
    }
    public void SetPosition(ImportanceLevel3 position)
    {
        ddc = position;
    }
    internal override RecurrenceBase Build()
    {
        var result = new CalendarRecurrence2();
        result.SetCount(GetCount());
        result.SetWeekStart((WeekOfMonth)((int)Position() + 1));
        switch (DayKind())
        {
            case TierKind.Sunday:
                result.SetDay(RenvoNex.Outlook.OutlookCalendarDay.Sunday);
                break;

            case TierKind.Monday:
                result.SetDay(RenvoNex.Outlook.OutlookCalendarDay.Monday);
                break;

            case TierKind.Tuesday:
                result.SetDay(RenvoNex.Outlook.OutlookCalendarDay.Tuesday);
                break;

            case TierKind.Wednesday:
                result.SetDay(RenvoNex.Outlook.OutlookCalendarDay.Wednesday);
                break;

            case TierKind.Thursday:
                result.SetDay(RenvoNex.Outlook.OutlookCalendarDay.Thursday);
                break;

            case TierKind.Friday:
                result.SetDay(RenvoNex.Outlook.OutlookCalendarDay.Friday);
                break;

            case TierKind.Saturday:
                result.SetDay(RenvoNex.Outlook.OutlookCalendarDay.Saturday);
                break;

            case TierKind.Day:
                result.SetDay(RenvoNex.Outlook.OutlookCalendarDay.Day);
                break;

            case TierKind.Weekday:
                result.SetDay(RenvoNex.Outlook.OutlookCalendarDay.WeekDay);
                break;

            case TierKind.WeekendDay:
                result.SetDay(RenvoNex.Outlook.OutlookCalendarDay.WeekendDay);
                break;
        }
        return result;
    }
}
