/*
 * Writes one form field's settings as XML through the shared xmlWriter, adding child elements
 * under whatever element the caller has open. Settings common to all fields come first, in a fixed
 * order: entry and exit macros, help and status-bar text, a disabled marker, calculate-on-exit and
 * the name. Each is written only when it holds a non-default value. The field's Type then selects
 * a text-input or check-box block, and any other type gets only the common settings. Every start
 * element is closed inside the method, so the writer ends at the depth it started at.
 */
using System;
using WelriTec;
using WelriTec.Fields;

internal partial class sprọ : IDisposable
{
	private void WriteFormField(FormField formField)
	{
		// The same key is passed to every BookmarkStart.b lookup in this method.
		const int key = 7;

		// Macros are tested for both null and zero length, so a missing macro and an empty one
		// both write nothing.
		if (formField.MacroOnStart != null && formField.MacroOnStart.Length > 0)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), formField.MacroOnStart);
			this.xmlWriter.WriteEndElement();
		}

		if (formField.MacroOnEnd != null && formField.MacroOnEnd.Length > 0)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), formField.MacroOnEnd);
			this.xmlWriter.WriteEndElement();
		}

		// Unlike the macros, only the empty string is excluded here. Bit 128 of Params picks which
		// of two fixed values goes into the first attribute, ahead of the help text itself.
		if (formField.Help != "")
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			if ((formField.Params & 128) != 128)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			}
			else
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			}
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), formField.Help);
			this.xmlWriter.WriteEndElement();
		}

		// Same pattern as the help text, but bit 256 of Params selects the value. For example,
		// Params 384 has both bits set, so both blocks take their else branches.
		if (formField.StatusBarHelp != "")
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			if ((formField.Params & 256) != 256)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			}
			else
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			}
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), formField.StatusBarHelp);
			this.xmlWriter.WriteEndElement();
		}

		// Only a disabled field writes this element; enabled fields leave it out.
		if (!formField.Enabled)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			this.xmlWriter.WriteEndElement();
		}

		// Written as an empty element, so its presence alone carries the setting.
		if (formField.CalculateOnExit)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			this.xmlWriter.WriteEndElement();
		}

		if (formField.Name != "")
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), formField.Name);
			this.xmlWriter.WriteEndElement();
		}

		switch (formField.Type)
		{
			// Assumes the object is a TextFormField whenever Type says text input, because the
			// as-cast gives null otherwise and the member reads below would then throw.
			case FieldType.FieldFormTextInput:
			{
				TextFormField textField = formField as TextFormField;
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
				// A length of zero or less writes no limit element.
				if (textField.MaximumLength > 0)
				{
					this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
					this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), textField.MaximumLength.ToString());
					this.xmlWriter.WriteEndElement();
				}
				// A TextFieldType outside these three cases writes no type element, but the
				// default text and format below are still written.
				switch (textField.TextFieldType)
				{
					case TextFormFieldType.RegularText:
						this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
						this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
						this.xmlWriter.WriteEndElement();
						break;
					case TextFormFieldType.NumberText:
						this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
						this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
						this.xmlWriter.WriteEndElement();
						break;
					case TextFormFieldType.DateText:
						this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
						this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
						this.xmlWriter.WriteEndElement();
						break;
				}
				// The default text element is written for every text field, even when the text is
				// empty.
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), textField.DefaultText);
				this.xmlWriter.WriteEndElement();
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
				// Any non-regular type, such as number or date, writes StringFormat, while regular
				// text writes TextFormat converted to a string.
				if (textField.TextFieldType != TextFormFieldType.RegularText)
				{
					this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), textField.StringFormat);
				}
				else
				{
					this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), textField.TextFormat.ToString());
				}
				this.xmlWriter.WriteEndElement();
				// Closes the text-input element opened before the maximum-length check.
				this.xmlWriter.WriteEndElement();
				break;
			}
			case FieldType.FieldFormCheckBox:
			{
				CheckBoxFormField checkBoxFormField = formField as CheckBoxFormField;
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
				// A fixed size is written doubled, so a CheckBoxSize of 10 gives "20". Auto sizing
				// writes an empty element instead.
				if (checkBoxFormField.SizeType != CheckBoxSizeType.Auto)
				{
					this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
					this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (checkBoxFormField.CheckBoxSize * 2).ToString());
					this.xmlWriter.WriteEndElement();
				}
				else
				{
					this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
					this.xmlWriter.WriteEndElement();
				}
				// The default-state element is written for both true and false defaults.
				this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
				string defaultValue = checkBoxFormField.DefaultCheckBoxValue ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), defaultValue);
				this.xmlWriter.WriteEndElement();
				// A checked box writes an empty marker. An unchecked box writes an explicit value
				// only when its default is checked, so a box that is unchecked both now and by
				// default writes nothing here.
				if (checkBoxFormField.Checked)
				{
					this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
					this.xmlWriter.WriteEndElement();
				}
				else if (checkBoxFormField.DefaultCheckBoxValue)
				{
					this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
					this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
					this.xmlWriter.WriteEndElement();
				}
				// Closes the check-box element opened at the start of this case.
				this.xmlWriter.WriteEndElement();
				break;
			}
		}
	}
}
