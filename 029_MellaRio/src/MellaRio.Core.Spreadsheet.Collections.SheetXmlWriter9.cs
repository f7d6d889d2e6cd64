/*
 * Writes spreadsheet formatting records as XML through an XmlTextWriter, with each method opening
 * and closing its own elements so the caller receives balanced output. WriteSourceElement writes
 * attributes from the cell's Criteria format, then emits the minimum and maximum rules through
 * WriteCursorElement, then colours. WriteSeriesElement emits two or three values from the cell's
 * Ranges through the same helper. WriteTextElement runs text through NormalizeText before writing
 * it. The class keeps no shared state between calls.
 */
using System.Xml;
using MellaRio;

internal partial class SheetXmlWriter9
{
    /// <summary>
    /// Writes one value as an element. It marks disabled values, writes the kind text as an
    /// attribute, and writes the value text as a child element when extended or as an attribute
    /// otherwise.
    /// </summary>
    private void WriteCursorElement(XmlTextWriter writer, CellValue3 value,
        bool extended, bool skipBoundValue)
    {
        string name;
        string text;
        if (extended)
        {
            writer.WriteStartElement("");
        }
        else
        {
            writer.WriteStartElement("");
        }
        if (!value.IsEnabled)
        {
            writer.WriteAttributeString("", "");
        }
        // Non-extended output replaces the converted name for the two automatic kinds with fixed
        // text. Every other kind keeps the FormatOrientation result.
        name = EnumTextConverter2.FormatOrientation(value.Kind());
        if (!extended)
        {
            switch (value.Kind())
            {
                case ValueKind3.AutomaticMinimum:
                    name = "";
                    break;
                case ValueKind3.AutomaticMaximum:
                    name = "";
                    break;
            }
        }
        writer.WriteAttributeString("", name);
        text = value.Text;
        // With skipBoundValue, the four bound kinds stop after the kind attribute and Text is
        // ignored. Without it, LowestValue and HighestValue get empty text, so some text is
        // written even when Text was null.
        if (skipBoundValue)
        {
            if (value.Kind() == ValueKind3.AutomaticMinimum
                || value.Kind() == ValueKind3.AutomaticMaximum
                || value.Kind() == ValueKind3.LowestValue
                || value.Kind() == ValueKind3.HighestValue)
            {
                // The early return skips the final WriteEndElement, so the element must be closed
                // here to keep the output balanced.
                writer.WriteEndElement();
                return;
            }
        }
        else if (value.Kind() == ValueKind3.LowestValue
            || value.Kind() == ValueKind3.HighestValue)
        {
            text = "";
        }
        // Null text writes neither a child element nor an attribute, leaving only the kind.
        if (text != null)
        {
            if (extended)
            {
                writer.WriteStartElement("");
                writer.WriteString(text.ToString());
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteAttributeString("", text.ToString());
            }
        }
        writer.WriteEndElement();
    }

