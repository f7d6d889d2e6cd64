/*
 * Writes the type-specific properties of a structured document tag to the shared XML writer. A
 * switch on the tag type opens one wrapping element, passes the cast control properties to a
 * helper, and then closes the element. The helpers write attributes and child elements into
 * whatever element is currently open. Tag types without a case write nothing.
 */
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlWriter
{
	/// <summary>
	/// The as casts turn mismatched ControlProperties into null. WriteCheckBox returns early on
	/// null, but the list and combo writers need a non-null argument.
	/// </summary>
	private void WriteSdtProperties(SDTProperties properties)
	{
		int key = 17;
		switch (properties.SDTType)
		{
		case SdtType.CheckBox:
			xmlWriter.WriteStartElement("control", BookmarkStart.b("", key));
			WriteCheckBox(properties.ControlProperties as SdtCheckBox);
			xmlWriter.WriteEndElement();
			break;
		case SdtType.DropDownList:
			xmlWriter.WriteStartElement("dropDownList", BookmarkStart.b("", key));
			WriteDropDownList(properties.ControlProperties as SdtDropDownList);
			xmlWriter.WriteEndElement();
			break;
		case SdtType.Equation:
			xmlWriter.WriteStartElement("equation", BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
			break;
		case SdtType.DocPartObj:
			xmlWriter.WriteStartElement("docPartObj", BookmarkStart.b("", key));
			WriteDocPartProperties(properties.ControlProperties as SdtDocPart);
			xmlWriter.WriteEndElement();
			break;
		// Unlike the other cases, no element is opened or closed around the date writer here.
		case SdtType.DatePicker:
			WriteSdtDate(properties.ControlProperties as SdtDate);
			break;
		case SdtType.BuildingBlockGallery:
			xmlWriter.WriteStartElement("dataBinding", BookmarkStart.b("", key));
			WriteDocPartProperties(properties.ControlProperties as SdtDocPart);
			xmlWriter.WriteEndElement();
			break;
		case SdtType.ComboBox:
			xmlWriter.WriteStartElement("comboBox", BookmarkStart.b("", key));
			WriteComboBox(properties.ControlProperties as SdtComboBox);
			xmlWriter.WriteEndElement();
			break;
		// Text, RichText and Picture carry no extra data, so each writes only an empty element.
		case SdtType.Text:
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
			break;
		case SdtType.RichText:
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
			break;
		case SdtType.Picture:
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
			break;
		}
	}

	/// <summary>
	/// Writes the checked flag first, then one element for the checked state and one for the
	/// unchecked state. A null argument writes nothing, which leaves the caller's element empty.
	/// </summary>
	private void WriteCheckBox(SdtCheckBox checkBox)
	{
		int key = 19;
		if (checkBox == null)
		{
			return;
		}
		xmlWriter.WriteStartElement("checkedState", BookmarkStart.b("", key));
		// The flag is written as the text "1" or "0".
		if (checkBox.Checked)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), "1");
		}
		else
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), "0");
		}
		xmlWriter.WriteEndElement();

		xmlWriter.WriteStartElement("default", BookmarkStart.b("", key));
		checkBox.CheckedState.ᜀ();
		// The value from ᜀ is formatted as uppercase hex, zero-padded to at least four digits: 255
		// becomes "00FF" and 74565 becomes "12345".
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), string.Format("{0:X4}", (object)checkBox.CheckedState.ᜀ()));
		// For the checked state, the second attribute is left out when ᜂ returns null or empty.
		if (!string.IsNullOrEmpty(checkBox.CheckedState.ᜂ()))
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), checkBox.CheckedState.ᜂ());
		}
		xmlWriter.WriteEndElement();

		xmlWriter.WriteStartElement("default", BookmarkStart.b("", key));
		checkBox.UncheckedState.ᜀ();
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), string.Format("{0:X4}", (object)checkBox.UncheckedState.ᜀ()));
		// Here only null suppresses the attribute, so an empty string is still written.
		if (checkBox.UncheckedState.ᜂ() != null)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), checkBox.UncheckedState.ᜂ());
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// lastValue goes onto the element the caller opened, so it must be written before any listItem
	/// child. XmlWriter throws if an attribute follows content.
	/// </summary>
	private void WriteDropDownList(SdtDropDownList dropDownList)
	{
		int key = 15;
		if (!string.IsNullOrEmpty(dropDownList.LastValue))
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), "lastValue", BookmarkStart.b("", key), dropDownList.LastValue);
		}
		// Each item becomes one listItem element, in list order. A null or empty display text or
		// value drops that attribute, so an item with both empty yields a bare element.
		foreach (SdtListItem item in dropDownList.ListItems)
		{
			xmlWriter.WriteStartElement("listItem", BookmarkStart.b("", key));
			if (item.DisplayText != null && item.DisplayText != string.Empty)
			{
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), "displayText", BookmarkStart.b("", key), item.DisplayText);
			}
			if (item.Value != null && item.Value != string.Empty)
			{
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), "value", BookmarkStart.b("", key), item.Value);
			}
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Follows the same steps as WriteDropDownList, so the same last value and items give the same
	/// XML.
	/// </summary>
	private void WriteComboBox(SdtComboBox comboBox)
	{
		int key = 15;
		if (comboBox.LastValue != null && comboBox.LastValue != string.Empty)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), "lastValue", BookmarkStart.b("", key), comboBox.LastValue);
		}
		foreach (SdtListItem item in comboBox.ListItems)
		{
			xmlWriter.WriteStartElement("listItem", BookmarkStart.b("", key));
			if (item.DisplayText != null && item.DisplayText != string.Empty)
			{
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), "displayText", BookmarkStart.b("", key), item.DisplayText);
			}
			if (item.Value != null && item.Value != string.Empty)
			{
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), "value", BookmarkStart.b("", key), item.Value);
			}
			xmlWriter.WriteEndElement();
		}
	}
}
