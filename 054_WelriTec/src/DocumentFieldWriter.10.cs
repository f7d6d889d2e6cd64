/*
 * Serializes parts of a content control's properties as XML elements through the shared writer,
 * looking up each element's namespace in namespaceMap. WriteDataBinding writes the binding element
 * with its optional attributes and, when the document version value is 15 or more, the
 * repeating-section markers. It calls HasDataBoundChild to skip the binding for untyped controls
 * below version 15 that hold a bound descendant. WriteControlProperties picks a wrapper element
 * for each SdtType and hands list, check box, doc part and date content to helper methods. Those
 * helpers write into the element the caller has already opened.
 */
using System;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.OMath;
using WelriTec.Interface;
using WelriTec.Documents.Biblio;
using WelriTec.Utilities;

internal partial class DocumentFieldWriter : IDisposable
{
    ///<summary> 
    /// Writes the data binding and the repeating section markers of a content control.
    ///</summary> 
    ///<param name="properties">The content control properties.</param>  
    private void WriteDataBinding(WelriTec.Documents.SDTProperties properties)
    {
        // The version is read once and used by both the binding branch and the repeating-marker
        // branch below.
        int version = document.boe();
        // Rich text controls never get a binding element, even when a binding object is present.
        if (properties.DataBinding != null && properties.SDTTypeEx != SdtType.RichText)
        {
            SdtDataBinding binding = properties.DataBinding;
            // For example, an untyped control at version 14 with a bound control among its
            // descendants returns here. Returning early skips nothing else, because the marker
            // block below only runs at version 15 or above.
            if (properties.SDTTypeEx == SdtType.None && version < 15 && HasDataBoundChild(properties.Owner))
            {
                return;
            }
            // Untyped controls at version 15 or above take the namespace stored under
            // "storeItemID". Every other case uses the one under "DataBinding".
            string namespaceUri = properties.SDTTypeEx == SdtType.None && version >= 15 ? namespaceMap["storeItemID"] : namespaceMap["DataBinding"];
            writer.StartElementInNamespace("DataBinding", namespaceUri);
            // Each of the three attributes is written only when its value is non-empty, so a
            // binding whose three values are all empty yields an element with no attributes.
            if (!string.IsNullOrEmpty(binding.jxw()))
            {
                writer.WriteFullAttribute("storeItemID1", "storeItemID1", namespaceMap["storeItemID1"], binding.jxw());
            }
            if (!string.IsNullOrEmpty(binding.jxx()))
            {
                writer.WriteFullAttribute("xpath1", "xpath1", namespaceMap["xpath1"], binding.jxx());
            }
            if (!string.IsNullOrEmpty(binding.jxy()))
            {
                writer.WriteFullAttribute("prefixMappings1", "prefixMappings1", namespaceMap["prefixMappings1"], binding.jxy());
            }
            writer.EndElement();
        }
        // The markers do not depend on the binding and are written even when DataBinding is null.
        if (version >= 15)
        {
            if (properties.RepeatingSection)
            {
                writer.StartElementInNamespace("FLD", namespaceMap["FLD"]);
                writer.EndElement();
            }
            // This check is separate from the one above, so a control flagged as both a section
            // and an item gets two sibling empty elements.
            if (properties.RepeatingSectionItem)
            {
                writer.StartElementInNamespace("FLDItem", namespaceMap["FLDItem"]);
                writer.EndElement();
            }
        }
    }

    /// <summary>
    /// Determines whether a descendant content control has a data binding.
    /// </summary>
    /// <param name="ownerObject">The owner object.</param>
    private bool HasDataBoundChild(DocumentObject ownerObject)
    {
        // Searches depth-first and stops at the first bound structure document. A null owner
        // yields false.
        bool found = false;
        if (ownerObject == null)
        {
            return found;
        }
        foreach (DocumentObject child in ownerObject.ChildObjects)
        {
            // Only children implementing IStructureDocument are checked for a binding. Finding one
            // breaks the loop, and the method returns true.
            if (child is IStructureDocument)
            {
                IStructureDocument structureDocument = child as IStructureDocument;
                if (structureDocument.SDTProperties.DataBinding != null)
                {
                    found = true;
                    break;
                }
            }
            // Recursion covers any child that has children, structure documents included. A nested
            // match returns at once. Otherwise found stays false, and the loop moves on to the
            // next sibling.
            if (child.ChildObjects.Count > 0)
            {
                found = HasDataBoundChild(child);
                if (found)
                    return found;
            }
        }
        return found;

    }

