// Written from its callers (CalendarComponent.Clone: CreateComponent(name, properties); CalendarFile.ParseComponent,
// which names it ComponentFactory - that name is the compiled property factory base in NetSpell.cs, another class): the
// iCalendar component for a BEGIN name, with its properties and the components nested in it.
using System;
using System.Text;

internal class ComponentFactory2
{
	private static readonly ComponentFactory2 instance = new ComponentFactory2();

	internal static ComponentFactory2 GetInstance()
	{
		return instance;
	}

	internal CalendarComponent CreateComponent(string name, PropertyList properties)
	{
		return CreateComponent(name, properties, new CalendarComponentList());
	}

	/// <summary>
	/// VEVENT, VALARM, VTIMEZONE and its STANDARD/DAYLIGHT observances get their classes; any other name (VTODO, VJOURNAL,
	/// VFREEBUSY, X- names) is kept as read, with its nested components.
	/// </summary>
	internal CalendarComponent CreateComponent(string name, PropertyList properties, CalendarComponentList children)
	{
		switch (name.ToUpperInvariant())
		{
			case CalendarComponent.EventComponent:
				return new EventComponent(properties, children);
			case CalendarComponent.AlarmComponent:
				return new AlarmComponent(properties);
			case CalendarComponent.TimeZoneComponent:
				return new TimeZoneComponent(properties, children);
			case "STANDARD":
				return new StandardComponent(properties);
			case "DAYLIGHT":
				return new DaylightComponent(properties);
			default:
				return new OtherComponent(name, properties, children);
		}
	}

	private sealed class OtherComponent : CalendarComponent
	{
		private readonly CalendarComponentList children;

		internal OtherComponent(string name, PropertyList properties, CalendarComponentList children)
			: base(name, properties)
		{
			this.children = children == null ? new CalendarComponentList() : children;
		}

		public override CalendarComponent Clone()
		{
			return new OtherComponent(Name, new PropertyList(GetProperties()), new CalendarComponentList(children));
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("BEGIN:").Append(Name).Append("\r\n");
			builder.Append(GetProperties());
			builder.Append(children);
			builder.Append("END:").Append(Name).Append("\r\n");
			return builder.ToString();
		}
	}
}
