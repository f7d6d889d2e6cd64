/*
 * Writes a text value as an oddFooter XML element, split into font-tagged pieces. WriteNode takes
 * the text from kxh() and the ranges from kxo(); text outside any range uses the font index from
 * kxm(), and each range uses its own index. WriteLines writes every piece, breaking it at newline
 * characters.
 */
using System.Text.RegularExpressions;
using System.Xml;
using System;

class XmlCellWriter
{
    internal static void WriteNode(XmlWriter writer, AttributeList attributes, string styleName)
    {
        if (attributes == null)
        {
            return;
        }
        if (attributes.kxh() == null || attributes.kxh() == "")
        {
            return;
        }
        string text = attributes.kxh();
        writer.WriteStartElement("oddFooter");
        if (styleName != null && styleName != "")
        {
            writer.WriteAttributeString("font", "font", null, styleName);
        }
        if (attributes.kxo() == null || attributes.kxo().Count == 0)
        {
            WriteLines(writer, text, attributes.kxm(), styleName);
            writer.WriteEndElement();
            return;
        }
        int lastIndex;
        string substring = null;
        lastIndex = -1;
        int num;
        CellRange2 index;
        attributes.kxn();
        for (num = 0; num < attributes.kxo().Count; num++)
        {
            index = (CellRange2)attributes.kxo()[num];
            if (index.akmy() >= text.Length)
            {
                break;
            }
            // Any gap between the previous range and this one goes out first with the default
            // font. Example: text "Hello World", range start 6 length 5: lastIndex is -1, so
            // "Hello " is written, then "World" to the end, and lastIndex becomes 10. Ranges must
            // be ascending and non-overlapping; an overlap makes the gap length negative and
            // Substring throws.
            if (index.akmy() - lastIndex != 1)
            {
                substring = text.Substring(lastIndex + 1, index.akmy() - lastIndex - 1);
                WriteLines(writer, substring, attributes.kxm(), styleName);
            }
            // A range that reaches or passes the end of the text is cut off there instead of
            // throwing.
            if (index.akmy() + index.akmx() < text.Length)
            {
                substring = text.Substring(index.akmy(), index.akmx());
            }
            else
            {
                substring = text.Substring(index.akmy());
            }
            int fontIndex;
            // Index 0 is used when akna() returns null.
            if (index.akna() == null)
            {
                fontIndex = 0;
            }
            else
            {
                fontIndex = index.akmz().GetIndex();
            }
            WriteLines(writer, substring, fontIndex, styleName);
            lastIndex = index.akmy() + index.akmx() - 1;
            if (lastIndex >= text.Length)
            {
                break;
            }
        }
        writer.WriteEndElement();
    }

    private static void WriteLines(XmlWriter writer, string text, int fontIndex, string styleName)
    {
        string[] array;
        array = Regex.Split(text, "\n");
        int num;
        for (num = 0; num < array.Length; num++)
        {
            // Empty pieces from leading, trailing or repeated newlines write no font element but
            // still count as breaks; Regex.Split on "\n" leaves any "\r" inside the pieces.
            if (string.IsNullOrEmpty(array[num]) != true)
            {
                writer.WriteStartElement("font");
                writer.WriteAttributeString("font", "font", null, "font" + NumberFormatter7.aeaj(fontIndex));
                writer.WriteString(array[num]);
                writer.WriteEndElement();
            }
            // At each newline the currently open element is closed and a new font element carrying
            // styleName is opened; the caller's final WriteEndElement closes the last one.
            if (num != array.Length - 1)
            {
                writer.WriteEndElement();
                writer.WriteStartElement("font");
                writer.WriteAttributeString("font", "font", null, styleName);
            }
        }
    }
}
