/*
 * Reads a worksheet's view and print settings from XML into an XlsWorksheet. ParseSheetView walks
 * the children of the current element and tests each one against a namespace and local name. A
 * match either parses the element's text into a sheet property, sets a flag, or passes the reader
 * to another parser such as ParseSheetViewChildren, ReadSheetView or ReadPageSetup.
 * ParseSheetViewChildren does the same one level down for header/footer, page setup and margin
 * elements. ParseVisibility maps element text to a WorksheetVisibility by its position in a name
 * table.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader4 : XlsObject
{
    private void ParseSheetView(XmlReader reader, XlsWorksheet sheet)
    {
        // This key is passed to every RecordTableEnumerator.b call in this method.
        int key = 4;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // MoveToElement returns from an attribute to its owning element, so IsEmptyElement tests
        // the element itself; an empty element has no children, and no sheet property is changed.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Read steps onto the first child; the loop then runs until the reader reaches an end
        // element.
        reader.Read();
        // The page-break-view zoom defaults to 60 and keeps that value unless the matching zoom
        // child below replaces it.
        sheet.ZoomScalePageBreakView = 60;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // The checks are separate ifs, not an else chain, so after one branch moves the
            // reader, the later checks test whatever node it now sits on.
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                // Read moves into the element's text node, whose Value is parsed; Skip then moves
                // past the rest of the element.
                reader.Read();
                // Enum.Parse ignores case here; a name that is not in ExcelColors throws
                // ArgumentException.
                sheet.TabKnownColor = (ExcelColors)Enum.Parse(typeof(ExcelColors), reader.Value, true);
                reader.Skip();
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                this.ParseSheetViewChildren(reader, sheet);
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                reader.Read();
                // XmlConvert.ToUInt16 throws on non-numeric text or on values outside 0 to 65535.
                sheet.ActivePane = XmlConvert.ToUInt16(reader.Value);
                reader.Skip();
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                this.ReadSheetView(reader, sheet);
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                reader.Read();
                sheet.HorizontalSplit = XmlConvert.ToUInt16(reader.Value);
                reader.Skip();
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                reader.Read();
                sheet.FirstVisibleRow = XmlConvert.ToUInt16(reader.Value);
                reader.Skip();
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                reader.Read();
                sheet.WindowTwo.TopRow = XmlConvert.ToUInt16(reader.Value);
                reader.Skip();
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                reader.Read();
                sheet.VerticalSplit = XmlConvert.ToUInt16(reader.Value);
                reader.Skip();
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                reader.Read();
                sheet.FirstVisibleColumn = XmlConvert.ToUInt16(reader.Value);
                reader.Skip();
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                // The flag is set by the element's presence alone; its content is not read, and
                // the final else skips the element.
                sheet.WindowTwo.IsFrozen = true;
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                sheet.WindowTwo.IsFrozenNoSplit = true;
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                sheet.DisplayPageBreaks = true;
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                reader.Read();
                // This overwrites the default of 60 set before the loop.
                sheet.ZoomScalePageBreakView = XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                sheet.ViewMode = ViewMode.Preview;
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                reader.Read();
                sheet.Zoom = XmlConvert.ToInt32(reader.Value);
                // The same value is stored as both the current zoom and the normal-view zoom.
                sheet.ZoomScaleNormal = sheet.Zoom;
                reader.Skip();
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                this.ReadPageSetup(reader, sheet);
            }
            // Only the local name is checked here, with no namespace test. Every other node is
            // skipped, which is what moves the loop past flag elements and unrecognized ones.
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                this.ParseVisibility(reader, sheet);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ParseVisibility(XmlReader reader, XlsWorksheet sheet)
    {
        int index;
        int key = 9;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // ReadElementContentAsString returns the element's text and leaves the reader past its end
        // tag.
        string str = reader.ReadElementContentAsString();
        // The string's index in BorderStyleNames.awnv is cast to WorksheetVisibility, so the array
        // order must match the enum's values. A string that is not in the array throws
        // XmlException.
        if ((index = Array.IndexOf<string>(BorderStyleNames.awnv, str)) < 0)
        {
            throw new XmlException();
        }
        sheet.Visibility = (WorksheetVisibility)index;
    }

    private void ParseSheetViewChildren(XmlReader reader, XlsWorksheet sheet)
    {
        int key = 14;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Elements with either of two local names under one namespace go to ReadHeaderFooter.
            if (((reader.LocalName == RecordTableEnumerator.b("", key)) || (reader.LocalName == RecordTableEnumerator.b("", key))) && (reader.NamespaceURI == RecordTableEnumerator.b("", key)))
            {
                this.ReadHeaderFooter(reader, sheet);
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                this.ReadPageSetup2(reader, sheet);
            }
            if ((reader.NamespaceURI == RecordTableEnumerator.b("", key)) && (reader.LocalName == RecordTableEnumerator.b("", key)))
            {
                this.ReadPageMargins(reader, sheet);
            }
            // Skip runs on every pass, even after a helper has handled an element, so the loop
            // moves on whether or not any check matched.
            reader.Skip();
        }
    }
}
