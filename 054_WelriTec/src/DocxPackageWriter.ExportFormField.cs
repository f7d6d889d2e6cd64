/*
 * Writes form-field settings and text boxes into the package through `writer`, with every element
 * name and namespace taken from `namespaceMap`. Each element opened with `aexu` is closed by a
 * later `aexs`, so every branch must keep these calls balanced. `ExportFormField` first writes the
 * settings common to all form fields, then a block that depends on the field type. `ExportTextBox`
 * checks the rotation: a rotated box goes through `ExportShapeText`, which wraps a drawing and
 * `ExportShape` output, and an unrotated box goes straight to `ExportShape`.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Text;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// The order of the checks below fixes the order of the emitted elements. Each optional setting
	/// writes an open call, at most a few values, and a close.
	/// </summary>
	private void ExportFormField(FormField formField)
	{
		// A null or zero-length macro writes nothing, so no empty element appears.
		if (formField.MacroOnStart != null && formField.MacroOnStart.Length > 0)
		{
			writer.aexu("", namespaceMap[""]);
			writer.aexr("", namespaceMap[""], formField.MacroOnStart);
			writer.aexs();
		}
		if (formField.MacroOnEnd != null && formField.MacroOnEnd.Length > 0)
		{
			writer.aexu("", namespaceMap[""]);
			writer.aexr("", namespaceMap[""], formField.MacroOnEnd);
			writer.aexs();
		}
		if (formField.Help != "")
		{
			writer.aexu("", namespaceMap[""]);
			// Bit 128 of `Params` chooses the first value. For example, `Params` 130 has that bit
			// set, while 2 does not.
			if ((formField.Params & 128) == 128)
			{
				writer.aexr("", namespaceMap[""], "");
			}
			else
			{
				writer.aexr("", namespaceMap[""], "");
			}
			writer.aexr("", namespaceMap[""], formField.Help);
			writer.aexs();
		}
		if (formField.StatusBarHelp != "")
		{
			writer.aexu("", namespaceMap[""]);
			if ((formField.Params & 256) == 256)
			{
				writer.aexr("", namespaceMap[""], "");
			}
			else
			{
				writer.aexr("", namespaceMap[""], "");
			}
			writer.aexr("", namespaceMap[""], formField.StatusBarHelp);
			writer.aexs();
		}
		// Only disabled fields emit this element; enabled fields write nothing for it.
		if (!formField.Enabled)
		{
			writer.aexu("", namespaceMap[""]);
			writer.aexr("", namespaceMap[""], "");
			writer.aexs();
		}
		// This element carries no value, so its presence alone records the flag.
		if (formField.CalculateOnExit)
		{
			writer.aexu("", namespaceMap[""]);
			writer.aexs();
		}
		if (formField.Name != "")
		{
			writer.aexu("", namespaceMap[""]);
			writer.aexr("", namespaceMap[""], formField.Name);
			writer.aexs();
		}
		// Field types other than check box and text input get only the common settings written
		// above.
		switch (formField.Type)
		{
			case FieldType.FieldFormCheckBox:
			{
				// This relies on `Type` matching the object's runtime class; the `as` cast gives
				// null otherwise.
				CheckBoxFormField checkBox = formField as CheckBoxFormField;
				writer.aexu("", namespaceMap[""]);
				if (checkBox.SizeType != CheckBoxSizeType.Auto)
				{
					writer.aexu("", namespaceMap[""]);
					// The stored size is doubled before writing; a `CheckBoxSize` of 10 is written
					// as "20".
					writer.aexr("", namespaceMap[""], (checkBox.CheckBoxSize * 2).ToString());
					writer.aexs();
				}
				else
				{
					writer.aexu("", namespaceMap[""]);
					writer.aexs();
				}
				writer.aexu("", namespaceMap[""]);
				string defaultValue;
				if (checkBox.DefaultCheckBoxValue)
				{
					defaultValue = "";
				}
				else
				{
					defaultValue = "";
				}
				writer.aexr("", namespaceMap[""], defaultValue);
				writer.aexs();
				// A checked box writes a valueless element. An unchecked box writes a valued
				// element only when its default is true, and nothing when its default is false.
				if (checkBox.Checked)
				{
					writer.aexu("", namespaceMap[""]);
					writer.aexs();
				}
				else if (checkBox.DefaultCheckBoxValue)
				{
					writer.aexu("", namespaceMap[""]);
					writer.aexr("", namespaceMap[""], "");
					writer.aexs();
				}
				// Closes the check-box block opened at the start of this case.
				writer.aexs();
				break;
			}
			case FieldType.FieldFormTextInput:
			{
				TextFormField textField = formField as TextFormField;
				writer.aexu("", namespaceMap[""]);
				// A `MaximumLength` of zero or less writes no length element.
				if (textField.MaximumLength > 0)
				{
					writer.aexu("", namespaceMap[""]);
					writer.aexr("", namespaceMap[""], textField.MaximumLength.ToString());
					writer.aexs();
				}
				switch (textField.TextFieldType)
				{
					case TextFormFieldType.RegularText:
						writer.aexu("", namespaceMap[""]);
						writer.aexr("", namespaceMap[""], "");
						writer.aexs();
						break;
					case TextFormFieldType.NumberText:
						writer.aexu("", namespaceMap[""]);
						writer.aexr("", namespaceMap[""], "");
						writer.aexs();
						break;
					case TextFormFieldType.DateText:
						writer.aexu("", namespaceMap[""]);
						writer.aexr("", namespaceMap[""], "");
						writer.aexs();
						break;
					case TextFormFieldType.CurrentDate:
						writer.aexu("", namespaceMap[""]);
						writer.aexr("", namespaceMap[""], "");
						writer.aexs();
						break;
					case TextFormFieldType.CurrentTime:
						writer.aexu("", namespaceMap[""]);
						writer.aexr("", namespaceMap[""], "");
						writer.aexs();
						break;
					case TextFormFieldType.Calculation:
						writer.aexu("", namespaceMap[""]);
						writer.aexr("", namespaceMap[""], "");
						writer.aexs();
						break;
				}
				writer.aexu("", namespaceMap[""]);
				writer.aexr("", namespaceMap[""], textField.DefaultText);
				writer.aexs();
				writer.aexu("", namespaceMap[""]);
				// Non-regular types write `StringFormat`. Regular text writes the `TextFormat`
				// name only when it is not None, and otherwise leaves this element with no value.
				if (textField.TextFieldType != TextFormFieldType.RegularText)
				{
					writer.aexr("", namespaceMap[""], textField.StringFormat);
				}
				else if (textField.TextFormat != TextFormat.None)
				{
					writer.aexr("", namespaceMap[""], textField.TextFormat.ToString());
				}
				writer.aexs();
				// The first call closes the format element and the second closes the text-input
				// block.
				writer.aexs();
				break;
			}
		}
	}

	private void ExportTextBoxes(TextBoxItemCollection textBoxes)
	{
		foreach (TextBox current in textBoxes)
		{
			ExportTextBox(current);
		}
	}

	private void ExportTextBox(TextBox textBox)
	{
		if (textBox.Format.Rotation != 0f)
		{
			ExportShapeText(textBox);
			return;
		}
		ExportShape(textBox);
	}

	private void ExportTextBoxContent(TextBox textBox, bool wrapInRun)
	{
		// With `wrapInRun`, an outer element holding the character properties surrounds
		// everything; the final `aexs` under the same flag closes it.
		if (wrapInRun)
		{
			writer.aexu("", namespaceMap[""]);
			WriteCharacterProperties(textBox.CharacterFormat);
		}
		writer.aexu("", namespaceMap[""]);
		writer.aexu("", namespaceMap[""]);
		writer.aext("", string.Format("", textBox.Format.ShapeTypeId));
		SaveFormat(textBox.Format);
		WriteFillFormat(textBox);
		writer.aexu("", namespaceMap[""]);
		StringBuilder stringBuilder = new StringBuilder();
		// The style text is the fit-to-text entry followed by at most one layout-flow entry.
		// Layout flows not listed append nothing.
		if (textBox.Format.IsFitShapeToText)
		{
			stringBuilder.Append("");
		}
		if (textBox.Format.LayoutFlowAlt == TextDirection.LeftToRight)
		{
			stringBuilder.Append("");
		}
		else if (textBox.Format.LayoutFlowAlt == TextDirection.TopToBottomRotated)
		{
			stringBuilder.Append("");
		}
		else if (textBox.Format.LayoutFlowAlt == TextDirection.RightToLeft)
		{
			stringBuilder.Append("");
		}
		else if (textBox.Format.LayoutFlowAlt == TextDirection.RightToLeftRotated)
		{
			stringBuilder.Append("");
		}
		// The attribute is written only when at least one entry was appended.
		if (!string.IsNullOrEmpty(stringBuilder.ToString()))
		{
			writer.aext("", stringBuilder.ToString());
		}
		// Margins are written only when the shape does not fit itself to its text.
		if (!textBox.Format.IsFitShapeToText)
		{
			WriteTextBoxMargins(textBox);
		}
		writer.aexu("", namespaceMap[""]);
		// Each body item is written in order with `false` as the second argument.
		for (int num = 0; num < textBox.Body.Items.Count; num++)
		{
			WriteBodyRegion(textBox.Body.Items[num], false);
		}
		writer.aexs();
		writer.aexs();
		// Wrapping is written after the two inner elements close but before the two outer ones
		// close.
		WriteTextWrapping(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType);
		writer.aexs();
		writer.aexs();
		if (wrapInRun)
		{
			writer.aexs();
		}
	}

	private void ExportShapeText(TextBox textBox)
	{
		// The drawing goes into one nested child and the `ExportShape` output into a second child.
		// The last three closes match the opens at 260, 255 and 253.
		writer.aexu("", namespaceMap[""]);
		WriteCharacterProperties(textBox.CharacterFormat);
		writer.aexu("", namespaceMap[""]);
		writer.aexu("", namespaceMap[""]);
		writer.aext("", "");
		WriteTextBoxDrawing(textBox);
		writer.aexs();
		writer.aexu("", namespaceMap[""]);
		ExportShape(textBox);
		writer.aexs();
		writer.aexs();
		writer.aexs();
	}
}
