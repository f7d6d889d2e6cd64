/*
 * Writes the properties of an SDT into the package XML: the data-binding element, the
 * repeating-section markers, lock settings, and one control-type element with the children that
 * type needs. WriteSdtProperties writes the binding and, only when the document's Word version is
 * 15 or more, the repeating-section flags. ContainsBoundSdt searches the owner's object tree so
 * that an untyped SDT can skip its binding on older versions. WriteSdtControl picks one element
 * per SdtType and hands off to the check box, list-item, date and doc-part writers. Some of those
 * writers add attributes to the element the caller has just opened. All output goes through the
 * shared writer and namespaceMap fields, so each start element must be closed in the order shown.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Writes the binding element only when a DataBinding exists and the type is not RichText; a
    /// RichText SDT never gets one here. The repeating-section flags come afterwards and are
    /// written only from version 15. Example: version 14, type None, a binding, and a nested bound
    /// SDT under the owner gives no output at all. The same case at version 15 writes the binding
    /// element and then any repeating flags.
    /// </summary>
    private void WriteSdtProperties(SDTProperties properties)
    {
        DataBindingInfo binding;
        int version;
        string namespaceUri;

        // Read once and used by both the binding check and the later version cut-off, so the two
        // always agree.
        version = this.document.GetWordVersion();
        if (properties.DataBinding != null && properties.SDTType != SdtType.RichText)
        {
            binding = properties.DataBinding;
            // On versions below 15, an untyped SDT whose descendants already carry a binding
            // writes nothing. OwnerBase is cast with as, so an owner that is not a DocumentObject
            // reaches ContainsBoundSdt as null and counts as having no bound children.
            if (properties.SDTType == SdtType.None && version < 15 &&
                ContainsBoundSdt(properties.OwnerBase as DocumentObject))
            {
                // This return also skips the repeating-section flags below, not just the binding
                // element.
                return;
            }

            if (properties.SDTType == SdtType.None && version >= 15)
            {
                namespaceUri = this.namespaceMap[ColumnCollection.b("", 9)];
            }
            else
            {
                namespaceUri = this.namespaceMap[ColumnCollection.b("", 9)];
            }

            this.writer.WriteStartElement(ColumnCollection.b("", 9), namespaceUri);
            // Each of the three attributes is written only when its value is non-null and
            // non-empty, so a binding with all three empty yields a bare element.
            if (!string.IsNullOrEmpty(binding.GetPrefixMappings()))
            {
                this.writer.WriteAttribute(ColumnCollection.b("", 9),
                    ColumnCollection.b("", 9),
                    this.namespaceMap[ColumnCollection.b("", 9)],
                    binding.GetPrefixMappings());
            }
            if (!string.IsNullOrEmpty(binding.GetXPath()))
            {
                this.writer.WriteAttribute(ColumnCollection.b("", 9),
                    ColumnCollection.b("", 9),
                    this.namespaceMap[ColumnCollection.b("", 9)],
                    binding.GetXPath());
            }
            if (!string.IsNullOrEmpty(binding.GetStoreItemId()))
            {
                this.writer.WriteAttribute(ColumnCollection.b("", 9),
                    ColumnCollection.b("", 9),
                    this.namespaceMap[ColumnCollection.b("", 9)],
                    binding.GetStoreItemId());
            }
            this.writer.WriteEndElement();
        }

        // Everything after this point is written only for version 15 and above, whatever the
        // properties hold.
        if (version < 15)
        {
            return;
        }
        // Both flags are empty marker elements, and they are independent, so an SDT with both set
        // writes both, section first.
        if (properties.RepeatingSection)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", 9),
                this.namespaceMap[ColumnCollection.b("", 9)]);
            this.writer.WriteEndElement();
        }
        if (properties.RepeatingSectionItem)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", 9),
                this.namespaceMap[ColumnCollection.b("", 9)]);
            this.writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Depth-first search of the descendants of owner, not owner itself, for any IStructureDocument
    /// whose SDTProperties has a DataBinding. It stops at the first match. It returns false for a
    /// null owner or a tree with no bound SDT.
    /// </summary>
    private bool ContainsBoundSdt(DocumentObject owner)
    {
        bool found = false;
        if (owner == null)
        {
            return found;
        }
        // A child that is itself an SDT is tested first, and its own children are then searched
        // too, so a bound SDT nested inside an unbound one is still found.
        foreach (DocumentObject child in owner.ChildObjects)
        {
            if (child is IStructureDocument)
            {
                if ((child as IStructureDocument).SDTProperties.DataBinding !=
                    null)
                {
                    return true;
                }
            }
            // Recursion happens only for children that have children; a true result is passed
            // straight up, while false lets the loop go on to the next sibling.
            if (child.ChildObjects.Count > 0)
            {
                found = ContainsBoundSdt(child);
                if (found)
                {
                    return true;
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Always writes one element. The attribute depends on lockType, and a value that matches no
    /// case leaves the element without an attribute.
    /// </summary>
    private void WriteLockSettings(LockSettingsType lockType)
    {
        this.writer.WriteStartElement(ColumnCollection.b("", 10),
            this.namespaceMap[ColumnCollection.b("", 10)]);
        switch (lockType)
        {
            case LockSettingsType.ContentLocked:
                this.writer.WriteAttribute(ColumnCollection.b("", 10),
                    ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)],
                    ColumnCollection.b("", 10));
                break;
            case LockSettingsType.SDTContentLocked:
                this.writer.WriteAttribute(ColumnCollection.b("", 10),
                    ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)],
                    ColumnCollection.b("", 10));
                break;
            case LockSettingsType.SDTLocked:
                this.writer.WriteAttribute(ColumnCollection.b("", 10),
                    ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)],
                    ColumnCollection.b("", 10));
                break;
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes at most one control element per call. Each case opens and closes its own element,
    /// except DatePicker, which leaves the whole element to WriteDate. Types with no case, such as
    /// None, write nothing here.
    /// </summary>
    private void WriteSdtControl(SDTProperties properties)
    {
        switch (properties.SDTType)
        {
            case SdtType.Citation:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                this.writer.WriteEndElement();
                break;
            case SdtType.ComboBox:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                // Called right after the start element, so the last-value attribute lands on this
                // element before any item children are opened.
                this.WriteComboBoxItems(properties.ControlProperties as SdtComboBox);
                this.writer.WriteEndElement();
                break;
            case SdtType.DropDownList:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                this.WriteDropDownItems(properties.ControlProperties as SdtDropDownList);
                this.writer.WriteEndElement();
                break;
            case SdtType.Picture:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                this.writer.WriteEndElement();
                break;
            case SdtType.RichText:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                // Text and RichText share this rule: the multiline attribute is written only when
                // ControlProperties is an SdtText with IsMultiline set. Any other
                // ControlProperties gives a bare element.
                if (properties.ControlProperties is SdtText &&
                    (properties.ControlProperties as SdtText).IsMultiline)
                {
                    this.writer.WriteAttribute(ColumnCollection.b("", 10),
                        ColumnCollection.b("", 10),
                        this.namespaceMap[ColumnCollection.b("", 10)],
                        ColumnCollection.b("", 10));
                }
                this.writer.WriteEndElement();
                break;
            case SdtType.Text:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                if (properties.ControlProperties is SdtText &&
                    (properties.ControlProperties as SdtText).IsMultiline)
                {
                    this.writer.WriteAttribute(ColumnCollection.b("", 10),
                        ColumnCollection.b("", 10),
                        this.namespaceMap[ColumnCollection.b("", 10)],
                        ColumnCollection.b("", 10));
                }
                this.writer.WriteEndElement();
                break;
            case SdtType.Equation:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                this.writer.WriteEndElement();
                break;
            case SdtType.DatePicker:
                // No element is opened here, so WriteDate must write its own start and end.
                this.WriteDate(properties.ControlProperties as SdtDate);
                break;
            case SdtType.BuildingBlockGallery:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                this.WriteSdtDocPart(properties.ControlProperties as SdtDocPart);
                this.writer.WriteEndElement();
                break;
            case SdtType.DocPartObj:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                this.WriteSdtDocPart(properties.ControlProperties as SdtDocPart);
                this.writer.WriteEndElement();
                break;
            case SdtType.Group:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                this.writer.WriteEndElement();
                break;
            case SdtType.CheckBox:
                this.writer.WriteStartElement(ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)]);
                this.WriteCheckBox(properties.ControlProperties as SdtCheckBox);
                this.writer.WriteEndElement();
                break;
        }
    }

    /// <summary>
    /// Writes three child elements in a fixed order inside the element WriteSdtControl opened: the
    /// checked flag, the checked-state symbol and the unchecked-state symbol. A null checkBox
    /// writes none of them, which leaves the caller's element empty.
    /// </summary>
    private void WriteCheckBox(SdtCheckBox checkBox)
    {
        if (checkBox == null)
        {
            return;
        }

        this.writer.WriteStartElement(ColumnCollection.b("", 19),
            this.namespaceMap[ColumnCollection.b("", 19)]);
        // The same flag element is written in both states; only the attribute value passed differs
        // between the branches.
        if (checkBox.Checked)
        {
            this.writer.WriteAttribute(ColumnCollection.b("", 19),
                this.namespaceMap[ColumnCollection.b("", 19)],
                ColumnCollection.b("", 19));
        }
        else
        {
            this.writer.WriteAttribute(ColumnCollection.b("", 19),
                this.namespaceMap[ColumnCollection.b("", 19)],
                ColumnCollection.b("", 19));
        }
        this.writer.WriteEndElement();

        this.writer.WriteStartElement(ColumnCollection.b("", 19),
            this.namespaceMap[ColumnCollection.b("", 19)]);
        checkBox.CheckedState.GetCharacterCode();
        // The state's character code is passed through string.Format with a format string, so the
        // attribute text is whatever that format makes of the code.
        this.writer.WriteAttribute(ColumnCollection.b("", 19),
            this.namespaceMap[ColumnCollection.b("", 19)],
            string.Format(ColumnCollection.b("", 19),
            checkBox.CheckedState.GetCharacterCode()));
        // The checked-state font attribute needs a non-empty name, while the unchecked state below
        // tests only for null, so an empty unchecked font name is still written.
        if (!string.IsNullOrEmpty(checkBox.CheckedState.GetFontName()))
        {
            this.writer.WriteAttribute(ColumnCollection.b("", 19),
                this.namespaceMap[ColumnCollection.b("", 19)],
                checkBox.CheckedState.GetFontName());
        }
        this.writer.WriteEndElement();

        this.writer.WriteStartElement(ColumnCollection.b("", 19),
            this.namespaceMap[ColumnCollection.b("", 19)]);
        checkBox.UncheckedState.GetCharacterCode();
        this.writer.WriteAttribute(ColumnCollection.b("", 19),
            this.namespaceMap[ColumnCollection.b("", 19)],
            string.Format(ColumnCollection.b("", 19),
            checkBox.UncheckedState.GetCharacterCode()));
        if (checkBox.UncheckedState.GetFontName() != null)
        {
            this.writer.WriteAttribute(ColumnCollection.b("", 19),
                this.namespaceMap[ColumnCollection.b("", 19)],
                checkBox.UncheckedState.GetFontName());
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Adds the last-value attribute to the element the caller has open, then one child element per
    /// list item in ListItems order. The attribute has to come first because it belongs to the open
    /// element and must be written before any child starts.
    /// </summary>
    private void WriteDropDownItems(SdtDropDownList dropDownList)
    {
        if (!string.IsNullOrEmpty(dropDownList.LastValue))
        {
            this.writer.WriteAttribute(ColumnCollection.b("", 16),
                ColumnCollection.b("", 16),
                this.namespaceMap[ColumnCollection.b("", 16)], dropDownList.LastValue);
        }
        foreach (SdtListItem item in dropDownList.ListItems)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", 16),
                this.namespaceMap[ColumnCollection.b("", 16)]);
            // Display text is optional per item and is left out when null or empty.
            if (item.DisplayText != null &&
                item.DisplayText != string.Empty)
            {
                this.writer.WriteAttribute(ColumnCollection.b("", 16),
                    ColumnCollection.b("", 16),
                    this.namespaceMap[ColumnCollection.b("", 16)],
                    item.DisplayText);
            }
            // The value attribute is written for every item, even when the value is empty.
            this.writer.WriteAttribute(ColumnCollection.b("", 16),
                ColumnCollection.b("", 16),
                this.namespaceMap[ColumnCollection.b("", 16)], item.Value);
            this.writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Same layout as WriteDropDownItems: an optional last-value attribute on the caller's open
    /// element, then one child per list item, each with optional display text and a value that is
    /// always written.
    /// </summary>
    private void WriteComboBoxItems(SdtComboBox comboBox)
    {
        if (comboBox.LastValue != null && comboBox.LastValue != string.Empty)
        {
            this.writer.WriteAttribute(ColumnCollection.b("", 10),
                ColumnCollection.b("", 10),
                this.namespaceMap[ColumnCollection.b("", 10)], comboBox.LastValue);
        }
        foreach (SdtListItem item in comboBox.ListItems)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", 10),
                this.namespaceMap[ColumnCollection.b("", 10)]);
            if (item.DisplayText != null && item.DisplayText != string.Empty)
            {
                this.writer.WriteAttribute(ColumnCollection.b("", 10),
                    ColumnCollection.b("", 10),
                    this.namespaceMap[ColumnCollection.b("", 10)],
                    item.DisplayText);
            }
            this.writer.WriteAttribute(ColumnCollection.b("", 10),
                ColumnCollection.b("", 10),
                this.namespaceMap[ColumnCollection.b("", 10)], item.Value);
            this.writer.WriteEndElement();
        }
    }
}
