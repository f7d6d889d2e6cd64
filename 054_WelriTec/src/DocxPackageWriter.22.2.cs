/*
 * Writes Word form fields (drop-down, check box and text) as markup through writer. Each field
 * writer pushes the field onto ActiveFieldStack, then writes its CharacterFormat once before the
 * field data and again at the end. WriteTextField rewrites the field's TextRange.Text from its
 * default or formatted text, writes that text, and then moves CurrentItem to the field's End.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// The field stays on ActiveFieldStack when this method returns, because nothing here pops it.
	/// </summary>
	private void WriteDropDownField(DropDownFormField A_0)
	{
		ActiveFieldStack().Push(A_0);
		writer.aexu(BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)]);
		WriteCharacterProperties(A_0.CharacterFormat);
		writer.aexu(BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)]);
		writer.aexs(BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)], BookmarkStart.b(string.Empty, 10));
		// Only a locked field gets this extra four-argument aexs call; an unlocked field skips it.
		if (A_0.IsLocked)
		{
			writer.aexs(BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)], BookmarkStart.b(string.Empty, 10));
		}
		// When HasFFData is false, ExportFormField, the default value, the selected index and the
		// item list are all skipped, and only the surrounding calls and character properties are
		// written.
		if (A_0.HasFFData)
		{
			writer.aexu(BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)]);
			ExportFormField(A_0);
			writer.aexu(BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)]);
			writer.aexu(BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)]);
			MarkupWriter spr = writer;
			string text4 = BookmarkStart.b(string.Empty, 10);
			string text5 = BookmarkStart.b(string.Empty, 10);
			string text6 = namespaceMap[BookmarkStart.b(string.Empty, 10)];
			// The default value is written as a decimal string, so 2 becomes "2".
			int num2 = A_0.DefaultDropDownValue;
			spr.aexs(text4, text5, text6, num2.ToString());
			writer.aexs();
			// The selected index is written only when it is greater than zero, so index 0 and
			// negative values add no output.
			if (A_0.DropDownSelectedIndex > 0)
			{
				writer.aexu(BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)]);
				MarkupWriter spr2 = writer;
				string text = BookmarkStart.b(string.Empty, 10);
				string text2 = BookmarkStart.b(string.Empty, 10);
				string text3 = namespaceMap[BookmarkStart.b(string.Empty, 10)];
				int num = A_0.DropDownSelectedIndex;
				spr2.aexs(text, text2, text3, num.ToString());
				writer.aexs();
			}
			// Items are written in DropDownItems order, one group per item carrying only its Text.
			// An empty list writes nothing here.
			foreach (DropDownItem dropDownItem in A_0.DropDownItems)
			{
				writer.aexu(BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)]);
				writer.aexr(BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)], dropDownItem.Text);
				writer.aexs();
			}
			writer.aexs();
			writer.aexs();
		}
		writer.aexs();
		writer.aexs();
		// The same CharacterFormat is written a second time after the field data.
		writer.aexu(BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)]);
		WriteCharacterProperties(A_0.CharacterFormat);
		writer.aexu(BookmarkStart.b(string.Empty, 10), namespaceMap[BookmarkStart.b(string.Empty, 10)]);
		writer.aext(BookmarkStart.b(string.Empty, 10));
		writer.aexs();
		writer.aexs();
	}

	/// <summary>
	/// This follows the drop-down sequence, but with HasFFData it writes only ExportFormField, with
	/// no value or item list.
	/// </summary>
	private void WriteCheckBoxField(CheckBoxFormField A_0)
	{
		ActiveFieldStack().Push(A_0);
		writer.aexu(BookmarkStart.b(string.Empty, 5), namespaceMap[BookmarkStart.b(string.Empty, 5)]);
		WriteCharacterProperties(A_0.CharacterFormat);
		writer.aexu(BookmarkStart.b(string.Empty, 5), namespaceMap[BookmarkStart.b(string.Empty, 5)]);
		writer.aexs(BookmarkStart.b(string.Empty, 5), BookmarkStart.b(string.Empty, 5), namespaceMap[BookmarkStart.b(string.Empty, 5)], BookmarkStart.b(string.Empty, 5));
		if (A_0.IsLocked)
		{
			writer.aexs(BookmarkStart.b(string.Empty, 5), BookmarkStart.b(string.Empty, 5), namespaceMap[BookmarkStart.b(string.Empty, 5)], BookmarkStart.b(string.Empty, 5));
		}
		if (A_0.HasFFData)
		{
			writer.aexu(BookmarkStart.b(string.Empty, 5), namespaceMap[BookmarkStart.b(string.Empty, 5)]);
			ExportFormField(A_0);
			writer.aexs();
		}
		writer.aexs();
		writer.aexs();
		writer.aexu(BookmarkStart.b(string.Empty, 5), namespaceMap[BookmarkStart.b(string.Empty, 5)]);
		WriteCharacterProperties(A_0.CharacterFormat);
		writer.aexu(BookmarkStart.b(string.Empty, 5), namespaceMap[BookmarkStart.b(string.Empty, 5)]);
		writer.aext(BookmarkStart.b(string.Empty, 5));
		writer.aexs();
		writer.aexs();
	}

	/// <summary>
	/// This has the same shape as the check-box writer. It covers the form-field part only, and the
	/// field's text is written by WriteTextField.
	/// </summary>
	private void WriteTextFormField(TextFormField A_0)
	{
		ActiveFieldStack().Push(A_0);
		writer.aexu(BookmarkStart.b(string.Empty, 9), namespaceMap[BookmarkStart.b(string.Empty, 9)]);
		WriteCharacterProperties(A_0.CharacterFormat);
		writer.aexu(BookmarkStart.b(string.Empty, 9), namespaceMap[BookmarkStart.b(string.Empty, 9)]);
		writer.aexs(BookmarkStart.b(string.Empty, 9), BookmarkStart.b(string.Empty, 9), namespaceMap[BookmarkStart.b(string.Empty, 9)], BookmarkStart.b(string.Empty, 9));
		if (A_0.IsLocked)
		{
			writer.aexs(BookmarkStart.b(string.Empty, 9), BookmarkStart.b(string.Empty, 9), namespaceMap[BookmarkStart.b(string.Empty, 9)], BookmarkStart.b(string.Empty, 9));
		}
		if (A_0.HasFFData)
		{
			writer.aexu(BookmarkStart.b(string.Empty, 9), namespaceMap[BookmarkStart.b(string.Empty, 9)]);
			ExportFormField(A_0);
			writer.aexs();
		}
		writer.aexs();
		writer.aexs();
		writer.aexu(BookmarkStart.b(string.Empty, 9), namespaceMap[BookmarkStart.b(string.Empty, 9)]);
		WriteCharacterProperties(A_0.CharacterFormat);
		writer.aexu(BookmarkStart.b(string.Empty, 9), namespaceMap[BookmarkStart.b(string.Empty, 9)]);
		writer.aext(BookmarkStart.b(string.Empty, 9));
		writer.aexs();
		writer.aexs();
	}

	private void WriteTextField(TextFormField A_0)
	{
		string text = string.Empty;
		bool flag = false;
		// An empty or default-text field falls back to DefaultText. For RegularText, the value
		// goes through FormField.afe with TextFormat, and other types copy it unchanged. If
		// DefaultText is empty, TextRange.Text is left as it was. Either way, flag marks the text
		// as default.
		if (A_0.TextRange.Text.Length == 0 || A_0.IsDefaultText)
		{
			if (A_0.DefaultText.Length > 0)
			{
				if (A_0.TextFieldType == TextFormFieldType.RegularText)
				{
					A_0.TextRange.Text = FormField.afe(A_0.TextFormat, A_0.DefaultText);
				}
				else
				{
					A_0.TextRange.Text = A_0.DefaultText;
				}
			}
			flag = true;
		}
		else if (A_0.TextFieldType == TextFormFieldType.RegularText)
		{
			// Typed non-default text is reformatted in place, so this method changes the field's
			// own TextRange.Text as a side effect.
			A_0.TextRange.Text = FormField.afe(A_0.TextFormat, A_0.TextRange.Text);
		}

		if (flag)
		{
			// Default text is written one character at a time, each in its own group using the
			// field's CharacterFormat. For example, "abc" gives three groups of one character
			// each.
			text = A_0.TextRange.Text;
			int num = text.Length;
			int num2 = 0;
			while (num2 < num)
			{
				writer.aexu(BookmarkStart.b(string.Empty, 11), namespaceMap[BookmarkStart.b(string.Empty, 11)]);
				WriteCharacterProperties(A_0.CharacterFormat);
				string str = text.Substring(num2, 1);
				WriteTextSegment(str, false);
				writer.aexs();
				num2++;
			}
		}
		else
		{
			// Non-default text is written as a single group using the TextRange's own
			// CharacterFormat. Empty text still writes the group and its properties.
			writer.aexu(BookmarkStart.b(string.Empty, 11), namespaceMap[BookmarkStart.b(string.Empty, 11)]);
			WriteCharacterProperties(A_0.TextRange.CharacterFormat);
			if (A_0.TextRange.Text != string.Empty)
			{
				WriteTextSegment(A_0.TextRange.Text, false);
			}
			writer.aexs();
		}

		// CurrentItem is set to the field's End, so whatever reads CurrentItem next sees the
		// field's End rather than its start.
		CurrentItem = A_0.End;
	}
}
