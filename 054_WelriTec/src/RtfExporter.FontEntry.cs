// Written from its callers (the RTF writer's font table RtfExporter.TextAndColors GetOrAddEntry and its
// field block RtfExporter.cs nameEntries; twin RtfExporter2.18 RegisterStyle): one font of the font table. Nested, as the
// global NameEntry (NameEntry.cs) is another record (three strings) with the same name.
internal partial class RtfExporter
{
	internal struct NameEntry
	{
		// The control word that selects the font (prefix + font number).
		internal string aets;

		// The control word that selects it as the associated (bidirectional) font.
		internal string aett;

		// The character set of the font (204 when the document writes a header, else 0).
		internal int aetu;
	}
}
