// Written from its caller ParameterList.Parse (ParameterFactory.Instance, Create(name, value)), declared in no copy: the
// iCalendar (RFC 5545 3.2) parameter of a parsed content line, as the class of that parameter name the property code
// builds and tests (VALUE IcalValueType, ENCODING EncodingValues, TZID TimeZoneIdProperty, CN CommonNameProperty, CUTYPE
// CalendarUserType, ROLE ReplyRole, PARTSTAT ParticipationStatusProperty, RSVP RsvpProperty, SENT-BY/FMTTYPE/
// DELEGATED-FROM the Essentials.cs parameters). Any other name (LANGUAGE, ALTREP, X-...) is kept with its text as given.
using System;

internal sealed class ParameterFactory
{
	private static readonly ParameterFactory instance = new ParameterFactory();

	private ParameterFactory()
	{
	}

	internal static ParameterFactory Instance
	{
		get { return instance; }
	}

	internal ParameterBase Create(string name, string value)
	{
		if (name == null)
			throw new ArgumentNullException("name");
		if (value == null)
			value = string.Empty;
		switch (name.Trim().ToUpperInvariant())
		{
			case "VALUE":
				return new IcalValueType(value);
			case "ENCODING":
				return new EncodingValues(value);
			case "TZID":
				return new TimeZoneIdProperty(value);
			case "CN":
				return new CommonNameProperty(value);
			case "CUTYPE":
				return new CalendarUserType(value);
			case "ROLE":
				return new ReplyRole(value);
			case "PARTSTAT":
				return new ParticipationStatusProperty(value);
			case "RSVP":
				bool reply;
				if (bool.TryParse(ValueEscaper.Unquote(value), out reply))
					return new RsvpProperty(reply);
				break;
			case "FMTTYPE":
				return new FormatTypeParameter(value);
			case "DELEGATED-FROM":
				return new DelegatedFromParameter(value);
			case "SENT-BY":
				Uri address;
				if (Uri.TryCreate(ValueEscaper.Unquote(value), UriKind.RelativeOrAbsolute, out address))
					return new SentByParameter(address);
				break;
		}
		return new TextParameter(name.Trim(), value);
	}

	/// <summary>
	/// A parameter of a name no class stands for: its text is kept as read, so it is written back unchanged.
	/// </summary>
	private sealed class TextParameter : ParameterBase
	{
		private string text;

		internal TextParameter(string name, string text)
			: base(name)
		{
			this.text = text;
		}

		protected internal override string GetValue()
		{
			return this.text;
		}
	}
}
