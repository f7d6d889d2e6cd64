/*
 * Writes text form fields as WordprocessingML through the shared xmlWriter. WriteFormField pushes
 * the field onto the field stack, then writes the begin field character with an optional lock flag
 * and optional form-field data, followed by the FORMTEXT instruction. WriteTextFormField first
 * settles the field's result text and then writes it as one run with the field's character
 * formatting.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Xml.Xsl;

internal partial class DocxWriter : IDisposable
{
    #region Write file nodes

    private void WriteFormField(TextFormField A_0)
    {
        // Pushing first records this field on the field stack before any markup is written; this
        // method does not pop it.
        GetFieldStack().Push(A_0);
        xmlWriter.WriteStartElement("fldChar", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        WriteRunProperties(A_0.CharacterFormat);
        xmlWriter.WriteStartElement("fldCharType", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "begin");
        // fldLock is written only for locked fields; unlocked fields omit the attribute entirely.
        if (A_0.IsLocked)
        {
            xmlWriter.WriteAttributeString("w", "fldLock", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "true");
        }
        // Form-field data is written only when the field has it, by calling the FormField overload
        // inside the ffData element.
        if (A_0.HasFFData)
        {
            xmlWriter.WriteStartElement("ffData", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            WriteFormField(A_0 as FormField);
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement("instrText", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        WriteRunProperties(A_0.CharacterFormat);
        xmlWriter.WriteStartElement("instrText", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteString("FORMTEXT");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private void WriteTextFormField(TextFormField A_0)
    {
        // Empty result text, or text equal to the fixed placeholder string, counts as no input, so
        // it is replaced by the default text if one exists; otherwise the result text stays
        // unchanged.
        if (A_0.TextRange.Text.Length == 0 || A_0.TextRange.Text == "\u2002\u2002\u2002\u2002\u2002")
        {
            if (A_0.DefaultText.Length > 0)
            {
                // Only regular-text fields pass through ApplyTextFormat; other field types take
                // the default text as is.
                if (A_0.TextFieldType == TextFormFieldType.RegularText)
                {
                    A_0.TextRange.Text = TextFormatHelper.ApplyTextFormat(A_0.TextFormat, A_0.DefaultText);
                }
                else
                {
                    A_0.TextRange.Text = A_0.DefaultText;
                }
            }
        }
        else if (A_0.TextFieldType == TextFormFieldType.RegularText)
        {
            A_0.TextRange.Text = TextFormatHelper.ApplyTextFormat(A_0.TextFormat, A_0.TextRange.Text);
        }
        xmlWriter.WriteStartElement("r", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        WriteRunProperties(A_0.TextRange.CharacterFormat);
        // An empty result still produces a run that holds only its run properties.
        if (A_0.TextRange.Text != string.Empty)
        {
            WriteTextRun(A_0.TextRange.Text, false);
        }
        xmlWriter.WriteEndElement();
    }
    #endregion
}
