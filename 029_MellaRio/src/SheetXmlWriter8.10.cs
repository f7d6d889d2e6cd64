/*
 * Serializes cell values, formula records, chart elements and text into XML through an
 * XmlTextWriter. Every method opens one element and closes it before returning, so the methods can
 * nest inside one another. WriteCellElement and WriteChartElement pass each contained value to
 * WriteCellValue and then add style properties through StylesheetWriter. WriteTextElement runs its
 * text through UnwrapFormulaText first. The asElement flag chooses between two element forms, and
 * it also decides whether data goes into child elements or into attributes.
 */
using System.Xml;

internal partial class SheetXmlWriter8
{
    /// <summary>
    /// Writes one value element. asElement chooses the element form and whether the text becomes a
    /// child element or an attribute. nested is true when the value is written inside
    /// WriteCellElement.
    /// </summary>
    private void WriteCellValue(System.Xml.XmlTextWriter writer, CellData3 cell, bool asElement, bool nested)
    {
        string typeName = null;
        string text = null;
        ValueKind3 kind;
        if (asElement)
        {
            writer.WriteStartElement("");
        }
        else
        {
            writer.WriteStartElement("");
        }
        if (!cell.IsEnabled)
        {
            writer.WriteAttributeString("", "");
        }
        // The type attribute comes from the mapper for the cell's kind. In attribute form, the
        // AutoMin and AutoMax kinds replace it with fixed text.
        typeName = CellTokenMapper.FormatOperatorText(cell.Kind());
        if (!asElement)
        {
            kind = cell.Kind();
            switch (kind)
            {
                case ValueKind3.AutoMin:
                    typeName = "";
                    break;
                case ValueKind3.AutoMax:
                    typeName = "";
                    break;
            }
        }
        writer.WriteAttributeString("", typeName);
        text = cell.Text;
        // A nested value of kind AutoMin, AutoMax, Min or Max gets only its attributes, and its
        // element is closed early with no text. Outside nesting, Min and Max swap the cell text
        // for a fixed string.
        if (nested)
        {
            if (cell.Kind() == ValueKind3.AutoMin
                || cell.Kind() == ValueKind3.AutoMax
                || cell.Kind() == ValueKind3.Min
                || cell.Kind() == ValueKind3.Max)
            {
                writer.WriteEndElement();
                return;
            }
        }
        else if (cell.Kind() == ValueKind3.Min || cell.Kind() == ValueKind3.Max)
        {
            text = "";
        }
        // When Text is null, no value is written, so the element holds only its attributes.
        if (text != null)
        {
            if (asElement)
            {
                writer.WriteStartElement("");
                writer.WriteString(text);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteAttributeString("", text);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a token's attributes and its two values. In element form it then adds colour elements
    /// and a style.
    /// </summary>
    private void WriteCellElement(System.Xml.XmlTextWriter writer, FormulaRecord2 record, bool asElement)
    {
        ArrayToken token = record.ReferenceNode();
        if (asElement)
        {
            writer.WriteStartElement("");
        }
        else
        {
            writer.WriteStartElement("");
        }
        // The full attribute set is written only for a literal-true record in element form.
        // Otherwise only minimum and maximum are written, and each is left out when it equals 10
        // or 90 in turn. For example, minimum 10 and maximum 75 writes only the maximum.
        if (record.IsLiteralTrue() && asElement)
        {
            writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(token.GetMinimum()));
            writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(token.GetMaximum()));
            if (token.GetPlacement() == 0)
            {
                writer.WriteAttributeString("", "");
            }
            if (token.GetFill().GetFillKind() == CellFlagKind.Solid)
            {
                writer.WriteAttributeString("", "");
            }
            if (token.GetKind() != 0)
            {
                writer.WriteAttributeString("", CellTokenMapper.ToDisplayName(token.GetKind()));
            }
            if (token.GetLine().GetSecondaryState() != FlagState.On)
            {
                writer.WriteAttributeString("", "");
            }
            if (token.GetLine().GetPrimaryState() == FlagState.On)
            {
                writer.WriteAttributeString("", "");
            }
            if (token.GetDirection() != 0)
            {
                writer.WriteAttributeString("", CellTokenMapper.ToDisplayName(token.GetDirection()));
            }
        }
        else
        {
            if (token.GetMinimum() != 10)
            {
                writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(token.GetMinimum()));
            }
            if (token.GetMaximum() != 90)
            {
                writer.WriteAttributeString("", CellTokenMapper.ToInvariantString(token.GetMaximum()));
            }
        }
        if (!token.IsEnabled())
        {
            writer.WriteAttributeString("", "");
        }
        // Both values are written nested, so a value of a min or max kind adds only its type.
        this.WriteCellValue(writer, token.GetFirstValue(), asElement, true);
        this.WriteCellValue(writer, token.GetSecondValue(), asElement, true);
        // In attribute form the alternate style ends the element, and the colour elements are
        // skipped.
        if (!asElement)
        {
            StylesheetWriter.WriteStyleProperties(writer, token.GetAlternateStyle(), "");
            writer.WriteEndElement();
            return;
        }
        // The fill colour is written only for a solid fill. The primary line colour is written
        // when its state is Off, and the secondary colour is written when the fill is solid and
        // the secondary state is not On.
        if (token.GetFill().GetFillKind() == CellFlagKind.Solid)
        {
            StylesheetWriter.WriteColorElement(writer, token.GetFill().GetColor(), "");
        }
        if (token.GetLine().GetPrimaryState() == FlagState.Off)
        {
            StylesheetWriter.WriteColorElement(writer, token.GetLine().GetPrimaryColor(), "");
        }
        if (token.GetFill().GetFillKind() == CellFlagKind.Solid && token.GetLine().GetSecondaryState() != FlagState.On)
        {
            StylesheetWriter.WriteColorElement(writer, token.GetLine().GetSecondaryColor(), "");
        }
        StylesheetWriter.WriteStyleProperties(writer, token.GetStyle(), "");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes up to three values in attribute form, not nested. The second is written only when
    /// HasSecondValue is true. The styles follow in reverse order: third, then second when
    /// SecondValue is not null, then first.
    /// </summary>
    private void WriteChartElement(System.Xml.XmlTextWriter writer, FormulaRecord2 record)
    {
        ChartElement element = record.FunctionNode();
        writer.WriteStartElement("");
        this.WriteCellValue(writer, element.FirstValue, false, false);
        if (element.HasSecondValue())
        {
            this.WriteCellValue(writer, element.SecondValue, false, false);
        }
        this.WriteCellValue(writer, element.ThirdValue, false, false);
        StylesheetWriter.WriteStyleProperties(writer, element.GetThirdStyle(), "");
        if (element.SecondValue != null)
        {
            StylesheetWriter.WriteStyleProperties(writer, element.GetSecondStyle(), "");
        }
        StylesheetWriter.WriteStyleProperties(writer, element.GetFirstStyle(), "");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the unwrapped text as the only content of one of two element forms.
    /// </summary>
    private void WriteTextElement(System.Xml.XmlTextWriter writer, string text, bool asElement)
    {
        if (asElement)
        {
            writer.WriteStartElement("");
        }
        else
        {
            writer.WriteStartElement("");
        }
        writer.WriteString(this.UnwrapFormulaText(text));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Null or empty input returns a fixed result. A leading '=' is stripped, so "=A1+2" becomes
    /// "A1+2", while a lone "=" returns the fixed result. Numeric text comes back unchanged, and
    /// any other text is wrapped between two fixed strings.
    /// </summary>
    private string UnwrapFormulaText(string text)
    {
        if (text == null)
        {
            return "";
        }
        if (text.Length == 0)
        {
            return "";
        }
        if (text[0] == '=')
        {
            if (text.Length != 1)
            {
                return text.Substring(1);
            }
            return "";
        }
        if (TextHelper.IsNumeric(text))
        {
            return text;
        }
        return "" + text + "";
    }

    /// <summary>
    /// Nests three elements, puts two fixed attributes on the middle one and writes the text inside
    /// the innermost. The three end calls close them in reverse order.
    /// </summary>
    private void WriteStringElement(System.Xml.XmlTextWriter writer, FormulaRecord2 record, string text)
    {
        writer.WriteStartElement("");
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteStartElement("");
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
