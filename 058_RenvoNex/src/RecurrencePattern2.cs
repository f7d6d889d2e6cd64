/*
 * Holds an appointment's recurrence data: an active flag, start and end dates, a beginning and a
 * finishing time-zone record, and a decoded rule. The message constructor fills these from
 * properties that it looks up by numeric id. WriteRecurrence then writes the beginning zone, the
 * rule and, for end-by-date rules, the end date into a calendar.
 */
using System;

internal sealed class RecurrencePattern2
{
    private bool isActive;

    private DateTime startDate;

    private DateTime endDate;

    private VTimeZoneRecord begin;

    private VTimeZoneRecord finish;

    private RecurrencePatternBase rule;

    public RecurrencePattern2()
	{
	}

    /// <summary>
    /// Each value is read in two steps: FindValueById maps an id to a key, and a typed reader then
    /// reads that key; byte values that come back null leave their field null.
    /// </summary>
    internal RecurrencePattern2(OutlookMessage2 message)
	{
		long id = message.FindValueById((ErrorCode2)10);
		bool? active = message.ReadNullableBool(id);
		bool flag;
		// A missing flag counts as inactive.
		if (active.HasValue)
		{
			flag = active.GetValueOrDefault();
		}
		else
		{
			flag = false;
		}
		isActive = flag;
		id = message.FindValueById((ErrorCode2)33333);
		message.TryReadDateTime(id, ref startDate);
		id = message.FindValueById((ErrorCode2)33334);
		message.TryReadDateTime(id, ref endDate);
		id = message.FindValueById((ErrorCode2)33331);
		byte[] beginBytes = message.ReadBytes(id);
		// The beginning zone is parsed only from 48 or more bytes, and its name is read only then;
		// a shorter or absent blob leaves begin null, so WriteRecurrence writes no zone component.
		if (beginBytes != null && beginBytes.Length > 47)
		{
			begin = VTimeZoneRecord.FromRuleBytes(beginBytes);
			id = message.FindValueById((ErrorCode2)33332);
			begin.SetZoneName(message.ReadTextByKey(id));
		}
		id = message.FindValueById((ErrorCode2)33376);
		byte[] finishBytes = message.ReadBytes(id);
		if (finishBytes != null)
		{
			// Unlike begin, finish is parsed with Parse and has no length check.
			finish = VTimeZoneRecord.Parse(finishBytes);
		}
		id = message.FindValueById((ErrorCode2)33302);
		byte[] ruleBytes = message.ReadBytes(id);
		if (ruleBytes != null)
		{
			rule = RecurrenceRuleCodec.DecodeRecurrenceRule(ruleBytes);
		}
	}

    public RecurrencePatternBase GetRule()
	{
		return rule;
	}

    public void SetRule(RecurrencePatternBase value)
	{
		rule = value;
	}

    public VTimeZoneRecord GetFinish()
	{
		return finish;
	}

    public void SetFinish(VTimeZoneRecord value)
	{
		finish = value;
	}

    public VTimeZoneRecord GetBegin()
	{
		return begin;
	}

    public void SetBegin(VTimeZoneRecord value)
	{
		begin = value;
	}

    public bool GetIsActive()
	{
		return isActive;
	}

    public void SetIsActive(bool value)
	{
		isActive = value;
	}

    public DateTime GetStartDate()
	{
		return startDate;
	}

    public void SetStartDate(DateTime value)
	{
		startDate = value;
	}

    public DateTime GetEndDate()
	{
		return endDate;
	}

    public void SetEndDate(DateTime value)
	{
		endDate = value;
	}

    internal void WriteRecurrence(CalendarFile calendar)
	{
		if (begin != null)
		{
			begin.WriteComponent(calendar);
		}
		// Reuses the calendar's VEVENT group when it is an EventComponent; otherwise a new
		// EventComponent is created and passed to TryAdd.
		EventComponent eventComponent = calendar.GetPropertyGroup("VEVENT") as EventComponent;
		if (eventComponent == null)
		{
			eventComponent = new EventComponent();
			calendar.GetComponents().TryAdd(eventComponent);
		}
		PropertyList properties = eventComponent.GetProperties();
		// rule must be set before this call: a null rule throws NullReferenceException here, after
		// the zone component may already have been written.
		RecurrenceRule3 recurrence = rule.CreateRule();
		// Only end-by-date patterns get an Until from endDate; other end types keep whatever
		// CreateRule produced.
		if (rule.GetEndType() == RenvoNex.Outlook.OutlookRecurrenceEndType.EndAfterDate)
		{
			recurrence.Until = new DateValue(endDate);
		}
		properties.AddProperty(new RecurrenceRuleProperty(recurrence));
	}
}
