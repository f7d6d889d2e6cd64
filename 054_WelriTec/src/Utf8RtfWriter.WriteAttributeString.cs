// Written from its callers (WordMlWriter, whose XML writer is this WordML writer as in its third
// rendering WordMlWriter.3 (sprↇ)): the document start, the inner XML writer (namespace map, raw text), close, the typed
// attributes, the binary data and the element of named values, under the names WordMlWriter calls; each does the work of
// the inner XmlContentWriter (Writer) or of FieldValueWriter.
using System.IO;

internal partial class Utf8RtfWriter
{
	internal void ᜀ() { Writer.ᜀ(); }

	internal MarkupWriter ᜏ() { return Writer; }

	internal void ᜎ() { Writer.ᜎ(); }

	internal void ᜀ(string name, int value) { Writer.ᜀ(name, value); }

	internal void ᜀ(Stream data) { Writer.ᜀ(data); }

	internal void ᜂ(string name, int value) { Writer.ᜂ(name, value); }

	internal void ᜂ(string name, bool value) { Writer.ᜂ(name, value); }

	internal void ᜆ(string name, string value) { Writer.ᜆ(name, value); }

	internal void WriteAttributeString(string name, string value) { WriteAttribute(name, value); }

	internal void WriteAttributeString(string name, bool value) { Writer.WriteAttributeString(name, value); }

	internal bool ᜁ(string name, params object[] namesAndValues) { return WriteNamedValues(name, namesAndValues); }
}
