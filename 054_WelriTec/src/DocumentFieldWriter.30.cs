/*
 * Turns merge fields and symbols into WordprocessingML runs and field markup, and records which
 * field kinds and symbol fonts the document uses. WriteMergeField picks one of four output shapes,
 * and BuildFieldCode assembles the field instruction text that both the simple and the run-based
 * shapes write. ResolveFieldName and WriteSymbol add entries to the shared GetFieldNames() and
 * fontNames lists, adding each value at most once. ParseStream reads the field type from a
 * w:fldChar element in a stream and passes it to ResolveFieldName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Scans the stream's XML and registers a field type for the first field character that passes
    /// the checks below.
    /// </summary>
    private void ParseStream(Stream output)
    {
        string nameFormat = null;

        XmlReader reader = DocumentIoHelpers.CreateXmlReader(output);
        // Moves the reader to the first following w:fldChar element in the namespace that
        // namespaceMap holds for that key.
        reader.ReadToFollowing("w:fldChar", namespaceMap["w:fldChar"]);

        // Stops without recording anything unless the reader's current local name is "begin".
        if (reader.LocalName != "begin")
            return;

        nameFormat = reader.GetAttribute("w:fldCharType");

        // A missing w:fldCharType attribute gives null, and then nothing is recorded.
        if (nameFormat != null)
        {
            reader.ReadOuterXml();
            ResolveFieldName(nameFormat);
        }
    }

    /// <summary>
    /// Maps a field type code to a field name and adds it to GetFieldNames() only if it is not
    /// already there. For example, "AUTONUM" and "AUTONUMLGL" both give "Autotext", so that name is
    /// stored once.
    /// </summary>
    private void ResolveFieldName(string formateFieldType)
    {
        string fieldName = null;

        switch (formateFieldType)
        {
            case "AUTONUM":
            case "AUTONUMLGL":
                fieldName = "Autotext";
                break;
            case "AUTONUMOUT":
                fieldName = "Equationasmaillisplay";
                break;
            case "BARCODE":
                fieldName = "Edittime";
                break;
            case "COMMENTS":
                fieldName = "Glossarytable";
                break;
            case "DOCPROPERTY":
                fieldName = "Gutter";
                break;
            case "DOCVARIABLE":
                fieldName = "Headingpair";
                break;
            case "EQ":
                fieldName = "PageBreak";
                break;
            case "FILENAME":
                fieldName = "PictureGlossary";
                break;
            case "FILESIZE":
                fieldName = "PictureMerge";
                break;
            case "FORMDROPDOWN":
                fieldName = "PictureTextWrap";
                break;
            case "FORMCHECKBOX":
                fieldName = "PrintMerge";
                break;
            case "FORMTEXT":
                fieldName = "PrintDateTimeDate";
                break;
            case "GOTOBUTTON":
                fieldName = "PrintDateTimeTime";
                break;
            // Any code not listed, including an empty string, is recorded as "FieldUnknown".
            default://other fields
                fieldName = "FieldUnknown";
                break;
        }

        if (fieldName != null && !GetFieldNames().Contains(fieldName))
            GetFieldNames().Add(fieldName);
    }

    /// <summary>
    /// Emits a w:r run that holds a w:sym element. The run properties come before the symbol, as
    /// the element order requires.
    /// </summary>
    private void WriteSymbol(Symbol symbol)
    {
        writer.StartElementInNamespace("r", namespaceMap["w"]);
        WriteCharacterProperties(symbol.CharacterFormat);

        writer.StartElementInNamespace("sym", namespaceMap["w"]);//write symbol for field
        // The code is written as uppercase hex with an "F0" prefix. For example, CharacterCode 61
        // gives "3D", so the attribute is "F03D".
        writer.WriteEncodedAttribute("char", namespaceMap["w"], "F0" + System.Convert.ToString(symbol.CharacterCode, 16).ToUpper());
        writer.WriteEncodedAttribute("font", namespaceMap["w"], symbol.FontName);

        // The font list is created on first use, and each font name is kept once.
        if (fontNames == null)
            fontNames = new List<string>();

        if (!fontNames.Contains(symbol.FontName))
            fontNames.Add(symbol.FontName);

        // The first EndElement closes w:sym and the second closes w:r, so the two calls must stay
        // in this order.
        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// Order matters here: fields already converted to text are handled first, fields with default
    /// character formatting become one w:fldSimple element, and all others are written as separate
    /// runs.
    /// </summary>
    private void WriteMergeField(MergeField field)
    {
        if (field.IsToTextOfMergeFieldEvent && field.ConvertedToText && field.Text != null)
        {
            WriteMergeFieldSegments(field);
            return;
        }

        if (field.ConvertedToText && field.Text != null)
        {
            WriteMergeField2(field);
            return;
        }

        if (field.CharacterFormat.IsDefault)
        {
            // In a simple field, the instruction goes into the instr attribute, and the result
            // paragraphs or text run are nested inside it.
            writer.StartElementInNamespace("fldSimple", namespaceMap["w"]);
            WriteFieldCode(field);

            if (field.TextItems.Count > 0)
            {
                int count = field.TextItems.Count;
                for (int i = 0; i < count; i++)
                {
                    WriteParagraph(field.TextItems[i]);
                }
            }
            else
            {
                writer.StartElementInNamespace("r", namespaceMap["w"]);
                WriteCharacterProperties(field.CharacterFormat);
                WriteRunText(field.Text, false);
                writer.EndElement();
            }

            writer.EndElement();
            return;
        }

        // Writes the field as runs. The instruction text goes between WriteEmptyField and
        // WriteEndTags, and the result runs follow WriteEndTags.
        WriteEmptyField();
        writer.StartElementInNamespace("r", namespaceMap["w"]);
        WriteCharacterProperties(field.CharacterFormat);

        // A deleted revision keeps its instruction in w:delText instead of w:t.
        if (field.CharacterFormat.IsDeleteRevision)
            writer.StartElementInNamespace("delText", namespaceMap["w"]);
        else
            writer.StartElementInNamespace("t", namespaceMap["w"]);

        // xml:space="preserve" keeps the spaces between the keyword, the name and the switches.
        writer.WriteFullAttribute("xml", "space", "http://www.w3.org/XML/1998/namespace", "preserve");
        writer.AddText(BuildFieldCode(field));
        writer.EndElement();
        writer.EndElement();
        WriteEndTags();

        if (field.TextItems.Count > 0)
        {
            int itemCount = field.TextItems.Count;
            for (int i = 0; i < itemCount; i++)
            {
                WriteParagraph(field.TextItems[i]);
            }
        }
        else
        {
            writer.StartElementInNamespace("r", namespaceMap["w"]);
            WriteCharacterProperties(field.CharacterFormat);
            WriteRunText(field.Text, false);
            writer.EndElement();
        }

        WriteBookmarkRange();
    }

    /// <summary>
    /// Builds the instruction string. For example, Prefix "" and FieldName "City" with no switches
    /// give "MERGEFIELD City" followed by FormattingString, and Prefix "x" gives "MERGEFIELD
    /// x:City".
    /// </summary>
    private string BuildFieldCode(MergeField field)
    {
        StringBuilder builder = new StringBuilder();

        builder.Append("MERGEFIELD ");//all merge-fields start with a same text

        if (field.Prefix != string.Empty)
        {
            builder.AppendFormat(field.Prefix);
            builder.Append(":");
        }

        builder.Append(field.FieldName);

        // Each optional part adds SwitchPrefix with a space on each side, then its value.
        if (field.TextBefore != string.Empty)
        {
            builder.Append(" " + SwitchPrefix + " ");
            builder.Append(field.TextBefore);
        }

        if (field.TextAfter != string.Empty)
        {
            builder.Append(" " + SwitchPrefix + " ");
            builder.Append(field.TextAfter);
        }

        if (!string.IsNullOrEmpty(field.DateFormat))
        {
            builder.Append(" " + SwitchPrefix + " ");
            // Date and number formats are wrapped in NewLine on both sides.
            builder.Append(NewLine + field.DateFormat + NewLine);
        }

        if (!string.IsNullOrEmpty(field.NumberFormat))
        {
            builder.Append(" " + SwitchPrefix + " ");
            builder.Append(NewLine + field.NumberFormat + NewLine);
        }

        if (field.TextFormat != TextFormat.None)
        {
            builder.Append(" " + SwitchPrefix + " ");
            builder.Append(CaseSwitchFor(field.TextFormat));
        }

        builder.Append(field.FormattingString);
        return builder.ToString();
    }

    private void WriteFieldCode(MergeField field)
    {
        writer.WriteEncodedAttribute("instr", namespaceMap["w"], BuildFieldCode(field));
    }

    /// <summary>
    /// Returns the case keyword for the switch. Any TextFormat value not listed, such as None,
    /// returns an empty string.
    /// </summary>
    private string CaseSwitchFor(TextFormat caseFormat)
    {
        string fomat = "";
        switch (caseFormat)
        {
            case TextFormat.Uppercase:
                fomat = "UPPERCASE";
                break;
            case TextFormat.Lowercase:
                fomat = "LOWERCASE";
                break;
            case TextFormat.FirstCapital:
                fomat = "FIRSTCAP";
                break;
            case TextFormat.Titlecase:
                fomat = "TITLECASE";
                break;
        }
        return fomat;
    }
}
