/*
 * Emits XML elements for a cell's color style, a font entry, sheet properties and view options
 * through the shared xmlWriter, reading from the worksheet field, the ShapeRoot member and the
 * objects passed in. Each Write method opens one element, adds attributes only when their
 * condition holds, and closes it, so a caller must call it where an element may appear in the
 * current XML position. WriteColorValue is the shared helper that turns a Color into a prefixed
 * hex string for both color-style writers and the font writer. WriteViewOptions lets
 * WriteFormatAttributes and WriteValueAttribute add to its open element before closing it.
 */
using System;
using System.Drawing;
using System.Text;

internal partial class SheetXmlWriter9
{
    /// <summary>
    /// Writes one element for a styled color. Attributes are added in a fixed order: cell text, a
    /// width-derived value, the source color, the color argument, the format, and then the
    /// aoiv-derived pair.
    /// </summary>
    private void WriteColorStyle(Color color, StyleSource2 source, CellFormat9 format)
    {
        // The element name and each attribute's prefix and local name come from
        // RecordTableEnumerator.b, and the namespace argument is null throughout.
        xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("EG\x0014", 1));
        // GetCellText is called with nested set to false here, while WriteColorStyleNested
        // forwards its own flag.
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("EF\x0017", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("EF\x0017", 1), null, GetCellText(source, false));
        // A zero aoja value writes no attribute. Any other value goes through PointsToCentimeters
        // with the worksheet's workbook. It is then written with double.ToString, which follows
        // the current culture's number format, followed by a fixed suffix.
        double width = source.aoja();
        if (width != 0.0)
        {
            double centimeters = FormulaReferenceHelper.PointsToCentimeters(worksheet.Workbook(), width);
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("IJK", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("IJK", 1), null, centimeters.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("KGE", 1));
        }
        // The color from aois is written only when aojk holds and that color has a non-null Name
        // and is not empty; all three conditions are required.
        if (source.aojk())
        {
            if (source.aois().Name != null && !source.aois().IsEmpty)
            {
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("III", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("III", 1), null, WriteColorValue(source.aois()));
            }
        }
        // Color.Empty is skipped, so passing it as the color argument suppresses this attribute.
        if (!color.IsEmpty)
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("III", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("III", 1), null, WriteColorValue(color));
        }
        if (format != null)
        {
            // When format is present, a Kind of 0 or an empty color argument writes a fixed
            // literal. EnumTextConverter.Format is reached only for a non-zero kind together with
            // a non-empty color.
            if (format.Kind() == 0 || color.IsEmpty)
            {
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("III", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("III", 1), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("III", 1));
            }
            else
            {
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DIK", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DIK", 1), null, EnumTextConverter.Format(format.Kind()));
            }
        }
        // A non-zero aoiv value v becomes (1 - v) * 100 plus a suffix, and the same text goes to
        // two attributes. For v = 0.25 the number part is 75, and for v = 1 it is 0. Nothing
        // clamps v, so v = 1.5 gives -50.
        double transparency = source.aoiv();
        if (transparency != 0.0)
        {
            string text = ((1.0 - transparency) * 100.0) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("JG", 1);
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("IJK", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("IJK", 1), null, text);
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DIK", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DIK", 1), null, text);
        }
        // Every attribute above belongs to the element opened at the start of the method, so new
        // attributes must be added before this call.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Variant of WriteColorStyle that forwards nested to GetCellText. When format is non-null, it
    /// always writes EnumTextConverter.Format of its Kind, with no special case for a zero kind or
    /// an empty color. The width, source color, color argument and aoiv-derived pair follow the
    /// same rules as in WriteColorStyle.
    /// </summary>
    private void WriteColorStyleNested(Color color, StyleSource2 source, CellFormat9 format, bool nested)
    {
        xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null, GetCellText(source, nested));
        double num = source.aoja();
        if (num != 0.0)
        {
            double num2 = FormulaReferenceHelper.PointsToCentimeters(worksheet.Workbook(), num);
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null, num2.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        if (source.aojk())
        {
            if (source.aois().Name != null && !source.aois().IsEmpty)
            {
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null, WriteColorValue(source.aois()));
            }
        }
        if (!color.IsEmpty)
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null, WriteColorValue(color));
        }
        if (format != null)
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null, EnumTextConverter.Format(format.Kind()));
        }
        double num3 = source.aoiv();
        if (num3 != 0.0)
        {
            string text = ((1.0 - num3) * 100.0) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null, text);
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null, text);
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Despite its name this writes nothing. It returns a prefix string followed by the R, G and B
    /// bytes as lowercase hex, and the alpha channel is ignored. For R=255, G=8, B=0 the result is
    /// the prefix plus ff0800.
    /// </summary>
    private string WriteColorValue(Color color)
    {
        // Convert.ToString with base 16 gives a single digit for values below 16, so PadLeft keeps
        // each channel at exactly two characters; without it 8 would appear as 8 instead of 08.
        string value = Convert.ToString(color.R, 16).PadLeft(2, '0');
        string value2 = Convert.ToString(color.G, 16).PadLeft(2, '0');
        string value3 = Convert.ToString(color.B, 16).PadLeft(2, '0');
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        stringBuilder.Append(value);
        stringBuilder.Append(value2);
        stringBuilder.Append(value3);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes one font element. The font color, via WriteColorValue, and the font name are always
    /// written. Fixed-value attribute groups follow for bold and italic (three attributes each) and
    /// for single underline (two), and the size comes last.
    /// </summary>
    private void WriteStyleEntry(FontFormat font)
    {
        xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, WriteColorValue(font.Color()));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, font.FontName());
        if (font.IsBold())
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (font.IsItalic())
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        // FontFamily() is compared with UnderlineStyle.Single. Only that value adds the underline
        // attributes; any other returned value adds none.
        if (font.FontFamily() == UnderlineStyle.Single)
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        // The size text is FontSizePoints followed by a fixed suffix using default number
        // formatting, so 11 becomes 11 plus the suffix. That same text is written to three
        // attributes.
        string text = font.FontSizePoints() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, text);
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, text);
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null, text);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the sheet-properties element. A Layout of Reference, Name or Area adds one attribute,
    /// and several FormulaReferenceHelper predicates on ShapeRoot each add their own attributes.
    /// Two attributes are written in every case, and pti() gates a final pair.
    /// </summary>
    private void WriteSheetProperties()
    {
        xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        if (worksheet.Layout() == TokenKind3.Reference || worksheet.Layout() == TokenKind3.Name || worksheet.Layout() == TokenKind3.Area)
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        // ShapeRoot is tested against each predicate independently, so several of these attributes
        // can appear on the same element.
        if (FormulaReferenceHelper.IsLogicalKind(ShapeRoot))
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        if (FormulaReferenceHelper.IsSeparatorKind(ShapeRoot))
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        if (FormulaReferenceHelper.IsFlagKind(ShapeRoot))
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        // IsSpecialKind is consulted only when IsFunctionKind is false, so a ShapeRoot that
        // satisfies both gets only the function attribute.
        if (FormulaReferenceHelper.IsFunctionKind(ShapeRoot))
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        else if (FormulaReferenceHelper.IsSpecialKind(ShapeRoot))
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        // bool.ToString yields True or False, and ToLower turns the AutoSize value into true or
        // false for the attribute text.
        if (worksheet.pti())
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            bool autoSize = worksheet.AutoSize();
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, autoSize.ToString().ToLower());
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the view-options element for a cell. IsOperatorKind on the worksheet's Layout selects
    /// which attribute carries the hidden state, and cell.IsHidden() picks between two values for
    /// it.
    /// </summary>
    private void WriteViewOptions(CellProperties cell)
    {
        xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        if (FormulaReferenceHelper.IsOperatorKind(worksheet.Layout()))
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, cell.IsHidden() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }
        else
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, cell.IsHidden() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }
        // These two calls run while the element is still open, so what they write attaches to it.
        // Moving them after WriteEndElement would place their output outside this element.
        WriteFormatAttributes(cell);
        WriteValueAttribute(worksheet.TopBorder());
        xmlWriter.WriteEndElement();
    }
}
