/*
 * Writes the XML that describes structured document tags (SDTs): their data binding,
 * repeating-section marks, display mode and type-specific control settings. WriteDataBinding and
 * WriteControl are the entry points shown here, and both write through the shared writer using
 * namespaces looked up in tagNames. WriteControl opens a wrapper element for most SDT types and
 * hands the typed ControlProperties to a helper that fills it in. WriteDataBinding asks
 * HasDataBoundStructure whether any nested SDT carries a binding before deciding to skip its own
 * output.
 */
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter
{
    #region Methods

    /// <summary>
    /// write the data binding and the repeating section marks of an SDT
    /// </summary>
    /// <param name="properties">SDT properties</param>
    private void WriteDataBinding(SDTProperties properties)
    {
        // Read once because it drives two separate choices below: whether a binding is skipped or
        // placed in a different namespace, and whether repeating-section marks are written at all.
        int officeVersion = document.GetOfficeVersion();
        // Rich text SDTs never get a binding element, even when DataBinding is set.
        if (properties.DataBinding != null && properties.SDTTypeEx != SdtType.RichText)
        {
            CustomXmlBinding dataBinding = properties.DataBinding;
            // The default enum value stands for an SDT with no explicit type.
            bool noType = properties.SDTTypeEx == default(SdtType);
            // For an untyped SDT with officeVersion 14 whose owner contains a bound SDT at some
            // depth, nothing is written. Returning here loses no repeating-section marks, because
            // those need officeVersion 15 or higher.
            if (noType && officeVersion < 15 && HasDataBoundStructure(properties.Owner))
                return;

            string ns;
            // Only untyped SDTs at version 15 or higher use the namespace stored under "div".
            // Typed SDTs, and untyped SDTs below 15, use the one under "span".
            if (noType && officeVersion >= 15)
                ns = tagNames["div"];
            else ns = tagNames["span"];
            writer.WriteStartElement("div", ns);

            // Each of the three binding values becomes an attribute only when it is non-empty, so
            // a binding with all three empty still produces a bare element.
            if (!string.IsNullOrEmpty(dataBinding.GetXmlContent()))
                writer.WriteAttributeString("id", "aria-label", tagNames["id"], dataBinding.GetXmlContent());
            if (!string.IsNullOrEmpty(dataBinding.GetUri()))
                writer.WriteAttributeString("id", "title", tagNames["id"], dataBinding.GetUri());
            if (!string.IsNullOrEmpty(dataBinding.GetPartId()))
                writer.WriteAttributeString("id", "class", tagNames["id"], dataBinding.GetPartId());

            writer.WriteEndElement();
        }

        // The two marks are independent flags, so an SDT that is both a repeating section and a
        // section item gets both elements.
        if (officeVersion >= 15)
        {
            if (properties.RepeatingSection)
            {
                writer.WriteStartElement("div", tagNames["id"]);
                writer.WriteEndElement();
            }
            if (properties.RepeatingSectionItem)
            {
                writer.WriteStartElement("span", tagNames["id"]);
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// tells whether the object or one of its children is an SDT with a data binding
    /// </summary>
    /// <param name="owner">object to search</param>
    private bool HasDataBoundStructure(DocumentObject owner)
    {
        // A null owner has nothing to search and yields false.
        bool result = false;
        if (owner == null)
            return result;
        // Depth-first search that checks every child first and then its descendants. The owner
        // itself is never tested.
        foreach (DocumentObject child in owner.ChildObjects)
        {
            // The search stops at the first bound SDT found. Example: paragraph > run > bound SDT
            // returns true from the inner call, and the outer loop breaks on it.
            if (child is IStructureDocument && (child as IStructureDocument).SDTProperties.DataBinding != null)
            {
                result = true;
                break;
            }
            // Only objects that have children are recursed into, so leaf objects cost a single
            // check.
            if (child.ChildObjects.Count > 0)
            {
                result = HasDataBoundStructure(child);
                if (result)
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// write the display mode of an SDT
    /// </summary>
    /// <param name="mode">display mode</param>
    private void WriteOutputMode(OutputMode mode)
    {
        writer.WriteStartElement("div", tagNames["id"]);
        // The element is always written. Modes other than the three listed get no role attribute.
        switch (mode)
        {
            case OutputMode.BoundingBox:
                writer.WriteAttributeString("id", "role", tagNames["id"], "group");
                break;
            case OutputMode.Tags:
                writer.WriteAttributeString("id", "role", tagNames["id"], "date");
                break;
            case OutputMode.Hidden:
                writer.WriteAttributeString("id", "role", tagNames["id"], "visibility: visible");
                break;
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// write an appropriate SDTProperties
    /// </summary>
    /// <param name="properties">SDT properties</param>
    private void WriteControl(SDTProperties properties)
    {
        // SDT types missing from this switch write nothing.
        switch (properties.SDTTypeEx)
        {
            case SdtType.Text:
            case SdtType.RichText:
                writer.WriteStartElement("div", tagNames["id"]);
                // Only a text SDT marked multiline gets the size attribute. Rich text, or a text
                // SDT whose ControlProperties is not SdtText, gets an empty element.
                if (properties.ControlProperties is SdtText && (properties.ControlProperties as SdtText).IsMultiline)
                {
                    writer.WriteAttributeString("id", "size", tagNames["id"], "group");
                }
                writer.WriteEndElement();
                break;
            case SdtType.CheckBox:
                writer.WriteStartElement("div", tagNames["id"]);
                // The check box helper writes its own child elements inside this wrapper.
                WriteCheckBox(properties.ControlProperties as SdtCheckBox);
                writer.WriteEndElement();
                break;
            case SdtType.DropDownList:
                writer.WriteStartElement("div", tagNames["id"]);
                // The drop-down helper writes attributes onto this wrapper. It must run before any
                // child content is written, because an XmlWriter does not accept attributes once
                // content has started.
                WriteDropDownList(properties.ControlProperties as SdtDropDownList);
                writer.WriteEndElement();
                break;
            case SdtType.Equation:
                writer.WriteStartElement("div", tagNames["id"]);
                writer.WriteEndElement();
                break;
            case SdtType.Picture:
                writer.WriteStartElement("div", tagNames["id"]);
                writer.WriteEndElement();
                break;
            case SdtType.Group:
                writer.WriteStartElement("div", tagNames["id"]);
                writer.WriteEndElement();
                break;
            case SdtType.DocPartObj:
                writer.WriteStartElement("div", tagNames["id"]);
                WriteDocPart(properties.ControlProperties as SdtDocPart);
                writer.WriteEndElement();
                break;
            case SdtType.Citation:
                writer.WriteStartElement("div", tagNames["id"]);
                writer.WriteEndElement();
                break;
            // Bibliography writes no element at all.
            case SdtType.Bibliography:
                break;
            case SdtType.BuildingBlockGallery:
                writer.WriteStartElement("div", tagNames["id"]);
                WriteDocPart(properties.ControlProperties as SdtDocPart);
                writer.WriteEndElement();
                break;
            case SdtType.ComboBox:
                writer.WriteStartElement("div", tagNames["id"]);
                WriteComboBox(properties.ControlProperties as SdtComboBox);
                writer.WriteEndElement();
                break;
            case SdtType.DatePicker:
                // A date picker writes no wrapper here; WriteDate produces its whole output.
                WriteDate(properties.ControlProperties as SdtDate);
                break;
        }
    }

    /// <summary>
    /// write a check box SDT
    /// </summary>
    /// <param name="sdt">check box SDT</param>
    private void WriteCheckBox(SdtCheckBox sdt)
    {
        // A null value, for example when ControlProperties is not actually an SdtCheckBox, writes
        // nothing.
        if (sdt == null)
            return;

        // Three sibling elements follow in a fixed order: the current state, then the checked
        // symbol, then the unchecked symbol.
        writer.WriteStartElement("div", tagNames["id"]);
        if (sdt.Checked)
        {
            writer.WriteElementString("div", tagNames["id"], "[x]");
        }
        else
        {
            writer.WriteElementString("div", tagNames["id"], " ");
        }
        writer.WriteEndElement();

        writer.WriteStartElement("div", tagNames["id"]);
        // string.Format turns whatever GetCode returns into its string form as the element text.
        writer.WriteElementString("div", tagNames["id"], string.Format("{0}", sdt.CheckedState.GetCode()));
        if (!string.IsNullOrEmpty(sdt.CheckedState.GetText()))
        {
            writer.WriteElementString("span", tagNames["id"], sdt.CheckedState.GetText());
        }
        writer.WriteEndElement();

        writer.WriteStartElement("div", tagNames["id"]);
        writer.WriteElementString("div", tagNames["id"], string.Format("{0}", sdt.UncheckedState.GetCode()));
        // This null check differs from the checked-state check: an empty unchecked text still
        // writes an empty span, while an empty checked text writes none.
        if (sdt.UncheckedState.GetText() != null)
        {
            writer.WriteElementString("span", tagNames["id"], sdt.UncheckedState.GetText());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// write a drop-down list SDT
    /// </summary>
    /// <param name="sdt">drop-down list SDT</param>
    private void WriteDropDownList(SdtDropDownList sdt)
    {
        // The last value goes on the wrapper that WriteControl opened, ahead of the item child
        // elements.
        if (!string.IsNullOrEmpty(sdt.LastValue))
        {
            writer.WriteAttributeString("id", "title", tagNames["id"], sdt.LastValue);
        }
        foreach (SdtListItem item in sdt.ListItems)
        {
            writer.WriteStartElement("div", tagNames["id"]);
            // Display text is optional, but every item writes its Value as the title attribute.
            if (item.DisplayText != null && item.DisplayText != string.Empty)
            {
                writer.WriteAttributeString("id", "aria-label", tagNames["id"], item.DisplayText);
            }
            writer.WriteAttributeString("id", "title", tagNames["id"], item.Value);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// write a combo box SDT
    /// </summary>
    /// <param name="sdt">combo box SDT</param>
    private void WriteComboBox(SdtComboBox sdt)
    {
        // Same output shape as WriteDropDownList: the wrapper gets a title attribute for the last
        // value, followed by one child element per list item.
        if (sdt.LastValue != null && sdt.LastValue != string.Empty)
        {
            writer.WriteAttributeString("id", "title", tagNames["id"], sdt.LastValue);
        }
        foreach (SdtListItem item in sdt.ListItems)
        {
            writer.WriteStartElement("div", tagNames["id"]);
            if (item.DisplayText != null && item.DisplayText != string.Empty)
            {
                writer.WriteAttributeString("id", "aria-label", tagNames["id"], item.DisplayText);
            }
            writer.WriteAttributeString("id", "title", tagNames["id"], item.Value);
            writer.WriteEndElement();
        }
    }
    #endregion
}
