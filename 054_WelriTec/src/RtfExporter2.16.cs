/*
 * Builds RTF fragments for letter-style list labels, the document watermark and text and check-box
 * form fields, with fixed markup taken from BookmarkStart.b for a per-method key and joined with
 * the shared separator field. List labels draw on per-style, per-level counters kept in the
 * dictionary returned by NestedCounts(), so the order in which labels are built decides the
 * numbers they get. The watermark path picks a text or picture formatter, wraps both in the same
 * five-block tail from BuildShapeTail, and repeats the result three times. The form-field writers
 * push each field onto ContextStack() before writing the field's instruction, result and
 * form-field data parts.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
	/// <summary>
	/// Returns the next number for the list's current level and stores the one after it. Counters
	/// are keyed first by CustomStyleName, then by ListLevelNumber, so lists sharing a style name
	/// share counters. The first call for a level returns that level's StartAt. Each later call
	/// returns the stored value and increments it; with StartAt 1 the calls give 1, 2, 3. Nothing
	/// here resets one level when another advances.
	/// </summary>
	private int NextListNumber(ListFormat listFormat)
	{
		// A style name seen for the first time gets a fresh per-level dictionary, seeded from the
		// current level.
		if (!NestedCounts().ContainsKey(listFormat.CustomStyleName)) {
			Dictionary<int, int> newCounts = new Dictionary<int, int>();
			NestedCounts().Add(listFormat.CustomStyleName, newCounts);
			ListLevel firstLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
			newCounts.Add(listFormat.ListLevelNumber, firstLevel.StartAt + 1);
			return firstLevel.StartAt;
		}
		Dictionary<int, int> counts = NestedCounts()[listFormat.CustomStyleName];
		if (counts.ContainsKey(listFormat.ListLevelNumber)) {
			int number = counts[listFormat.ListLevelNumber];
			counts[listFormat.ListLevelNumber] = number + 1;
			return number;
		}
		// The style is known but this level has not been numbered yet, so it starts from StartAt
		// just as a new style does.
		ListLevel level = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
		counts.Add(listFormat.ListLevelNumber, level.StartAt + 1);
		return level.StartAt;
	}

	/// <summary>
	/// Turns the next list number into letters between the level's prefix and suffix, repeating one
	/// letter once per pass through the alphabet. Offset 96 maps 1 to lowercase 'a' and offset 64
	/// maps 1 to uppercase 'A'; any pattern other than LowLetter gets uppercase.
	/// </summary>
	private RtfBuilder BuildListLabel(ListFormat listFormat)
	{
		int offset;
		if (listFormat.CurrentListLevel.PatternType == ListPatternType.LowLetter) {
			offset = 96;
		} else {
			offset = 64;
		}
		RtfBuilder builder = new RtfBuilder();
		builder.AppendText(listFormat.CurrentListLevel.NumberPrefix);
		// Calling this advances the shared counter, so each label built consumes one number.
		int number = NextListNumber(listFormat);
		int repeat = 1;
		// For example, 28 loops once to 2 with repeat 2, giving "bb"; 26 skips the loop and gives
		// 'z'. Values from 1 upward map to letters.
		while (number > 26) {
			number -= 26;
			repeat++;
		}
		string letter = ((char)(number + offset)).ToString();
		for (int i = 0; i < repeat; i++) {
			builder.AppendText(letter);
		}
		builder.AppendText(listFormat.CurrentListLevel.NumberSufix);
		return builder;
	}

	/// <summary>
	/// Replaces every occurrence of the placeholder field inside text and reports whether anything
	/// was replaced, by comparing against the value before the call.
	/// </summary>
	private bool TryReplacePlaceholder(ref string text)
	{
		int key = 6;
		string original = text;
		text = text.Replace(placeholder, separator + BookmarkStart.b("", key));
		if (original == text) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Null or empty text counts as holding a placeholder. Otherwise the result is whether text
	/// contains the string BookmarkStart.b returns for key 0.
	/// </summary>
	private bool HasPlaceholder(string text)
	{
		int key = 0;
		if (string.IsNullOrEmpty(text)) {
			return true;
		}
		return text.Contains(BookmarkStart.b("", key))
			|| text.Contains(BookmarkStart.b("", key))
			|| text.Contains(BookmarkStart.b("", key))
			|| text.Contains(BookmarkStart.b("", key))
			|| text.Contains(BookmarkStart.b("", key))
			|| text.Contains(BookmarkStart.b("", key))
			|| text.Contains(BookmarkStart.b("", key))
			|| text.Contains(BookmarkStart.b("", key))
			|| text.Contains(BookmarkStart.b("", key));
	}

	/// <summary>
	/// Returns a builder holding only empty text when there is no watermark. Otherwise the
	/// formatted watermark is emitted three times, each copy between the same opening and closing
	/// strings and followed by a newline.
	/// </summary>
	private RtfBuilder BuildWatermarkContent()
	{
		int key = 9;
		RtfBuilder builder = new RtfBuilder();
		WatermarkBase watermark = document.Watermark;
		if (watermark.Type == WatermarkType.NoWatermark) {
			return builder.AppendText(string.Empty);
		}
		string content;
		// Any type other than NoWatermark or TextWatermark takes the picture path.
		if (watermark.Type == WatermarkType.TextWatermark) {
			content = FormatTextWatermark(watermark as TextWatermark);
		} else {
			content = FormatPictureWatermark(watermark as PictureWatermark);
		}
		builder.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		builder.AppendText(content);
		builder.AppendText(BookmarkStart.b("", key));
		builder.AppendText(Environment.NewLine);
		builder.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		builder.AppendText(content);
		builder.AppendText(BookmarkStart.b("", key));
		builder.AppendText(Environment.NewLine);
		builder.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		builder.AppendText(content);
		builder.AppendText(BookmarkStart.b("", key));
		builder.AppendText(Environment.NewLine);
		return builder;
	}

	/// <summary>
	/// Writes a picture watermark shape: a header, the picture's size, a property block, the
	/// picture data from WritePictureBlock, and the shared shape tail.
	/// </summary>
	private string FormatPictureWatermark(PictureWatermark watermark)
	{
		int key = 4;
		RtfBuilder builder = new RtfBuilder();
		builder.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		builder.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		builder.AppendText(separator + BookmarkStart.b("", key));
		builder.AppendText(separator + BookmarkStart.b("", key));
		builder.AppendText(separator + BookmarkStart.b("", key));
		builder.AppendText(separator + BookmarkStart.b("", key));
		// Width and height are multiplied by 20, so a width of 100 is written as 2000.
		builder.AppendFloat(watermark.WordPicture.Width * 20f);
		builder.AppendText(separator + BookmarkStart.b("", key));
		builder.AppendFloat(watermark.WordPicture.Height * 20f);
		builder.AppendText(Environment.NewLine);
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
		builder.AppendBuilder(AppendBlock(BookmarkStart.b("", key), WritePictureBlock(watermark.WordPicture)));
		builder.AppendBuilder(BuildShapeTail());
		builder.AppendText(BookmarkStart.b("", key));
		return builder.ToString();
	}

	/// <summary>
	/// Writes a text watermark shape whose size comes straight from the pixel properties, unscaled.
	/// It adds property blocks for the text, font size, font name and color, plus optional blocks
	/// for the diagonal layout and semitransparency, then appends the shared shape tail.
	/// </summary>
	private string FormatTextWatermark(TextWatermark watermark)
	{
		int key = 17;
		RtfBuilder builder = new RtfBuilder();
		builder.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		builder.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		builder.AppendText(separator + BookmarkStart.b("", key));
		builder.AppendText(separator + BookmarkStart.b("", key));
		builder.AppendText(separator + BookmarkStart.b("", key));
		builder.AppendFloat(watermark.ShapeWidthInPixels);
		builder.AppendText(separator + BookmarkStart.b("", key));
		builder.AppendFloat(watermark.ShapeHeightInPixels);
		builder.AppendText(separator + BookmarkStart.b("", key));
		builder.AppendText(Environment.NewLine);
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
		if (watermark.Layout == WatermarkLayout.Diagonal) {
			builder.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
		}
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), watermark.Text));
		// The font size becomes a fixed-point value with 16 fractional bits, rounded to the
		// nearest integer; 36 becomes 2359296.
		int fontSize = (int)Math.Round((double)(watermark.FontSize * 65536f));
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), fontSize.ToString()));
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), watermark.FontName));
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), ColorToHex(watermark.Color)));
		if (watermark.Semitransparent) {
			builder.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
		}
		builder.AppendBuilder(BuildShapeTail());
		builder.AppendText(BookmarkStart.b("", key));
		return builder.ToString();
	}

	/// <summary>
	/// Five fixed property blocks that end both the text and the picture watermark shapes.
	/// </summary>
	private RtfBuilder BuildShapeTail()
	{
		int key = 11;
		RtfBuilder builder = new RtfBuilder();
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
		builder.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
		return builder;
	}

	/// <summary>
	/// Writes the start of a text form field and pushes the field onto ContextStack(). The lock
	/// flag and the character formatting come before the mapped field type.
	/// </summary>
	private ContentBuffer WriteTextFormField(TextFormField field)
	{
		int key = 16;
		ContextStack().Push(field);
		ContentBuffer buffer = new ContentBuffer();
		buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		if (field.IsLocked) {
			buffer.AddText(separator + BookmarkStart.b("", key));
		}
		buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		buffer.Add2(BuildRunProperties(field.CharacterFormat));
		buffer.AddText(BookmarkStart.b("", key));
		buffer.AddText(MapFieldType(field.Type));
		buffer.AddText(BookmarkStart.b("", key));
		// When the next sibling is also a Field, only this opening part is returned and the
		// form-field data from BuildTextFormField is left out.
		if (field.NextSibling is Field) {
			return buffer;
		}
		buffer.AddRange(BuildTextFormField(field));
		return buffer;
	}

	/// <summary>
	/// Writes the form-field data part. A TextFieldType outside the six listed cases adds no type
	/// string.
	/// </summary>
	private ContentBuffer BuildTextFormField(TextFormField field)
	{
		int key = 1;
		ContentBuffer buffer = new ContentBuffer();
		buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		switch (field.TextFieldType) {
			case TextFormFieldType.RegularText:
				buffer.AddText(separator + BookmarkStart.b("", key));
				break;
			case TextFormFieldType.NumberText:
				buffer.AddText(separator + BookmarkStart.b("", key));
				break;
			case TextFormFieldType.DateText:
				buffer.AddText(separator + BookmarkStart.b("", key));
				break;
			case TextFormFieldType.CurrentDate:
				buffer.AddText(separator + BookmarkStart.b("", key));
				break;
			case TextFormFieldType.CurrentTime:
				buffer.AddText(separator + BookmarkStart.b("", key));
				break;
			case TextFormFieldType.Calculation:
				buffer.AddText(separator + BookmarkStart.b("", key));
				break;
		}
		if (field.CalculateOnExit) {
			buffer.AddText(separator + BookmarkStart.b("", key));
		}
		// A MaximumLength of 0 leaves the length out altogether; otherwise the number follows its
		// control string.
		if (field.MaximumLength != 0) {
			buffer.AddText(separator + BookmarkStart.b("", key) + field.MaximumLength.ToString());
		}
		buffer.AddText(separator + BookmarkStart.b("", key));
		// Name, default text and string format are escaped before writing and skipped when null or
		// empty.
		if (!string.IsNullOrEmpty(field.Name)) {
			buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
			buffer.AddText(EscapeString(field.Name) + BookmarkStart.b("", key));
		}
		if (!string.IsNullOrEmpty(field.DefaultText)) {
			buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
			buffer.AddText(EscapeString(field.DefaultText) + BookmarkStart.b("", key));
		}
		// A TextFormat other than None takes precedence, so StringFormat is written only when
		// TextFormat is None.
		if (field.TextFormat != TextFormat.None) {
			buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
			switch (field.TextFormat) {
				case TextFormat.Uppercase:
					buffer.AddText(BookmarkStart.b("", key));
					break;
				case TextFormat.Lowercase:
					buffer.AddText(BookmarkStart.b("", key));
					break;
				case TextFormat.FirstCapital:
					buffer.AddText(BookmarkStart.b("", key));
					break;
				case TextFormat.Titlecase:
					buffer.AddText(BookmarkStart.b("", key));
					break;
			}
			buffer.AddText(BookmarkStart.b("", key));
		} else if (!string.IsNullOrEmpty(field.StringFormat)) {
			buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
			buffer.AddText(EscapeString(field.StringFormat));
			buffer.AddText(BookmarkStart.b("", key));
		}
		buffer.AddText(BookmarkStart.b("", key));
		return buffer;
	}

	/// <summary>
	/// Writes a complete check-box form field in one buffer, with the same opening as the text
	/// field writer. It has no early return, so the data part is always included.
	/// </summary>
	private ContentBuffer BuildCheckBoxFormField(CheckBoxFormField field)
	{
		int key = 16;
		ContextStack().Push(field);
		ContentBuffer buffer = new ContentBuffer();
		buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		if (field.IsLocked) {
			buffer.AddText(separator + BookmarkStart.b("", key));
		}
		buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		buffer.Add2(BuildRunProperties(field.CharacterFormat));
		buffer.AddText(BookmarkStart.b("", key));
		buffer.AddText(MapFieldType(field.Type));
		buffer.AddText(BookmarkStart.b("", key));
		buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
		buffer.AddText(separator + BookmarkStart.b("", key));
		// Auto sizing and fixed sizing each write a different flag string.
		if (field.SizeType == CheckBoxSizeType.Auto) {
			buffer.AddText(separator + BookmarkStart.b("", key));
		} else {
			buffer.AddText(separator + BookmarkStart.b("", key));
		}
		buffer.AddText(separator + BookmarkStart.b("", key));
		if (field.CalculateOnExit) {
			buffer.AddText(separator + BookmarkStart.b("", key));
		}
		// The size is written doubled, so a CheckBoxSize of 10 is written as 20.
		int checkBoxSize = field.CheckBoxSize * 2;
		buffer.AddText(separator + BookmarkStart.b("", key) + checkBoxSize.ToString());
		if (!string.IsNullOrEmpty(field.Name)) {
			buffer.AddText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
			buffer.AddText(EscapeString(field.Name) + BookmarkStart.b("", key));
		}
		// The checked state selects one of two strings, so a value is written for every check box.
		if (field.Checked) {
			buffer.AddText(separator + BookmarkStart.b("", key));
		} else {
			buffer.AddText(separator + BookmarkStart.b("", key));
		}
		buffer.AddText(BookmarkStart.b("", key));
		return buffer;
	}
}
