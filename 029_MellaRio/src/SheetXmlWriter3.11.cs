/*
 * Writes parts of a formula cell into an XML sheet stream as nested elements with attributes.
 * WriteCell and WriteTerm each open one element, fill it with attributes and child nodes taken
 * from the cell's ArrayFormula or Validation data, and then close it with their own
 * WriteEndElement. Each element and attribute name comes from CellsColor.b with a key set in the
 * method. StripFormulaPrefix prepares formula text before WriteTextElement writes it, and
 * WriteCustomElement writes a fixed three-level nest around the caller's text.
 */
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetXmlWriter3
{
    /// <summary>
    /// The extended flag picks the element name. Extended output writes the full attribute set only
    /// when the cell is also in special mode; otherwise only the two numeric settings that differ
    /// from their defaults are written.
    /// </summary>
    private void WriteCell(XmlTextWriter writer, FormulaCell cell, bool extended)
    {
        int key = 6;
        ArrayFormulaBlock block = cell.ArrayFormula();
        if (extended)
        {
            writer.WriteStartElement(CellsColor.b("\x94C9\x6103\xE537\x4014", key));
        }
        else
        {
            writer.WriteStartElement(CellsColor.b("\xB4C9\x6103", key));
        }

        // Special mode takes effect only together with extended output, so a special cell written
        // without it goes to the default-skipping branch below.
        if (cell.IsSpecialMode() && extended)
        {
            writer.WriteAttributeString(CellsColor.b("\xF4EE\xAFCD\x690A\xE66E\x78F0", key), ValueConverter4.adtj(block.ayls()));
            writer.WriteAttributeString(CellsColor.b("\xF4EE\xAFCD\x690A\xE66E\x78F0", key), ValueConverter4.adtj(block.aylt()));
            // This flag attribute is written only when ayll is exactly zero.
            if (block.ayll() == 0)
            {
                writer.WriteAttributeString(CellsColor.b("\xB4C9\x6103\xE537", key), CellsColor.b("\xB4C9\x6103", key));
            }
            if (block.ayln().qlf() == DataKind.qkb)
            {
                writer.WriteAttributeString(CellsColor.b("\xF4EE\xAFCD\x690A", key), CellsColor.b("\xD4D9\x5EFB", key));
            }
            if ((int)block.aylm() != 0)
            {
                writer.WriteAttributeString(CellsColor.b("\xD4D9\x5EFB\xEA76\x7227", key), ValueConverter4.adru(block.aylm()));
            }
            if (block.aylo().akqs() != ColorMode.adkv)
            {
                writer.WriteAttributeString(CellsColor.b("\x94C9\x6103\xE537", key), CellsColor.b("\x94C9\x6103\xE537\x4014", key));
            }
            if (block.aylo().akqt() == ColorMode.adkv)
            {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if ((int)block.aylk() != 0)
            {
                writer.WriteAttributeString(CellsColor.b("\xD4D9\x5EFB", key), ValueConverter4.adru(block.aylk()));
            }
        }
        else
        {
            // Default values are left out: an ayls of 10 writes nothing, while 12 writes its
            // converted value; aylt is skipped only when it is 90.
            if (block.ayls() != 10)
            {
                writer.WriteAttributeString(CellsColor.b("\xF4EE\xAFCD\x690A\xE66E\x78F0", key), ValueConverter4.adtj(block.ayls()));
            }
            if (block.aylt() != 90)
            {
                writer.WriteAttributeString(CellsColor.b("\xB4C9\x6103\xE537\x4014", key), ValueConverter4.adtj(block.aylt()));
            }
        }

        if (!block.aylu())
        {
            writer.WriteAttributeString(CellsColor.b("\xB4C9\x6103", key), CellsColor.b("\xD4D9\x5EFB", key));
        }
        // The child nodes come after all attributes, because XmlTextWriter rejects an attribute
        // once element content has started, so moving any attribute write below this point would
        // throw.
        this.WriteNodeElement(writer, block.ayli(), extended, true);
        this.WriteNodeElement(writer, block.aylp(), extended, true);

        // Extended output adds up to four child elements, chosen by data kind and colour mode;
        // non-extended output always adds exactly one.
        if (extended)
        {
            if (block.ayln().qlf() == DataKind.qkb)
            {
                ElementWriter.ayyh(writer, block.ayln().qle(), CellsColor.b("\x94C9\x6103\xE537\x4014\xC3D9", key));
            }
            if (block.aylo().akqt() == 0)
            {
                ElementWriter.ayyh(writer, block.aylo().akqu(), CellsColor.b("\xF4EE\xAFCD\x690A\xE66E\x78F0", key));
            }
            // This child needs both the qkb data kind and a mode other than adkv, the same two
            // conditions that gate separate attributes above.
            if (block.ayln().qlf() == DataKind.qkb && block.aylo().akqs() != ColorMode.adkv)
            {
                ElementWriter.ayyh(writer, block.aylo().akqq(), CellsColor.b("\xF4EE\xAFCD\x690A\xE66E\x78F0", key));
            }
            ElementWriter.ayyh(writer, block.aylh(), CellsColor.b("\xF4EE\xAFCD\x690A\xE66E\x78F0", key));
        }
        else
        {
            ElementWriter.ayyh(writer, block.aylr(), CellsColor.b("\x94C9\x6103\xE537\x4014\xC3D9\xADDA", key));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the cell's Validation data. The aylw node is written only when aymd() is true, but
    /// the aymm child further down is written whenever aylw is non-null, so the two checks use
    /// different conditions.
    /// </summary>
    private void WriteTerm(XmlTextWriter writer, FormulaCell cell)
    {
        int key = 16;
        BorderList borders = cell.Validation();
        writer.WriteStartElement(CellsColor.b("\x84C9\x6103\xE537\x4014\xC3D9\xADDA", key));
        this.WriteNodeElement(writer, borders.aylv, false, false);
        if (borders.aymd())
        {
            this.WriteNodeElement(writer, borders.aylw, false, false);
        }
        this.WriteNodeElement(writer, borders.aylx, false, false);
        ElementWriter.ayyh(writer, borders.ayml(), CellsColor.b("\xD4D9\x5EFB\xEA76\x7227\xAA44", key));
        if (borders.aylw != null)
        {
            ElementWriter.ayyh(writer, borders.aymm(), CellsColor.b("\xD4D9\x5EFB\xEA76\x7227", key));
        }
        ElementWriter.ayyh(writer, borders.aymk(), CellsColor.b("", key));
        writer.WriteEndElement();
    }

    /// <summary>
    /// The alternate flag only selects the element name; the content is always the formula after
    /// StripFormulaPrefix has processed it.
    /// </summary>
    private void WriteTextElement(XmlTextWriter writer, string formula, bool alternate)
    {
        int key = 16;
        if (alternate)
        {
            writer.WriteStartElement(CellsColor.b("", key));
        }
        else
        {
            writer.WriteStartElement(CellsColor.b("\xB4C9\x6103", key));
        }
        writer.WriteString(this.StripFormulaPrefix(formula));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Removes a leading '=', so "=A1+1" becomes "A1+1". Null yields an empty string, while empty
    /// input or a lone '=' yields the key-13 string from CellsColor.b. A formula that fails
    /// NameValidator.adjx is wrapped between two such strings; one that passes is returned
    /// unchanged.
    /// </summary>
    private string StripFormulaPrefix(string formula)
    {
        int key = 13;
        if (formula == null)
        {
            return "";
        }
        if (formula.Length == 0)
        {
            return CellsColor.b("", key);
        }
        // The '=' check runs before validation, so a formula starting with '=' is never wrapped.
        if (formula[0] == '=')
        {
            if (formula.Length == 1)
            {
                return CellsColor.b("", key);
            }
            return formula.Substring(1);
        }
        if (!NameValidator.adjx(formula))
        {
            return CellsColor.b("", key) + formula + CellsColor.b("", key);
        }
        return formula;
    }

    /// <summary>
    /// Writes three nested elements with two attributes on the middle one and the text inside the
    /// innermost; the three WriteEndElement calls close them innermost first.
    /// </summary>
    private void WriteCustomElement(XmlTextWriter writer, FormulaCell cell, string text)
    {
        int key = 13;
        writer.WriteStartElement(CellsColor.b("\xB4C9\x6103\xE537\x4014\xC3D9\xADDA\xED93", key));
        writer.WriteStartElement(CellsColor.b("\xB4C9\x6103\xE537\x4014\xC3D9\xADDA\xED93\x6AF8", key));
        writer.WriteAttributeString(CellsColor.b("\x94C9\x6103\xE537\x4014\xC3D9\xADDA\xED93\x6AF8\xE3C6", key), CellsColor.b("\xD4D9\x5EFB\xEA76\x7227\xAA44\x7050", key));
        writer.WriteAttributeString(CellsColor.b("\x84C9\x6103\xE537\x4014\xC3D9\xADDA\xED93\x6AF8", key), CellsColor.b("\x94C9\x6103\xE537\x4014\xC3D9\xADDA\xED93\x6AF8", key));
        writer.WriteStartElement(CellsColor.b("\x94C9\x6103\xE537\x4014\xC3D9\xADDA\xED93", key));
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
