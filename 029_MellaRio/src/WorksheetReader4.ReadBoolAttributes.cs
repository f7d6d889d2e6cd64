/*
 * Reads a format's border settings from SpreadsheetML markup in the main namespace.
 * ReadBoolAttributes takes the diagonalUp and diagonalDown flags from the current element.
 * ReadBorderElements walks that element's children and hands each diagonal child to ReadBorder,
 * which fills one border's color and line style. Both outer methods clear the include-border mark
 * again when the format's xf type is 0.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetReader4 : XlsObject
{
    private void ReadBoolAttributes(XmlReader reader, ExtendedFormat2 format)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (format == null)
            throw new ArgumentNullException("format");
        // An element without attributes leaves the format untouched, including its include-border
        // flag.
        if (reader.AttributeCount == 0)
            return;

        format.SetIncludeBorder(true);
        if (reader.MoveToAttribute("diagonalUp", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
        {
            format.SetDiagonalUp(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute("diagonalDown", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
        {
            format.SetDiagonalDown(XmlConvert.ToBoolean(reader.Value));
        }
        // Returns from the attribute to the element, so the caller's next Read or Skip starts at
        // the element.
        reader.MoveToElement();
        if (format.GetXfType() == 0)
        {
            format.SetIncludeBorder(false);
        }
    }

    private void ReadBorderElements(XmlReader reader, ExtendedFormat2 format)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (format == null)
            throw new ArgumentNullException("format");
        if (reader.IsEmptyElement)
            return;

        // Steps onto the first child; the loop stops at this element's end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "diagonal"
                && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
            {
                ReadBorder(reader, format);
            }
            // Advances past every child, including a diagonal that ReadBorder left on its start
            // element, so each child is visited once.
            reader.Skip();
        }
        // Runs after all children, so xf type 0 ends with include-border off even if ReadBorder
        // set it.
        if (format.GetXfType() == 0)
        {
            format.SetIncludeBorder(false);
        }
    }

    private void ReadBorder(XmlReader reader, ExtendedFormat2 format)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (format == null)
            throw new ArgumentNullException("format");
        if (reader.AttributeCount == 0)
            return;

        format.SetIncludeBorder(true);
        reader.MoveToAttribute("type", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        string lineType = reader.Value;
        // Defaults for absent style or weight attributes, so ParseLineStyle always gets both
        // values.
        string style = "none";
        string weight = "0";
        // The type's position in LineTypeNames is used as the BordersLineType key, so both must
        // list line types in the same order.
        int index = Array.IndexOf<string>(BorderStyleNames.LineTypeNames, lineType);
        IBorder border = format.GetBorders()[(BordersLineType)index];

        if (reader.MoveToAttribute("color", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
        {
            border.Color = ParseColor(reader.Value);
        }
        if (reader.MoveToAttribute("style", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
        {
            style = reader.Value;
        }
        if (reader.MoveToAttribute("weight", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
        {
            weight = reader.Value;
        }
        border.LineStyle = ParseLineStyle(style, weight);
        // Leaves the reader on the element for the caller's Skip.
        reader.MoveToElement();
    }
}
