/*
 * Implements IOutlookRecurrencePattern explicitly over backing fields, so these members are
 * reachable only through the interface. Frequency is read-only there, and subclasses set it
 * through SetFrequency, as MonthlyRecurrencePattern does in its constructor. The other properties
 * store and return values without any checks.
 */
using System;
using RenvoNex.Outlook;

internal abstract partial class RecurrencePatternBase : IOutlookRecurrencePattern
{
	OutlookRecurrenceFrequency IOutlookRecurrencePattern.Frequency
	{
		get
		{
			return dzf;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected virtual void SetFrequency(OutlookRecurrenceFrequency frequency)
	{
		dzf = frequency;
	}

	DayOfWeek IOutlookRecurrencePattern.FirstDayOfWeek
	{
		get
		{
			return dzk;
		}
		set
		{
			dzk = value;
		}
	}

	uint IOutlookRecurrencePattern.OccurrenceCount
	{
		get
		{
			return dzj;
		}
		set
		{
			dzj = value;
		}
	}

	OutlookRecurrencePatternType IOutlookRecurrencePattern.PatternType
	{
		get
		{
			return dzg;
		}
		set
		{
			dzg = value;
		}
	}

	OutlookRecurrenceCalendarType IOutlookRecurrencePattern.CalendarType
	{
		get
		{
			return dzh;
		}
		set
		{
			dzh = value;
		}
	}

	OutlookRecurrenceEndType IOutlookRecurrencePattern.EndType
	{
		get
		{
			return dzi;
		}
		set
		{
			dzi = value;
		}
	}
}
