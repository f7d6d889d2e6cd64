// MarkupWriter: the package writers' XML writer under another name; it is XmlContentWriter (054, an XmlWriter over the
// part's stream with the prefix-to-namespace map; 055's renderings of ArchiveStreamWriter/ContentWriter name it MarkupWriter).
// This half holds the members the MarkupWriter callers use, forwarding to XmlContentWriter's own.
global using MarkupWriter = XmlContentWriter;

using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// The XML writer of the package writers (document, styles, numbering, comments, notes, settings parts): a
/// System.Xml.XmlWriter over the part's stream. The pieces of the writers call the same operations under several
/// names; each group of names below is one such set, forwarding to the same calls.
/// </summary>
internal partial class XmlContentWriter
{
	internal XmlContentWriter(Stream stream, XmlWriterSettings settings)
		: this(stream, settings, new Dictionary<string, string>())
	{
	}

	internal XmlWriter GetXmlWriter() { return Writer; }

	internal Dictionary<string, string> GetNamespaces() { return NamespaceUris; }

	internal void WriteStartElement(string localName) { StartElement(localName); }

	internal void WriteStartElement(string localName, string ns) { StartElementInNamespace(localName, ns); }

	internal void WriteStartElement(string prefix, string localName, string ns) { StartFullElement(prefix, localName, ns); }

	internal void WriteAttributeString(string localName, string value) { WriteQualifiedAttribute(localName, value); }

	internal void WriteAttributeString(string localName, string ns, string value) { writer.WriteAttributeString(localName, ns, value); }

	internal void WriteAttributeString(string prefix, string localName, string ns, string value) { WriteFullAttribute(prefix, localName, ns, value); }

	internal void WriteEndElement() { EndElement(); }

	internal void WriteElementString(string localName, string ns, string value) { WriteFullElement(localName, ns, value); }

	internal void WriteString(string text) { AddText(text); }

	internal void WriteText(string text) { AddText(text); }

	internal void WriteWhitespace(string text) { AddWhitespace(text); }

	/// <summary>
	/// The XML declaration (or another processing instruction) at the start of the part.
	/// </summary>
	internal void DeclareNamespace(string name, string text) { AddProcessingInstruction(name, text); }

	internal void WriteEndDocument() { EndDocument(); }

	internal void Close() { writer.Close(); }

	// The same operations under the names the other writer pieces use.

	internal void StartElement(string localName, string ns) { WriteStartElement(localName, ns); }
	internal void WriteStartElementNotEmpty(string localName, string ns) { WriteStartElement(localName, ns); }
	internal void WriteStartElementNotEmpty(string prefix, string localName, string ns) { WriteStartElement(prefix, localName, ns); }
	internal void WriteAttribute(string localName, string value) { WriteAttributeString(localName, value); }
	internal void WriteAttribute(string localName, string ns, string value) { WriteAttributeString(localName, ns, value); }
	internal void WriteAttribute(string prefix, string localName, string ns, string value) { WriteAttributeString(prefix, localName, ns, value); }
	internal void WriteStringAttribute(string localName, string ns, string value) { WriteAttributeString(localName, ns, value); }
	internal void WritePrefixedAttribute(string localName, string ns, string value) { WriteAttributeString(localName, ns, value); }
	internal void WritePrefixedAttribute(string prefix, string localName, string ns, string value) { WriteAttributeString(prefix, localName, ns, value); }
	internal void AddAttribute(string prefix, string localName, string ns, string value) { WriteAttributeString(prefix, localName, ns, value); }
	internal void WriteNamespace(string prefix, string localName, string ns, string value) { WriteAttributeString(prefix, localName, ns, value); }
	internal void AddStrucTag2(string prefix, string localName, string ns, string value) { WriteAttributeString(prefix, localName, ns, value); }
	internal void End() { WriteEndElement(); }

	internal void ᜅ(string localName) { WriteStartElement(localName); }
	internal void ᜃ(string localName, string ns) { WriteStartElement(localName, ns); }
	internal void ᜂ(string prefix, string localName, string ns) { WriteStartElement(prefix, localName, ns); }
	internal void ᜂ(string localName, string value) { WriteAttributeString(localName, value); }
	internal void ᜁ(string localName, string ns, string value) { WriteAttributeString(localName, ns, value); }
	internal void ᜀ(string prefix, string localName, string ns, string value) { WriteAttributeString(prefix, localName, ns, value); }
	internal void ᜀ(string localName, string ns, string value) { WriteElementString(localName, ns, value); }
	internal void ᜁ() { WriteEndElement(); }
	internal void ᜂ(string text) { WriteText(text); }
	internal void ᜇ(string text) { WriteWhitespace(text); }
	internal XmlWriter ᜂ() { return writer; }
	internal void ᜅ() { Flush(); }

	internal void vcr(string localName, string ns) { WriteStartElement(localName, ns); }
	internal void vco(string prefix, string localName, string ns) { WriteStartElement(prefix, localName, ns); }
	internal void vco(string localName, string value) { WriteAttributeString(localName, value); }
	internal void vcq(string localName, string ns, string value) { WriteAttributeString(localName, ns, value); }
	internal void vcp(string prefix, string localName, string ns, string value) { WriteAttributeString(prefix, localName, ns, value); }
	internal void vcp(string localName, string ns, string value) { WriteElementString(localName, ns, value); }
	internal void vcq() { WriteEndElement(); }
	internal void vcp(string text) { WriteText(text); }
	internal void vct(string text) { WriteWhitespace(text); }
	internal XmlWriter vco() { return writer; }
	internal void vct() { Flush(); }
	internal void vcq(string name, string text) { DeclareNamespace(name, text); }

