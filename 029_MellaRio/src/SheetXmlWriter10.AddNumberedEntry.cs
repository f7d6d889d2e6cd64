using System.Collections;
using System.Drawing;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter10
{
    private void AddNumberedEntry(int index, ArrayList entries)
    {
        int key = 1;
        FormulaParser2 entry = new FormulaParser2();
        entries.Add(entry);
        entry.Source = RecordTableEnumerator.GetString("", key) + index;
        entry.State = ErrorClass.Normal;
        ItemGroup group = new ItemGroup(ShapeKind6.TextBox, null);
        entry.Tokens.Add(group);
        ArrayList values = group.Parts;
        string[] pair = new string[2];
        pair[0] = RecordTableEnumerator.GetString("", key);
        pair[1] = RecordTableEnumerator.GetString("", key);
        values.Add(pair);
    }

    private void WriteTextProperties(Color fillColor, ElementRecord element, CellFormat2 format)
    {
        int key = 8;
        writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, GetCellValueText(element, false));
        double size = element.GetWidth();
        if (size != 0d)
        {
            double converted = SpreadsheetHelpers.ConvertPointsToCentimeters(sheet.Workbook, size);
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, converted.ToString() + RecordTableEnumerator.GetString("", key));
        }
        if (element.IsColorSet())
        {
            Color color = element.GetColor();
            if (color.Name != null)
            {
                Color current = element.GetColor();
                if (!current.IsEmpty)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, ToHexColor(element.GetColor()));
                }
            }
        }
        if (!fillColor.IsEmpty)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, ToHexColor(fillColor));
        }
        if (format != null)
        {
            if (format.GetMode() != 0 && !fillColor.IsEmpty)
            {
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, LookupHelpers.ToText(format.GetMode()));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
            }
        }
        double transparency = element.GetTransparency();
        if (transparency != 0d)
        {
            string opacity = ((1d - transparency) * 100d) + RecordTableEnumerator.GetString("", key);
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, opacity);
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, opacity);
        }
        writer.WriteEndElement();
    }

    private void WriteTextProperties(Color fillColor, ElementRecord element, CellFormat2 format, bool useValue)
    {
        int key = 16;
        writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, GetCellValueText(element, useValue));
        double size = element.GetWidth();
        if (size != 0d)
        {
            double converted = SpreadsheetHelpers.ConvertPointsToCentimeters(sheet.Workbook, size);
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, converted.ToString() + RecordTableEnumerator.GetString("", key));
        }
        if (element.IsColorSet())
        {
            Color color = element.GetColor();
            if (color.Name != null)
            {
                Color current = element.GetColor();
                if (!current.IsEmpty)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, ToHexColor(element.GetColor()));
                }
            }
        }
        if (!fillColor.IsEmpty)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, ToHexColor(fillColor));
        }
        if (format != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, LookupHelpers.ToText(format.GetMode()));
        }
        double transparency = element.GetTransparency();
        if (transparency != 0d)
        {
            string opacity = ((1d - transparency) * 100d) + RecordTableEnumerator.GetString("", key);
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, opacity);
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, opacity);
        }
        writer.WriteEndElement();
    }

    private string ToHexColor(Color color)
    {
        int key = 4;
        string red = System.Convert.ToString(color.R, 16).PadLeft(2, '0');
        string green = System.Convert.ToString(color.G, 16).PadLeft(2, '0');
        string blue = System.Convert.ToString(color.B, 16).PadLeft(2, '0');
        StringBuilder builder = new StringBuilder();
        builder.Append(RecordTableEnumerator.GetString("", key));
        builder.Append(red);
        builder.Append(green);
        builder.Append(blue);
        return builder.ToString();
    }

    private void WriteFontElement(FontInfo2 font)
    {
        int key = 11;
        writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, ToHexColor(font.Color()));
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, font.FontName());
        if (font.IsBold())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        }
        if (font.IsItalic())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        }
        if (font.UnderlineKind() == MellaRio.FontUnderlineType.Single)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        }
        string fontSize = font.IntegerSize() + RecordTableEnumerator.GetString("", key);
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, fontSize);
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, fontSize);
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, fontSize);
        writer.WriteEndElement();
    }

    private void WriteCategoryElement()
    {
        int key = 17;
        writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
        if (sheet.GetFunctionId() == FunctionId.Lookup || sheet.GetFunctionId() == FunctionId.Index || sheet.GetFunctionId() == FunctionId.Match)
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        }
        if (SpreadsheetHelpers.IsBooleanCategory(currentChar))
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        }
        if (SpreadsheetHelpers.IsErrorCategory(currentChar))
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        }
        if (SpreadsheetHelpers.IsDateCategory(currentChar))
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        }
        if (SpreadsheetHelpers.IsTextCategory(currentChar))
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        }
        else if (SpreadsheetHelpers.IsNumericCategory(currentChar))
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        }
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
        // SheetContext.IsOptionSet/GetOptionValue (a chart option written as true/false) are held nowhere; the ODS save is on no job path
#if MELLARIO_UNSETTLED_ODS_CHART_OPTION
        if (sheet.IsOptionSet())
        {
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, RecordTableEnumerator.GetString("", key));
            bool optionValue = sheet.GetOptionValue();
            writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), null, optionValue.ToString().ToLower());
        }
#endif
        writer.WriteEndElement();
    }
}
