/*
 * Turns a document's watermark and text form fields into markup text, built in TextBuffer
 * instances from controlPrefix and strings returned by ClipboardData.b. BuildWatermarkRtf chooses
 * the picture or text writer by watermark type and writes that writer's output in three identical
 * blocks. Both watermark writers end with the shared BuildRtfTrailer text. TextFormFieldToRtf
 * pushes the field onto the GetScopes stack, then writes its flags, name, default text and case
 * format.
 */
using System;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
	/// <summary>
	/// Replaces every Bullet in place and reports a change by comparing with the saved original, so
	/// a value without Bullet comes back unchanged and false.
	/// </summary>
	private bool ReplacePlaceholder(ref string value)
	{
		string text = value;
		value = value.Replace(Bullet, controlPrefix + ClipboardData.b("", 15));
		return text != value;
	}

	private bool ContainsWatermarkTag(string value)
	{
		// A null or empty value counts as a match, so true is returned without searching.
		if (string.IsNullOrEmpty(value))
		{
			return true;
		}
		return value.Contains(ClipboardData.b("", 12))
			|| value.Contains(ClipboardData.b("", 12))
			|| value.Contains(ClipboardData.b("", 12))
			|| value.Contains(ClipboardData.b("", 12))
			|| value.Contains(ClipboardData.b("", 12))
			|| value.Contains(ClipboardData.b("", 12))
			|| value.Contains(ClipboardData.b("", 12))
			|| value.Contains(ClipboardData.b("", 12))
			|| value.Contains(ClipboardData.b("", 12));
	}

	private string BuildWatermarkRtf()
	{
		WatermarkBase header = document.Watermark;
		// With no watermark the caller gets an empty string and no buffer is created.
		if (header.Type == WatermarkType.NoWatermark)
		{
			return string.Empty;
		}
		using (TextBuffer buffer = new TextBuffer())
		{
			string val;
			// Every type other than TextWatermark goes to the picture writer, since NoWatermark
			// has already returned.
			if (header.Type != WatermarkType.TextWatermark)
			{
				val = PictureWatermarkToRtf(header as PictureWatermark);
			}
			else
			{
				val = TextWatermarkToRtf(header as TextWatermark);
			}
			// The same block (opening text, watermark body, closing text, newline) is written
			// three times in a row, and val is built once and reused for each.
			buffer.AppendText(ClipboardData.b("", 7) + controlPrefix + ClipboardData.b("", 7));
			buffer.AppendText(val);
			buffer.AppendText(ClipboardData.b("", 7));
			buffer.AppendText(Environment.NewLine);
			buffer.AppendText(ClipboardData.b("", 7) + controlPrefix + ClipboardData.b("", 7));
			buffer.AppendText(val);
			buffer.AppendText(ClipboardData.b("", 7));
			buffer.AppendText(Environment.NewLine);
			buffer.AppendText(ClipboardData.b("", 7) + controlPrefix + ClipboardData.b("", 7));
			buffer.AppendText(val);
			buffer.AppendText(ClipboardData.b("", 7));
			buffer.AppendText(Environment.NewLine);
			return buffer.ToString();
		}
	}

	/// <summary>
	/// Writes opening groups and size words, then the picture data, the shared trailer and one
	/// closing string.
	/// </summary>
	private string PictureWatermarkToRtf(PictureWatermark value)
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(ClipboardData.b("", 10) + controlPrefix + ClipboardData.b("", 10));
			buffer.AppendText(ClipboardData.b("", 10) + controlPrefix + ClipboardData.b("", 10) + controlPrefix + ClipboardData.b("", 10));
			buffer.AppendText(controlPrefix + ClipboardData.b("", 10));
			buffer.AppendText(controlPrefix + ClipboardData.b("", 10));
			buffer.AppendText(controlPrefix + ClipboardData.b("", 10));
			buffer.AppendText(controlPrefix + ClipboardData.b("", 10));
			// Width and height are multiplied by 20 before writing, so a picture 150 wide and 90
			// high gives 3000 and 1800.
			buffer.AppendFloat(value.WordPicture.Width * 20f);
			buffer.AppendText(controlPrefix + ClipboardData.b("", 10));
			buffer.AppendFloat(value.WordPicture.Height * 20f);
			buffer.AppendText(Environment.NewLine);
			buffer.AppendText(WrapBetween(ClipboardData.b("", 10), ClipboardData.b("", 10)));
			buffer.AppendText(WrapBetween(ClipboardData.b("", 10), PictureToString(value.WordPicture)));
			buffer.AppendText(BuildRtfTrailer());
			buffer.AppendText(ClipboardData.b("", 10));
			return buffer.ToString();
		}
	}

	private string TextWatermarkToRtf(TextWatermark value)
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(ClipboardData.b("", 1) + controlPrefix + ClipboardData.b("", 1));
			buffer.AppendText(ClipboardData.b("", 1) + controlPrefix + ClipboardData.b("", 1) + controlPrefix + ClipboardData.b("", 1));
			buffer.AppendText(controlPrefix + ClipboardData.b("", 1));
			buffer.AppendText(controlPrefix + ClipboardData.b("", 1));
			buffer.AppendText(controlPrefix + ClipboardData.b("", 1));
			// Shape size is written as whole pixel counts, not as the scaled floats the picture
			// writer uses.
			buffer.AppendInt(value.ShapeWidthInPixels);
			buffer.AppendText(controlPrefix + ClipboardData.b("", 1));
			buffer.AppendInt(value.ShapeHeightInPixels);
			buffer.AppendText(controlPrefix + ClipboardData.b("", 1));
			buffer.AppendText(Environment.NewLine);
			buffer.AppendText(WrapBetween(ClipboardData.b("", 1), ClipboardData.b("", 1)));
			// Only the diagonal layout adds this extra property pair.
			if (value.Layout == WatermarkLayout.Diagonal)
			{
				buffer.AppendText(WrapBetween(ClipboardData.b("", 1), ClipboardData.b("", 1)));
			}
			// Each controlPrefix-led sequence is stripped from the text and the font name, so that
			// sequence from the value never reaches the output.
			string text = value.Text.Replace(controlPrefix + ClipboardData.b("", 1), string.Empty);
			buffer.AppendText(WrapBetween(ClipboardData.b("", 1), text));
			// Font size is written as a fixed-point integer scaled by 65536 and rounded, so 12
			// gives 786432 and 10.5 gives 688128.
			int num3 = (int)Math.Round((double)(value.FontSize * 65536f));
			buffer.AppendText(WrapBetween(ClipboardData.b("", 1), num3.ToString()));
			string text2 = value.FontName.Replace(controlPrefix + ClipboardData.b("", 1), string.Empty);
			buffer.AppendText(WrapBetween(ClipboardData.b("", 1), text2));
			buffer.AppendText(WrapBetween(ClipboardData.b("", 1), ColorText(value.Color)));
			// The semitransparency pair is written only when the flag is set.
			if (value.Semitransparent)
			{
				buffer.AppendText(WrapBetween(ClipboardData.b("", 1), ClipboardData.b("", 1)));
			}
			buffer.AppendText(BuildRtfTrailer());
			buffer.AppendText(ClipboardData.b("", 1));
			return buffer.ToString();
		}
	}

	/// <summary>
	/// Five fixed property pairs shared by both watermark writers; it reads no state, so every call
	/// returns the same text.
	/// </summary>
	private string BuildRtfTrailer()
	{
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(WrapBetween(ClipboardData.b("", 16), ClipboardData.b("", 16)));
			buffer.AppendText(WrapBetween(ClipboardData.b("", 16), ClipboardData.b("", 16)));
			buffer.AppendText(WrapBetween(ClipboardData.b("", 16), ClipboardData.b("", 16)));
			buffer.AppendText(WrapBetween(ClipboardData.b("", 16), ClipboardData.b("", 16)));
			buffer.AppendText(WrapBetween(ClipboardData.b("", 16), ClipboardData.b("", 16)));
			return buffer.ToString();
		}
	}

	private string TextFormFieldToRtf(TextFormField value)
	{
		// The field is pushed before any text is built and is not popped in this method.
		GetScopes().Push(value);
		using (TextBuffer buffer = new TextBuffer())
		{
			buffer.AppendText(ClipboardData.b("", 3) + controlPrefix + ClipboardData.b("", 3));
			// Locked fields get one extra flag directly after the opening string.
			if (value.IsLocked)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 3));
			}
			buffer.AppendText(ClipboardData.b("", 3) + controlPrefix + ClipboardData.b("", 3) + controlPrefix + ClipboardData.b("", 3));
			// Character formatting and the field type name come before the field's data section.
			buffer.AppendText(BuildCharacterStyle(value.CharacterFormat));
			buffer.AppendText(ClipboardData.b("", 3));
			buffer.AppendText(FieldTypeName(value.Type));
			buffer.AppendText(ClipboardData.b("", 3));
			buffer.AppendText(ClipboardData.b("", 3) + controlPrefix + ClipboardData.b("", 3) + controlPrefix + ClipboardData.b("", 3));
			buffer.AppendText(ClipboardData.b("", 3) + controlPrefix + ClipboardData.b("", 3));
			// Exactly one of three type flags is written, and any type other than regular or
			// number text takes the last branch.
			if (value.TextFieldType == TextFormFieldType.RegularText)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 3));
			}
			else if (value.TextFieldType == TextFormFieldType.NumberText)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 3));
			}
			else
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 3));
			}
			if (value.CalculateOnExit)
			{
				buffer.AppendText(controlPrefix + ClipboardData.b("", 3));
			}
			// A maximum length of 0 writes no length word; otherwise the digits follow their
			// control word directly, so 25 appends "25".
			if (value.MaximumLength != 0)
			{
				int maximumLength = value.MaximumLength;
				buffer.AppendText(controlPrefix + ClipboardData.b("", 3) + maximumLength.ToString());
			}
			buffer.AppendText(controlPrefix + ClipboardData.b("", 3));
			// The name and the default text each add a prefixed group only when non-empty, and
			// each group ends with a closing string.
			if (!string.IsNullOrEmpty(value.Name))
			{
				buffer.AppendText(ClipboardData.b("", 3) + controlPrefix + ClipboardData.b("", 3));
				buffer.AppendText(value.Name + ClipboardData.b("", 3));
			}
			if (!string.IsNullOrEmpty(value.DefaultText))
			{
				buffer.AppendText(ClipboardData.b("", 3) + controlPrefix + ClipboardData.b("", 3));
				buffer.AppendText(value.DefaultText + ClipboardData.b("", 3));
			}
			// TextFormat.None writes nothing here; any other value writes the opener, one case
			// string and a closer, and a value matching no case still gets the opener and closer.
			if (value.TextFormat != TextFormat.None)
			{
				buffer.AppendText(ClipboardData.b("", 3) + controlPrefix + ClipboardData.b("", 3));
				switch (value.TextFormat)
				{
					case TextFormat.Uppercase:
						buffer.AppendText(ClipboardData.b("", 3));
						break;
					case TextFormat.Lowercase:
						buffer.AppendText(ClipboardData.b("", 3));
						break;
					case TextFormat.FirstCapital:
						buffer.AppendText(ClipboardData.b("", 3));
						break;
					case TextFormat.Titlecase:
						buffer.AppendText(ClipboardData.b("", 3));
						break;
				}
				buffer.AppendText(ClipboardData.b("", 3));
			}
			// Closing string for the whole field.
			buffer.AppendText(ClipboardData.b("", 3));
			return buffer.ToString();
		}
	}
}
