/*
 * Writes XML through the shared writer field, taking every element name, attribute name and fixed
 * value from CellsColor.b with a per-method integer key. WriteSheetData walks a node list and
 * merges each run of consecutive records that StylesDiffer judges equal into one element, adding a
 * repeat count when the run is longer than one. The remaining methods write empty or nearly empty
 * elements, or return a name picked by key and, in GetColumnName, by the cellChar field.
 */
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetXmlWriter2 {
    /// <summary>
    /// Example with record styles A, A, B: index 0 opens an element, index 1 raises repeat to 2,
    /// index 2 writes repeat 2, closes it and opens a new one, and the end closes that one without
    /// a count.
    /// </summary>
    private void WriteSheetData(Cell2 A_0) {
        int key = 0;
        NodeList items = A_0.xbm();
        if (items == null)
        {
            return;
        }
        // An empty list returns before any element is opened, so no unmatched WriteEndElement is
        // written.
        if (items.TotalCount() < 1)
        {
            return;
        }
        // A null previous makes StylesDiffer return true, so the first record always opens an
        // element.
        CellRecord2 previous = null;
        int count = items.TotalCount();
        int repeat = 1;
        for (int index = 0; index < count; index++)
        {
            CellRecord2 current = items.acuk(index);
            if (!this.StylesDiffer(previous, current))
            {
                repeat++;
            }
            else
            {
                // Index 0 has no open run to close, so this step runs only from the second run on.
                if (index != 0)
                {
                    if (repeat > 1)
                    {
                        writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, repeat.ToString());
                    }
                    writer.WriteEndElement();
                    repeat = 1;
                }
                if (index + 1 <= count)
                {
                    writer.WriteStartElement(CellsColor.b("", key));
                    // Each run's attribute takes its value from attributeValues at cachedString26
                    // + A_0.xer() + index, which is the run's first record.
                    writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, (string)attributeValues[cachedString26 + A_0.xer() + index]);
                }
            }
            previous = current;
        }
        // The last run is still open after the loop, so its count and end tag are written here.
        if (repeat > 1)
        {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, repeat.ToString());
        }
        if (count > 0)
        {
            writer.WriteEndElement();
        }
    }
    /// <summary>
    /// Records match only when the font colour, the fill colour and iir().ailj() are all equal, and
    /// a change in any of them starts a new run.
    /// </summary>
    private bool StylesDiffer(CellRecord2 A_0, CellRecord2 A_1) {
        if (A_0 == null)
        {
            return true;
        }
        Color fontColor = A_1.iit().lkd();
        if (!fontColor.Equals(A_0.iit().lkd()))
        {
            return true;
        }
        Color fillColor = A_1.iir().GetColor();
        if (!fillColor.Equals(A_0.iir().GetColor()))
        {
            return true;
        }
        return A_1.iir().ailj() != A_0.iir().ailj();
    }
    /// <summary>
    /// A child element is written when either awix or awiw is true, and the second attribute only
    /// when awix is true and awiw is false.
    /// </summary>
    private void WriteStyleElement(CellValue3 A_0) {
        int key = 8;
        writer.WriteStartElement(CellsColor.b("", key));
        bool hasChild = false;
        if (A_0.awix())
        {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
            if (!A_0.awiw())
            {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
            }
            hasChild = true;
        }
        else if (A_0.awiw())
        {
            hasChild = true;
        }
        if (hasChild)
        {
            A_0.awiy();
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    private void WriteOptionalTag(CellValue4 A_0) {
        int key = 10;
        if (A_0 == null)
        {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteEndElement();
    }
    private void WriteNamedTag(bool A_0, SessionContext A_1) {
        int key = 12;
        string name;
        if (A_0)
        {
            name = CellsColor.b("", key);
        }
        else
        {
            name = CellsColor.b("", key);
        }
        writer.WriteStartElement(name);
        writer.WriteEndElement();
    }
    private void WriteEmptyTag(CellValue4 A_0) {
        int key = 11;
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteEndElement();
    }
    private string GetColumnName() {
        int key = 15;
        CellChar kind = cellChar;
        if (kind == CellChar.Kind45)
        {
            return CellsColor.b("", key);
        }
        if (kind == CellChar.Kind48)
        {
            return CellsColor.b("", key);
        }
        // Kind71 and Kind72 share one branch, and every other kind falls through to the final
        // return.
        switch (kind)
        {
            case CellChar.Kind71:
            case CellChar.Kind72:
                return CellsColor.b("", key);
        }
        return CellsColor.b("", key);
    }
    private string GetSheetElementName() {
        int key = 9;
        return CellsColor.b("", key);
    }
    private string GetStyleElementName() {
        int key = 16;
        return CellsColor.b("", key);
    }
    private string GetDefaultElementName() {
        int key = 0;
        return CellsColor.b("", key);
    }
}
