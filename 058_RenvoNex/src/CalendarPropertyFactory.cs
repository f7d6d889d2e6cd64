// Written from its caller PropertyList.Parse (the content lines of a VCALENDAR: factory.CreateProperty(name, parameters, value)):
// the concrete iCalendar (RFC 5545 3.7/3.8) property factory, which no copy holds. Each name gives the compiled class of that
// property, the one the readers cast FindProperty(name) to (OutlookMessage2.Calendar, CalendarFile, TimeZoneComponent2, RecurrenceRuleCodec);
// any other name (X-..., URL, RDATE, ...) is kept as a TextProperty with its text as given, so it is written back unchanged.
using System;

internal abstract partial class CalendarPropertyFactory
{
	private static CalendarPropertyFactory instance;

	internal static CalendarPropertyFactory GetInstance()
	{
		if (instance == null)
			instance = new StandardFactory();
		return instance;
	}

	private sealed class StandardFactory : CalendarPropertyFactory
	{
		public override CalendarProperty CreateProperty(string name)
		{
			return CreateProperty(name, new ParameterList(), string.Empty);
		}

		public override CalendarProperty CreateProperty(string name, NamedNodeList parameters, string value)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (parameters == null)
				parameters = new ParameterList();
			if (value == null)
				value = string.Empty;
			switch (name.Trim().ToUpperInvariant())
			{
				case "ACTION": return new ActionValue(parameters, value);
				case "ATTACH": return new Attachment2(parameters, value);
				case "ATTENDEE": return new AttendeeProperty(parameters, value);
				case "CALSCALE": return new CalendarScaleProperty(parameters, value);
				case "CATEGORIES": return new Categories(parameters, value);
				case "CLASS": return new ClassProperty(parameters, value);
				case "COMMENT": return new CommentProperty(parameters, value);
				case "CREATED": return new CreatedProperty(parameters, value);
				case "DESCRIPTION": return new DescriptionProperty(parameters, value);
				case "DTEND":
					// DtEndProperty (DtEndProperty.cs) has no (parameters, value) constructor: the parameters (TZID) go in before the value is read.
					DtEndProperty end = new DtEndProperty();
					foreach (ParameterBase parameter in parameters)
						end.GetParameters().Add(parameter);
					end.SetValue(value);
					return end;
				case "DTSTAMP": return new DateTimeStampProperty(parameters, value);
				case "DTSTART": return new DtStartProperty(parameters, value);
				case "LAST-MODIFIED": return new LastModifiedProperty(parameters, value);
				case "LOCATION": return new LocationProperty(parameters, value);
				case "LOCATION-TYPE": return new LocationTypeProperty(parameters, value);
				case "METHOD": return new MethodProperty(parameters, value);
				case "ORGANIZER": return new OrganizerProperty(parameters, value);
				case "POSTAL-CODE": return new PostalCode(parameters, value);
				case "PRIORITY": return new Priority(parameters, value);
				case "PRODID": return new ProductIdProperty(parameters, value);
				case "REGION": return new RegionProperty(parameters, value);
				case "RELATED-TO": return new RelatedToProperty(parameters, value);
				case "REPEAT": return new RepeatProperty(parameters, value);
				case "RRULE": return new RecurrenceRuleProperty(parameters, value);
				case "SEQUENCE": return new SequenceProperty(parameters, value);
				case "STATUS": return new CalendarStatus(parameters, value);
				case "SUMMARY": return new SummaryProperty(parameters, value);
				case "TRANSP": return new TransparencyProperty(parameters, value);
				case "TRIGGER": return new TriggerProperty(parameters, value);
				case "TZID": return new RenvoNex.Outlook.TimeZoneProperty(parameters, value);
				case "TZNAME": return new TimeZoneName(parameters, value);
				case "TZOFFSETFROM": return new TimeZoneOffsetFromProperty(parameters, value);
				case "TZOFFSETTO": return new TimeZoneOffsetToProperty(parameters, value);
				case "TZURL": return new TimeZoneUrlProperty(parameters, value);
				case "UID": return new UniqueIdProperty(parameters, value);
				case "VERSION": return new VersionProperty(parameters, value);
			}
			return new TextProperty(name.Trim(), parameters, value);
		}
	}
}
