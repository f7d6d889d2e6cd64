/*
 * Writes the properties of legacy form fields and writes text boxes through this.writer, taking
 * tag names from the tagNames indexer. WriteFormField writes the settings common to all form
 * fields and then hands text-input and check-box fields to WriteTextInput or WriteCheckBox.
 * WriteTextBoxItems walks a collection, and WriteTextBox2 sends rotated boxes to
 * WriteRotatedTextBox and all others to WriteShape. In every method each aezt call is matched by a
 * later aezq call, so the writes nest and their order decides where each value ends up.
 */
using System;
using System.Collections;
using System.Text;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Writes the properties of a legacy form field.
	/// </summary>
	/// <param name="field">The form field to write.</param>
	private void WriteFormField(FormField field)
	{
		// The same num is used for every lookup in this method and is passed unchanged to
		// WriteTextInput and WriteCheckBox.
		int num = 7;
		// A macro name is written only when it is non-null and non-empty, and each one gets its
		// own pair that the aezq call right after it closes.
		if (field.MacroOnStart != null && field.MacroOnStart.Length > 0)
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], field.MacroOnStart);
			this.writer.aezq();
		}
		if (field.MacroOnEnd != null && field.MacroOnEnd.Length > 0)
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], field.MacroOnEnd);
			this.writer.aezq();
		}
		if (field.Help != "")
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			// Which of the two values comes before the help text depends on bit 128 of Params: for
			// example, Params 130 has that bit and takes the first branch, while Params 2 takes
			// the second.
			if ((field.Params & 128) == 128)
			{
				this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], BookmarkStart.b("", num));
			}
			else
			{
				this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], BookmarkStart.b("", num));
			}
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], field.Help);
			this.writer.aezq();
		}
		if (field.StatusBarHelp != "")
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			// The same choice is made on bit 256 here: Params 384 sets both this bit and bit 128,
			// so it takes the first branch in both blocks.
			if ((field.Params & 256) == 256)
			{
				this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], BookmarkStart.b("", num));
			}
			else
			{
				this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], BookmarkStart.b("", num));
			}
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], field.StatusBarHelp);
			this.writer.aezq();
		}
		// This is written only for disabled fields, so an enabled field leaves it out entirely.
		if (!field.Enabled)
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], BookmarkStart.b("", num));
			this.writer.aezq();
		}
		if (field.CalculateOnExit)
		{
			// This pair carries no value, and it is written only when CalculateOnExit is true.
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezq();
		}
		if (field.Name != "")
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], field.Name);
			this.writer.aezq();
		}
		// Only text-input and check-box fields get type-specific properties, and any other type
		// ends after the common ones. The as casts give null if the runtime class does not match
		// Type.
		FieldType type = field.Type;
		switch (type)
		{
		case FieldType.FieldFormTextInput:
			this.WriteTextInput(field as TextFormField, num);
			break;
		case FieldType.FieldFormCheckBox:
			this.WriteCheckBox(field as CheckBoxFormField, num);
			break;
		}
	}

	/// <summary>
	/// Writes the properties of a text input form field.
	/// </summary>
	private void WriteTextInput(TextFormField textField, int num)
	{
		// The final aezq call closes this outer pair, so every property below is written inside
		// it.
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		// A MaximumLength of zero or less writes nothing, while 255 is written as the string
		// "255".
		if (textField.MaximumLength > 0)
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], textField.MaximumLength.ToString());
			this.writer.aezq();
		}
		// Only the six listed types write this pair, and any other TextFieldType value skips it.
		switch (textField.TextFieldType)
		{
		case TextFormFieldType.RegularText:
		case TextFormFieldType.NumberText:
		case TextFormFieldType.DateText:
		case TextFormFieldType.CurrentDate:
		case TextFormFieldType.CurrentTime:
		case TextFormFieldType.Calculation:
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], BookmarkStart.b("", num));
			this.writer.aezq();
			break;
		}
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		// The default text is written in every case, even when it is empty.
		this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], textField.DefaultText);
		this.writer.aezq();
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		// Non-regular types write StringFormat. Regular text writes the TextFormat member name
		// from ToString only when it is not None, and otherwise the pair is written with no value.
		if (textField.TextFieldType != TextFormFieldType.RegularText)
		{
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], textField.StringFormat);
		}
		else if (textField.TextFormat != TextFormat.None)
		{
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], textField.TextFormat.ToString());
		}
		this.writer.aezq();
		this.writer.aezq();
	}

	/// <summary>
	/// Writes the properties of a check box form field.
	/// </summary>
	private void WriteCheckBox(CheckBoxFormField checkBox, int num)
	{
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		// A non-Auto size is written as twice CheckBoxSize, so a size of 10 becomes "20". Auto
		// writes a pair with no value instead.
		if (checkBox.SizeType != CheckBoxSizeType.Auto)
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], (checkBox.CheckBoxSize * 2).ToString());
			this.writer.aezq();
		}
		else
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezq();
		}
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		string id;
		// Only the value passed with the next pair depends on DefaultCheckBoxValue, and the pair
		// itself is written either way.
		if (checkBox.DefaultCheckBoxValue)
		{
			id = BookmarkStart.b("", num);
		}
		else
		{
			id = BookmarkStart.b("", num);
		}
		this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], id);
		this.writer.aezq();
		// A checked box writes a pair with no value. An unchecked box writes a pair with a value
		// only when its default is checked, and an unchecked box with an unchecked default writes
		// neither.
		if (checkBox.Checked)
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezq();
		}
		else if (checkBox.DefaultCheckBoxValue)
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.writer.aezp(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)], BookmarkStart.b("", num));
			this.writer.aezq();
		}
		this.writer.aezq();
	}

	/// <summary>
	/// Writes each text box of the collection.
	/// </summary>
	/// <param name="items">The text boxes to write.</param>
	private void WriteTextBoxItems(TextBoxItemCollection items)
	{
		// The enumerator is driven by hand, as foreach would do it: items are written in
		// collection order, and the enumerator is disposed in finally even if a write throws.
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				// The cast throws InvalidCastException for any item that is not a TextBox.
				TextBox textBox = (TextBox)enumerator.Current;
				this.WriteTextBox2(textBox);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Writes a text box, rotated ones as a separate shape.
	/// </summary>
	/// <param name="textBox">The text box to write.</param>
	private void WriteTextBox2(TextBox textBox)
	{
		// Any nonzero rotation, positive or negative, takes the rotated path, and
		// WriteRotatedTextBox calls WriteShape as well, inside its own pairs.
		if (textBox.Format.Rotation != 0f)
		{
			this.WriteRotatedTextBox(textBox);
			return;
		}
		this.WriteShape(textBox);
	}

	/// <summary>
	/// Writes the shape, style, layout flow, content and wrapping of a text box.
	/// </summary>
	/// <param name="textBox">The text box to write.</param>
	/// <param name="inRun">Whether the text box is wrapped in a run.</param>
	private void WriteTextBoxProperties(TextBox textBox, bool inRun)
	{
		int num = 3;
		// When inRun is true, an extra outer pair holding the run properties wraps everything, and
		// the last aezq call closes it.
		if (inRun)
		{
			this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
			this.WriteRunProperties(textBox.CharacterFormat);
		}
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		// The shape type id is formatted into a string and passed as the value.
		this.writer.aezr(BookmarkStart.b("", num), string.Format(BookmarkStart.b("", num), textBox.Format.ShapeTypeId));
		this.WriteTextBoxStyle(textBox.Format);
		this.WriteFill(textBox);
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		// The layout text is built from the fit-to-text flag and at most one direction piece, and
		// directions other than the four checked add nothing.
		StringBuilder stringBuilder = new StringBuilder();
		if (textBox.Format.IsFitShapeToText)
		{
			stringBuilder.Append(BookmarkStart.b("", num));
		}
		if (textBox.Format.LayoutFlowAlt == TextDirection.LeftToRight)
		{
			stringBuilder.Append(BookmarkStart.b("", num));
		}
		else if (textBox.Format.LayoutFlowAlt == TextDirection.TopToBottomRotated)
		{
			stringBuilder.Append(BookmarkStart.b("", num));
		}
		else if (textBox.Format.LayoutFlowAlt == TextDirection.RightToLeft)
		{
			stringBuilder.Append(BookmarkStart.b("", num));
		}
		else if (textBox.Format.LayoutFlowAlt == TextDirection.RightToLeftRotated)
		{
			stringBuilder.Append(BookmarkStart.b("", num));
		}
		// When neither part added text, the aezr call is skipped rather than given an empty value.
		if (!string.IsNullOrEmpty(stringBuilder.ToString()))
		{
			this.writer.aezr(BookmarkStart.b("", num), stringBuilder.ToString());
		}
		// Margins are written only for boxes that do not fit the shape to text.
		if (!textBox.Format.IsFitShapeToText)
		{
			this.WriteTextBoxMargins(textBox);
		}
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		// Each body item is written in order, with false as the second argument of WriteRegion.
		for (int i = 0; i < textBox.Body.Items.Count; i++)
		{
			this.WriteRegion(textBox.Body.Items[i], false);
		}
		this.writer.aezq();
		this.writer.aezq();
		// Text wrapping is written after the two inner pairs close but before the two outer ones,
		// so it sits inside the second pair opened at the start.
		this.WriteTextWrapping(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType);
		this.writer.aezq();
		this.writer.aezq();
		if (inRun)
		{
			this.writer.aezq();
		}
	}

	/// <summary>
	/// Writes a rotated text box together with its shape.
	/// </summary>
	/// <param name="textBox">The text box to write.</param>
	private void WriteRotatedTextBox(TextBox textBox)
	{
		int num = 8;
		// Three nested pairs are opened first, and the run properties go inside the outermost one.
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		this.WriteRunProperties(textBox.CharacterFormat);
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		this.writer.aezr(BookmarkStart.b("", num), BookmarkStart.b("", num));
		// The text box goes in the first inner pair and the shape in a second one, and both close
		// before the two outer pairs.
		this.WriteTextBox(textBox);
		this.writer.aezq();
		this.writer.aezt(BookmarkStart.b("", num), this.tagNames[BookmarkStart.b("", num)]);
		this.WriteShape(textBox);
		this.writer.aezq();
		this.writer.aezq();
		this.writer.aezq();
	}
}
