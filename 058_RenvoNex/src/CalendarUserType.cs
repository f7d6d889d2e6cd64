/*
 * Represents the CUTYPE parameter as a text property. The value is passed through
 * FieldCodec.Unquote once, at construction, and GetValue returns it unchanged. Five shared
 * instances cover the common values.
 */
#pragma warning disable 1591
using RenvoNex;

internal class CalendarUserType : TextProperty2
{
	public static readonly CalendarUserType Individual = new CalendarUserType("INDIVIDUAL");

	public static readonly CalendarUserType Group = new CalendarUserType("GROUP");

	public static readonly CalendarUserType Resource = new CalendarUserType("RESOURCE");

	public static readonly CalendarUserType Room = new CalendarUserType("ROOM");

	public static readonly CalendarUserType Unknown = new CalendarUserType("UNKNOWN");

	private string value;

	public CalendarUserType(string value)
		: base("CUTYPE")
	{
		// Unquoting happens only here, so GetValue never processes the stored text again.
		this.value = FieldCodec.Unquote(value);
	}

	protected internal override string GetValue()
	{
		return value;
	}
}
#pragma warning restore 1591
