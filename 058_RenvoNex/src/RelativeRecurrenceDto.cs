using System.Xml.Serialization;

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Serializable()]
internal partial class RelativeRecurrenceDto : AbstractEntity {
	public string GetDayName()
	{
		return otl;
	}

	public void SetDayName(string value)
	{
		otl = value;
	}

	public RenvoNex.Implementation.Webservice.Reference.DayOfWeekIndexType GetDayOfWeekIndex()
	{
		return otm;
	}

	public void SetDayOfWeekIndex(RenvoNex.Implementation.Webservice.Reference.DayOfWeekIndexType value)
	{
		otm = value;
	}

	public RenvoNex.Implementation.Webservice.Reference.MonthNamesType GetMonthName()
	{
		return otn;
	}

	public void SetMonthName(RenvoNex.Implementation.Webservice.Reference.MonthNamesType value)
	{
		otn = value;
	}

	internal override RecurrencePattern BuildPattern()
	{
		RecurrenceBuilder    builder;
		builder = new RecurrenceBuilder();

		builder.omm((RenvoNex.Implementation.Parsing.Calendar.DayPosition)((int)GetDayOfWeekIndex() + 1));

		if (!string.IsNullOrEmpty(GetDayName()))
		{
		    if (System.Enum.IsDefined(typeof(RenvoNex.Outlook.OutlookCalendarDay), GetDayName()))
		    {
		        builder.omm((RenvoNex.Outlook.OutlookCalendarDay)System.Enum.Parse(typeof(RenvoNex.Outlook.OutlookCalendarDay), GetDayName(), true));
		    }
		}

		builder.omm((RenvoNex.Implementation.Parsing.Calendar.CalendarMonth)((int)GetMonthName() + 1));

		return builder;
	}
}
