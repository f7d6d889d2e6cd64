/*
 * Serializes a structured document tag's control properties to XML through the shared xmlWriter
 * field. WriteSdtProperties switches on the tag type, opens an sdtPr element for most types,
 * passes the type-specific control object to a helper, and then closes the element. The helpers
 * write only attributes and children into whatever element is currently open, so they rely on the
 * caller having opened it and not yet closed it. Drop-down lists and combo boxes share the same
 * lastValue and listItem layout.
 */
using System;
using System.Xml;

internal partial class DocumentXmlWriter : IDisposable {
    /// <summary>
    /// Every method here appends to this one writer, and its currently open element decides where
    /// each attribute lands.
    /// </summary>
    private XmlWriter xmlWriter;

    private void WriteSdtProperties(WelriTec.Documents.SDTProperties properties) {
        // Enum values not listed here match no case and write nothing. Each `as` cast yields null
        // when the control object has another type.
        switch (properties.SDTType) {
        case WelriTec.Documents.SdtType.Text:
            this.xmlWriter.WriteStartElement("sdtPr", "sdtPr");
            this.xmlWriter.WriteEndElement();
            break;
        case WelriTec.Documents.SdtType.RichText:
            this.xmlWriter.WriteStartElement("sdtPr", "sdtPr");
            this.xmlWriter.WriteEndElement();
            break;
        case WelriTec.Documents.SdtType.DropDownList:
            this.xmlWriter.WriteStartElement("sdtPr", "sdtPr");
            this.WriteDropDownList(properties.ControlProperties as WelriTec.Documents.SdtDropDownList);
            this.xmlWriter.WriteEndElement();
            break;
        case WelriTec.Documents.SdtType.CheckBox:
            this.xmlWriter.WriteStartElement("sdtPr", "sdtPr");
            this.WriteCheckBox(properties.ControlProperties as WelriTec.Documents.SdtCheckBox);
            this.xmlWriter.WriteEndElement();
            break;
        case WelriTec.Documents.SdtType.Equation:
            this.xmlWriter.WriteStartElement("sdtPr", "sdtPr");
            this.xmlWriter.WriteEndElement();
            break;
        case WelriTec.Documents.SdtType.DocPartObj:
            this.xmlWriter.WriteStartElement("sdtPr", "sdtPr");
            this.WriteDocPartProperties(properties.ControlProperties as WelriTec.Documents.SdtDocPart);
            this.xmlWriter.WriteEndElement();
            break;
        case WelriTec.Documents.SdtType.Picture:
            this.xmlWriter.WriteStartElement("sdtPr", "sdtPr");
            this.xmlWriter.WriteEndElement();
            break;
        // A Group tag writes no sdtPr element at all.
        case WelriTec.Documents.SdtType.Group:
            break;
        // Unlike the other cases, no sdtPr element is opened here, so the date helper writes at
        // the caller's current element.
        case WelriTec.Documents.SdtType.DatePicker:
            this.WriteSdtDate(properties.ControlProperties as WelriTec.Documents.SdtDate);
            break;
        case WelriTec.Documents.SdtType.BuildingBlockGallery:
            this.xmlWriter.WriteStartElement("sdtPr", "sdtPr");
            this.WriteDocPartProperties(properties.ControlProperties as WelriTec.Documents.SdtDocPart);
            this.xmlWriter.WriteEndElement();
            break;
        case WelriTec.Documents.SdtType.ComboBox:
            this.xmlWriter.WriteStartElement("sdtPr", "sdtPr");
            this.WriteComboBox(properties.ControlProperties as WelriTec.Documents.SdtComboBox);
            this.xmlWriter.WriteEndElement();
            break;
        }
    }

    /// <summary>
    /// A null check box, such as one from a failed cast, writes nothing inside the sdtPr element
    /// that is already open.
    /// </summary>
    private void WriteCheckBox(WelriTec.Documents.SdtCheckBox checkBox) {
        if ((checkBox != null)) {
            this.xmlWriter.WriteStartElement("checked", "checked");
            // Only true writes 1, and any other value writes 0.
            if ((checkBox.Checked == true)) {
                this.xmlWriter.WriteAttributeString("val", "val", "1");
            }
            else {
                this.xmlWriter.WriteAttributeString("val", "val", "0");
            }
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteStartElement("checkedState", "checkedState");
            checkBox.CheckedState.ᜀ();
            // The value is written as uppercase hexadecimal with no prefix; for example, 255
            // becomes FF.
            this.xmlWriter.WriteAttributeString("val", "val", string.Format("{0:X}", checkBox.CheckedState.ᜀ()));
            // The checked-state font is skipped when it is null or empty.
            if ((string.IsNullOrEmpty(checkBox.CheckedState.ᜂ()) == false)) {
                this.xmlWriter.WriteAttributeString("font", "font", checkBox.CheckedState.ᜂ());
            }
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteStartElement("uncheckedState", "uncheckedState");
            checkBox.UncheckedState.ᜀ();
            this.xmlWriter.WriteAttributeString("val", "val", string.Format("{0:X}", checkBox.UncheckedState.ᜀ()));
            // Only null is skipped here, so an empty string still writes an empty font attribute.
            if ((checkBox.UncheckedState.ᜂ() != null)) {
                this.xmlWriter.WriteAttributeString("font", "font", checkBox.UncheckedState.ᜂ());
            }
            this.xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// The argument is not null-checked, so the caller must pass a matching drop-down object.
    /// </summary>
    private void WriteDropDownList(WelriTec.Documents.SdtDropDownList dropDownList) {
        // The four-argument overload writes lastValue with prefix w in namespace w onto the open
        // sdtPr element. It must come before the listItem children, because XmlWriter cannot add
        // attributes after child content.
        if ((string.IsNullOrEmpty(dropDownList.LastValue) == false)) {
            this.xmlWriter.WriteAttributeString("w", "lastValue", "w", dropDownList.LastValue);
        }
        // Each item becomes an empty listItem element, and an empty list writes no children.
        foreach (WelriTec.Documents.SdtListItem item in dropDownList.ListItems) {
            this.xmlWriter.WriteStartElement("listItem", "listItem");
            // Null or empty display texts and values are left out rather than written as empty
            // attributes.
            if ((item.DisplayText != null && item.DisplayText != string.Empty)) {
                this.xmlWriter.WriteAttributeString("w", "displayText", "w", item.DisplayText);
            }
            if ((item.Value != null && item.Value != string.Empty)) {
                this.xmlWriter.WriteAttributeString("w", "value", "w", item.Value);
            }
            this.xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Follows the same lastValue and listItem layout as WriteDropDownList and likewise requires a
    /// non-null argument.
    /// </summary>
    private void WriteComboBox(WelriTec.Documents.SdtComboBox comboBox) {
        if ((comboBox.LastValue != null && comboBox.LastValue != string.Empty)) {
            this.xmlWriter.WriteAttributeString("w", "lastValue", "w", comboBox.LastValue);
        }
        foreach (WelriTec.Documents.SdtListItem item in comboBox.ListItems) {
            this.xmlWriter.WriteStartElement("listItem", "listItem");
            if ((item.DisplayText != null && item.DisplayText != string.Empty)) {
                this.xmlWriter.WriteAttributeString("w", "displayText", "w", item.DisplayText);
            }
            if ((item.Value != null && item.Value != string.Empty)) {
                this.xmlWriter.WriteAttributeString("w", "value", "w", item.Value);
            }
            this.xmlWriter.WriteEndElement();
        }
    }
}
