/*
 * Writes sequence fields, drop-down form fields and check-box form fields as nested XML through
 * the shared xmlWriter. A sequence field becomes two sibling elements: a Field wrapper around a
 * Span carrying the type attribute, then a Span holding instruction text built from the caption
 * name and two optional switches. Each form field is pushed onto the stack from GetFieldStack,
 * then written as a Span with run properties, a Run and optional form data, followed by a trailing
 * element with the same run properties and fixed text. Every WriteStartElement is closed in
 * reverse order, so moving one call changes how elements nest.
 */
using System;
using System.Text;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class DocxToXamlConverter : IDisposable
{
    private void WriteSequenceField(SequenceField field)
    {
        xmlWriter.WriteStartElement("", "Field", "");
        xmlWriter.WriteStartElement("", "Span", "");
        xmlWriter.WriteAttributeString("", "FieldType", "", "");
        if (field.IsLocked)
        {
            xmlWriter.WriteAttributeString("", "", "", "");
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement("", "Span", "");
        WriteSequenceInstruction(field);
        xmlWriter.WriteEndElement();
    }

    private void WriteSequenceInstruction(SequenceField field)
    {
        // Joins the caption name, the text-format switch and the numbering switch in that order. A
        // format without a case adds nothing, so Roman numbering with an unmatched text format
        // yields the caption name plus only the numbering switch.
        StringBuilder strText = new StringBuilder();
        strText.Append("");
        strText.Append(field.CaptionName + "");
        strText.Append(GetTextFormatSwitch(field.TextFormat) + "");
        strText.Append(GetNumberingSwitch(field.NumberFormat) + "");

        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteAttributeString("", "", null, "");
        xmlWriter.WriteString(strText.ToString());
        xmlWriter.WriteEndElement();
    }

    private string GetTextFormatSwitch(TextFormat _TextFormatValue)
    {
        // Only the four listed text formats produce a switch prefixed with Separator. Any other
        // value returns an empty string.
        switch (_TextFormatValue)
        {
            case TextFormat.Uppercase:
                return Separator + "";
            case TextFormat.FirstCapital:
                return Separator + "";
            case TextFormat.Titlecase:
                return Separator + "";
            case TextFormat.Lowercase:
                return Separator + "";
        }
        return string.Empty;
    }

    private string GetNumberingSwitch(CaptionNumberingFormat _CaptionNumberingFormat)
    {
        // Handles three numbering formats. Any other value falls through to an empty string, so no
        // numbering switch is appended.
        switch (_CaptionNumberingFormat)
        {
            case CaptionNumberingFormat.Number:
                return Separator + "";
            case CaptionNumberingFormat.Alphabetic:
                return Separator + "";
            case CaptionNumberingFormat.Roman:
                return Separator + "";
        }
        return string.Empty;
    }

    private void WriteDropDownField(DropDownFormField field)
    {
        // The field is pushed onto the stack before its elements are written. This method does not
        // pop it.
        GetFieldStack().Push(field);

        xmlWriter.WriteStartElement("Span", "");
        WriteRunProperties(field.CharacterFormat);

        xmlWriter.WriteStartElement("Run", "");
        xmlWriter.WriteAttributeString("", "Name", "", "");

        if (field.IsLocked)
        {
            xmlWriter.WriteAttributeString("", "", "", "");
        }

        if (field.HasFFData)
        {
            xmlWriter.WriteStartElement("", "");
            WriteFormField(field);
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "", "", field.DefaultDropDownValue.ToString());
            xmlWriter.WriteEndElement();

            // A selected index of zero is never written; for example, an index of 2 is written as
            // "2". Each drop-down item then gets its own element, in collection order.
            if (field.DropDownSelectedIndex > 0)
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteAttributeString("", "", "", field.DropDownSelectedIndex.ToString());
                xmlWriter.WriteEndElement();
            }

            foreach (DropDownItem item in field.DropDownItems)
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteAttributeString("", "", item.Text);
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        // After the Span closes, a separate element repeats the run properties and holds the text
        // content.
        xmlWriter.WriteStartElement("", "");
        WriteRunProperties(field.CharacterFormat);
        xmlWriter.WriteStartElement("", "");
        xmlWriter.WriteString("");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private void WriteCheckBoxField(CheckBoxFormField field)
    {
        GetFieldStack().Push(field);

        xmlWriter.WriteStartElement("Span", "");
        WriteRunProperties(field.CharacterFormat);

        xmlWriter.WriteStartElement("Run", "");
        xmlWriter.WriteAttributeString("", "Name", "", "");

        if (field.IsLocked)
        {
            // FieldType is written only when the field is locked, so unlocked check boxes carry
            // just the Name attribute.
            xmlWriter.WriteAttributeString("", "FieldType", "", "FieldFormCheckBox");
        }

        if (field.HasFFData)
        {
            xmlWriter.WriteStartElement("FFData", "");
            WriteFormField(field);
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement("RunProperties", "");
        WriteRunProperties(field.CharacterFormat);
        xmlWriter.WriteStartElement("Text", "");
        // The trailing Text element always holds "X", whatever the check box's state.
        xmlWriter.WriteString("X");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
}
