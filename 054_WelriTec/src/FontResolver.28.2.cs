/*
 * Measures how large a string draws with a GDI+ font and string format, and returns a SizeF for
 * layout. The core private overload sets one measurable character range over the text, asks the
 * Graphics from enb() for that range's region and takes its bounds, splitting text over 20000
 * characters into chunks. The bool overload can instead measure character by character, using a
 * smaller font for lowercase letters and spaces. The scale and spacing overloads build on these
 * two: they stretch only the width, then pass the result and the character count to ScaleSize.
 * MeasureFormatted reads its options from a CharacterFormat and picks a font path based on eic().
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentLayouter, System.IDisposable
{
	/// <summary>
	/// 取得指定文字在指定字體、格式的情況下，高度與寬度。
	/// 字串長度超過 20000 時分段測量。
	/// </summary>
	private System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font, System.Drawing.StringFormat stringFormat)
	{
		// Null or empty text returns SizeF.Empty before any format is created, so nothing needs
		// disposing.
		if (text == null || text.Length == 0)
		{
			return System.Drawing.SizeF.Empty;
		}

		char chr = '\u001E';//特殊文字
		// Each U+001E here, and each U+00AD below, is replaced with the string from
		// BookmarkStart.b before measuring, so neither character is measured as itself.
		text = text.Replace(chr.ToString(), BookmarkStart.b("", 12));
		char WhiteSpaceForOneLine = '\u00AD';//特殊文字
		text = text.Replace(WhiteSpaceForOneLine.ToString(), BookmarkStart.b("", 12));

		bool isr = false;
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF();
		// A null format is replaced by one from emn(); isr records that this method owns it and
		// must dispose it at the end.
		if (stringFormat == null)
		{
			isr = true;
			stringFormat = emn();//取得StringFormat
		}

		int nTextLength = 20000;
		System.Drawing.Region[] regions = null;
		string sSubText = string.Empty; //局部段落

		// Text of up to 20000 characters, exactly 20000 included, is measured in one call; longer
		// text goes through the chunk loop.
		if (text.Length <= nTextLength)
		{
			stringFormat.SetMeasurableCharacterRanges(new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, text.Length) });
			regions = enb().MeasureCharacterRanges(text, font, new System.Drawing.Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
			rectangleF = regions[0].GetBounds(enb());
			// Twice the left offset of the bounds is added to the width, so X = 1.5 and width 40
			// give 43.
			rectangleF.Width += 2 * (rectangleF.X);
		}
		else
		{
			int nParagraphLenth = text.Length; //段落總長度
			int nStart = 0; //順位
			System.Drawing.RectangleF sizeF = new System.Drawing.RectangleF();
			float width;
			float hight;
			//開始測量
			while (nParagraphLenth > nTextLength)
			{
				// Each pass takes the next 20000 characters. For 45000 characters the loop
				// measures 0–19999 and then 20000–39999, leaving nParagraphLenth at 5000 for the
				// tail below. Chunk widths are summed and the height is kept as the tallest chunk.
				sSubText = text.Substring(nStart, nTextLength);
				stringFormat.SetMeasurableCharacterRanges(new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, sSubText.Length) });
				regions = enb().MeasureCharacterRanges(sSubText, font, new System.Drawing.Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
				sizeF = regions[0].GetBounds(enb());
				// Inside the loop, a chunk's height is replaced by GetFontLineSpacing when
				// FloatComparer.cnw returns 0 comparing it with font.Size at 0.005.
				if (FloatComparer.cnw(sizeF.Height, font.Size, 0.005) == 0)
				{
					sizeF.Height = (float)GetFontLineSpacing(font);
				}
				width = rectangleF.Width + sizeF.Width;
				//若大於現在的高度
				hight = sizeF.Height > rectangleF.Height ? sizeF.Height : rectangleF.Height;
				rectangleF = new System.Drawing.RectangleF(rectangleF.Location, new System.Drawing.SizeF(width, hight));
				rectangleF.Width += 2 * (sizeF.X);
				nStart += sSubText.Length;
				nParagraphLenth = nParagraphLenth - sSubText.Length;
			}

			// The remainder, always 1 to 20000 characters, is measured the same way but without
			// the per-chunk height check; the check after the branch covers the combined height.
			sSubText = text.Substring(nStart, nParagraphLenth);
			stringFormat.SetMeasurableCharacterRanges(new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, sSubText.Length) });
			regions = enb().MeasureCharacterRanges(sSubText, font, new System.Drawing.Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
			sizeF = regions[0].GetBounds(enb());
			width = rectangleF.Width + sizeF.Width;
			hight = sizeF.Height > rectangleF.Height ? sizeF.Height : rectangleF.Height;
			rectangleF = new System.Drawing.RectangleF(rectangleF.Location, new System.Drawing.SizeF(width, hight));
			rectangleF.Width += 2 * (sizeF.X);
		}

		//自行加高
		if (FloatComparer.cnw(rectangleF.Height, font.Size, 0.005) == 0)
		{
			// The final height is compared against font.Size the same way and replaced by the line
			// spacing on a match.
			rectangleF.Height = (float)GetFontLineSpacing(font);
		}

		//處理 Region集合
		if (regions != null)
		{
			// Only one character range is set, so the returned array holds a single region,
			// released here.
			regions[0].Dispose();
			regions = null;
		}

		if (isr)
		{
			// Only a format created by emn() above is disposed; a caller's format is left alone.
			stringFormat.Dispose();
			stringFormat = null;
		}
		return rectangleF.Size;
	}

	/// <summary>
	/// 取得指定文字在指定字體格式下的大小；小型大寫字母時逐字測量。
	/// </summary>
	/// <param name="text">文字</param>
	/// <param name="font">使用字體</param>
	/// <param name="stringFormat">字體格式</param>
	/// <param name="smallCaps">小型大寫字母</param>
	/// <returns>實際大小</returns>
	internal System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font, System.Drawing.StringFormat stringFormat, bool smallCaps)
	{
		if (text == null || text.Length == 0)
		{
			return System.Drawing.SizeF.Empty;
		}

		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF();
		char chr = '\u001E';//特殊文字
		if (text.Contains(chr.ToString()))
		{
			// Only U+001E is replaced here, with the string from BookmarkStart.b("", 3); U+00AD is
			// kept.
			text = text.Replace(chr.ToString(), BookmarkStart.b("", 3));
		}

		bool isr = false;
		if (stringFormat == null)
		{
			isr = true;
			stringFormat = emn();
		}

		if (!smallCaps)
		{
			// Without small caps the whole string is measured in one call with no 20000-character
			// split, then padded and height-corrected as in the private overload.
			stringFormat.SetMeasurableCharacterRanges(new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, text.Length) });
			System.Drawing.Region[] regions = enb().MeasureCharacterRanges(text, font, new System.Drawing.Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
			rectangleF = regions[0].GetBounds(enb());
			rectangleF.Width += 2 * (rectangleF.X);
			if (FloatComparer.cnw(rectangleF.Height, font.Size, 0.005) == 0)
			{
				rectangleF.Height = (float)GetFontLineSpacing(font);
			}
			if (regions != null)
			{
				regions[0].Dispose();
				regions = null;
			}
		}
		else
		{
			char[] charArrayS = text.ToCharArray();
			// The starting height comes from measuring the BookmarkStart.b string with
			// MeasureTextWithFont, and the width starts at 0. Because heights are combined with a
			// maximum, the result is never shorter than this baseline.
			System.Drawing.SizeF newSize = MeasureTextWithFont(BookmarkStart.b("", 3), font, stringFormat);
			rectangleF = new System.Drawing.RectangleF(rectangleF.Location, new System.Drawing.SizeF(rectangleF.Width, newSize.Height));
			//內容一筆筆測
			foreach (char charaterS in charArrayS)
			{
				string sS = charaterS.ToString();
				System.Drawing.Font textFont = font;
				//小寫字元與空白字元轉成大寫並使用小字體
				if (char.IsLower(charaterS) || charaterS == ' ' || charaterS == (char)160)
				{
					// Lowercase letters, spaces and U+00A0 are uppercased and measured with the
					// font from CreateSmallFont; other characters keep the original font. For
					// "Ab", 'A' uses font and 'b' is measured as "B" in the small font.
					sS = sS.ToUpper();
					textFont = CreateSmallFont(font);
				}

				stringFormat.SetMeasurableCharacterRanges(new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, sS.Length) });
				System.Drawing.Region[] regionsc = enb().MeasureCharacterRanges(sS, textFont, new System.Drawing.Rectangle(0, 0, int.MaxValue, int.MaxValue), stringFormat);
				System.Drawing.RectangleF rectangleFc = regionsc[0].GetBounds(enb());
				if (FloatComparer.cnw(rectangleFc.Height, textFont.Size, 0.005) == 0)
				{
					// Each character's height gets the same line-spacing correction, checked
					// against its own font's size.
					rectangleFc.Height = (float)GetFontLineSpacing(textFont);
				}

				// Widths add up, each plus twice its left offset, and the height is the tallest so
				// far.
				float width = rectangleF.Width + rectangleFc.Width;
				float hight = rectangleFc.Height > rectangleF.Height ? rectangleFc.Height : rectangleF.Height;
				rectangleF = new System.Drawing.RectangleF(rectangleF.Location, new System.Drawing.SizeF(width, hight));
				rectangleF.Width += 2 * (rectangleFc.X);

				if (regionsc != null)
				{
					regionsc[0].Dispose();
					regionsc = null;
				}
			}
		}

		if (isr && stringFormat != null)
		{
			stringFormat.Dispose();
			stringFormat = null;
		}
		return rectangleF.Size;
	}

	/// <summary>
	/// 取得指定文字在指定字體格式、縮放比例下的大小
	/// </summary>
	internal System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font, System.Drawing.StringFormat stringFormat, float scale)
	{
		// Delegates with spacing 0, so only the width scale applies.
		System.Drawing.SizeF szTmp = MeasureText(text, font, stringFormat, 0f, scale);
		return szTmp;
	}

	/// <summary>
	/// 取得指定文字在指定字體格式、字元間距與縮放比例下的大小
	/// </summary>
	internal System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font, System.Drawing.StringFormat stringFormat, float spacing, float scale)
	{
		//取得目前大小
		System.Drawing.SizeF sizeF = MeasureTextWithFont(text, font, stringFormat);
		// Scale stretches only the width and is ignored when it is 1 or not positive, e.g. width
		// 100 at 0.8 becomes 80 with the height unchanged.
		if (scale != 1f && scale > 0f)
		{
			//加上縮放
			sizeF = new System.Drawing.SizeF(sizeF.Width * scale, sizeF.Height);
		}
		// Spacing is applied after scaling, through ScaleSize with the character count; empty text
		// or zero spacing skips it.
		if (spacing != 0 && string.IsNullOrEmpty(text) != true)
		{
			sizeF = ScaleSize(sizeF, text.Length, spacing);
		}
		return sizeF;
	}

	/// <summary>
	/// 取得指定文字在指定字體格式、小型大寫字母與字元間距下的大小
	/// </summary>
	internal System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font, System.Drawing.StringFormat stringFormat, bool smallCaps, float spacing)
	{
		// The small-caps-aware size gets spacing only, with no width scaling.
		System.Drawing.SizeF szTmp = MeasureText(text, font, stringFormat, smallCaps);
		if (!string.IsNullOrEmpty(text) && spacing != 0f)
		{
			szTmp = ScaleSize(szTmp, text.Length, spacing);
		}
		return szTmp;
	}

	/// <summary>
	/// 取得指定文字在指定字體格式、小型大寫字母、字元間距與縮放比例下的大小
	/// </summary>
	internal System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font, System.Drawing.StringFormat stringFormat, bool smallCaps, float spacing, float scale)
	{
		System.Drawing.SizeF szTmp = MeasureText(text, font, stringFormat, smallCaps);
		// Same order as the scale-and-spacing overload: width scale first, then ScaleSize.
		if (scale != 1f && scale > 0f)
		{
			//加上縮放
			szTmp = new System.Drawing.SizeF(szTmp.Width * scale, szTmp.Height);
		}
		if (!string.IsNullOrEmpty(text) && spacing != 0f)
		{
			szTmp = ScaleSize(szTmp, text.Length, spacing);
		}
		return szTmp;
	}

	/// <summary>
	/// 依字元格式取得指定文字的大小
	/// </summary>
	internal System.Drawing.SizeF MeasureFormatted(string text, CharacterFormat characterFormat)
	{
		// Null text or a null format gives a zero size before any font or format is made.
		if (text == null)
		{
			return default(System.Drawing.SizeF);
		}
		if (characterFormat == null)
		{
			return default(System.Drawing.SizeF);
		}

		// All options below are read from metrics, obtained by casting the format to FormatAdapter
		// and reading the result as CharacterMetrics.
		CharacterMetrics metrics = ((FormatAdapter)characterFormat).__n5feceb66ffc86f38d952786c() as CharacterMetrics;
		System.Drawing.SizeF size = default(System.Drawing.SizeF);
		System.Drawing.StringFormat stringFormat = null;
		System.Drawing.Font font = null;
		bool isr = false;
		FontHandle fontHandle = null;

		// When eic() is true, text is measured through a FontHandle from ResolveFormat and
		// stringFormat stays null. Otherwise the method builds a Font and a format from emw, and
		// disposes that format itself.
		if (eic())
		{
			fontHandle = ResolveFormat(characterFormat);
		}
		else
		{
			font = GetFont(characterFormat);
			isr = true;
			stringFormat = emw(characterFormat);
		}

		if (metrics.nar())
		{
			if (eic())
			{
				// When nar() is true, the FontHandle path calls MeasureTextWithBreaks and the Font
				// path calls the bool overload with true, which selects the per-character
				// small-font measurement.
				size = MeasureTextWithBreaks(text, fontHandle, stringFormat, metrics.nar());
			}
			else
			{
				size = MeasureText(text, font, stringFormat, metrics.nar());
			}
		}
		else
		{
			if (metrics.nas())
			{
				// Otherwise nas() uppercases the text before normal measuring; the uppercased text
				// is also what the spacing step counts below.
				text = text.ToUpper();
			}
			if (eic())
			{
				size = MeasureText(text, fontHandle, stringFormat);
			}
			else
			{
				size = MeasureTextWithFont(text, font, stringFormat);
			}
		}

		if (isr)
		{
			stringFormat.Dispose();
			stringFormat = null;
		}

		if (metrics.naq())
		{
			// After measuring, three steps run in order: naq() makes the width non-negative, nat()
			// scales the width when it is positive and not 1, and nau() applies spacing through
			// ScaleSize.
			size = new System.Drawing.SizeF(Math.Abs(size.Width), size.Height);
		}
		if (metrics.nat() != 1f && metrics.nat() > 0f)
		{
			size = new System.Drawing.SizeF(size.Width * metrics.nat(), size.Height);
		}
		if (!string.IsNullOrEmpty(text) && metrics.nau() != 0f)
		{
			size = ScaleSize(size, text.Length, metrics.nau());
		}
		return size;
	}
}
