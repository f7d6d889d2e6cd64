/*
 * Writes a text form field as one XML element, first filling an empty field from its default text
 * and passing regular-text values through FieldTextFormatter.
 */
using WelriTec;
using WelriTec.Fields;

internal partial class WordXmlWriter : System.IDisposable
{
    private void WriteTextField(TextFormField formField)
    {
        string text = formField.TextRange.Text;
        if (text.Length == 0 || text == BookmarkStart.b("", 11))
        {
            if (formField.DefaultText.Length > 0)
            {
                // Only regular text gets its default run through the format.
                if (formField.TextFieldType != TextFormFieldType.RegularText)
                {
                    formField.TextRange.Text = formField.DefaultText;
                }
                else
                {
                    formField.TextRange.Text = FieldTextFormatter.Format(formField.TextFormat, formField.DefaultText);
                }
            }
        }
        else if (formField.TextFieldType == TextFormFieldType.RegularText)
        {
            // Formatting is stored back into the range, so writing changes the field.
            formField.TextRange.Text = FieldTextFormatter.Format(formField.TextFormat, formField.TextRange.Text);
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
        WriteCharacterFormat(formField.TextRange.CharacterFormat);
        // An empty range still gets an element holding only character formatting.
        if (formField.TextRange.Text != string.Empty)
        {
            WriteFormattedText(formField.TextRange.Text, false);
        }
        xmlWriter.WriteEndElement();
    }
}
