// ArchiveStreamWriter members under the names its callers use: WelriTec.ContentWriter (start element, end element, attribute,
// empty element) and CustomXmlSerializer (root element, attribute, element start/end, finish, the inner writer's namespace map).
internal partial class ArchiveStreamWriter
{
	internal void jha(string name) { WriteText(name); }

	internal void jhb() { EndLine(); }

	internal void jhf(string name, string value) { WriteAttribute(name, value); }

	internal void jhg(string name) { WriteValue(name); }

	internal void WriteStart(string name) { BeginSection(name); }

	internal void WriteValue(string name, string value) { WriteAttribute(name, value); }

	internal void WriteEndFlag(string name) { WriteText(name); }

	internal void WriteEnd(string name) { Newline(name); }

	internal void WriteFlag() { Flush(); }

	internal XmlContentWriter GetSettings() { return Writer; }
}
