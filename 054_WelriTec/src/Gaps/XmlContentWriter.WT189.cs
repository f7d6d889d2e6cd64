// Written from its callers (session 27 WT189, for WordMlWriter's field character and merge field elements): an element with
// the name/value attribute pairs that have a value, or nothing when none has one (the caller closes the element when true).
// The work is the built FieldValueWriter's WriteNamedValues, over this same XML writer (its plain rendering WordMlWriter.2
// calls it TryWriteStartElement; the WordML rendering of the attribute writer, Utf8RtfWriter, writes compact booleans).
internal partial class XmlContentWriter
{
	internal bool ᜁ(string name, params object[] namesAndValues)
	{
		return new FieldValueWriter(this, false, true).WriteNamedValues(name, namesAndValues);
	}
}
