/*
 * Reads worksheet XML into in-memory models with a forward-only XmlTextReader. Each reader method
 * starts on an element's start tag and leaves the reader past that element, by Skip or
 * ReadEndElement, so the parent loops in ReadSection and ReadRecord can dispatch children by local
 * name without losing position. ReadSection sets a section's address and routes children to
 * ReadFilterColumn or to ReadRecord over section.Drawings; ReadRecord applies attributes to a
 * ScreenModel and expands each cell child through ReadCellValue into one or more FormulaCell2
 * entries.
 */
using System;
using System.Globalization;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader6
{
    private void ReadElement(XmlTextReader xmlReader)
    {
        // An element with no attributes has nothing to apply, so Skip consumes it whole, children
        // included.
        if (!xmlReader.HasAttributes)
        {
            xmlReader.Skip();
            return;
        }

        // ApplyDefaultSettings runs before any attribute is read, so attribute values are applied
        // after whatever it sets.
        ApplyDefaultSettings();
        EntryRecord record = Context.Format();

        while (xmlReader.MoveToNextAttribute())
        {
            // Only attributes without a namespace are read; prefixed ones are ignored.
            if (xmlReader.NamespaceURI != "")
                continue;

            // The checksum is parsed as hex with the invariant culture, so "1A2B" gives 6699;
            // non-hex text throws FormatException and values above FFFF throw OverflowException.
            // Each flag below receives the negation of IsBooleanText on its value, and the Base64
            // fields throw FormatException on malformed text.
            if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetChecksum(ushort.Parse(xmlReader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsVisibleFlag(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsEnabled(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsPinned(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsSealed(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsLocked(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsHidden(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsArchived(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsSystem(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsTemporary(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsCompressed(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsEncrypted(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsFavorite(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsDeleted(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsSigned(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetHasExtra(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.SetIsMarked(!EnumTextConverter2.IsBooleanText(xmlReader.Value));
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.GetStore().Title = xmlReader.Value;
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.GetStore().CodeBytes = Convert.FromBase64String(xmlReader.Value);
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.GetStore().Salt = Convert.FromBase64String(xmlReader.Value);
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                record.GetStore().Iterations = EnumTextConverter2.ParseInt(xmlReader.Value);
        }

        // MoveToElement returns from the last attribute to the owning element so that Skip moves
        // past the whole element.
        xmlReader.MoveToElement();
        xmlReader.Skip();
    }

    internal static void ReadRecord(XmlTextReader xmlReader, ScreenModel model)
    {
        // Attributes are read while the reader is still on the start tag.
        ReadAttributeValues(xmlReader, model);

        // A self-closing element has no children and no end tag, so it is skipped rather than
        // ended with ReadEndElement.
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        // Read steps from the start tag to the first child node.
        xmlReader.Read();

        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions to the
            // next content node.
            xmlReader.MoveToContent();

            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                // Every branch advances the reader past the current node; a branch that did not
                // would make this loop spin forever.
                if (xmlReader.LocalName == RecordTableEnumerator.b("", 16))
                    ReadCellValue(xmlReader, model);
                else
                    xmlReader.Skip();
            }
            else
            {
                xmlReader.Skip();
            }
        }

        // Consumes the closing tag, leaving the reader on the next sibling for the caller.
        xmlReader.ReadEndElement();
    }

    private static void ReadCellValue(XmlTextReader xmlReader, ScreenModel model)
    {
        if (!xmlReader.HasAttributes)
        {
            xmlReader.Skip();
            return;
        }

        // The cell starts with its constructor defaults; attributes absent from the element leave
        // those in place.
        FormulaCell2 cell = new FormulaCell2(model);
        string range = null;

        while (xmlReader.MoveToNextAttribute())
        {
            if (xmlReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                cell.Text = xmlReader.Value;
            }
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                cell.Area = EnumTextConverter2.IsBooleanText(xmlReader.Value) ? CellArea.All : CellArea.None;
            }
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                // A new CellFormat7 is filled via CopyFrom from the workbook format at the parsed
                // index, and that new object, not the workbook's instance, is passed to
                // SetFormula.
                int formatIndex = EnumTextConverter2.ParseInt(xmlReader.Value);
                CellFormat7 format = new CellFormat7(model.currentScreen.GetWorkbook());
                format.CopyFrom(model.currentScreen.GetWorkbook().GetFormats().GetFormat(formatIndex));
                cell.SetFormula(format);
            }
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                // Setting the column keeps the current row, and setting the row keeps the current
                // column, so the two attributes can arrive in either order.
                cell.SetRowColumn(cell.Row, EnumTextConverter2.ParseInt(xmlReader.Value));
            }
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                cell.SetRowColumn(EnumTextConverter2.ParseValueKind2(xmlReader.Value), cell.Column);
            }
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                // The range is only kept here; it decides after the loop whether and how many
                // cells are added.
                range = xmlReader.Value;
            }
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string kind = xmlReader.Value;
                // A kind value matching none of the four texts leaves Kind unchanged.
                if (kind == RecordTableEnumerator.b("", 17))
                    cell.Kind = CellType2.Number;
                else if (kind == RecordTableEnumerator.b("", 17))
                    cell.Kind = CellType2.String;
                else if (kind == RecordTableEnumerator.b("", 17))
                    cell.Kind = CellType2.Boolean;
                else if (kind == RecordTableEnumerator.b("", 17))
                    cell.Kind = CellType2.Error;
            }
        }

        // Without a range the cell is dropped and the element skipped, so nothing is added to the
        // model.
        if (range == null)
        {
            xmlReader.MoveToElement();
            xmlReader.Skip();
            return;
        }

        model.AddEntry(cell);
        RangeBounds bounds = EnumTextConverter2.ParseRange(range);

        int index;
        int last;
        // The locked state picks the X bounds, otherwise the Y bounds. With FirstY 3 and LastY 5
        // the original cell takes position 3 and copies take 4 and 5, three entries in all; if
        // last is not above index, only the original is added.
        if (cell.Context.IsLocked)
        {
            index = bounds.FirstX;
            last = bounds.LastX;
        }
        else
        {
            index = bounds.FirstY;
            last = bounds.LastY;
        }

        cell.Position = index;

        while (index < last)
        {
            index++;
            FormulaCell2 copy = new FormulaCell2(model);
            // Each copy takes the original's settings through CopyFrom and then gets its own
            // position.
            copy.CopyFrom(cell);
            copy.Position = index;
            model.AddEntry(copy);
        }

        xmlReader.MoveToElement();
        xmlReader.Skip();
    }

    /// <summary>
    /// Applies the model-level attributes before its cells are read.
    /// </summary>
    private static void ReadAttributeValues(XmlTextReader xmlReader, ScreenModel model)
    {
        if (!xmlReader.HasAttributes)
        {
            xmlReader.Skip();
            return;
        }

        while (xmlReader.MoveToNextAttribute())
        {
            if (xmlReader.LocalName == RecordTableEnumerator.b("", 13))
                model.IsEnabled = EnumTextConverter2.IsBooleanText(xmlReader.Value);
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 13))
                model.IsLocked = EnumTextConverter2.IsBooleanText(xmlReader.Value);
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 13))
                model.CurrentRegion = EnumTextConverter2.ParseRange(xmlReader.Value);
            else if (xmlReader.LocalName == RecordTableEnumerator.b("", 13))
                model.label = xmlReader.Value;
        }

        // Unlike the other readers this stops on the element without skipping, so ReadRecord can
        // still test IsEmptyElement and read the children.
        xmlReader.MoveToElement();
    }

    internal static void ReadSection(XmlTextReader xmlReader, CellRangeState section)
    {
        // The address attribute is required; a missing one throws CriteriaException with
        // MissingAttribute before the section is changed.
        string address = xmlReader.GetAttribute(RecordTableEnumerator.b("", 7), "");
        if (address == null)
            throw new CriteriaException(StatusCode.MissingAttribute, RecordTableEnumerator.b("", 7));

        section.SetAddress(address);

        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        // Read steps into the children; each is either handled by a nested reader or skipped, then
        // ReadEndElement consumes the closing tag.
        xmlReader.Read();

        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();

            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                    ReadFilterColumn(xmlReader, section);
                else if (xmlReader.LocalName == RecordTableEnumerator.b("", 7))
                    ReadRecord(xmlReader, section.Drawings);
                else
                    xmlReader.Skip();
            }
            else
            {
                xmlReader.Skip();
            }
        }

        xmlReader.ReadEndElement();
    }
}
