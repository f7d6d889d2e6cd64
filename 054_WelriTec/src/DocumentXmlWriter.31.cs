/*
 * Writes three kinds of field through xmlWriter: a sequence field becomes one element whose text
 * joins the caption name with switch strings for text case and numbering, while drop-down and
 * check-box form fields each become two sibling elements. Each form field writer pushes the field
 * onto the GetShapeStack stack, opens an outer element carrying the character format, and opens an
 * inner element with attributes. It then adds an optional block through WriteFormField, closes
 * both elements and writes a second element that repeats the character format around a fixed text
 * element. FormatTextCase and FormatNumbering give SwitchPrefix plus a suffix for known enum
 * values.
 */
using System;
using System.Drawing.Imaging;
using System.Text;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteSequenceField2(SequenceField field)
	{
		// The text is built in a fixed order: a leading piece, the caption name, the text-case
		// switch and the numbering switch, each of the last three followed by a separator taken
		// from ClipboardData.b.
		int key = 17;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(ClipboardData.b("", key));
		stringBuilder.Append(field.CaptionName + ClipboardData.b(" ", key));
		// When FormatTextCase returns empty, the separator is still appended, so the text holds
		// two separators in a row.
		stringBuilder.Append(this.FormatTextCase(field.TextFormat) + ClipboardData.b(" ", key));
		stringBuilder.Append(this.FormatNumbering(field.NumberFormat) + ClipboardData.b(" ", key));
		this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
		this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), null, ClipboardData.b("", key));
		this.xmlWriter.WriteString(stringBuilder.ToString());
		this.xmlWriter.WriteEndElement();
	}

	private string FormatTextCase(TextFormat format)
	{
		int key = 4;
		switch (format)
		{
		case TextFormat.Uppercase:
			return this.SwitchPrefix + ClipboardData.b("", key);
		case TextFormat.Lowercase:
			return this.SwitchPrefix + ClipboardData.b("", key);
		case TextFormat.FirstCapital:
			return this.SwitchPrefix + ClipboardData.b("", key);
		case TextFormat.Titlecase:
			return this.SwitchPrefix + ClipboardData.b("", key);
		}
		// Any TextFormat outside the four cases, such as a default value, yields no switch at all.
		return string.Empty;
	}

	private string FormatNumbering(CaptionNumberingFormat format)
	{
		int key = 8;
		switch (format)
		{
		case CaptionNumberingFormat.Number:
			return this.SwitchPrefix + ClipboardData.b("", key);
		case CaptionNumberingFormat.Roman:
			return this.SwitchPrefix + ClipboardData.b("", key);
		case CaptionNumberingFormat.Alphabetic:
			return this.SwitchPrefix + ClipboardData.b("", key);
		}
		// Any other numbering format yields no switch, and the caller writes nothing for it except
		// its separator.
		return string.Empty;
	}

	private void WriteDropDownField(DropDownFormField field)
	{
		int key = 9;
		// The field is pushed onto the shape stack before any element is written.
		this.GetShapeStack().Push(field);
		this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
		this.WriteCharacterFormat3(field.CharacterFormat);
		this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
		this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
		// The lock attribute is added only when IsLocked is true, and it sits on the same inner
		// element as the attribute above.
		if (field.IsLocked)
		{
			this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
		}
		// Without HasFFData the inner element is closed with its attributes only, and no default,
		// selection or items are written.
		if (field.HasFFData)
		{
			this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
			this.WriteFormField(field);
			this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
			this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
			this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), field.DefaultDropDownValue.ToString());
			this.xmlWriter.WriteEndElement();
			// A selected index of 0 or below writes no element, while an index of 2 writes an
			// attribute valued "2".
			if (field.DropDownSelectedIndex > 0)
			{
				this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
				this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), field.DropDownSelectedIndex.ToString());
				this.xmlWriter.WriteEndElement();
			}
			// Each item becomes one element whose attribute holds the item's text, in collection
			// order.
			foreach (DropDownItem dropDownItem in field.DropDownItems)
			{
				this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
				this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), dropDownItem.Text);
				this.xmlWriter.WriteEndElement();
			}
			// These two calls close the list element and the form-data element, in reverse order
			// of opening.
			this.xmlWriter.WriteEndElement();
			this.xmlWriter.WriteEndElement();
		}
		// These calls close the inner element and then the outer element, so the second element
		// below comes after them as a sibling.
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
		this.WriteCharacterFormat3(field.CharacterFormat);
		this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
		this.xmlWriter.WriteString(ClipboardData.b("", key));
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Follows the same steps as WriteDropDownField, minus the default value, the selection and the
	/// item list.
	/// </summary>
	private void WriteCheckBoxField(CheckBoxFormField field)
	{
		int key = 0;
		this.GetShapeStack().Push(field);
		this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
		this.WriteCharacterFormat3(field.CharacterFormat);
		this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
		this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
		if (field.IsLocked)
		{
			this.xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
		}
		if (field.HasFFData)
		{
			this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
			this.WriteFormField(field);
			this.xmlWriter.WriteEndElement();
		}
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
		this.WriteCharacterFormat3(field.CharacterFormat);
		this.xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
		this.xmlWriter.WriteString(ClipboardData.b("", key));
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteEndElement();
	}
}
