/*
 * Measures the size of text under GDI+ by asking the Graphics returned by ᜐ() for the bounds of
 * one character range that covers the text. The overloads build on each other: there is a base
 * measurement, a small-caps variant that measures one character at a time, and wrappers that scale
 * the width and apply spacing through ᜀ(SizeF, int, float). A CharacterFormat entry point chooses
 * between font info and a Font depending on bya(). When the caller passes no StringFormat, one is
 * created by ᜀ() and disposed before returning.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Formatting;

internal partial class dralalor᪺ : ck, System.IDisposable {
	/// <summary>
	/// Splits text longer than 20000 characters into chunks, adds the chunk widths together and
	/// keeps the tallest chunk height.
	/// </summary>
	private SizeF ᜀ(string text, Font font, StringFormat format) {
		if (text == null || text.Length == 0)
			return SizeF.Empty;

		// Both characters are replaced before measuring, so the string that gets measured can
		// differ from the input.
		text = text.Replace('\x1E'.ToString(), BookmarkStart.b("", 14));
		text = text.Replace('\xAD'.ToString(), BookmarkStart.b("", 14));

		bool flag = false;
		RectangleF rectangleF = default(RectangleF);
		// flag marks a format created here, so only that format is disposed at the end and a
		// caller's format is left alone.
		if (format == null) {
			flag = true;
			format = ᜀ();
		}
		int i = 0x4E20;
		Region[] regions = null;
		string sub_text = string.Empty;
		if (text.Length <= i) {
			format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });
			regions = ᜐ().MeasureCharacterRanges(text, font,
				new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
			rectangleF = regions[0].GetBounds(ᜐ());
			// Adding twice the left offset X pads the width on both sides; for example, X of 1.5
			// and width 40 give 43.
			rectangleF.Width += 2 * rectangleF.X;
		} else {
			int text_size = text.Length;
			int start = 0;
			RectangleF partF;
			// For example, 45000 characters are measured as two 20000-character chunks inside the
			// loop (45000 to 25000 to 5000), and the remaining 5000 after it.
			while (text_size > i) {
				sub_text = text.Substring(start, i);
				format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, sub_text.Length) });
				regions = ᜐ().MeasureCharacterRanges(sub_text, font,
					new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				partF = regions[0].GetBounds(ᜐ());
				if (t.ᜀ(partF.Height, font.Size, 0.005) == 0)
					partF.Height = (float)ᜅ(font);
				float newWidthF = rectangleF.Width + partF.Width;
				float newHeightF = partF.Height > rectangleF.Height ? partF.Height : rectangleF.Height;
				rectangleF = new RectangleF(rectangleF.Location, new SizeF(newWidthF, newHeightF));
				rectangleF.Width += 2 * partF.X;

				start += sub_text.Length;
				text_size -= sub_text.Length;
			}
			sub_text = text.Substring(start, text_size);
			format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, sub_text.Length) });
			regions = ᜐ().MeasureCharacterRanges(sub_text, font,
				new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
			partF = regions[0].GetBounds(ᜐ());
			float lastWidthF = rectangleF.Width + partF.Width;
			float lastHeightF = partF.Height > rectangleF.Height ? partF.Height : rectangleF.Height;
			rectangleF = new RectangleF(rectangleF.Location, new SizeF(lastWidthF, lastHeightF));
			rectangleF.Width += 2 * partF.X;
		}

		// When t.ᜀ returns 0 for the height against font.Size with 0.005, the height is replaced
		// by ᜅ(font).
		if (t.ᜀ(rectangleF.Height, font.Size, 0.005) == 0)
			rectangleF.Height = (float)ᜅ(font);

		if (regions != null) {
			regions[0].Dispose();
			regions = null;
		}
		if (flag) {
			format.Dispose();
			format = null;
		}
		return rectangleF.Size;
	}

	/// <summary>
	/// With smallCaps false, the whole text is measured once. With smallCaps true, each character
	/// is measured on its own and the widths are summed.
	/// </summary>
	internal SizeF ᜀ(string text, Font font, StringFormat format, bool smallCaps) {
		if (text == null || text.Length == 0)
			return SizeF.Empty;

		var rectangleF = default(RectangleF);
		char c = '\u001E';
		if (text.Contains(c.ToString()))
			text = text.Replace(c.ToString(), BookmarkStart.b("", 18));
		var flag = false;
		if (format == null) {
			flag = true;
			format = ᜀ();
		}
		if (!smallCaps) {
			format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });
			Region[] regions = ᜐ().MeasureCharacterRanges(text, font,
				new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
			rectangleF = regions[0].GetBounds(ᜐ());
			rectangleF.Width += 2 * rectangleF.X;
			if (t.ᜀ(rectangleF.Height, font.Size, 0.005) == 0)
				rectangleF.Height = (float)ᜅ(font);
			regions[0].Dispose();
			regions = null;
		} else {
			var chars = text.ToCharArray();
			// The height starts from measuring a fixed string with ᜁ, and each character can only
			// raise it, so the result is never shorter than that line.
			SizeF lineSizeF = ᜁ(BookmarkStart.b("", 18), font, format);
			rectangleF = new RectangleF(rectangleF.Location, new SizeF(rectangleF.Width, lineSizeF.Height));
			for (int j = 0; j < chars.Length; j++) {
				char ch = chars[j];
				string str = ch.ToString();
				Font font2 = font;
				// Lowercase letters, spaces and no-break spaces are measured uppercased in the
				// font from ᜆ; every other character keeps the original font.
				if (char.IsLower(ch) || ch == ' ' || ch == '\xa0') {
					str = str.ToUpper();
					font2 = ᜆ(font);
				}
				format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, str.Length) });
				Region[] charRegions = ᜐ().MeasureCharacterRanges(str, font2,
					new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				RectangleF sizeF = charRegions[0].GetBounds(ᜐ());
				if (t.ᜀ(sizeF.Height, font2.Size, 0.005) == 0)
					sizeF.Height = (float)ᜅ(font2);
				float num = rectangleF.Width + sizeF.Width;
				float num4 = sizeF.Height > rectangleF.Height ? sizeF.Height : rectangleF.Height;
				rectangleF = new RectangleF(rectangleF.Location, new SizeF(num, num4));
				// Each character adds twice its own left offset, so the total width carries one
				// padding pair per character.
				rectangleF.Width += 2 * sizeF.X;
				charRegions[0].Dispose();
				charRegions = null;
			}
		}
		if (flag) {
			format.Dispose();
			format = null;
		}
		return rectangleF.Size;
	}

	internal SizeF ᜀ(string text, Font font, StringFormat format, float scale) {
		return ᜀ(text, font, format, 0f, scale);
	}

	/// <summary>
	/// The width is scaled only for a positive scale other than 1, and the height stays unchanged.
	/// Spacing is applied after scaling, using the text length as the character count.
	/// </summary>
	internal SizeF ᜀ(string text, Font font, StringFormat format, float spacing, float scale) {
		var sizeF = ᜁ(text, font, format);
		if (scale != 1f && scale > 0f)
			sizeF = new SizeF(sizeF.Width * scale, sizeF.Height);
		if (!string.IsNullOrEmpty(text) && spacing != 0f)
			sizeF = ᜀ(sizeF, text.Length, spacing);
		return sizeF;
	}

	internal SizeF ᜀ(string text, Font font, StringFormat format, bool smallCaps, float spacing) {
		var sizeF = ᜀ(text, font, format, smallCaps);
		if (!string.IsNullOrEmpty(text) && spacing != 0f)
			sizeF = ᜀ(sizeF, text.Length, spacing);
		return sizeF;
	}

	internal SizeF ᜀ(string text, Font font, StringFormat format, bool smallCaps, float spacing, float scale) {
		var sizeF = ᜀ(text, font, format, smallCaps);
		if (scale != 1f && scale > 0f)
			sizeF = new SizeF(sizeF.Width * scale, sizeF.Height);
		if (!string.IsNullOrEmpty(text) && spacing != 0f)
			sizeF = ᜀ(sizeF, text.Length, spacing);
		return sizeF;
	}

	/// <summary>
	/// Returns an empty size for null text or a null format.
	/// </summary>
	internal SizeF ᜀ(string text, CharacterFormat format) {
		if (text == null || format == null)
			return default(SizeF);

		var props = ((sprឋ)format).ᜀ() as sprᲆ;
		SizeF result = default(SizeF);
		StringFormat stringFormat = null;
		Font font = null;
		var flag = false;
		__ndf9c5f253ebabc29df565b46 fontInfo = null;
		// When bya() is true, font info from ᜂ is used and stringFormat stays null. Otherwise a
		// Font and a StringFormat are built from the format, and only the StringFormat is disposed
		// here.
		if (bya()) {
			fontInfo = ᜂ(format);
		} else {
			font = ᜃ(format);
			flag = true;
			stringFormat = ᜁ(format);
		}

		if (props.ᜊ()) {
			if (bya())
				result = ᜀ(text, fontInfo, stringFormat, props.ᜊ());
			else
				result = ᜀ(text, font, stringFormat, props.ᜊ());
		} else {
			// When props.ᜆ() holds, the text is uppercased before it is measured.
			if (props.ᜆ())
				text = text.ToUpper();
			if (bya())
				result = ᜀ(text, fontInfo, stringFormat);
			else
				result = ᜁ(text, font, stringFormat);
		}

		if (flag) {
			stringFormat.Dispose();
			stringFormat = null;
		}
		// Post-processing runs in a fixed order: the width is made absolute, then scaled, then
		// widened by spacing for each character.
		if (props.ᜍ())
			result = new SizeF(Math.Abs(result.Width), result.Height);
		if (props.ᜂ() != 1f && props.ᜂ() > 0f)
			result = new SizeF(result.Width * props.ᜂ(), result.Height);
		if (!string.IsNullOrEmpty(text) && props.ᜉ() != 0f)
			result = ᜀ(result, text.Length, props.ᜉ());
		return result;
	}
}
