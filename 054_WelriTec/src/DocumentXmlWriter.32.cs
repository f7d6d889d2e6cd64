/*
 * Writes a text form field to the XML output in two steps. The first method pushes the field onto
 * the field stack and writes two elements, each carrying the field's character format, with the
 * lock state and form data added only when present. The second method fills in or reformats the
 * field's own text before writing it.
 */
using WelriTec;
using WelriTec.Fields;
using System;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteTextFormField(TextFormField field)
	{
		// The field stays on the stack after this method returns, because nothing here pops it.
		this.GetFieldStack().Push(field);
		this.xmlWriter.WriteStartElement("", "");
		this.WriteCharacterFormat3(field.CharacterFormat);
		this.xmlWriter.WriteStartElement("", "");
		this.xmlWriter.WriteAttributeString("", "", "", "");
		// This attribute is written only for locked fields.
		if (field.IsLocked)
		{
			this.xmlWriter.WriteAttributeString("", "", "", "");
		}
		// The nested form-data element is written only when HasFFData is true.
		if (field.HasFFData)
		{
			this.xmlWriter.WriteStartElement("", "");
			this.WriteFormField(field);
			this.xmlWriter.WriteEndElement();
		}
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteEndElement();
		// The second element repeats the same character format as the first.
		this.xmlWriter.WriteStartElement("", "");
		this.WriteCharacterFormat3(field.CharacterFormat);
		this.xmlWriter.WriteStartElement("", "");
		this.xmlWriter.WriteString("");
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteEndElement();
	}

	private void WriteTextFormFieldContent(TextFormField field)
	{
		// Empty text falls back to DefaultText. Regular text applies the text format to the
		// default, while other types copy the default unchanged. If the default is also empty, the
		// text stays empty.
		if (field.TextRange.Text.Length == 0 || field.TextRange.Text == "")
		{
			if (field.DefaultText.Length > 0)
			{
				if (field.TextFieldType == TextFormFieldType.RegularText)
				{
					field.TextRange.Text = FormFieldMapper.ApplyTextFormat(field.TextFormat, field.DefaultText);
				}
				else
				{
					field.TextRange.Text = field.DefaultText;
				}
			}
		}
		else if (field.TextFieldType == TextFormFieldType.RegularText)
		{
			// Non-empty regular text is reformatted in place, so this call changes
			// field.TextRange.Text itself.
			field.TextRange.Text = FormFieldMapper.ApplyTextFormat(field.TextFormat, field.TextRange.Text);
		}
		this.xmlWriter.WriteStartElement("", "");
		this.WriteCharacterFormat3(field.TextRange.CharacterFormat);
		// Empty text still produces the element, holding only its character format.
		if (field.TextRange.Text != string.Empty)
		{
			this.WriteTextWithBreaks(field.TextRange.Text, false);
		}
		this.xmlWriter.WriteEndElement();
	}
}
