/*
 * Writes symbols and merge fields as XML elements through the shared xmlWriter, each element
 * opened and closed in strict nesting order. WriteMergeField2 chooses the form for a merge field:
 * a converted field with text goes to WriteFieldResult or WriteMergeField, and any other field
 * becomes a MergeField element whose Name attribute WriteFieldInstruction builds from the field's
 * parts. WriteSymbol also records each distinct font name in fontNames.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class XamlWriter : IDisposable
{
    //Write text information of symbol
    private void WriteSymbol(Symbol symbol)
    {
        xmlWriter.WriteStartElement("Symbol");
        FormatCharacter(symbol.CharacterFormat);
        xmlWriter.WriteStartElement("Text");

        // The code is written as uppercase hex with a 0x prefix; for example, code 240 gives "f0",
        // which becomes "0xF0".
        xmlWriter.WriteAttributeString("Code", "0x" + Convert.ToString(symbol.CharacterCode, 16).ToUpper());
        xmlWriter.WriteAttributeString("FontName", symbol.FontName);

        // The list is created on first use, and Contains keeps each font name in it only once.
        if (fontNames == null)
            fontNames = new List<string>();

        if (!fontNames.Contains(symbol.FontName))
            fontNames.Add(symbol.FontName);

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private void WriteMergeField2(MergeField field)
    {
        // This branch is taken only when the field has been converted and has text; otherwise the
        // instruction form is written.
        if (field.ConvertedToText && field.Text != null)
        {
            if (field.IsToTextOfMergeFieldEvent)
                WriteFieldResult(field);
            else
                WriteMergeField(field);
        }
        else
        {
            xmlWriter.WriteStartElement("MergeField");

            WriteFieldInstruction(field);

            // Text items, when present, are written as paragraphs inside the MergeField element;
            // otherwise the raw text goes into an Entity element holding a Field element.
            if (field.TextItems.Count > 0)
            {
                for (int i = 0; i < field.TextItems.Count; i++)
                {
                    WriteParagraph(field.TextItems[i]);
                }
            }
            else
            {
                xmlWriter.WriteStartElement("Entity");

                FormatCharacter(field.CharacterFormat);
                xmlWriter.WriteStartElement("Field");

                xmlWriter.WriteString(field.Text);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }
    }

    private void WriteFieldResult(MergeField field)
    {
        // Null or empty text writes nothing at all, so TextBefore and TextAfter are dropped along
        // with it.
        if (string.IsNullOrEmpty(field.Text))
            return;

        xmlWriter.WriteStartElement("Field");

        FormatCharacter(field.CharacterFormat);

        if (!string.IsNullOrEmpty(field.TextBefore))
        {
            xmlWriter.WriteStartElement("TextRange");

            // xml:space="preserve" keeps leading and trailing spaces of the text range when the
            // XML is read back.
            xmlWriter.WriteAttributeString("xml", "space", "", "preserve");
            xmlWriter.WriteString(field.TextBefore);
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteStartElement("TextRange");

        xmlWriter.WriteAttributeString("xml", "space", "", "preserve");
        xmlWriter.WriteString(field.Text);
        xmlWriter.WriteEndElement();

        if (!string.IsNullOrEmpty(field.TextAfter))
        {
            xmlWriter.WriteStartElement("TextRange");

            xmlWriter.WriteAttributeString("xml", "space", "", "preserve");
            xmlWriter.WriteString(field.TextAfter);
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
    }

    private void WriteFieldInstruction(MergeField field)
    {
        // The name begins with "@", then the prefix and "@" if there is one, then the field name;
        // each further part is preceded by "@", Separator and "@". For example, no prefix,
        // FieldName "City" and TextBefore "in " give "@City@", then Separator, then "@in ".
        StringBuilder name = new StringBuilder();
        name.Append("@");

        if (field.Prefix != string.Empty)
        {
            name.AppendFormat(field.Prefix);
            name.Append("@");
        }

        name.Append(field.FieldName);

        if (field.TextBefore != string.Empty)
        {
            name.Append("@" + Separator + "@");
            name.Append(field.TextBefore);
        }

        if (field.TextAfter != string.Empty)
        {
            name.Append("@" + Separator + "@");
            name.Append(field.TextAfter);
        }

        if (!string.IsNullOrEmpty(field.DateFormat))
        {
            name.Append("@" + Separator + "@");
            name.Append(Quote + field.DateFormat + Quote);
        }

        if (!string.IsNullOrEmpty(field.NumberFormat))
        {
            name.Append("@" + Separator + "@");
            name.Append(Quote + field.NumberFormat + Quote);
        }

        if (field.TextFormat != TextFormat.None)
        {
            name.Append("@" + Separator + "@");
            name.Append(GetTextFormatSwitch(field.TextFormat));
        }

        // FormattingString is appended directly, with no separator before it.
        name.Append(field.FormattingString);

        xmlWriter.WriteAttributeString("Name", name.ToString());
    }

    /// <summary>
    /// Maps the four case options to switch words; None and any other value return an empty string.
    /// </summary>
    private string GetTextFormatSwitch(TextFormat sourceTextFormat)
    {
        string textFormat = "";
        TextFormat destTextFormat = sourceTextFormat;
        switch (destTextFormat)
        {
            case TextFormat.Uppercase:
                textFormat = "UPPER";
                break;
            case TextFormat.Lowercase:
                textFormat = "LOWER";
                break;
            case TextFormat.FirstCapital:
                textFormat = "FIRST CAPITAL";
                break;
            case TextFormat.Titlecase:
                textFormat = "TITLE CASE";
                break;
        }

        return textFormat;
    }
}
