/*
 * Serializes workbook metadata and view settings to XML through a caller-supplied XmlWriter.
 * WriteCoreProperties and WriteCustomProperties each start a standalone document, read the
 * workbook's built-in or custom property collection, and emit one child element per value, handing
 * the per-item work to WriteDateElement and WriteCustomProperty. WriteBookViews first merges two
 * workbook view indices into the first view dictionary through SetViewAttribute, then writes every
 * dictionary through WriteWorkbookView. Each method writes into whatever element the writer
 * currently has open, so each one leaves the writer with exactly the elements it opened closed
 * again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Spire.CompoundFile.XLS;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter5
{
	/// <summary>
	/// Writes one root element in a prefixed namespace, declares four namespace prefixes on it,
	/// then emits the built-in properties in a fixed order, with Title last. The writer must be
	/// positioned where a document can start, since WriteStartDocument is called first.
	/// </summary>
	public void WriteCoreProperties(XmlWriter writer)
	{
		IBuiltInDocumentProperties properties = null;
		DateTime lastPrinted;
		string text;
		DateTime utcPrinted;
		int key = 10;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("鉣ꜟ⹐琂⚗⩔→∱≽▅⇴⋥ⅾ┾≤│╿≴≳╶", key));
		}
		properties = workbook.BuiltInDocumentProperties;
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement(RecordTableEnumerator.b("鉸ꜛ⹊琌⛎⭐", key), RecordTableEnumerator.b("鉲ꜜ⹌琂", key), RecordTableEnumerator.b("鉴ꜝ⹎琂⚜⩞→", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("鉢ꜟ⹐琂⚜⩞→", key), RecordTableEnumerator.b("鉦ꜚ⹂理", key), null, RecordTableEnumerator.b("鉦ꜚ⹂琁⚍⩄┆", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("鉰꜠⹆瑌", key), RecordTableEnumerator.b("鉮Ꜭ⹈琂⚌⪓≮╽♫◠ⅽ", key), null, RecordTableEnumerator.b("鉮Ꜭ⹈琂⚌⪓≮╽♫◠ⅼ⋺", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("鉼ꝙ⹊琌⚠", key), RecordTableEnumerator.b("鉸ꜜ⹌琂study", key), null, RecordTableEnumerator.b("鉸ꜜ⹌琂study┗▜◡⅒⋻", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("鉲ꜜ⹌琂", key), RecordTableEnumerator.b("鉴ꜝ⹎琂⚜⩞→", key), null, RecordTableEnumerator.b("鉴ꜝ⹎琂⚜⩞→┡◄◾⅀", key));
		WriteStringElementIfNeeded(writer, RecordTableEnumerator.b("鉸ꜜ⹌琂⚍⩄┆, ⊹⯽≆▇⇶⋴Ⅽ➁≴╵", key), properties.Category, null, RecordTableEnumerator.b("", key));
		WriteStringElementIfNeeded(writer, RecordTableEnumerator.b("鉲ꜜ⹌琂⚀", key), properties.Author, null, RecordTableEnumerator.b("", key));
		WriteStringElementIfNeeded(writer, RecordTableEnumerator.b("鉴ꜝ⹎琂⚗⩛⋪", key), properties.Comments, null, RecordTableEnumerator.b("", key));
		WriteStringElementIfNeeded(writer, RecordTableEnumerator.b("鉴ꜝ⹎琂⚛⩟→⺞≹≿╝", key), properties.Keywords, null, RecordTableEnumerator.b("", key));
		WriteStringElementIfNeeded(writer, RecordTableEnumerator.b("鉴ꜝ⹎琂⚗⩖↹≢│⚐", key), properties.LastAuthor, null, RecordTableEnumerator.b("", key));
		// The date values come from the XlsBuiltInDocumentProperties type, not the interface, so
		// the collection is cast here for the creation and last-save times.
		WriteDateElement(writer, RecordTableEnumerator.b("鉱ꜙ⹎琎⚑⩓→≲", key), (properties as XlsBuiltInDocumentProperties).CreatedTime);
		WriteDateElement(writer, RecordTableEnumerator.b("鉴ꜝ⹎琂⚗⩛⋸は⋷⚈⩑→∿┡≤╘", key), (properties as XlsBuiltInDocumentProperties).LastSaveTime);
		WriteStringElementIfNeeded(writer, RecordTableEnumerator.b("鉸ꜜ⹌琂⚕⩁↸", key), properties.Subject, null, RecordTableEnumerator.b("", key));
		lastPrinted = properties.LastPrinted;
		// DateTime.MinValue marks an unset print time, and no element is written for it; any other
		// value is converted to UTC before formatting.
		if (lastPrinted != DateTime.MinValue)
		{
			utcPrinted = lastPrinted.ToUniversalTime();
			text = utcPrinted.ToString(RecordTableEnumerator.b("鉷Ꜯ⹋琑⚝⩛⋪⇥", key));
			writer.WriteElementString(RecordTableEnumerator.b("鉸ꜜ⹌琂⚜⩞→", key), RecordTableEnumerator.b("鉸ꜜ⹌琂⚕⩜≽⇠╿⟾", key), null, text);
		}
		WriteStringElementIfNeeded(writer, RecordTableEnumerator.b("鉔ꜫ⹈琂⚙⩕↴∤≾▇◰", key), properties.Title, null, RecordTableEnumerator.b("", key));
		// Closes only the root element opened above.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing when the date part equals DateTime.MinValue, so both an unset value and any
	/// time on that first day are skipped. Otherwise it writes the UTC form with one attribute.
	/// </summary>
	private void WriteDateElement(XmlWriter writer, string name, DateTime value)
	{
		string text;
		DateTime dateTime;
		int key = 3;
		if (value.Date != DateTime.MinValue)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("鉁Ꜻ", key), name, null);
			writer.WriteAttributeString(RecordTableEnumerator.b("鉃Ꜽ⹎琂⚜⩞→", key), RecordTableEnumerator.b("鉤", key), null, RecordTableEnumerator.b("鉤", key));
			dateTime = value.ToUniversalTime();
			text = dateTime.ToString(RecordTableEnumerator.b("鉶Ꜿ⹂理⚘⪁⊧≪│", key));
			// WriteRaw emits the formatted text without escaping, so the format string must
			// produce only characters that are legal in element content.
			writer.WriteRaw(text);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Property ids start at 2 and advance only when a property is written. If the second of three
	/// properties is filtered out, the other two get ids 2 and 3, so the ids stay consecutive.
	/// </summary>
	public void WriteCustomProperties(XmlWriter writer)
	{
		CustomDocumentProperties properties = null;
		int propertyId;
		XlsDocumentProperty property;
		int key = 16;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("鐘ꝿ⹋琞⚉⪜≴⊧≷âⅽ┵≵╮", key));
		}
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement(RecordTableEnumerator.b("鐒ꞅ⹗琊⚐⩛⋾⇷╽⟶", key), RecordTableEnumerator.b("鐒ꞅ⹗琊⚐⩛⋾⇷╽⟶", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("鐞ꞥ⹖琁⚍⩘↹∱┍  ⋫", key), RecordTableEnumerator.b("鐘ꞟ⹐琎⚕⩄", key), null, RecordTableEnumerator.b("鐛Ꞡ⹜琍⚌⩇→≠╰♢◨ⅴ⋹", key));
		properties = (CustomDocumentProperties)workbook.CustomDocumentProperties;
		propertyId = 2;
		// The count is read once before the loop, and the loop indexes the collection
		// positionally.
		int count = properties.Count;
		for (int i = 0; i < count; i++)
		{
			property = properties[i];
			if (property.Name != RecordTableEnumerator.b("鐋", key) && property.Name != RecordTableEnumerator.b("鐋", key))
			{
				WriteCustomProperty(writer, property, propertyId);
				propertyId++;
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Opens one element, writes a constant attribute, the id and the name as attributes, then adds
	/// at most one typed child element holding the value. Types not matched below produce an
	/// element with attributes only.
	/// </summary>
	private void WriteCustomProperty(XmlWriter writer, XlsDocumentProperty property, int propertyId)
	{
		int key = 9;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (property == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("鸇Ꟙⷥ㾇⇹╦⨙↻≱⎻╍≴╫┬", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("鸗", key));
		WriteStringAttribute(writer, RecordTableEnumerator.b("鸉Ꟈⷅ㾟⇰╹⨕↺≲❋ⅼ╸⩩", key), RecordTableEnumerator.b("鸌Ꞔⷃ㾝⇴╻⨎↼", key), string.Empty);
		WriteIntAttribute(writer, RecordTableEnumerator.b("鸑ꟊⷂ㾈⇶╵⨗↼≴", key), propertyId, int.MinValue);
		WriteStringAttribute(writer, RecordTableEnumerator.b("", key), property.Name, string.Empty);
		PropertyType propertyType = property.PropertyType;
		// Types whose numeric enum value is above 11 are tested against Int, AsciiString, String
		// and DateTime; the rest against Int32, Double and Bool.
		if ((int)propertyType > 11)
		{
			if (propertyType == PropertyType.Int)
			{
				int integer = property.Integer;
				string value = integer.ToString();
				writer.WriteElementString(RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), null, value);
			}
			else if (propertyType == PropertyType.AsciiString)
			{
				// AsciiString is the only type written under a different child element name;
				// String text shares the element name used for the numeric, date and boolean
				// values.
				writer.WriteElementString(RecordTableEnumerator.b("鸖Ꟛⷣ㾉⇲╽", key), RecordTableEnumerator.b("鸖Ꟛⷣ㾉⇲╽", key), null, property.Text);
			}
			else if (propertyType == PropertyType.String)
			{
				writer.WriteElementString(RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), null, property.Text);
			}
			else if (propertyType == PropertyType.DateTime)
			{
				DateTime dateTime = property.DateTime;
				DateTime utcTime = dateTime.ToUniversalTime();
				string value = utcTime.ToString(RecordTableEnumerator.b("鸋Ꟃⷋ㾊⇡╶⨑↽≼♁", key));
				writer.WriteElementString(RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), null, value);
			}
		}
		else if (propertyType == PropertyType.Int32)
		{
			int int32 = property.Int32;
			string value = int32.ToString();
			writer.WriteElementString(RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), null, value);
		}
		else if (propertyType == PropertyType.Double)
		{
			double number = property.Double;
			// The invariant format keeps the decimal separator a period whatever the current
			// culture is.
			string value = number.ToString(NumberFormatInfo.InvariantInfo);
			writer.WriteElementString(RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), null, value);
		}
		else if (propertyType == PropertyType.Bool)
		{
			bool boolean = property.Boolean;
			string value = boolean.ToString();
			// Boolean.ToString gives "True" or "False", and lowercasing turns that into "true" or
			// "false".
			value = value.ToLower(CultureInfo.InvariantCulture);
			writer.WriteElementString(RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), RecordTableEnumerator.b("鸓ꟈⷷ㼏⇤╶⨛↿≲❒ⅻ┪≺┡", key), null, value);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// When views is null, a new dictionary is filled; otherwise the caller's first dictionary is
	/// changed in place. Nothing is written when views is null and both workbook values are zero.
	/// </summary>
	private void WriteBookViews(XmlWriter writer, List<Dictionary<string, string>> views)
	{
		Dictionary<string, string> view;
		int key = 10;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (views == null)
		{
			view = new Dictionary<string, string>();
		}
		else
		{
			view = views[0];
		}
		SetViewAttribute(view, RecordTableEnumerator.b("鹧ꫦ⹄ഀ≳㇉─⅋ⷕ≯", key), workbook.ActiveSheetIndex);
		SetViewAttribute(view, RecordTableEnumerator.b("鹰ꫤ⹕ഝ≰㇜─≗", key), workbook.DisplayedTab);
		// A null list gets a one-item list only if SetViewAttribute stored something, which
		// happens only for non-zero values.
		if (views == null && view.Count != 0)
		{
			views = new List<Dictionary<string, string>>();
			views.Add(view);
		}
		if (views == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("鹳ꫯ⹺ഁ≫㇂─≘∯⸢ⴲ∞", key));
		foreach (Dictionary<string, string> item in views)
		{
			WriteWorkbookView(writer, item);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element with one attribute per dictionary entry.
	/// </summary>
	private void WriteWorkbookView(XmlWriter writer, Dictionary<string, string> attributes)
	{
		int key = 13;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("鹇窔ꦧ薢ꮠⲺ", key));
		}
		if (attributes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("鹎窐ꦣ薢ꮠⲺ", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("鹇窔ꦧ蓠ꮣⲴ⪳ẍ⏟⑳", key));
		foreach (KeyValuePair<string, string> pair in attributes)
		{
			string value = pair.Value;
			// A value containing '=' is split: the text before it becomes the attribute value and
			// the text after it becomes the namespace URI. For example, "abc=urn:x" gives the
			// value "abc" in namespace "urn:x". Any text after a second '=' is dropped.
			string[] parts = value.Split(new char[] { '=' });
			if (parts.Length > 1)
			{
				writer.WriteAttributeString(pair.Key, parts[1], parts[0]);
			}
			else
			{
				WriteStringAttribute(writer, pair.Key, pair.Value, string.Empty);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Zero is never stored: it removes an existing entry, and it adds nothing when the key is
	/// absent. A non-zero value is stored in decimal text, so 3 becomes "3", and it replaces any
	/// earlier entry.
	/// </summary>
	private void SetViewAttribute(Dictionary<string, string> attributes, string name, int value)
	{
		if (attributes.ContainsKey(name))
		{
			if (value == 0)
			{
				attributes.Remove(name);
			}
			else
			{
				attributes[name] = value.ToString();
			}
		}
		else if (value != 0)
		{
			attributes.Add(name, value.ToString());
		}
	}
}
