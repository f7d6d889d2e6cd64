/*
 * Holds an appointment's all-day flag, clip start and end, two time-zone definitions and a
 * recurrence pattern. These are set either through the accessors or by the internal constructor,
 * which reads them from an Outlook message's named properties. WriteEvent then pushes the data
 * into a calendar object: the time-zone component first, then a recurrence rule on the calendar's
 * VEVENT.
 */
using System;

namespace RenvoNex.Outlook
{
	internal sealed class CalendarEvent
	{
		private bool isAllDay;

		private DateTime startDate;

		private DateTime endDate;

		private TimeZoneDefinition recurrenceData;

		private TimeZoneDefinition exceptionData;

		private RecurrencePattern2 recurrencePattern;

		public CalendarEvent()
		{
		}

		internal CalendarEvent(OutlookMessage2 message)
		{
			// Each value is read in two steps: the named property is first resolved to a property
			// id, and that id then keys the actual read.
			long propertyId = message.ReadPropertyLong(EncodingCode.AllDayEvent);
			// A missing flag reads as false.
			this.isAllDay = message.ReadBool(propertyId).GetValueOrDefault();
			propertyId = message.ReadPropertyLong(EncodingCode.ClipStart);
			message.TryGetDateTime(propertyId, ref this.startDate);
			propertyId = message.ReadPropertyLong(EncodingCode.ClipEnd);
			message.TryGetDateTime(propertyId, ref this.endDate);
			propertyId = message.ReadPropertyLong(EncodingCode.TimeZoneStruct);
			byte[] timeZoneBytes = message.GetBytes2(propertyId);
			// Rule bytes shorter than 48 are ignored, which leaves recurrenceData null; the zone
			// description is then not read either.
			if (timeZoneBytes != null && timeZoneBytes.Length > 47)
			{
				this.recurrenceData = TimeZoneDefinition.FromRuleBytes(timeZoneBytes);
				propertyId = message.ReadPropertyLong(EncodingCode.TimeZoneDescription);
				this.recurrenceData.SetZoneName(message.ReadTextByKey(propertyId));
			}
			propertyId = message.ReadPropertyLong(EncodingCode.TimeZoneDefinitionRecur);
			byte[] definitionBytes = message.GetBytes2(propertyId);
			if (definitionBytes != null)
			{
				this.exceptionData = TimeZoneDefinition.Parse(definitionBytes);
			}
			propertyId = message.ReadPropertyLong(EncodingCode.AppointmentRecur);
			byte[] recurrenceBytes = message.GetBytes2(propertyId);
			if (recurrenceBytes != null)
			{
				this.recurrencePattern = OutlookRecurrenceCodec.DecodeRecurrencePattern(recurrenceBytes);
			}
		}

		public RecurrencePattern2 GetRecurrencePattern()
		{
			return this.recurrencePattern;
		}

		public void SetRecurrencePattern(RecurrencePattern2 value)
		{
			this.recurrencePattern = value;
		}

		public TimeZoneDefinition GetExceptionData()
		{
			return this.exceptionData;
		}

		public void SetExceptionData(TimeZoneDefinition value)
		{
			this.exceptionData = value;
		}

		public TimeZoneDefinition GetRecurrenceData()
		{
			return this.recurrenceData;
		}

		public void SetRecurrenceData(TimeZoneDefinition value)
		{
			this.recurrenceData = value;
		}

		public bool GetIsAllDay()
		{
			return this.isAllDay;
		}

		public void SetIsAllDay(bool value)
		{
			this.isAllDay = value;
		}

		public DateTime GetStartDate()
		{
			return this.startDate;
		}

		public void SetStartDate(DateTime value)
		{
			this.startDate = value;
		}

		public DateTime GetEndDate()
		{
			return this.endDate;
		}

		public void SetEndDate(DateTime value)
		{
			this.endDate = value;
		}

		internal void WriteEvent(CalendarObject calendar)
		{
			// A null time-zone definition simply writes no zone component.
			if (this.recurrenceData != null)
			{
				this.recurrenceData.WriteComponent(calendar);
			}
			// An existing VEVENT is reused; otherwise a new component is appended to the
			// calendar's component list.
			CalendarComponent component = calendar.FindComponent("VEVENT") as CalendarComponent;
			if (component == null)
			{
				component = new CalendarComponent();
				calendar.GetComponents().Add(component);
			}
			PropertyList properties = component.GetProperties();
			// recurrencePattern must be set beforehand; when it is null, this call throws
			// NullReferenceException.
			RecurrenceRule2 rule = this.recurrencePattern.GetRule();
			// UNTIL is filled only for end-by-date patterns, and it takes its value from endDate
			// rather than from the pattern.
			if (this.recurrencePattern.GetEndType() == OutlookRecurrenceEndType.EndAfterDate)
			{
				rule.SetUntil(new DateValue(this.endDate));
			}
			properties.AddProperty(new RecurrenceRule(rule));
		}
	}
}