    /// <summary>
    /// Writes one empty element that carries at most one attribute chosen by style. Any other
    /// DashStyle value produces the element with no attribute.
    /// </summary>
    private void WriteDashStyle(DashStyle style)
    {
        writer.StartElementInNamespace("2", namespaceMap["2"]);
        switch (style)
        {
            case DashStyle.CheckInRightToLeft:
                writer.WriteFullAttribute("checkInFormatSubmit", "checkInFormatSubmit", namespaceMap["checkInFormatSubmit"], "checkInFormatSubmit");
                break;
            case DashStyle.CheckInLeftToRight:
                writer.WriteFullAttribute("checkOutFormatSubmit", "checkOutFormatSubmit", namespaceMap["checkOutFormatSubmit"], "checkOutFormatSubmit");
                break;
            case DashStyle.DateYear:
                writer.WriteFullAttribute("dateInFormatSubmitYearPrint", "dateInFormatSubmitYearPrint", namespaceMap["dateInFormatSubmitYearPrint"], "dateInFormatSubmitYearPrint");
                break;
        }
        writer.EndElement();
    }

    /// <summary>
    /// Each case opens a wrapper element, lets a helper fill it, and closes it. Bibliography, and
    /// any type not listed, writes nothing. Picture and Group share one empty element, and Equation
    /// and Citation share another.
    /// </summary>
    private void WriteControlProperties(SDTProperties properties)
    {
        SdtType type = properties.SDTTypeEx;
        switch (type)
        {
            case SdtType.RichText:
                writer.StartElementInNamespace("IsTemp", namespaceMap["IsTemp"]);
                // The multiline attribute is added only when ControlProperties is an SdtText whose
                // IsMultiline is true. Any other properties object leaves the element bare.
                if (properties.ControlProperties is SdtText)
                {
                    if ((properties.ControlProperties as SdtText).IsMultiline)
                    {
                        writer.WriteFullAttribute("Text2", "Text2", namespaceMap["Text2"], "Text2");
                    }
                }
                writer.EndElement();
                break;
            case SdtType.Picture:
            case SdtType.Group:
                writer.StartElementInNamespace("StyleString", namespaceMap["StyleString"]);
                writer.EndElement();
                break;
            case SdtType.Text:
                writer.StartElementInNamespace("Text", namespaceMap["Text"]);
                if (properties.ControlProperties is SdtText)
                {
                    if ((properties.ControlProperties as SdtText).IsMultiline)
                    {
                        writer.WriteFullAttribute("Text2", "Text2", namespaceMap["Text2"], "Text2");
                    }
                }
                writer.EndElement();
                break;
            case SdtType.DropDownList:
                writer.StartElementInNamespace("Picture", namespaceMap["Picture"]);
                // The helper writes its attributes and item children inside the element opened
                // just above.
                WriteDropDownList(properties.ControlProperties as SdtDropDownList);
                writer.EndElement();
                break;
            case SdtType.BuildingBlockGallery:
                writer.StartElementInNamespace("Group", namespaceMap["Group"]);
                WriteDocPart(properties.ControlProperties as SdtDocPart);
                writer.EndElement();
                break;
            case SdtType.DocPartObj:
                writer.StartElementInNamespace("StyleSting", namespaceMap["StyleSting"]);
                WriteDocPart(properties.ControlProperties as SdtDocPart);
                writer.EndElement();
                break;
            // No wrapper is opened here, so WriteDateControl is responsible for its own element
            // structure.
            case SdtType.DatePicker:
                WriteDateControl(properties.ControlProperties as SdtDate);
                break;
            case SdtType.CheckBox:
                writer.StartElementInNamespace("RichText", namespaceMap["RichText"]);
                // A null result from the cast reaches WriteCheckBox, which then writes nothing,
                // leaving this wrapper element empty.
                WriteCheckBox(properties.ControlProperties as SdtCheckBox);
                writer.EndElement();
                break;
            case SdtType.Equation:
            case SdtType.Citation:
                writer.StartElementInNamespace("IsTemp", namespaceMap["IsTemp"]);
                writer.EndElement();
                break;
            case SdtType.Bibliography:
                break;
            case SdtType.ComboBox:
                writer.StartElementInNamespace("Schema", namespaceMap["Schema"]);
                WriteComboBox(properties.ControlProperties as SdtComboBox);
                writer.EndElement();
                break;
        }
    }

