/*
 * Turns border, font and alignment settings into XML elements on the class's shared writer, with
 * every element and attribute name taken from CellsColor.b calls. Each writer method opens one
 * element, adds attributes only for the settings that are present, and closes it, so the methods
 * can be called one after another. Colours pass through ColorToHex, and lengths pass through
 * NumberFormatter7.ConvertUnits using the unit reported by cellContext.
 */
using System;
using System.Text;
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetXmlWriter2
{
    #region Border

    /// <summary>
    /// Writes one border element from the cell value, an outer colour and an optional fill, always
    /// formatting the value in non-HTML mode.
    /// </summary>
    private void WriteBorderElement(Color color, CellValue4 value, CellFillStyle fill)
    {
        const string i = "";
        writer.WriteStartElement(CellsColor.b(i, 12));
        writer.WriteAttributeString(CellsColor.b(i, 12), CellsColor.b(i, 12), null, FormatCellValue(value, false));
        // A width of exactly zero writes no width attribute at all.
        double width = value.GetWidth();
        if (width != 0)
        {
            // Converts the width into the context's current unit before it is written, then
            // appends the suffix from CellsColor.b.
            double converted = NumberFormatter7.ConvertUnits(cellContext.GetUnit(), width);
            writer.WriteAttributeString(CellsColor.b(i, 12), CellsColor.b(i, 12), null,
                                        converted.ToString() + CellsColor.b(i, 12));
        }
        // The value's own colour is written only if it is flagged as set, has a name and is not
        // Color.Empty. All three checks must pass.
        if (value.IsColorSet())
        {
            Color valueColor = value.GetColor();
            if (valueColor.Name != null)
            {
                Color valueColor1 = value.GetColor();
                if (!valueColor1.IsEmpty)
                {
                    writer.WriteAttributeString(CellsColor.b(i, 12), CellsColor.b(i, 12), null, ColorToHex(value.GetColor()));
                }
            }
        }
        // The outer colour is written after the value's colour and is checked on its own, so a
        // border can get both colour attributes.
        if (!color.IsEmpty)
        {
            writer.WriteAttributeString(CellsColor.b(i, 12), CellsColor.b(i, 12), null, ColorToHex(color));
        }
        if (fill != null)
        {
            // When there is no dash style (0) or no outer colour, a fixed string goes out in place
            // of a converted dash style.
            if (fill.GetDashStyle() == 0 || color.IsEmpty)
            {
                writer.WriteAttributeString(CellsColor.b(i, 12), CellsColor.b(i, 12), null, CellsColor.b(i, 12));
            }
            else
            {
                writer.WriteAttributeString(CellsColor.b(i, 12), CellsColor.b(i, 12), null,
                                            NumberFormatHelper.DashStyleToString(fill.GetDashStyle()));
            }
        }
        // Transparency is turned into a percentage opacity. For example, 0.25 gives 75 plus the
        // suffix, and 0 skips the attribute.
        double transparency = value.GetTransparency();
        if (transparency != 0)
        {
            // string.Concat formats the double with the current culture, so the decimal separator
            // can change between machines.
            string opacity = string.Concat((object)((1d - transparency) * 100d), (object)CellsColor.b(i, 12));
            // The same opacity string fills two attributes.
            writer.WriteAttributeString(CellsColor.b(i, 12), CellsColor.b(i, 12), null, opacity);
            writer.WriteAttributeString(CellsColor.b(i, 12), CellsColor.b(i, 12), null, opacity);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Works like WriteBorderElement, but passes isHtml through to FormatCellValue. When a fill is
    /// given, it always writes the converted dash style, even for style 0 or an empty outer colour.
    /// </summary>
    private void WriteBorderElementWithFlag(Color color, CellValue4 value, CellFillStyle fill, bool isHtml)
    {
        const string i = "";
        writer.WriteStartElement(CellsColor.b(i, 4));
        writer.WriteAttributeString(CellsColor.b(i, 4), CellsColor.b(i, 4), null, FormatCellValue(value, isHtml));
        double width = value.GetWidth();
        if (width != 0)
        {
            double converted = NumberFormatter7.ConvertUnits(cellContext.GetUnit(), width);
            writer.WriteAttributeString(CellsColor.b(i, 4), CellsColor.b(i, 4), null,
                                        converted.ToString() + CellsColor.b(i, 4));
        }
        if (value.IsColorSet())
        {
            Color valueColor = value.GetColor();
            if (valueColor.Name != null)
            {
                Color valueColor1 = value.GetColor();
                if (!valueColor1.IsEmpty)
                {
                    writer.WriteAttributeString(CellsColor.b(i, 4), CellsColor.b(i, 4), null, ColorToHex(value.GetColor()));
                }
            }
        }
        if (!color.IsEmpty)
        {
            writer.WriteAttributeString(CellsColor.b(i, 4), CellsColor.b(i, 4), null, ColorToHex(color));
        }
        if (fill != null)
        {
            // With no fill, no dash attribute is written.
            writer.WriteAttributeString(CellsColor.b(i, 4), CellsColor.b(i, 4), null,
                                        NumberFormatHelper.DashStyleToString(fill.GetDashStyle()));
        }
        double transparency = value.GetTransparency();
        if (transparency != 0)
        {
            // Uses the same opacity math as WriteBorderElement: (1 - transparency) * 100 followed
            // by the suffix.
            string opacity = string.Concat((object)((1d - transparency) * 100d), (object)CellsColor.b(i, 4));
            writer.WriteAttributeString(CellsColor.b(i, 4), CellsColor.b(i, 4), null, opacity);
            writer.WriteAttributeString(CellsColor.b(i, 4), CellsColor.b(i, 4), null, opacity);
        }
        writer.WriteEndElement();
    }

    #endregion

    /// <summary>
    /// Builds a six-digit lowercase hex RGB string after a prefix from CellsColor.b. Alpha is
    /// ignored. For example, R=255, G=0, B=10 gives the prefix followed by ff000a.
    /// </summary>
    private string ColorToHex(Color color)
    {
        // PadLeft keeps one-digit components at two characters, so 10 becomes 0a and not a.
        string red = Convert.ToString(color.R, 16).PadLeft(2, '0');
        string green = Convert.ToString(color.G, 16).PadLeft(2, '0');
        string blue = Convert.ToString(color.B, 16).PadLeft(2, '0');
        StringBuilder builder = new StringBuilder();
        builder.Append(CellsColor.b("", 19));
        builder.Append(red);
        builder.Append(green);
        builder.Append(blue);
        return builder.ToString();
    }

    #region Fonts

    /// <summary>
    /// Writes one font element with colour and name always present, then sets of fixed attributes
    /// added by the style flags.
    /// </summary>
    private void WriteLineStyleElement(ExcelFont font)
    {
        const string i = "";
        writer.WriteStartElement(CellsColor.b(i, 13));
        writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, ColorToHex(font.GetColor()));
        writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, font.FontName());
        // Bold adds three fixed attributes and italic adds three more. A font that is neither gets
        // none of these.
        if (font.IsBold())
        {
            writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, CellsColor.b(i, 13));
            writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, CellsColor.b(i, 13));
            writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, CellsColor.b(i, 13));
        }
        if (font.IsItalic())
        {
            writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, CellsColor.b(i, 13));
            writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, CellsColor.b(i, 13));
            writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, CellsColor.b(i, 13));
        }
        // Only a double underline writes attributes. Other underline kinds add nothing here.
        if (font.UnderlineKind() == MellaRio.FontUnderlineType.Double)
        {
            writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, CellsColor.b(i, 13));
            writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, CellsColor.b(i, 13));
        }
        // The integer font size plus a suffix is written into three attributes, so a 12-point font
        // repeats the same size string three times.
        string size = string.Concat((object)font.IntegerSize(), (object)CellsColor.b(i, 13));
        writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, size);
        writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, size);
        writer.WriteAttributeString(CellsColor.b(i, 13), CellsColor.b(i, 13), null, size);
        writer.WriteEndElement();
    }

    #endregion

    /// <summary>
    /// Writes an alignment element from the cell kind and the wrap settings held in the class
    /// state.
    /// </summary>
    private void WriteAlignmentElement()
    {
        const string i = "";
        writer.WriteStartElement(CellsColor.b(i, 19));
        // Text boxes, callouts and notes get one extra fixed attribute. Other cell kinds skip it.
        if (cellContext.GetCellChar() == CellChar.TextBox
            || cellContext.GetCellChar() == CellChar.Callout
            || cellContext.GetCellChar() == CellChar.Note)
        {
            writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, CellsColor.b(i, 19));
        }
        if (NumberFormatter7.IsVerticalText(cellChar))
        {
            writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, CellsColor.b(i, 19));
        }
        if (NumberFormatter7.IsRotated(cellChar))
        {
            writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, CellsColor.b(i, 19));
        }
        if (NumberFormatter7.IsStacked(cellChar))
        {
            writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, CellsColor.b(i, 19));
            writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, CellsColor.b(i, 19));
        }
        // Top alignment takes precedence over bottom, and if neither applies no vertical-position
        // attribute is written.
        if (NumberFormatter7.IsTopAligned(cellChar))
        {
            writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, CellsColor.b(i, 19));
        }
        else if (NumberFormatter7.IsBottomAligned(cellChar))
        {
            writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, CellsColor.b(i, 19));
        }
        // These two attributes are written for every cell, whatever its kind or alignment.
        writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, CellsColor.b(i, 19));
        writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, CellsColor.b(i, 19));
        // Wrap attributes appear only when a wrap setting exists, and the flag is written as
        // lowercase true or false.
        if (cellContext.HasWrapSetting())
        {
            writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, CellsColor.b(i, 19));
            bool wrap = cellContext.IsWrapText();
            writer.WriteAttributeString(CellsColor.b(i, 19), CellsColor.b(i, 19), null, wrap.ToString().ToLower());
        }
        writer.WriteEndElement();
    }
}
