/*
 * Reads worksheet view settings from an XmlReader into an XlsWorksheet. ReadSheetView walks the
 * children of the current element and matches each by local name and namespace. For each match it
 * stores a parsed value on the sheet, sets a flag because the element is present, or hands off to
 * a nested reader such as ReadSheetViewList, ReadPageSetupElement or ReadSheetVisibility.
 * ReadSheetViewList does the same for header/footer, print option and page margin children. Each
 * reader expects the XmlReader to be on its parent element, only moves it forward, and writes
 * every parsed value straight onto the shared sheet object.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BorderReader : XlsObject
{
    /// <summary>
    /// Fills view settings on sheet from the children of the element the reader is on. Each child
    /// is checked against a fixed sequence of name and namespace tests in order, so several tests
    /// can run against the same node within one pass.
    /// </summary>
    private void ReadSheetView(XmlReader localReader, XlsWorksheet sheet)
    {
        int key = 7;
        // Null arguments are rejected before the reader is moved at all.
        if (localReader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // MoveToElement returns from an attribute to its owning element, so IsEmptyElement
        // describes the element itself; for a self-closing element nothing is read and the sheet
        // is left unchanged, including the zoom default below.
        localReader.MoveToElement();
        if (localReader.IsEmptyElement)
        {
            return;
        }
        localReader.Read();
        // This default is applied only when the element has children; a matching child later in
        // the loop overwrites it with its parsed value.
        sheet.ZoomScalePageBreakView = 60;
        while (localReader.NodeType != XmlNodeType.EndElement)
        {
            if (localReader.LocalName == RecordTableEnumerator.b("\x0002‬", key) && localReader.NamespaceURI == RecordTableEnumerator.b("\x0001‫\x06e6οຮஂ൦꭮‬⁮た⹰∲ᵴ⍶ॸ\x0000ⱺĽªֆ४", key))
            {
                localReader.Read();
                // Parsed case-insensitively by ExcelColors member name; text naming no member
                // makes Enum.Parse throw ArgumentException.
                sheet.TabKnownColor = (ExcelColors)Enum.Parse(typeof(ExcelColors), localReader.Value, true);
                localReader.Skip();
            }
            if (localReader.LocalName == RecordTableEnumerator.b("", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                ReadSheetViewList(localReader, sheet);
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\x0010v", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                localReader.Read();
                // Read moves onto the child's text node, whose Value is converted;
                // XmlConvert.ToUInt16 throws FormatException on non-numeric text and
                // OverflowException outside 0 to 65535, for example on "70000".
                sheet.ActivePane = XmlConvert.ToUInt16(localReader.Value);
                localReader.Skip();
            }
            if (localReader.LocalName == RecordTableEnumerator.b("", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                ReadPageSetupElement(localReader, sheet);
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\x000e5", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                localReader.Read();
                sheet.HorizontalSplit = XmlConvert.ToUInt16(localReader.Value);
                localReader.Skip();
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\x0011Y", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                localReader.Read();
                sheet.FirstVisibleRow = XmlConvert.ToUInt16(localReader.Value);
                localReader.Skip();
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\x000f\x0014", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                localReader.Read();
                // Stored on the sheet's WindowTwo object rather than on the sheet itself.
                sheet.WindowTwo.TopRow = XmlConvert.ToUInt16(localReader.Value);
                localReader.Skip();
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\r%", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                localReader.Read();
                sheet.VerticalSplit = XmlConvert.ToUInt16(localReader.Value);
                localReader.Skip();
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\x0012V", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                localReader.Read();
                sheet.FirstVisibleColumn = XmlConvert.ToUInt16(localReader.Value);
                localReader.Skip();
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\b£", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                // Presence alone sets the flag; the element's content is not read.
                sheet.WindowTwo.IsFrozen = true;
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\x0006È", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                sheet.WindowTwo.IsFrozenNoSplit = true;
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\x0004w", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                sheet.DisplayPageBreaks = true;
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\x0007)", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                localReader.Read();
                sheet.ZoomScalePageBreakView = XmlConvert.ToInt32(localReader.Value);
                localReader.Skip();
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\x0003U", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                // Only the preview mode can be set here; without this element ViewMode keeps
                // whatever value the sheet already had.
                sheet.ViewMode = MellaRio.ViewMode.Preview;
            }
            if (localReader.LocalName == RecordTableEnumerator.b("ÿ7ŉ", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                localReader.Read();
                // The same value goes to both Zoom and ZoomScaleNormal; for example, content "85"
                // sets both to 85.
                sheet.Zoom = XmlConvert.ToInt32(localReader.Value);
                sheet.ZoomScaleNormal = sheet.Zoom;
                localReader.Skip();
            }
            if (localReader.LocalName == RecordTableEnumerator.b("\x0013\u0014", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                Read_SheetView_sheetView(localReader, sheet);
            }
            // Each pass ends here: either the visibility reader consumes the current element, or
            // Skip moves past the current node.
            if (localReader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadSheetVisibility(localReader, sheet);
            }
            else
            {
                localReader.Skip();
            }
        }
    }

    /// <summary>
    /// Maps the element's text to a WorksheetVisibility by its position in BorderLineNames.awqd. If
    /// the text equals the entry at index 1, the visibility becomes the enum member whose value is
    /// 1. Array.IndexOf compares strings exactly and case-sensitively.
    /// </summary>
    private void ReadSheetVisibility(XmlReader localReader, XlsWorksheet sheet)
    {
        int key = 3;
        if (localReader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\x0014\x0016", key));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // ReadElementContentAsString consumes the whole element and leaves the reader on the node
        // after its end tag.
        string value = localReader.ReadElementContentAsString();
        int index = Array.IndexOf<string>(BorderLineNames.awqd, value);
        if (index < 0)
        {
            // Text not found in the table raises XmlException instead of leaving Visibility
            // unchanged.
            throw new XmlException();
        }
        sheet.Visibility = (WorksheetVisibility)index;
    }

    /// <summary>
    /// Dispatches each child of the current element to the header/footer, print options or page
    /// margins reader, all of which write into the same sheet.
    /// </summary>
    private void ReadSheetViewList(XmlReader localReader, XlsWorksheet sheet)
    {
        int key = 8;
        if (localReader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        localReader.MoveToElement();
        // A self-closing element has no children, so the method returns with the reader still on
        // that element.
        if (localReader.IsEmptyElement)
        {
            return;
        }
        localReader.Read();
        while (localReader.NodeType != XmlNodeType.EndElement)
        {
            if ((localReader.LocalName == RecordTableEnumerator.b("", key) || localReader.LocalName == RecordTableEnumerator.b("", key)) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                ReadHeaderFooter(localReader, sheet);
            }
            if (localReader.LocalName == RecordTableEnumerator.b("", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                ReadPrintOptions(localReader, sheet);
            }
            if (localReader.LocalName == RecordTableEnumerator.b("", key) && localReader.NamespaceURI == RecordTableEnumerator.b("", key))
            {
                ReadPageMargins(localReader, sheet);
            }
            // Skip runs after every child, whether or not a nested reader handled it.
            localReader.Skip();
        }
    }
}
