/*
 * Reads workbook settings out of an XML part and writes them into the shared workbook object. Load
 * stores the document and starts the parse. ParseDocument finds one container element and hands
 * each child element, by local name, to either the colour reader or the export reader. Those
 * readers build ExportSettings and ColorSetting2 objects and assign them into slots under
 * m_workbook.adai, so parsing changes that workbook in place rather than returning a result.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;

internal class PageReader
{
	private RecordIndex m_recordIndex;
	private Workbook2 m_workbook;
	private string m_sInternalPath;
	private XmlDocument m_document;

	/// <summary>
	/// Takes the workbook from the index's Context, so both fields point into the same workbook.
	/// </summary>
	internal PageReader(RecordIndex index, string internalPath)
	{
		m_recordIndex = index;
		m_workbook = index.Context;
		m_sInternalPath = internalPath;
	}

	/// <summary>
	/// Leaves m_recordIndex null, so this reader holds only the workbook and the path.
	/// </summary>
	internal PageReader(Workbook2 book, string internalPath)
	{
		m_workbook = book;
		m_sInternalPath = internalPath;
	}

	/// <summary>
	/// Replaces any earlier document and parses at once, so each call writes its settings into the
	/// workbook again.
	/// </summary>
	internal void Load(XmlDocument document)
	{
		m_document = document;
		ParseDocument();
	}

	private void ParseDocument()
	{
		// The flag is set only when the root element exists, its namespace matches and the
		// workbook has an adae object; otherwise it is left unchanged.
		XmlElement docElement = m_document.DocumentElement;
		if (docElement != null
			&& docElement.NamespaceURI == RecordTableEnumerator.b("", 16)
			&& m_workbook.adae != null)
		{
			m_workbook.adae.glq = true;
		}

		XmlElement element = EnumTextConverter2.FindChildElement(docElement, RecordTableEnumerator.b("", 16));
		// With no container element nothing is read and the workbook keeps its current settings.
		if (element == null)
			return;

		foreach (object obj in element.ChildNodes)
		{
			// Text, whitespace and comment nodes are skipped, and children whose names match
			// neither test are ignored.
			if (obj is XmlElement)
			{
				XmlElement child = (XmlElement)obj;
				string sName = child.LocalName;

				if (sName == RecordTableEnumerator.b("", 16))
					ReadColorSettings(child);
				else if (sName == RecordTableEnumerator.b("", 16))
					ReadExportSettings(child);
			}
		}
	}

	private void ReadExportSettings(XmlElement element)
	{
		// Each element found is parsed into a new ExportSettings and assigned to its own slot; an
		// element that is absent leaves that slot's current value in place.
		XmlElement first = EnumTextConverter2.FindChildElement(element, RecordTableEnumerator.b("", 4));
		if (first != null)
			m_workbook.adai.ayoy.ayop = ReadExportSetting(first);

		XmlElement second = EnumTextConverter2.FindChildElement(element, RecordTableEnumerator.b("", 4));
		if (second != null)
			m_workbook.adai.ayoy.ayoq = ReadExportSetting(second);
	}

	private ExportSettings ReadExportSetting(XmlElement element)
	{
		ExportSettings setting = new ExportSettings();
		foreach (object obj in element.ChildNodes)
		{
			if (!(obj is XmlElement))
				continue;

			XmlElement child = (XmlElement)obj;
			string sName = child.LocalName;

			// Missing or empty attributes leave the default value from the new ExportSettings.
			if (sName == RecordTableEnumerator.b("", 15))
			{
				string format = EnumTextConverter2.GetAttributeValue(child, RecordTableEnumerator.b("", 15));
				if (format != null && format != "")
					setting.Format = format;
			}
			else if (sName == RecordTableEnumerator.b("", 15))
			{
				string path = EnumTextConverter2.GetAttributeValue(child, RecordTableEnumerator.b("", 15));
				if (path != null && path != "")
					setting.Path = path;
			}
			else if (sName == RecordTableEnumerator.b("", 15))
			{
				string prefix = EnumTextConverter2.GetAttributeValue(child, RecordTableEnumerator.b("", 15));
				if (prefix != null && prefix != "")
					setting.Prefix = prefix;
			}
			else if (sName == RecordTableEnumerator.b("", 15))
			{
				string key = EnumTextConverter2.GetAttributeValue(child, RecordTableEnumerator.b("", 15));
				string value = EnumTextConverter2.GetAttributeValue(child, RecordTableEnumerator.b("", 15));
				// An option is stored only when both attributes are present; an empty value is
				// still accepted.
				if (key != null && value != null)
				{
					int index = m_workbook.adai.ayoy.ayov(key);
					// ayov returns -1 for a key it does not match, and such an option is dropped.
					if (index != -1)
						setting.Options[index] = value;
				}
			}
		}
		return setting;
	}

	private void ReadColorSettings(XmlElement element)
	{
		// Assigned even when the attribute is missing, so ayow may become null.
		m_workbook.adai.ayow = EnumTextConverter2.GetAttributeValue(element, RecordTableEnumerator.b("", 4));

		XmlNodeList children = element.ChildNodes;
		for (int i = 0; i < children.Count; i++)
		{
			object obj = children[i];
			if (obj is XmlElement)
			{
				ColorSetting2 setting = ReadColorSetting((XmlElement)obj);
				if (setting != null)
				{
					// The slot is chosen from the setting's element name, so a later child with
					// the same name overwrites an earlier one.
					int index = EnumTextConverter2.MatchIndex(setting.Name);
					m_workbook.adai.ayox[index] = setting;
				}
			}
		}
	}

	private ColorSetting2 ReadColorSetting(XmlElement element)
	{
		ColorSetting2 setting = new ColorSetting2();
		// Starting from an empty colour lets the check at the end reject settings that never
		// received one.
		setting.SetColor(Color.Empty);

		XmlNodeList children = element.ChildNodes;
		for (int i = 0; i < children.Count; i++)
		{
			if (!(children[i] is XmlElement))
				continue;

			XmlElement child = (XmlElement)children[i];
			string color = null;

			if (child.LocalName == RecordTableEnumerator.b("", 2))
			{
				XmlAttribute attrLast = XmlHelper2.FindAttributeByLocalName(child, RecordTableEnumerator.b("", 2));
				if (attrLast != null)
					color = attrLast.Value;

				XmlAttribute attrValue = XmlHelper2.FindAttributeByLocalName(child, RecordTableEnumerator.b("", 2));
				if (attrValue != null)
				{
					setting.Description = attrValue.Value;
					// An explicit colour attribute wins; otherwise the colour is picked from the
					// description value.
					if (color == null)
					{
						if (attrValue.Value == RecordTableEnumerator.b("", 2))
							color = RecordTableEnumerator.b("", 2);
						else
							color = RecordTableEnumerator.b("", 2);
					}
				}

				setting.SetAutomatic(true);
			}

			if (child.LocalName == RecordTableEnumerator.b("", 2))
			{
				XmlAttribute attrValue = XmlHelper2.FindAttributeByLocalName(child, RecordTableEnumerator.b("", 2));
				if (attrValue != null)
					color = attrValue.Value;

				ArrayList attributes = new ArrayList();
				foreach (XmlAttribute attribute in child.Attributes)
				{
					// Every other attribute is kept as a name/value pair, and the list is stored
					// only when it is not empty.
					if (attribute.Name == RecordTableEnumerator.b("", 2))
						continue;
					attributes.Add(new NamePair(attribute.Name, attribute.Value));
				}

				if (attributes.Count > 0)
					setting.Items.SetValue(ContentKind.Attributes, attributes);
			}

			if (color != null)
				setting.DefaultColor = EnumTextConverter2.ParseHexColor(color);
			// Only the first element child is examined; any later children are ignored.
			break;
		}

		setting.Name = element.LocalName;

		// Returns null when GetColor reports an empty colour, and the caller then skips the
		// setting.
		if (ColorHelper.IsEmptyColor(setting.GetColor()))
			return null;
		return setting;
	}
}
