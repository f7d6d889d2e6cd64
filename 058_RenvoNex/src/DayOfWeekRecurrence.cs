using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using RenvoNex.Implementation.Parsing.Calendar;
using RenvoNex.Implementation.Webservice.Reference;
using RenvoNex.Outlook;

[GeneratedCode("System.Xml", "2.0.50727.3053")]
[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[DebuggerStepThrough]
[DesignerCategory("code")]
internal partial class DayOfWeekRecurrence : IndexedEntity
{
	[System.Runtime.CompilerServices.SpecialName]
	public DayOfWeekType DayOfWeek()
	{
		return cic;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void DayOfWeek(DayOfWeekType value)
	{
		cic = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DayOfWeekIndexType DayOfWeekIndex()
	{
		return cid;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void DayOfWeekIndex(DayOfWeekIndexType value)
	{
		cid = value;
	}

	internal override RecurrencePattern ToRecurrenceDay()
	{
		DayRecurrenceRule rule = new DayRecurrenceRule();
		rule.SetCount(GetIndex());
		rule.qmu((DayPosition)(DayOfWeekIndex() + 1));
		switch (DayOfWeek())
		{
		case DayOfWeekType.Sunday:
			rule.qmu(OutlookCalendarDay.Sunday);
			break;
		case DayOfWeekType.Monday:
			rule.qmu(OutlookCalendarDay.Monday);
			break;
		case DayOfWeekType.Tuesday:
			rule.qmu(OutlookCalendarDay.Tuesday);
			break;
		case DayOfWeekType.Wednesday:
			rule.qmu(OutlookCalendarDay.Wednesday);
			break;
		case DayOfWeekType.Thursday:
			rule.qmu(OutlookCalendarDay.Thursday);
			break;
		case DayOfWeekType.Friday:
			rule.qmu(OutlookCalendarDay.Friday);
			break;
		case DayOfWeekType.Saturday:
			rule.qmu(OutlookCalendarDay.Saturday);
			break;
		case DayOfWeekType.Day:
			rule.qmu(OutlookCalendarDay.Day);
			break;
		case DayOfWeekType.Weekday:
			rule.qmu(OutlookCalendarDay.WeekDay);
			break;
		case DayOfWeekType.WeekendDay:
			rule.qmu(OutlookCalendarDay.WeekendDay);
			break;
		}
		return rule;
	}
}
