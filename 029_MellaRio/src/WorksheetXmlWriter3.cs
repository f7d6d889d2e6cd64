/// <summary>
/// Serializes the property set from workbook.Sheets().ria() as one standalone XML document: a root
/// element carrying five prefixed attributes, then one child element per property, in a fixed
/// order. The Workbook2 comes from the PackageWriter5 given to the constructor. Text properties are
/// written every time. The three dates are written only when later than DateTime.MinValue, and the
/// integer only when non-zero. WriteXml closes the document and flushes the writer before it
/// returns.
/// </summary>
internal class WorksheetXmlWriter3
{
	private Workbook2 workbook;

	private PackageWriter5 packageWriter;

	internal WorksheetXmlWriter3(PackageWriter5 A_0)
	{
		// Only the reference is stored here, so WriteXml reads whatever that workbook holds at the
		// time it is called.
		workbook = A_0.Workbook;
		packageWriter = A_0;
	}

	internal void WriteXml(System.Xml.XmlTextWriter writer)
	{
		// Passing true marks the XML declaration as standalone. The declaration has to be written
		// before the root element opens.
		writer.WriteStartDocument(true);
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("覻t", 7));
		// This four-argument overload takes a prefix, a local name, a namespace (null here) and a
		// value.
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("覻t", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("途t", 7));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜻t", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("途愮渰攲渳", 7));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜻t", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("விt", 7));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ऻt", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("미", 7));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ॻt", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("미昮", 7));
		// This one property object supplies every value written below.
		PropertyRegistry properties = workbook.Sheets().ria();
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("戼३", 7), properties.GetText16());
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ऽगु", 7), properties.GetText12());
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("微點", 7), properties.GetText1());
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("晾漾搿", 7), properties.GetText8());
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("显景房施", 7), properties.GetText2());
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("映旿旡旣", 7), properties.GetText9());
		// DateTime.MinValue stands for an unset date, so the element is left out rather than
		// written with the minimum date.
		if (properties.GetDate2() > System.DateTime.MinValue)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("货मวष", 7));
			// Invariant culture keeps the date text the same whatever the machine's locale is.
			writer.WriteString(properties.GetDate2().ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ऽ", 7), System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		if (properties.GetDate1() > System.DateTime.MinValue)
		{
			// Unlike the first date, this element carries an attribute before its text, and its
			// value uses a different format string.
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("昮वष", 7), (string)null);
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("昿वप", 7), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ऽश", 7));
			writer.WriteString(properties.GetDate1().ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("किक", 7), System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		if (properties.GetDate3() > System.DateTime.MinValue)
		{
			// Written the same way as the previous date, but with its own element name, attribute
			// value and format string.
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("語", 7), (string)null);
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("链रथ", 7), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ऽန", 7));
			writer.WriteString(properties.GetDate3().ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("किषल", 7), System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜿攂数数数数数", 7), properties.GetText3());
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜿蜃攄数数数数数数数数数数数数数万", 7), properties.GetText4());
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("晾睁景戾数数数数数数数数数数数数数数数数数数数数数数", 7), properties.GetText5());
		// Zero is treated as unset and omits the element. Any other value is converted with
		// EnumTextConverter2.ToInvariantString.
		if (properties.GetInt7() != 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("春旿施數数数数数数数数数数数数数数数数数新数数数数数数数数数数数数数数数数新數數數數數數數數數數數數", 7), EnumTextConverter2.ToInvariantString(properties.GetInt7()));
		}
		// Closes the root element. Flush then pushes buffered output to the underlying stream, but
		// the writer itself stays open for the caller to dispose.
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}
}
