/// <summary>
/// Represents a calendar component passed the fixed name "VVENUE" and optionally a property list;
/// ToString writes a BEGIN line, the properties' text, then an END line, each name line ending in
/// CRLF.
/// </summary>
internal class VenueComponent : CalendarComponent
{
    public VenueComponent(): base("VVENUE")
    {
    }

    public VenueComponent(PropertyList properties): base("VVENUE", properties)
    {
    }

    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append("BEGIN");
        builder.Append(':');
        builder.Append(base.Name());
        builder.Append("\r\n");
        // Appended as its own text with nothing added, so any line break before END must already
        // be in the property list's output.
        builder.Append(base.GetProperties());
        builder.Append("END");
        builder.Append(':');
        builder.Append(base.Name());
        builder.Append("\r\n");
        return builder.ToString();
    }
}