    /// <summary>
    /// Writes three sibling elements inside the caller's open element: a state element, then the
    /// checked-state element, then the unchecked-state element. Every element uses the namespace
    /// stored under one key.
    /// </summary>
    private void WriteCheckBox(SdtCheckBox checkBox)
    {
        string namespaceKey = "wordml://2405";
        if (checkBox != null)
        {
            writer.StartElementInNamespace("2405", namespaceMap[namespaceKey]);
            if (checkBox.Checked)
            {
                writer.WriteEncodedAttribute("A99", namespaceMap[namespaceKey], "2405555");
            }
            else
            {
                writer.WriteEncodedAttribute("A99", namespaceMap[namespaceKey], "2405555");
            }
            writer.EndElement();

            writer.StartElementInNamespace("240555", namespaceMap[namespaceKey]);
            checkBox.CheckedState.crk();
            writer.WriteEncodedAttribute("240555", namespaceMap[namespaceKey], string.Format("A9", checkBox.CheckedState.crk()));
            // The checked state's extra attribute is skipped when crj() is null or empty.
            if (!string.IsNullOrEmpty(checkBox.CheckedState.crj()))
            {
                writer.WriteEncodedAttribute("24055555", namespaceMap[namespaceKey], checkBox.CheckedState.crj());
            }
            writer.EndElement();

            writer.StartElementInNamespace("2405", namespaceMap[namespaceKey]);
            checkBox.UncheckedState.crk();
            writer.WriteEncodedAttribute("2405", namespaceMap[namespaceKey], string.Format("A9", checkBox.UncheckedState.crk()));
            // This test only rejects null, so an empty crj() here still writes an empty attribute,
            // unlike the checked-state test above.
            if (checkBox.UncheckedState.crj() != null)
            {
                writer.WriteEncodedAttribute("24055", namespaceMap[namespaceKey], checkBox.UncheckedState.crj());
            }
            writer.EndElement();
        }
    }

    /// <summary>
    /// LastValue becomes an attribute on the open wrapper only when it is non-empty. Each list item
    /// becomes a child element, in list order.
    /// </summary>
    private void WriteDropDownList(SdtDropDownList dropDownList)
    {
        if (!string.IsNullOrEmpty(dropDownList.LastValue))
        {
            writer.WriteFullAttribute("24034", "24034", namespaceMap["24034"], dropDownList.LastValue);
        }
        foreach (SdtListItem item in dropDownList.ListItems)
        {
            writer.StartElementInNamespace("1", namespaceMap["1"]);
            // Display text is omitted when it is null or empty, while the item's Value attribute
            // is always written.
            if (item.DisplayText != null && item.DisplayText != string.Empty)
            {
                writer.WriteFullAttribute("24032", "24032", namespaceMap["24032"], item.DisplayText);
            }
            writer.WriteFullAttribute("240312", "240312", namespaceMap["240312"], item.Value);
            writer.EndElement();
        }
    }

    /// <summary>
    /// Follows the same layout as WriteDropDownList, with different attribute keys. The nested
    /// checks amount to requiring a non-null, non-empty LastValue.
    /// </summary>
    private void WriteComboBox(SdtComboBox comboBox)
    {
        if (comboBox.LastValue != null)
        {
            if (!(comboBox.LastValue == string.Empty))
            {
                writer.WriteFullAttribute("24037", "24037", namespaceMap["24037"], comboBox.LastValue);
            }
        }
        // An empty ListItems collection leaves the wrapper with at most the last-value attribute
        // and no item children.
        foreach (SdtListItem item in comboBox.ListItems)
        {
            writer.StartElementInNamespace("1", namespaceMap["1"]);
            if (item.DisplayText != null && item.DisplayText != string.Empty)
            {
                writer.WriteFullAttribute("24039", "24039", namespaceMap["24039"], item.DisplayText);
            }
            writer.WriteFullAttribute("2403120", "2403120", namespaceMap["2403120"], item.Value);
            writer.EndElement();
        }
    }
}
