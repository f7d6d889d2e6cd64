// Written from its callers (FieldValueWriter, the attribute writer over ArchiveStreamWriter as its twins
// AttributeSink and WelriTec.ContentWriter): start an element, an attribute on it, end it, and the empty element of a true flag,
// under the names FieldValueWriter calls (its twin WelriTec.ContentWriter calls the same four jha / jhf / jhb / jhg).
internal partial class ArchiveStreamWriter
{
	internal void ᜊ(string name) { WriteText(name); }

	internal void ᜇ(string name, string value) { WriteAttribute(name, value); }

	internal void ᜐ() { EndLine(); }

	internal void ᜌ(string name) { WriteValue(name); }
}
