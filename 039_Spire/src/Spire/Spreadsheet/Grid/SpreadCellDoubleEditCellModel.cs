/*
 * Converts between edit text and double values for a spreadsheet grid cell. Parsing accepts any
 * NumberStyles under a NumberFormatInfo, and formatting uses composite format strings returned by
 * DecryptString.
 */
using System.Linq;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellDoubleEditCellModel : SpreadCellNumericEditCellModel<SpreadCellDoubleEditCellRenderer>
    {
        protected override string ApplyFormat(string text, System.Globalization.NumberFormatInfo nfi)
        {
            double num;
            string str2;

            num = 0.0;
            str2 = string.Empty;
            // Text that fails to parse yields an empty string rather than the original text.
            if (double.TryParse(text, System.Globalization.NumberStyles.Any, nfi, out num))
            {
                str2 = string.Format(nfi, XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5), new object[] { num });
            }

            return str2;
        }

        protected override object GetEditValue(GridStyleInfo style, string text)
        {
            double num = 0.0;

            // Parses with the style's own NumberFormat; if that fails, the base model supplies the
            // value instead.
            if (double.TryParse(text, System.Globalization.NumberStyles.Any, style.NumberFormat, out num))
            {
                return num;
            }
            return base.GetEditValue(style, text);
        }

        public override string GetDisplayText(GridStyleInfo style, object value)
        {
            System.Globalization.NumberFormatInfo nfi;

            // When the style lacks its own number format, the format from q(false) is used.
            if (style.HasNumberFormat)
            {
                nfi = style.NumberFormat;
            }
            else
            {
                nfi = style.q(false).NumberFormat;
            }
            // The value is formatted as passed, without being parsed or converted to double first.
            return string.Format(nfi, XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 19), new object[] { value });
        }

        public SpreadCellDoubleEditCellModel()
        {
        }
    }
}
