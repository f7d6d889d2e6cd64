/*
 * Reads workbook-level XML into a CellEntry through nested reader methods that all move the cursor
 * the same way: an empty element is skipped, otherwise the reader steps into the children, skips
 * non-element nodes, picks a handler by the child's local name and finally consumes the end tag.
 * ReadSheetProperties2 handles the outer element, passing sheets to ReadDataSection, which passes
 * each sheet to ReadFormatValue, and writeProtection to ReadStringElement. ReadProtectionOptions
 * and ReadConditionalFormat fill format and formula settings from child text, with ReadStringArray
 * collecting text slots for formula children. Every branch must move the reader past its child
 * element, or a loop would never reach the closing tag.
 */
using System;
using System.Xml;

internal partial class WorksheetXmlReader2
{
    /// <summary>
    /// Expects the reader on the parent's start tag and leaves it just past the matching end tag.
    /// Flags here are only ever set to true, so a missing attribute or any other value keeps what
    /// the entry already held.
    /// </summary>
    private void ReadSheetProperties2(XmlTextReader reader, CellEntry entry)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        // The loop stops at the parent's end tag; unknown children are skipped whole, so
        // same-named elements nested deeper are never handled at this level.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "sheets")
            {
                ReadDataSection(reader, entry);
            }
            else if (reader.LocalName == "calcPr")
            {
                // Only the exact text "1" sets the flag; "true" or "0" leave IsOverflowing
                // unchanged.
                if (reader.MoveToAttribute("xr:revisionPtr") && reader.Value == "1")
                {
                    entry.IsOverflowing = true;
                }
                reader.Skip();
            }
            else if (reader.LocalName == "workbookPr")
            {
                if (reader.MoveToAttribute("definedNames") && reader.Value == "1")
                {
                    entry.IsCollapsed = true;
                }
                reader.Skip();
            }
            else if (reader.LocalName == "writeProtection")
            {
                ReadStringElement(reader, entry);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the parent's end tag so the caller's loop resumes on the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Each fileSharing child is resolved to a CellRange6 through the relationships chain, and a
    /// later one overwrites the binding set by an earlier one.
    /// </summary>
    private void ReadStringElement(XmlTextReader reader, CellEntry entry)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "fileSharing")
            {
                // ReadElementString reads the text and moves past the end tag, so the loop
                // advances without a Skip.
                string text = reader.ReadElementString();
                CellRange6 range = relationships.ptj().jvi().ResolveAddress(text);
                entry.EventBinding = range;
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Every sheet child is handed to ReadFormatValue with the same entry, so values from a later
    /// sheet overwrite those from an earlier one.
    /// </summary>
    private void ReadDataSection(XmlTextReader reader, CellEntry entry)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "sheet")
            {
                ReadFormatValue(reader, entry);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private void ReadFormatValue(XmlTextReader reader, CellEntry entry)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "fullCalcOnLoad")
            {
                ColorValue2 color = ColorParser.Read(reader, new BindingCollection());
                // A color is read from each fullCalcOnLoad child, but it becomes the foreground
                // color only when it is not a system color and the current fill kind is Solid;
                // otherwise it is dropped.
                if (!color.IsSystem() && entry.FormatData().mxi().aygw() == FillKind.Solid)
                {
                    entry.FormatData().mxi().GetFontHandler().foregroundColors = color;
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private void ReadProtectionOptions(XmlTextReader reader, CellEntry entry)
    {
        // The standard info is created before the empty-element check, so even an empty element
        // leaves the border handler holding a CellFormat4.
        WorkbookEncryption encryption = entry.FormatData().mxi().GetBorderHandler();
        if (encryption.GetStandardInfo() == null)
        {
            encryption.SetStandardInfo(new CellFormat4());
        }
        CellFormat4 info = encryption.GetStandardInfo();

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "extLst")
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    info.Fill = EnumTextConverter2.ParseAlignmentMode2(value);
                }
            }
            else if (reader.LocalName == "xr:uid")
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    info.Scale = EnumTextConverter2.ParseDouble(value);
                }
            }
            else if (reader.LocalName == "publicationGuid")
            {
                string value = ReadStringValue(reader);
                // This and the next two flags are true for any value other than the empty string,
                // null included; only empty text sets them false.
                info.IsItalic = value != "";
            }
            else if (reader.LocalName == "userView")
            {
                string value = ReadStringValue(reader);
                info.IsLocked = value != "";
            }
            else if (reader.LocalName == "userDoesNotHave")
            {
                string value = ReadStringValue(reader);
                info.IsWrapped = value != "";
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private void ReadConditionalFormat(XmlTextReader reader, CellEntry entry)
    {
        // Default target: when secondary settings already exist, values go to the primary ones;
        // when PeekSecondaryFormulaSettings returns null, they go to SecondaryFormulaSettings.
        CellFormulaSettings settings = null;
        if (entry.PeekSecondaryFormulaSettings() != null)
        {
            settings = entry.PrimaryFormulaSettings;
        }
        else
        {
            settings = entry.SecondaryFormulaSettings;
        }

        // No empty-element check is made, so the caller is expected to position the reader on a
        // start tag that has content.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "extLst")
            {
                // An extLst child switches the target, "1" to secondary and any other value to
                // primary. It affects only children that follow it, so element order decides which
                // settings receive later values.
                string kind = ReadStringValue(reader);
                if (kind == "1")
                {
                    settings = entry.SecondaryFormulaSettings;
                }
                else
                {
                    settings = entry.PrimaryFormulaSettings;
                }
            }
            else if (reader.LocalName == "refersTo")
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    settings.SetAlignment(EnumTextConverter2.ParseUnit(value));
                }
            }
            else if (reader.LocalName == "value")
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    settings.Kind = EnumTextConverter2.ParseFormat(value);
                }
            }
            else if (reader.LocalName == "mnemonicStr" && !reader.IsEmptyElement)
            {
                // If reading slot 0 throws, the catch falls back to slot 1, and any failure there
                // is swallowed, leaving FormulaText unchanged. Empty mnemonicStr elements fall
                // through to the final Skip.
                string[] parts = ReadStringArray(reader);
                try
                {
                    if (parts[0] != null)
                    {
                        settings.FormulaText = parts[0];
                    }
                }
                catch
                {
                    try
                    {
                        if (parts[1] != null)
                        {
                            settings.FormulaText = parts[1];
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == "." && !reader.IsEmptyElement)
            {
                // Same fallback as for FormulaText, applied to ArrayFormulaText.
                string[] parts = ReadStringArray(reader);
                try
                {
                    if (parts[0] != null)
                    {
                        settings.ArrayFormulaText = parts[0];
                    }
                }
                catch
                {
                    try
                    {
                        if (parts[1] != null)
                        {
                            settings.ArrayFormulaText = parts[1];
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == "bitShortHex")
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    settings.Width = EnumTextConverter2.ParseDouble(value);
                }
            }
            else if (reader.LocalName == "tips")
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    // The value "1" clears Locked and any other non-null value sets it.
                    settings.Locked = value != "1";
                }
            }
            else if (reader.LocalName == "definedName" && !reader.IsEmptyElement)
            {
                // Elements inside definedName are added to the collection of whichever settings
                // are the current target.
                ReadSectionBody(reader, settings.Elements);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private string[] ReadStringArray(XmlTextReader reader)
    {
        // Four slots, the last preset to "" and the rest null until a child fills them.
        string[] values = new string[4];
        values[3] = "";
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Empty child elements are skipped along with non-element nodes, so they never reach
            // ReadTagArray or ReadRichTextRuns.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "tagArray" || reader.LocalName == "tagList" || reader.LocalName == "tags")
            {
                // A tag-list child replaces the whole array, so text stored in slot 0 by an
                // earlier richText or text child is lost.
                values = ReadTagArray(reader);
            }
            else if (reader.LocalName == "richText" || reader.LocalName == "text")
            {
                // ReadRichTextRuns receives the current array, which may already hold slots filled
                // by an earlier tag-list child, and its result goes to slot 0.
                values[0] = ReadRichTextRuns(reader, values);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the parent's end tag before returning, so the caller's loop continues on the
        // next sibling.
        reader.ReadEndElement();
        return values;
    }
}