	internal void aezt(string localName, string ns) { WriteStartElement(localName, ns); }
	internal void aezr(string prefix, string localName, string ns) { WriteStartElement(prefix, localName, ns); }
	internal void aezr(string localName, string value) { WriteAttributeString(localName, value); }
	internal void aezp(string localName, string ns, string value) { WriteAttributeString(localName, ns, value); }
	internal void aezq(string prefix, string localName, string ns, string value) { WriteAttributeString(prefix, localName, ns, value); }
	internal void aezq(string localName, string ns, string value) { WriteElementString(localName, ns, value); }
	internal void aezq() { WriteEndElement(); }
	internal void aezt(string text) { WriteText(text); }
	internal void aezv(string text) { WriteWhitespace(text); }
	internal XmlWriter aezo() { return writer; }
	internal void aezv() { Flush(); }

	internal void aexu(string localName, string ns) { WriteStartElement(localName, ns); }
	internal void aext(string prefix, string localName, string ns) { WriteStartElement(prefix, localName, ns); }
	internal void aext(string localName, string value) { WriteAttributeString(localName, value); }
	internal void aexr(string localName, string ns, string value) { WriteAttributeString(localName, ns, value); }
	internal void aexs(string prefix, string localName, string ns, string value) { WriteAttributeString(prefix, localName, ns, value); }
	internal void aexs() { WriteEndElement(); }
	internal void aext(string text) { WriteText(text); }
	internal void aexw() { Flush(); }
	internal void aexq(string name, string text) { DeclareNamespace(name, text); }
	// The names of the XML pieces (shape anchors, sections, backgrounds, borders, bookmarks): start/end an element by name,
	// an attribute on it, and the namespace declarations of the root element (jhj().aeyt(prefix, uri)).
	internal void jhn(string localName) { WriteStartElement(localName); }
	internal void jhp(string localName) { WriteEndElement(); }
	internal void WriteEndElement(string localName) { WriteEndElement(); }
	internal void pvq(string localName, string value) { WriteAttributeString(localName, value); }
	internal void WriteIntAttribute(string localName, int value) { WriteAttributeString(localName, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	internal MarkupWriter jhj() { return this; }
	internal void aeyt(string prefix, string ns) { writer.WriteAttributeString("xmlns", prefix, "http://www.w3.org/2000/xmlns/", ns); }
	internal void WriteStartDocument() { StartDocument(); }
	// The names WordMlWriter.cs uses (its plain rendering WordMlWriter.2.cs: WriteStartDocument, WriteStartElement,
	// WriteAttribute(name, int / string), WriteEndElement, Close); its attribute writes are WriteAttributeString calls at the call sites.
	internal void ᜀ() { WriteStartDocument(); }
	internal void ᜊ(string localName) { WriteStartElement(localName); }
	internal void ᜀ(string localName, int value) { WriteIntAttribute(localName, value); }
	internal void ᜇ(string localName, string value) { WriteAttribute(localName, value); }
	internal void ᜐ() { WriteEndElement(); }
	internal void ᜎ() { Close(); }
	// WordMlWriter.cs (plain rendering WordMlWriter.2.cs): GetXmlWriter().RegisterPrefix / .WriteRaw (ᜏ().ᜄ / ᜏ().ᜃ),
	// WriteValue (ᜂ(name, int / bool)), WriteStringValue (ᜆ); EmbeddedObjectExporter: WriteBase64.
	internal MarkupWriter ᜏ() { return this; }
	internal void ᜄ(string prefix, string ns) { RegisterPrefix(prefix, ns); }
	internal void ᜃ(string text) { WriteRaw(text); }
	internal void ᜂ(string name, int value) { WriteValue(name, value); }
	internal void ᜂ(string name, bool value) { WriteValue(name, value); }
	internal void ᜆ(string name, string value) { WriteStringValue(name, value); }

	/// <summary>
	/// Records the namespace URI of a prefix in the name map (the root element's xmlns attribute is written after it).
	/// </summary>
	internal void RegisterPrefix(string prefix, string ns)
	{
		MapNamespace(prefix, ns);
	}

	internal void WriteRaw(string text)
	{
		AddRaw(text);
	}

	internal void WriteBase64(byte[] buffer, int index, int count)
	{
		writer.WriteBase64(buffer, index, count);
	}

	// As WelriTec/ContentWriter.cs WriteValue / WriteBoolFlag / WriteNonEmptyString: an element whose value attribute
	// holds the value; a true flag is the empty element.
	internal void WriteValue(string name, object value)
	{
		if (value == null)
			return;

		if (value is bool)
		{
			if ((bool)value)
			{
				WriteStartElement(name);
				WriteEndElement();
			}
			else
			{
				WriteStringValue(name, WelriTec.BookmarkStart.b("", 18));
			}
		}
		else if (value is System.Drawing.Color)
		{
			WriteStringValue(name, HtmlColorCodec.ColorToHex((System.Drawing.Color)value));
		}
		else if (value is int)
		{
			WriteStringValue(name, ValueConverter2.FormatIntegerDefault((int)value));
		}
		else if (value is string)
		{
			WriteStringValue(name, (string)value);
		}
		else
		{
			WriteStringValue(name, value.ToString());
		}
	}

	// ContentWriter.WriteNonEmptyString (ContentWriter's own WriteStringValue writes a bare attribute; the WordML callers
	// write element values with it: list and style names, base/next/link styles).
	internal void WriteStringValue(string name, string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			WriteStartElement(name);
			WriteAttributeString(WelriTec.ContentWriter.GetPrefix(name) + WelriTec.BookmarkStart.b("", 18), value);
			WriteEndElement();
		}
	}
}
