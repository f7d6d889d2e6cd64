// Written from its callers: the base of the iCalendar (RFC 5545) properties (SUMMARY, DTSTART, RRULE, ORGANIZER, ... and
// the X- ones). A property has a name, a parameter list and a value its subclass keeps and gives as text (SetValue
// parses the text of a content line, GetValue gives it back); ToString writes the content line
// NAME;PARAM=value;...:value CRLF that PropertyList, CalendarComponent and CalendarFile put together.
using System.Text;

internal abstract class CalendarProperty
{
    private string name;

    private ParameterList parameters;

    protected CalendarProperty(string name)
        : this(name, new ParameterList())
    {
    }

    protected CalendarProperty(string name, ParameterList parameters)
    {
        this.name = name;
        this.parameters = parameters == null ? new ParameterList() : parameters;
    }

    public string GetName()
    {
        return this.name;
    }

    public ParameterList GetParameters()
    {
        return this.parameters;
    }

    /// <summary>
    /// The first parameter of that name (case ignored), or null.
    /// </summary>
    public ParameterBase GetParameter(string name)
    {
        return this.parameters.Get(name);
    }

    /// <summary>
    /// A copy for another list (PropertyList's copy constructor): Clone, which a property with a value object of its own
    /// overrides (DateTimeProperty re-reads its value with its zone).
    /// </summary>
    public CalendarProperty Copy()
    {
        return this.Clone();
    }

    internal virtual CalendarProperty Clone()
    {
        return this.DeepCopy();
    }

    /// <summary>
    /// Same kind of property with the same value and its own parameter list (each parameter cloned).
    /// </summary>
    protected internal CalendarProperty DeepCopy()
    {
        CalendarProperty copy = (CalendarProperty)this.MemberwiseClone();
        copy.parameters = new ParameterList(this.parameters, false);
        return copy;
    }

    protected internal abstract void SetValue(string value);

    protected internal abstract string GetValue();

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(this.name);
        builder.Append(this.parameters.ToString());
        builder.Append(':');
        builder.Append(this.GetValue());
        builder.Append("\r\n");
        return builder.ToString();
    }
}
