/*
 * Holds a calendar as a top-level property list plus nested components, and writes it back as
 * BEGIN/END-wrapped text. Loading reads the rest of a stream as UTF-8 and unfolds continuation
 * lines. It then splits the text into lines and parses them into one flat property list.
 * ParseComponent consumes that list recursively, turning each BEGIN…END span into a component; the
 * VCALENDAR span becomes the CalendarFile itself.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal partial class CalendarFile {
	#region Constants

	internal const string BeginMarker = @"BEGIN";
	internal const string EndMarker = @"END";
	internal const string CalendarName = @"VCALENDAR";
	#endregion

	private PropertyList properties;
	private ExpandOptions components;

	#region Properties

	/// <summary>
	/// A missing property yields null. The cast fails only when a property of that name has a
	/// different type, and the same holds for the getters below.
	/// </summary>
	public virtual ProductIdProperty GetProductId() {
		return (ProductIdProperty)FindProperty("PRODID");
	}

	public virtual VersionProperty GetVersion() {
		return (VersionProperty)FindProperty("VERSION");
	}

	public virtual CalendarScaleProperty GetCalendarScale() {
		return (CalendarScaleProperty)FindProperty("CALSCALE");
	}

	public virtual MethodProperty GetMethod() {
		return (MethodProperty)FindProperty("METHOD");
	}
	#endregion

	#region Constructors

	public CalendarFile() : this(new PropertyList(), new ExpandOptions()) {
	}

	public CalendarFile(ExpandOptions components) : this(new PropertyList(), components) {
	}

	public CalendarFile(PropertyList properties, ExpandOptions components) {
		this.properties = properties;
		this.components = components;
	}

	public CalendarFile(CalendarFile other) : this(new PropertyList(other.GetPropertyList()), new ExpandOptions(other.GetComponents())) {
	}
	#endregion

	/// <summary>
	/// The result is "BEGIN:VCALENDAR\r\n", then the text of the property list and of the
	/// components, then "END:VCALENDAR\r\n".
	/// </summary>
	public override string ToString() {
		var builder = new StringBuilder();
		builder.Append(BeginMarker);
		builder.Append(':');
		builder.Append(CalendarName);
		builder.Append("\r\n");
		builder.Append(GetPropertyList());
		builder.Append(GetComponents());
		builder.Append(EndMarker);
		builder.Append(':');
		builder.Append(CalendarName);
		builder.Append("\r\n");
		return builder.ToString();
	}

	public ExpandOptions GetComponents() {
		return components;
	}

	public ExpandOptions GetComponents(string name) {
		return GetComponents().FilterByName(name);
	}

	public CalendarComponent GetPropertyGroup(string name) {
		return GetComponents().FindByName(name);
	}

	public PropertyList GetPropertyList() {
		return properties;
	}

	public PropertyList GetProperties(string name) {
		return GetPropertyList().FilterByName(name);
	}

	public CalendarProperty FindProperty(string name) {
		return GetPropertyList().FindByName(name);
	}

	public static CalendarFile Load(string filePath) {
		CalendarFile calendar;
		if (String.IsNullOrEmpty(filePath)) throw new ArgumentException("filePath can not be null or empty.");
		if (!File.Exists(filePath)) throw new FileNotFoundException("The file does not exist", filePath);
		using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
			calendar = Load(fs);
		}
		return calendar;
	}

	public static CalendarFile Load(Stream stream) {
		if (stream == null) throw new ArgumentNullException("stream");
		if (!stream.CanRead) throw new NotSupportedException("stream can not read");

		// Only the bytes from the current position onward are taken, and Length requires a stream
		// that supports it.
		var data = new byte[stream.Length - stream.Position];
		stream.Read(data, 0, data.Length);
		string text = Encoding.UTF8.GetString(data);
		// A line break followed by a space or tab marks a continuation and is removed with that
		// whitespace, so "SUMMARY:Te\r\n st" becomes "SUMMARY:Test".
		text = text.Replace("\r\n ", string.Empty);
		text = text.Replace("\r\n\t", string.Empty);
		text = text.Replace("\n ", string.Empty);
		text = text.Replace("\n\t", string.Empty);
		// Splits on a CRLF not preceded by '=' or on a bare LF. A CRLF right after '=' therefore
		// stays inside its line.
		string[] lines = Regex.Split(text, "(?<!=)\r\n|(?<!\r)\n");
		PropertyList list = PropertyList.Parse(lines);
		// The cast fails if the outermost component is not VCALENDAR.
		return (CalendarFile)ParseComponent(list);
	}

	/// <summary>
	/// Requires that the list starts with BEGIN and consumes entries from the shared list as it
	/// goes. On return, the caller's list begins just after the matching END. If the list runs out
	/// first, the component is built from what was read.
	/// </summary>
	private static object ParseComponent(PropertyList properties) {
		if (!((CalendarProperty)properties[0]).GetName().Equals(BeginMarker, StringComparison.OrdinalIgnoreCase))
			throw new ArgumentException("\"BEGIN\" property should be at the first place in the properties");

		string name = ((CalendarProperty)properties[0]).GetValue();
		properties.RemoveAt(0);
		var componentProperties = new PropertyList();
		var children = new ExpandOptions();

		while (properties.Count > 0) {
			var property = (CalendarProperty)properties[0];
			if (property.GetName().Equals(BeginMarker, StringComparison.OrdinalIgnoreCase)) {
				children.Add(ParseComponent(properties));
			} else if (property.GetName().Equals(EndMarker, StringComparison.OrdinalIgnoreCase) && property.GetValue() == name) {
				properties.RemoveAt(0);
				break;
			} else {
				componentProperties.Add(properties[0]);
				properties.RemoveAt(0);
			}
		}

		// The name alone picks the result type; the factory overload that takes children is used
		// only when nested components exist.
		if (name.Equals(CalendarName, StringComparison.OrdinalIgnoreCase))
			return new CalendarFile(componentProperties, children);
		if (children.Count > 0)
			return ComponentFactory2.GetInstance().CreateComponent(name, componentProperties, children);
		return ComponentFactory2.GetInstance().CreateComponent(name, componentProperties);
	}
}
