/*
 * Writes check-box, drop-down and text form fields as XML through the writer nzz, and maps
 * text-case and caption-numbering formats to strings. Each form-field writer first pushes its
 * field onto the stack from GetFieldStack. It then writes two sibling elements, each carrying the
 * field's character format from CharacterFormatProcess. When HasFFData is set, the first element
 * also holds nested field data from FormFieldProcess. TextFormFieldProcesss works out which text a
 * text field shows, writes that text, and finally stores field.End in odi.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using WelriTec;

namespace WelriTec.Converter.Docx
{
    //field处理
    internal partial class FieldProcess : IDisposable
    {
        //替换大小写转换值
        private string UpperLowerReplace(TextFormat upperLower)
        {
            // Each of the four listed formats returns the same string, nzt followed by
            // ChangeInt(-6710886); any other value returns String.Empty.
            switch (upperLower)
            {
                case TextFormat.Lowercase:
                    return nzt + StringDator.ChangeInt(-6710886);
                case TextFormat.Uppercase:
                    return nzt + StringDator.ChangeInt(-6710886);
                case TextFormat.FirstCapital:
                    return nzt + StringDator.ChangeInt(-6710886);
                case TextFormat.Titlecase:
                    return nzt + StringDator.ChangeInt(-6710886);
                default:
                    return String.Empty;
            }
        }
        //替换编号格式值

        private string NUmberSphereReplace(CaptionNumberingFormat numSphere)
        {
            // Alphabetic, Number and Roman all return nzt plus the same ChangeInt result; any
            // other value returns String.Empty.
            switch (numSphere)
            {
                case CaptionNumberingFormat.Alphabetic:
                    return nzt + StringDator.ChangeInt(-6710886);
                case CaptionNumberingFormat.Number:
                    return nzt + StringDator.ChangeInt(-6710886);
                case CaptionNumberingFormat.Roman:
                    return nzt + StringDator.ChangeInt(-6710886);
                default:
                    return String.Empty;
            }
        }

        //处理下拉框中的field
        private void DropDownFieldFormProcess(DropDownFormField dropdownField)
        {
            // The field is pushed before any output is written, and this method never pops it.
            GetFieldStack().Push(dropdownField);
            nzz.WriteStartElement("w", odc["W"]);
            CharacterFormatProcess(dropdownField.CharacterFormat);
            nzz.WriteStartElement("w", odc["W"]);
            nzz.WriteAttributeString("w", "w", odc["W"], "w");
            // The locked attribute is added only when IsLocked is true; otherwise the element gets
            // just the one attribute before it.
            if (dropdownField.IsLocked)
                nzz.WriteAttributeString("w", "w", odc["W"], "w");
            // Without field data, the first element holds only its formatting and attributes.
            if (dropdownField.HasFFData)
            {
                nzz.WriteStartElement("w", odc["W"]);
                FormFieldProcess((FormField)dropdownField);
                nzz.WriteStartElement("w", odc["W"]);
                nzz.WriteStartElement("w", odc["W"]);
                // The default value is written as its ToString text, for example 1 becomes "1".
                nzz.WriteAttributeString("w", "w", odc["W"], dropdownField.DefaultDropDownValue.ToString());
                nzz.WriteEndElement();
                // The selected index is written only when it is greater than zero, so index 0
                // produces no element at all, while index 2 writes "2".
                if (dropdownField.DropDownSelectedIndex > 0)
                {
                    nzz.WriteStartElement("w", odc["W"]);
                    nzz.WriteAttributeString("w", "w", odc["W"], dropdownField.DropDownSelectedIndex.ToString());
                    nzz.WriteEndElement();
                }
                // Writes one element per item, in list order, each carrying the item's Text; an
                // empty list writes none.
                foreach (DropDownItem item in dropdownField.DropDownItems)
                {
                    nzz.WriteStartElement("w", odc["W"]);
                    nzz.WriteAttributeString("w", odc["W"], item.Text);
                    nzz.WriteEndElement();
                }
                // These two ends close the list element and the field-data element, the two still
                // open in this block.
                nzz.WriteEndElement();
                nzz.WriteEndElement();
            }
            nzz.WriteEndElement();
            nzz.WriteEndElement();
            // The second sibling element repeats the same character formatting as the first.
            nzz.WriteStartElement("w", odc["W"]);
            CharacterFormatProcess(dropdownField.CharacterFormat);
            nzz.WriteStartElement("w", odc["W"]);
            nzz.WriteAttributeString("w:val");
            nzz.WriteEndElement();
            nzz.WriteEndElement();
        }
        //处理选项框中的field
        private void CheckBoxFormFieldProcess(CheckBoxFormField checkboxField)
        {
            // Check boxes use the drop-down layout, but their field data holds only what
            // FormFieldProcess writes.
            GetFieldStack().Push(checkboxField);
            nzz.WriteStartElement("w", odc["W"]);
            CharacterFormatProcess(checkboxField.CharacterFormat);
            nzz.WriteStartElement("w", odc["W"]);
            nzz.WriteAttributeString("w", "w", odc["W"], "w");
            if (checkboxField.IsLocked)
                nzz.WriteAttributeString("w", "w", odc["W"], "w");
            if (checkboxField.HasFFData)
            {
                nzz.WriteStartElement("w", odc["W"]);
                FormFieldProcess((FormField)checkboxField);
                nzz.WriteEndElement();
            }
            nzz.WriteEndElement();
            nzz.WriteEndElement();
            nzz.WriteStartElement("w", odc["W"]);
            CharacterFormatProcess(checkboxField.CharacterFormat);
            nzz.WriteStartElement("w", odc["W"]);
            nzz.WriteAttributeString("w:val");
            nzz.WriteEndElement();
            nzz.WriteEndElement();
        }
        //处理文本框中的field
        private void TextFormFieldProcess(TextFormField textField)
        {
            // Text fields use the same layout as check boxes.
            GetFieldStack().Push(textField);
            nzz.WriteStartElement("w", odc["W"]);
            CharacterFormatProcess(textField.CharacterFormat);
            nzz.WriteStartElement("w", odc["W"]);
            nzz.WriteAttributeString("w", "w", odc["W"], "w");
            if (textField.IsLocked)
                nzz.WriteAttributeString("w", "w", odc["W"], "w");
            if (textField.HasFFData)
            {
                nzz.WriteStartElement("w", odc["W"]);
                FormFieldProcess((FormField)textField);
                nzz.WriteEndElement();
            }
            nzz.WriteEndElement();
            nzz.WriteEndElement();
            nzz.WriteStartElement("w", odc["W"]);
            CharacterFormatProcess(textField.CharacterFormat);
            nzz.WriteStartElement("w", odc["W"]);
            nzz.WriteAttributeString("w:val");
            nzz.WriteEndElement();
            nzz.WriteEndElement();
        }
        //处理文本框中的field
        private void TextFormFieldProcesss(TextFormField field)
        {
            string strTemp = String.Empty;
            int strLength = 0;
            // strNullLength is the index of the next character to write in the per-character loop.
            int strNullLength = 0;
            bool restoreFormFlag = false;
            // Text counts as unset when it is empty or still marked IsDefaultText; restoreFormFlag
            // is then set even if DefaultText is empty, which leaves the current text in place.
            if (field.TextRange.Text.Length == 0 || field.IsDefaultText)
            {
                if (field.DefaultText.Length > 0)
                {
                    // Only RegularText passes through ChangeTextFormat; other field types copy
                    // DefaultText unchanged.
                    if (field.TextFieldType == TextFormFieldType.RegularText)
                        field.TextRange.Text = ConvertUtility.ChangeTextFormat(field.TextFormat, field.DefaultText);
                    else
                        field.TextRange.Text = field.DefaultText;
                }
                restoreFormFlag = true;
            }
            else if (field.TextFieldType == TextFormFieldType.RegularText)
            {
                // The reformatted text overwrites TextRange.Text, so the field itself changes as
                // well as the output.
                field.TextRange.Text = ConvertUtility.ChangeTextFormat(field.TextFormat, field.TextRange.Text);
            }
            if (restoreFormFlag)
            {
                strTemp = field.TextRange.Text;
                strLength = strTemp.Length;
                // Writes one element per character with the field's character format, so "abc"
                // gives three elements and empty text gives none.
                for (; strNullLength < strLength;)
                {
                    nzz.WriteStartElement("w", odc["W"]);
                    CharacterFormatProcess(field.CharacterFormat);
                    // Substring(i, 1) takes one UTF-16 code unit, so a surrogate pair is split
                    // across two elements.
                    string strTempRestoreForm = strTemp.Substring(strNullLength, 1);
                    TranslateContentString(strTempRestoreForm, false);
                    nzz.WriteEndElement();
                    strNullLength++;
                }
            }
            else
            {
                // This path uses the TextRange's own character format, not the field's.
                nzz.WriteStartElement("w", odc["W"]);
                CharacterFormatProcess(field.TextRange.CharacterFormat);
                // Empty text skips TranslateContentString, so the element holds only formatting.
                if (field.TextRange.Text != string.Empty)
                    TranslateContentString(field.TextRange.Text, false);
                nzz.WriteEndElement();
            }
            // odi is overwritten with field.End only after all output for the field has been
            // written.
            odi = field.End;
        }
    }
}