    private void WriteSourceElement(XmlTextWriter writer, FormulaCell3 cell,
        bool extended)
    {
        DataBarFormat format = cell.Criteria;
        if (extended)
        {
            writer.WriteStartElement("");
        }
        else
        {
            writer.WriteStartElement("");
        }
        // Both conditions are required. Extended output without an inline value falls into the
        // else branch, exactly like non-extended output.
        if (cell.HasInlineValue() && extended)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(format.MinimumLength()));
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(format.MaximumLength()));
            if (format.FillType() == LinkMode.Solid)
            {
                writer.WriteAttributeString("", "");
            }
            if (format.Conditions().Palette == PageOrder.Solid)
            {
                writer.WriteAttributeString("", "");
            }
            if (format.Direction() != LockMode.Context)
            {
                writer.WriteAttributeString("", EnumTextConverter2.FormatResultState(format.Direction()));
            }
            if (format.Ranges().GetPrimaryEffect() != CfvoKind.SameAsPositive)
            {
                writer.WriteAttributeString("", "");
            }
            if (format.Ranges().GetSecondaryEffect() == CfvoKind.SameAsPositive)
            {
                writer.WriteAttributeString("", "");
            }
            if (format.AxisPosition() != MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarAxisPosition.DataBarAxisAutomatic)
            {
                writer.WriteAttributeString("", EnumTextConverter2.FormatDataBarAxisPosition(format.AxisPosition()));
            }
        }
        else
        {
            // The lengths are written only when they differ from 10 and 90. For example, minimum
            // 10 and maximum 50 writes only the maximum attribute.
            if (format.MinimumLength() != 10)
            {
                writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(format.MinimumLength()));
            }
            if (format.MaximumLength() != 90)
            {
                writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(format.MaximumLength()));
            }
        }
        if (!format.ShowValue())
        {
            writer.WriteAttributeString("", "");
        }
        // The cursor children come after every attribute of this element, because XmlTextWriter
        // rejects attributes once content has started. The minimum rule precedes the maximum, and
        // skipBoundValue drops text for bound kinds.
        this.WriteCursorElement(writer, format.MinimumRule(), extended, true);
        this.WriteCursorElement(writer, format.MaximumRule(), extended, true);
        // Extended output writes up to four colours selected by the palette and the two effects.
        // Non-extended output writes only the fill colour.
        if (extended)
        {
            if (format.Conditions().Palette == PageOrder.Solid)
            {
                WorksheetXmlWriter2.WriteColorAttribute(writer, format.Conditions().Settings, "");
            }
            if (format.Ranges().GetSecondaryEffect() == CfvoKind.Color)
            {
                WorksheetXmlWriter2.WriteColorAttribute(writer, format.Ranges().GetSecondaryPaint(), "");
            }
            // The primary paint needs both a solid palette and a primary effect other than
            // SameAsPositive.
            if (format.Conditions().Palette == PageOrder.Solid
                && format.Ranges().GetPrimaryEffect() != CfvoKind.SameAsPositive)
            {
                WorksheetXmlWriter2.WriteColorAttribute(writer, format.Ranges().GetPrimaryPaint(), "");
            }
            WorksheetXmlWriter2.WriteColorAttribute(writer, format.BorderColorObject(), "");
        }
        else
        {
            WorksheetXmlWriter2.WriteColorAttribute(writer, format.FillColorObject(), "");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the style values without skipping bound values, so LowestValue and HighestValue
    /// entries get empty text. The header value depends on HasCustomStyles, while the back colour
    /// depends on HeaderStyleValue being non-null.
    /// </summary>
    private void WriteSeriesElement(XmlTextWriter writer, FormulaCell3 cell)
    {
        CellStyle4 style;
        style = cell.Ranges;
        writer.WriteStartElement("");
        this.WriteCursorElement(writer, style.NormalStyleValue, false, false);
        if (style.HasCustomStyles())
        {
            this.WriteCursorElement(writer, style.HeaderStyleValue, false, false);
        }
        this.WriteCursorElement(writer, style.TotalStyleValue, false, false);
        WorksheetXmlWriter2.WriteColorAttribute(writer, style.ForeColorRecords, "");
        if (style.HeaderStyleValue != null)
        {
            WorksheetXmlWriter2.WriteColorAttribute(writer, style.BackColorRecords, "");
        }
        WorksheetXmlWriter2.WriteColorAttribute(writer, style.BorderColorRecords, "");
        writer.WriteEndElement();
    }

    private void WriteTextElement(XmlTextWriter writer, string text,
        bool extended)
    {
        if (extended)
        {
            writer.WriteStartElement("");
        }
        else
        {
            writer.WriteStartElement("");
        }
        writer.WriteString(this.NormalizeText(text));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Null and empty input both give the empty string. A leading '=' is stripped, so "=A1+1"
    /// becomes "A1+1" and "=" alone becomes empty. Numeric literals pass through unchanged, and
    /// anything else is concatenated between two fixed strings.
    /// </summary>
    private string NormalizeText(string text)
    {
        if (text == null)
        {
            return "";
        }
        if (text.Length == 0)
        {
            return "";
        }
        // The '=' test runs before the numeric test, so "=5" returns "5" through the strip path.
        if (text[0] == '=')
        {
            if (text.Length != 1)
            {
                return text.Substring(1);
            }
            return "";
        }
        if (SpreadsheetUtilities.IsNumericLiteral(text))
        {
            return text;
        }
        return "" + text + "";
    }

    /// <summary>
    /// Writes three nested elements with the value as text in the innermost one, closing them in
    /// reverse order.
    /// </summary>
    private void WriteValueElement(XmlTextWriter writer, FormulaCell3 cell,
        string value)
    {
        writer.WriteStartElement("");
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteStartElement("");
        writer.WriteString(value);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
