/*
 * Represents one named calendar block, such as an event, to-do or alarm, that owns a list of
 * properties and writes itself out as a BEGIN/END block. Subclasses supply the name and may
 * override it, and the constructors guarantee that a property list is always present, so the
 * lookup helpers can use it without a null check. Property lookups by name go to the list's own
 * filter and find methods. Cloning copies the list and asks the component factory to build a new
 * component from the name.
 */
using System.Text;

internal abstract class CalendarComponent {
    internal const string BeginKeyword = "BEGIN";
    internal const string EndKeyword = "END";
    internal const string EventComponent = "VEVENT";
    internal const string TodoComponent = "VTODO";
    internal const string JournalComponent = "VJOURNAL";
    internal const string FreeBusyComponent = "VFREEBUSY";
    internal const string TimeZoneComponent = "VTIMEZONE";
    internal const string AlarmComponent = "VALARM";
    internal const string VenueComponent = "VVENUE";
    internal const string ExperimentalPrefix = "X-";
    private string name;
    private PropertyList properties;
    public virtual string Name { get { return name; } }
    protected internal CalendarComponent(string name)
        : this(name, new PropertyList()) {
    }
    protected internal CalendarComponent(string name, PropertyList properties) {
        this.name = name;
        // A null argument is replaced by an empty list, so GetProperties never returns null.
        this.properties = properties == null ? new PropertyList() : properties;
    }
    /// <summary>
    /// The virtual Name is read, so an overriding subclass controls both delimiters. For a name of
    /// "VEVENT" the result is "BEGIN:VEVENT\r\n", then the property list's text, then
    /// "END:VEVENT\r\n".
    /// </summary>
    public override string ToString() {
        StringBuilder builder = new StringBuilder();
        builder.Append("BEGIN");
        builder.Append(':');
        builder.Append(Name);
        builder.Append("\r\n");
        builder.Append(GetProperties());
        builder.Append("END");
        builder.Append(':');
        builder.Append(Name);
        builder.Append("\r\n");
        return builder.ToString();
    }
    public PropertyList GetProperties() {
        return properties;
    }
    public PropertyList FindPropertyGroup(string name) {
        return GetProperties().FilterByName(name);
    }
    public CalendarProperty FindProperty(string name) {
        return GetProperties().FindByName(name);
    }
    /// <summary>
    /// The clone is built by the factory from Name and a new list made from the current one. The
    /// type of the result therefore depends on what the factory maps that name to, not on this
    /// object's runtime type.
    /// </summary>
    public virtual CalendarComponent Clone() {
        PropertyList p = new PropertyList(GetProperties());
        return ComponentFactory2.GetInstance().CreateComponent(Name, p);
    }
}
