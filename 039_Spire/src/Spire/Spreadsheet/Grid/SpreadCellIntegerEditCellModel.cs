/*
 * Converts the text typed into an integer edit cell into a long value and into a formatted display
 * string. ExtractDigits scans the text only up to the first occurrence of a decrypted marker
 * string, and keeps just the digits and the negative-sign characters. ApplyFormat and GetEditValue
 * both filter their input through ExtractDigits and then call long.TryParse. ApplyFormat uses a
 * clone of the format with zero decimal digits. GetEditValue instead sets zero decimal digits on
 * the style's own format and calls the base class when parsing fails.
 */
using System;
using XamlGeneratedNamespace;
using System.Globalization;
using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Represents a data model for integer in-place edit cells. 
    /// </summary>
    class SpreadCellIntegerEditCellModel : SpreadCellNumericEditCellModel<SpreadCellIntegerEditCellRenderer>
    {
        protected string ExtractDigits(string text, System.Globalization.NumberFormatInfo format)
        {
            string digits;
            digits = string.Empty;
            int length;
            length = text.Length;
            // The scan stops at the first occurrence of the marker, so nothing from the marker
            // onward is kept.
            if (text.Contains(GeneratedInternalTypeHelper.DecryptString("z.", 10)))
            {
                length = text.IndexOf(GeneratedInternalTypeHelper.DecryptString("z.", 10));
            }
            for (int i = 0; i < length; i++)
            {
                char c;
                c = text[i];
                // Characters are kept in their original order, and group separators are dropped.
                // For example, "-1,234" with the sign "-" becomes "-1234", while "12-3" stays
                // "12-3" and TryParse then rejects it.
                if (char.IsDigit(c) || format.NegativeSign.Contains(c.ToString()))
                {
                    digits = string.Concat(digits, c);
                }
            }
            return digits;
        }
        protected override string ApplyFormat(string text, System.Globalization.NumberFormatInfo format)
        {
            // The clone leaves the caller's format unchanged while decimal digits are forced to
            // zero for the output.
            System.Globalization.NumberFormatInfo integerFormat = format.Clone() as System.Globalization.NumberFormatInfo;
            integerFormat.NumberDecimalDigits = 0;
            text = ExtractDigits(text, integerFormat);
            long value;
            if (long.TryParse(text, out value))
            {
                return value.ToString(GeneratedInternalTypeHelper.DecryptString("AR", 1), integerFormat);
            }
            // When parsing fails, the result is a fixed decrypted string rather than the filtered
            // text.
            return GeneratedInternalTypeHelper.DecryptString("=c=\u001c", 1);
            
        }
        protected override object GetEditValue(Spire.Spreadsheet.Grid.GridStyleInfo style, string formText)
        {
            long value;
            if (style.NumberFormat != null)
                style.NumberFormat.NumberDecimalDigits = 0;
            formText = ExtractDigits(formText, style.NumberFormat);
            value = long.MinValue;
            if (long.TryParse(formText, out value))
                return value;
            // The base class is reached when the filtered text is empty or is not a valid long.
            return base.GetEditValue(style, formText);
        }
    }
}
