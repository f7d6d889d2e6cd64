/*
 * Builds the RTF fragments for a text watermark shape, three kinds of form field (text input,
 * check box and drop-down) and comment range markers, each assembled in a TextBuilder and returned
 * as a string. Each form-field writer first pushes its field onto the stack returned by Scopes()
 * and does not pop it here. Each one then appends the same prefix, adds markup that depends on the
 * field's properties, and ends with a closing Separator. Comment markers share state through
 * IdMap(), so a start mark must be written before its end mark.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfWriter : DocumentWriterBase
{
	/// <summary>
	/// The shape width and height are written as raw pixel counts, followed by a series of
	/// BuildPairMarkup pairs. A Diagonal layout and a semitransparent watermark each add one extra
	/// pair. The fixed WriteEndMarker block closes the output.
	/// </summary>
	private string WriteWatermark(TextWatermark watermark)
	{
		TextBuilder li = new TextBuilder();
		li.Append(Separator + Separator + Separator);
		li.Append(Separator + Separator + Separator + Separator + Separator);
		li.Append(Separator + Separator);
		li.Append(Separator + Separator);
		li.Append(Separator + Separator);
		li.Append(watermark.ShapeWidthInPixels);
		li.Append(Separator + Separator);
		li.Append(watermark.ShapeHeightInPixels);
		li.Append(Separator + Separator);
		li.Append(Environment.NewLine);
		li.Append(BuildPairMarkup(Separator, Separator));

		if (watermark.Layout == WatermarkLayout.Diagonal)
		{
			li.Append(BuildPairMarkup(Separator, Separator));
		}

		// Every doubled Separator is removed from the text before it is written, so that sequence
		// cannot appear in the value. The font name below is treated the same way.
		string text = watermark.Text.Replace(Separator + Separator, string.Empty);
		li.Append(BuildPairMarkup(Separator, text));

		//The highest 16 bits hold the integral part,
		//the lowest 16 bits the decimal part.
		int num = (int)Math.Round((double)(watermark.FontSize * 65536f));
		li.Append(BuildPairMarkup(Separator, num.ToString()));
		string fontName = watermark.FontName.Replace(Separator + Separator, string.Empty);
		li.Append(BuildPairMarkup(Separator, fontName));
		li.Append(BuildPairMarkup(Separator, FormatColorHex(watermark.Color)));

		if (watermark.Semitransparent)
		{
			li.Append(BuildPairMarkup(Separator, Separator));
		}
		li.Append(WriteEndMarker());
		li.Append(Separator);
		return li.ToString();
	}

	/// <summary>
	/// Returns the same five pairs on every call and reads no state.
	/// </summary>
	private string WriteEndMarker()
	{
		TextBuilder li = new TextBuilder();
		li.Append(BuildPairMarkup(Separator, Separator));
		li.Append(BuildPairMarkup(Separator, Separator));
		li.Append(BuildPairMarkup(Separator, Separator));
		li.Append(BuildPairMarkup(Separator, Separator));
		li.Append(BuildPairMarkup(Separator, Separator));
		return li.ToString();
	}

	/// <summary>
	/// A locked field gets one extra fragment straight after the prefix. The TextFieldType branch
	/// picks one fragment for RegularText, NumberText or any other type. Name and DefaultText are
	/// written only when they are non-empty, each followed by a Separator.
	/// </summary>
	private string WriteTextField(TextFormField field)
	{
		Scopes().Push(field);
		TextBuilder li = new TextBuilder();
		li.Append(Separator + Separator + Separator);
		if (field.IsLocked)
		{
			li.Append(Separator + Separator);
		}
		li.Append(Separator + Separator + Separator + Separator + Separator);
		li.Append(BuildCharacterStyle(field.CharacterFormat));
		li.Append(Separator);
		li.Append(ResolveFieldName(field.Type));
		li.Append(Separator);
		li.Append(Separator + Separator + Separator);
		li.Append(Separator + Separator + Separator);
		if (field.TextFieldType != TextFormFieldType.RegularText)
		{
			if (field.TextFieldType == TextFormFieldType.NumberText)
			{
				li.Append(Separator + Separator);
			}
			else
			{
				li.Append(Separator + Separator);
			}
		}
		else
		{
			li.Append(Separator + Separator);
		}
		if (field.CalculateOnExit)
		{
			li.Append(Separator + Separator);
		}
		// A maximum length of 0 leaves the element out entirely. A length of 20 appends the digits
		// "20" after the doubled Separator.
		if (field.MaximumLength != 0)
		{
			li.Append(Separator + Separator + field.MaximumLength.ToString());
		}
		li.Append(Separator + Separator);
		if (!string.IsNullOrEmpty(field.Name))
		{
			li.Append(Separator + Separator + Separator);
			li.Append(field.Name + Separator);
		}
		if (!string.IsNullOrEmpty(field.DefaultText))
		{
			li.Append(Separator + Separator + Separator);
			li.Append(field.DefaultText + Separator);
		}
		TextFormat format = field.TextFormat;
		// TextFormat.None writes nothing here. Each other listed format writes a single fragment
		// inside the group opened below, and an unlisted value leaves the group empty.
		if (format != TextFormat.None)
		{
			li.Append(Separator + Separator + Separator);
			switch (format)
			{
			case TextFormat.Uppercase:
				li.Append(Separator);
				break;
			case TextFormat.Lowercase:
				li.Append(Separator);
				break;
			case TextFormat.FirstCapital:
				li.Append(Separator);
				break;
			case TextFormat.Titlecase:
				li.Append(Separator);
				break;
			}
			li.Append(Separator);
		}
		li.Append(Separator);
		return li.ToString();
	}

	private string WriteCheckBox(CheckBoxFormField checkBox)
	{
		Scopes().Push(checkBox);
		TextBuilder li = new TextBuilder();
		li.Append(Separator + Separator + Separator);
		if (checkBox.IsLocked)
		{
			li.Append(Separator + Separator);
		}
		li.Append(Separator + Separator + Separator + Separator + Separator);
		li.Append(BuildCharacterStyle(checkBox.CharacterFormat));
		li.Append(Separator);
		li.Append(ResolveFieldName(checkBox.Type));
		li.Append(Separator);
		li.Append(Separator + Separator + Separator);
		li.Append(Separator + Separator + Separator);
		li.Append(Separator + Separator);
		if (checkBox.SizeType != CheckBoxSizeType.Auto)
		{
			li.Append(Separator + Separator);
		}
		else
		{
			li.Append(Separator + Separator);
		}
		li.Append(Separator + Separator);
		if (checkBox.CalculateOnExit)
		{
			li.Append(Separator + Separator);
		}
		// The size is always written, doubled, whatever the SizeType is. For example, a
		// CheckBoxSize of 10 is written as "20".
		li.Append(Separator + Separator + (checkBox.CheckBoxSize * 2).ToString());
		if (!string.IsNullOrEmpty(checkBox.Name))
		{
			li.Append(Separator + Separator + Separator);
			li.Append(checkBox.Name + Separator);
		}
		// The checked state always writes exactly one fragment, whichever branch is taken.
		if (checkBox.Checked)
		{
			li.Append(Separator + Separator);
		}
		else
		{
			li.Append(Separator + Separator);
		}
		li.Append(Separator);
		return li.ToString();
	}

	private string WriteDropDown(DropDownFormField dropDown)
	{
		Scopes().Push(dropDown);
		TextBuilder li = new TextBuilder();
		li.Append(Separator + Separator + Separator);
		if (dropDown.IsLocked)
		{
			li.Append(Separator + Separator);
		}
		li.Append(Separator + Separator + Separator + Separator + Separator);
		li.Append(BuildCharacterStyle(dropDown.CharacterFormat));
		li.Append(Separator);
		li.Append(ResolveFieldName(dropDown.Type));
		li.Append(Separator);
		li.Append(Separator + Separator + Separator);
		li.Append(Separator + Separator + Separator);
		li.Append(Separator + Separator);
		li.Append(Separator + Separator);
		if (dropDown.CalculateOnExit)
		{
			li.Append(Separator + Separator);
		}
		li.Append(Separator + Separator);
		li.Append(Separator + Separator);
		if (!string.IsNullOrEmpty(dropDown.Name))
		{
			li.Append(Separator + Separator + Separator);
			li.Append(dropDown.Name + Separator);
		}
		li.Append(Separator);
		// Writes each item's Text in list order, with no filtering, between a triple Separator and
		// a single Separator. An empty list leaves only the Separators that enclose the loop.
		int num = 0;
		int count = dropDown.DropDownItems.Count;
		while (num < count)
		{
			li.Append(Separator + Separator + Separator);
			li.Append(dropDown.DropDownItems[num].Text);
			li.Append(Separator);
			num++;
		}
		li.Append(Separator);
		return li.ToString();
	}

	private string WriteComment(CommentMark mark)
	{
		TextBuilder li = new TextBuilder();
		// A start mark takes a new number from NextFieldIndex and records it under the CommentId.
		// The end mark looks up that same number, so both markers carry the same index.
		if (mark.Type == CommentMarkType.CommentStart)
		{
			li.Append(Separator + Separator + Separator + Separator + Separator);
			int id = NextFieldIndex();
			li.Append(id.ToString());
			IdMap().Add(mark.CommentId, id);
		}
		else
		{
			li.Append(Separator + Separator + Separator + Separator + Separator);
			int id = IdMap()[mark.CommentId];
			li.Append(id.ToString());
		}
		li.Append(Separator);
		return li.ToString();
	}
}
