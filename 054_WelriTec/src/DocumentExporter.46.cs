/*
 * Writes the compatibility section of the settings output. ReadCompatValues opens one wrapping
 * element, has WriteOptions emit the compatibility flags from document.Settings as its first
 * children, and then passes the stored entries of document.DocxPropsCompat2010 through
 * WriteBinaryPart. It appends a fallback element carrying GetDocumentStatistics() when none of the
 * collected attribute values matches the tested name. Both methods share the writer and
 * namespaceMap fields, and every element and attribute name is produced by BookmarkStart.b with a
 * key fixed per method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentExporter : IDisposable
{
	#region Methods
	/// <summary>
	/// Builds the whole wrapper in one pass. The flags come first, then the stored entries in list
	/// order, then the optional fallback element, and the closing tag comes last, so callers get a
	/// balanced element.
	/// </summary>
	private void ReadCompatValues()
	{
		XmlReader reader = null;
		List<string> ls = null;
		int index = 0, count = 0;
		string attrValue;
		// Key 2 is used for every name in this method. Each namespace is looked up in namespaceMap
		// under the same string as its element or attribute name.
		int key = 2;
		// Opens the wrapper that is closed at the final WriteEndElement; everything written until
		// then becomes its children.
		writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
		// The flags are written before any stored entry, so they always appear first inside the
		// wrapper.
		WriteOptions(document.Settings.GetCompatibility());
		// Collects attribute values read from stored entries; its only use is the Contains test
		// that decides whether the fallback element is written.
		ls = new List<string>();
		index = 0;
		// The count is read once before the loop, so only the entries present at this point are
		// visited.
		count = document.DocxPropsCompat2010.Count;
		while (index < count)
		{
			// Each entry gets its own reader. MoveToContent skips the XML declaration, comments
			// and whitespace, so LocalName below is the root element's name.
			reader = CreateReader(document.DocxPropsCompat2010[index]);
			reader.MoveToContent();
			// An entry whose root local name equals the excluded name is skipped entirely: nothing
			// is collected from it and nothing from it is written.
			if (reader.LocalName != BookmarkStart.b("", key))
			{
				if (reader.LocalName == BookmarkStart.b("", key))
				{
					// GetAttribute returns null when the attribute is missing, so a null may be
					// added to the list; null never equals the name tested later.
					attrValue = reader.GetAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
					ls.Add(attrValue);
				}
				// WriteBinaryPart receives the stored entry itself rather than the reader, so the
				// reader's position has no effect on what is written.
				WriteBinaryPart(document.DocxPropsCompat2010[index]);
			}
			index++;
		}
		// When no collected value equals the name, a fallback element is added. For example, if
		// DocxPropsCompat2010 is empty the loop never runs, the list stays empty and the fallback
		// is written.
		if (!ls.Contains(BookmarkStart.b("", key)))
		{
			writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			// The first two attributes of the fallback take fixed values from BookmarkStart.b;
			// only the third varies.
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			// The third attribute value is computed by GetDocumentStatistics at the moment of
			// writing, not taken from a stored entry.
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], GetDocumentStatistics());
			writer.WriteEndElement();
		}
		// The list is local to this call and is emptied and released before the wrapper closes.
		ls.Clear();
		ls = null;
		// Closes the wrapper opened at the top of the method; removing it would leave later output
		// nested inside this section.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the compatibility flags into the element that is currently open, without opening or
	/// closing a wrapper of its own. It emits 65 child elements in a fixed order from Setting01 to
	/// Setting65, then up to three optional elements depending on flags. The order of the calls is
	/// the order of the output, so inserting a line shifts every later element.
	/// </summary>
	private void WriteOptions(CellFormatCursor options)
	{
		// Key 13 is used for every element name, attribute name and namespace lookup in this
		// method.
		int key = 13;
		// Each call writes one element whose text is the value returned by the matching getter on
		// options. No getter is skipped, so all 65 elements appear whatever their values.
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting01());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting02());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting03());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting04());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting05());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting06());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting07());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting08());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting09());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting10());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting11());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting12());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting13());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting14());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting15());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting16());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting17());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting18());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting19());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting20());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting21());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting22());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting23());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting24());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting25());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting26());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting27());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting28());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting29());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting30());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting31());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting32());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting33());
		// This value is negated before writing, so a true from Setting34 is written as false and a
		// false as true.
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], !options.Setting34());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting35());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting36());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting37());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting38());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting39());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting40());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting41());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting42());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting43());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting44());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting45());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting46());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting47());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting48());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting49());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting50());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting51());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting52());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting53());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting54());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting55());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting56());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting57());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting58());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting59());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting60());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting61());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting62());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting63());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting64());
		writer.WriteElementString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], options.Setting65());
		// Unlike the 65 plain elements, the three conditional elements below are written only when
		// their test passes and are left out otherwise rather than written with a false value.
		if (options.HasExtraSetting())
		{
			// The conditional element has three attributes and no text content, and it is closed
			// at once.
			writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.WriteEndElement();
		}
		// The test uses the enableOpenTypeFeatures member of CompatibilityOptions. This element
		// has the same shape as the one above: three attributes and no content.
		if (options.IsSet(CompatibilityOptions.enableOpenTypeFeatures))
		{
			writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.WriteEndElement();
		}
		// The last optional element depends on the overrideTableStyleFontSizeAndJustification
		// member and is written after the other two when its flag is set.
		if (options.IsSet(CompatibilityOptions.overrideTableStyleFontSizeAndJustification))
		{
			writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			writer.WriteEndElement();
		}
	}
	#endregion
}
